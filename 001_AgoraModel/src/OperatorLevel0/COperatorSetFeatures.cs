using Agora.Model.ImageAnalysis;

namespace Agora.Model.OperatorLevel0
{
    /// <summary>
    /// Gives the paired child the operator's FeatureModes and recomputes its features; a child
    /// whose modes already equal the operator's is not paired again, so repeated passes end.
    /// </summary>
    public class COperatorSetFeatures : COperatorSetPoints
    {
        public COperatorSetFeatures(CPattern p) : base(p) { }

        protected override bool EvaluatePairing()
        {
            CEOC child = Pattern.Graph.GetRoot().Childs.First.Value.PairedWithCandidate.Value;
            return !CFeatureMode.CompareArrays(child.FeatureModes, FeatureModes);
        }
    }
}
