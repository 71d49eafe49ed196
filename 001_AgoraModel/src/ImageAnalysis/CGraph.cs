using System.Collections.Generic;

namespace Agora.Model.ImageAnalysis
{
    /// <summary>
    /// A tree of elements held by its root; the root sits in a list node of its own so that
    /// operators can pair with it and walk from it like any other element.
    /// </summary>
    public class CGraph
    {
        #region Local fields

        private LinkedListNode<CEOC> _Root = null;

        #endregion

        #region Getters and setters

        public LinkedListNode<CEOC> Root
        {
            get { return this._Root; }
        }

        #endregion

        #region Constructors

        public CGraph()
        {
        }

        public CGraph(CEOC root)
        {
            SetRoot(root);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The root gets a node of its own, with no siblings, so a walk ends when it comes back
        /// up to it.
        /// </summary>
        public void SetRoot(CEOC root)
        {
            this._Root = new LinkedListNode<CEOC>(root);
            root.Node = this._Root;
        }

        public CEOC GetRoot()
        {
            return this._Root == null ? null : this._Root.Value;
        }

        /// <summary>
        /// Deep copy of the tree (see CEOC.Clone).
        /// </summary>
        public CGraph Clone()
        {
            return new CGraph(GetRoot().Clone());
        }

        #endregion
    }
}
