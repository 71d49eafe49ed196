using Agora.Model.ImageAnalysis;

namespace Agora.Model.OperatorLevel0
{
    /// <summary>
    /// Removes the element paired with the pattern child from the element paired with the
    /// pattern root. With deleteAll its children go with it; otherwise they move up into that
    /// parent.
    /// </summary>
    public class COperatorDelete : COperator
    {
        private bool _DeleteAll = false;

        public COperatorDelete(CPattern p, bool deleteAll)
            : base(p)
        {
            this._DeleteAll = deleteAll;
        }

        /// <summary>
        /// Every match is deleted.
        /// </summary>
        protected override bool EvaluatePairing()
        {
            return true;
        }

        protected override void UpdateGraph()
        {
            CEOC pRoot = Pattern.Graph.GetRoot();
            CEOC parent = pRoot.PairedWith.Value;
            CEOC child = pRoot.Childs.First.Value.PairedWith.Value;

            parent.RemoveChild(child);
            if (!this._DeleteAll)
            {
                while (child.Childs.First != null)
                {
                    CEOC grandChild = child.Childs.First.Value;
                    child.RemoveChild(grandChild);
                    parent.AddChild(grandChild);
                }
            }
        }
    }
}
