using System.Collections.Generic;
using Agora.Model.ImageAnalysis;

namespace Agora.Model.Utils
{
    /// <summary>
    /// Walks the arrangements of a pattern's children over the children of a candidate: each
    /// pattern child is paired with a distinct child of the candidate that matches its type and
    /// is not already stored in a pairing, within the neighbours of the first one when a map is
    /// given.
    /// </summary>
    public class CArrangement
    {
        #region Local fields

        private CEOC _PatternRoot = null;
        private CEOC _Candidate = null;
        private CNeighbourMap _NeighbourMap = null;
        private List<CEOC> _PatternChilds = new List<CEOC>();

        /// <summary>
        /// The candidate's free children when GetFirst was called.
        /// </summary>
        private List<CEOC> _Elements = null;
        private HashSet<CEOC> _Free = null;

        /// <summary>
        /// Per pattern child, the elements it may take given the choices before it, and the
        /// position of its current choice.
        /// </summary>
        private List<CEOC>[] _Options = null;
        private int[] _Positions = null;
        private int _Depth = -1;

        #endregion

        #region Constructors

        public CArrangement(CEOC patternRoot, CEOC candidate, CNeighbourMap map)
        {
            this._PatternRoot = patternRoot;
            this._Candidate = candidate;
            this._NeighbourMap = map;
            this._PatternChilds.AddRange(patternRoot.Childs);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts over on the candidate's children as they are now; false when no arrangement
        /// exists.
        /// </summary>
        public bool GetFirst()
        {
            this._Elements = new List<CEOC>();
            this._Free = new HashSet<CEOC>();
            foreach (CEOC child in this._Candidate.Childs)
            {
                if (child.PairedWith == null)
                {
                    this._Elements.Add(child);
                    this._Free.Add(child);
                }
            }

            int n = this._PatternChilds.Count;
            this._Options = new List<CEOC>[n];
            this._Positions = new int[n];
            this._Depth = 0;
            this._Options[0] = BuildOptions(0);
            this._Positions[0] = -1;

            return Seek();
        }

        /// <summary>
        /// Moves to the next arrangement; false at the end.
        /// </summary>
        public bool GetNext()
        {
            if (this._Options == null)
                return false;

            this._Depth = this._PatternChilds.Count - 1;
            return Seek();
        }

        /// <summary>
        /// Stores the current pairings of the pattern root and of each pattern child.
        /// </summary>
        public void PairingStore()
        {
            this._PatternRoot.PairingStore();
            foreach (CEOC p in this._PatternChilds)
            {
                p.PairingStore();
            }
        }

        public void PairingRemove()
        {
            this._PatternRoot.PairingRemove();
            foreach (CEOC p in this._PatternChilds)
            {
                p.PairingRemove();
            }
        }

        /// <summary>
        /// Depth-first over the choices, from the current depth; pairs the pattern children with
        /// the arrangement found.
        /// </summary>
        private bool Seek()
        {
            int last = this._PatternChilds.Count - 1;
            while (this._Depth >= 0)
            {
                this._Positions[this._Depth]++;
                if (this._Positions[this._Depth] >= this._Options[this._Depth].Count)
                {
                    this._Depth--;
                    continue;
                }
                if (this._Depth == last)
                {
                    for (int i = 0; i <= last; i++)
                    {
                        this._PatternChilds[i].UnpairCandidate();
                        this._PatternChilds[i].PairWithCandidate(Choice(i).Node);
                    }
                    return true;
                }
                this._Depth++;
                this._Options[this._Depth] = BuildOptions(this._Depth);
                this._Positions[this._Depth] = -1;
            }

            this._Options = null;
            foreach (CEOC p in this._PatternChilds)
            {
                p.UnpairCandidate();
            }
            return false;
        }

        private CEOC Choice(int i)
        {
            return this._Options[i][this._Positions[i]];
        }

        private List<CEOC> BuildOptions(int depth)
        {
            IEnumerable<CEOC> elements = this._Elements;
            if (depth > 0 && this._NeighbourMap != null)
            {
                elements = this._NeighbourMap.GetNeighbors(Choice(0));
            }

            List<CEOC> options = new List<CEOC>();
            foreach (CEOC e in elements)
            {
                if (!this._PatternChilds[depth].IsMatching(e) || !this._Free.Contains(e))
                    continue;

                bool taken = false;
                for (int i = 0; i < depth && !taken; i++)
                {
                    taken = Choice(i) == e;
                }
                if (!taken)
                {
                    options.Add(e);
                }
            }
            return options;
        }

        #endregion
    }
}
