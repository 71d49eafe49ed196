using System.Collections.Generic;
using Agora.Model.ImageAnalysis;
using MathNet.Numerics.LinearAlgebra;

namespace Agora.Model.OperatorLevel0
{
    /// <summary>
    /// This is an operator that inserts a new EOC grouping the paired children.
    /// </summary>
    public class COperatorInsert : COperator
    {
        #region Methods
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="p"></param>
        public COperatorInsert(CPattern p)
            : base(p)
        {
        }

        /// <summary>
        /// Check whether the keys in the pattern match
        /// </summary>
        /// <returns>Returns true if all keys match, false otherwise</returns>
        protected override bool EvaluatePairing()
        {
            // Pairing is decided entirely by the evaluator assigned to the operator.
            return PairingEvaluator.EvaluatePairing(Pattern);
        }

        /// <summary>
        /// Update Graph by adding the new EOC to the graph.
        /// </summary>
        protected override void UpdateGraph()
        {
            // Get the pattern root
            CEOC patternRoot = Pattern.Graph.GetRoot();
            // The pattern root stands for the parent. PairedWith gives the matched EOC in the
            // analysed graph.
            CEOC paired = patternRoot.PairedWith.Value;
            CEOC newEOC = new CEOC(Pattern.PatternType);

            // Add EOC childs
            for (LinkedListNode<CEOC> patternChild = patternRoot.Childs.First; patternChild != null; patternChild = patternChild.Next)
            {
                // Each pattern child's matched EOC is moved from the matched parent into the new
                // EOC. The new EOC is then attached to that parent.
                LinkedListNode<CEOC> child = patternChild.Value.PairedWith;
                paired.RemoveChild(child.Value.Node);
                newEOC.AddChild(child.Value.Node);
            }
            paired.AddChild(newEOC);

            // Compute new EOC bounding box
            newEOC.ComputeBoundingBox();

            // Compute new EOC features
            newEOC.FeatureModes = CFeatureMode.CloneArray(FeatureModes);
            // Features are computed after the bounding box and the feature modes are set, so this
            // order must be kept.
            newEOC.ComputeFeatures();
        }

        #endregion // Methods
    }
}
