/*
 * Adapts the COperator matching walk for operators that only expand: every pairing is accepted,
 * and each match passes the paired EOC to Expand.
 */
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;

namespace Agora.Model.OperatorLevel0
{
    public abstract class COperatorExpand : COperator
    {
        public COperatorExpand(CPattern p)
            : base(p)
        {
        }
        protected override bool EvaluatePairing()
        {
            return true;
        }


        protected override void UpdateGraph()
        {
            // The root's PairedWith is set by the base walk before UpdateGraph runs.
            Expand(this.Pattern.Graph.GetRoot().PairedWith.Value);
        }
        public abstract void Expand(CEOC v);
    }
}
