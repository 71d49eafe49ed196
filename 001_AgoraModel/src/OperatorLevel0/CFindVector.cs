/*
 * Declares an expand operator whose Expand body is empty, so matches found by the inherited walk
 * leave the graph unchanged.
 */
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.Utils;

namespace Agora.Model.OperatorLevel0
{
    public class CFindVector : COperatorExpand
    {
        public CFindVector(CPattern p)
            : base(p)
        {
        }
        public override void Expand(CEOC eoc)
        {
        }

    }
}
