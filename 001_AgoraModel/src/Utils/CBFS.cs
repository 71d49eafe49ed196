using System.Collections.Generic;
using Agora.Model.ImageAnalysis;

namespace Agora.Model.Utils
{
    /// <summary>
    /// Breadth-first walk of an element tree.
    /// </summary>
    public class CBFS
    {
        private Queue<CEOC> _Queue = new Queue<CEOC>();

        public void Start(CEOC root)
        {
            this._Queue.Clear();
            this._Queue.Enqueue(root);
        }

        /// <summary>
        /// The next element, its children queued behind the ones already waiting; null at the
        /// end.
        /// </summary>
        public CEOC GetNext()
        {
            if (this._Queue.Count == 0)
                return null;

            CEOC eoc = this._Queue.Dequeue();
            foreach (CEOC child in eoc.Childs)
            {
                this._Queue.Enqueue(child);
            }
            return eoc;
        }
    }
}
