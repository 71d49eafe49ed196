/*
 * A grid index over the children of one node, used to find nearby siblings without comparing every
 * pair. Builds creates one CNeighbourMapEntry per dimension with its own interval width, then
 * files each child into those entries by the midpoint of its a and b features. GetNeighbors
 * gathers, for each dimension, the unpaired siblings in the element's interval and the two
 * intervals next to it, then intersects these sets across dimensions. RemoveNode takes an element
 * out of every dimension, and AddNode files it again.
 */
using Agora.Model.ImageAnalysis;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agora.Model.Utils
{
    /// <summary>
    /// This mecanism was made to reduce the complexity concerning the determination of neighbors of an EOC.
    /// The original designed consists in building several lists which store the EOC. Each list represents a 
    /// range of position in one dimension of the N-dimensional space. For example for a 2D space, a list 
    /// would represent a range of coordinate in X, and another list, the range of coordinate in Y. When the
    /// method GetNeighbors is called, an intersection is performed between the different lists.
    /// </summary>
    public class CNeighbourMapEntry
    {
        #region Private fields

        /// <summary>
        /// Maps each element to the index of the interval that holds it, which Remove and
        /// GetNeighbors rely on.
        /// </summary>
        private Dictionary<CEOC, int> _IntervalNumber;
        /// <summary>
        /// Intervals are in order of value: interval k holds values in [k*size, (k+1)*size).
        /// </summary>
        private List<HashSet<CEOC>> _Intervals;
        private double _IntervalSize;

        #endregion

        #region Constructor

        public CNeighbourMapEntry(double intSize)
        {
            this._IntervalSize = intSize;
            this._Intervals = new List<HashSet<CEOC>>();
            this._IntervalNumber = new Dictionary<CEOC, int>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Does nothing for an element that was never added.
        /// </summary>
        public void Remove(CEOC eoc)
        {
            if (this._IntervalNumber.ContainsKey(eoc))
            {
                // The index entry goes with it, so the element can be added again.
                this._Intervals[this._IntervalNumber[eoc]].Remove(eoc);
                this._IntervalNumber.Remove(eoc);
            }
        }

        /// <summary>
        /// Negative values go into interval 0, and the list grows until index toAdd exists. For
        /// example, with size 10 and one interval, a value of 37.5 gives 3.75, truncated to 3, and
        /// the loop adds intervals 1 to 3. Adding the same element twice throws at the dictionary,
        /// and a size of zero makes the division infinite or NaN, so the conversion throws; the
        /// size must be positive.
        /// </summary>
        public void Add(double val, CEOC eoc)
        {
            if (this._Intervals.Count == 0)
            {
                this._Intervals.Add(new HashSet<CEOC>());
            }

            if (val < 0)
            {
                val = 0;
            }

            int toAdd = Convert.ToInt32(Math.Truncate(val / this._IntervalSize));
            for (int i = this._Intervals.Count - 1; i < toAdd; i++)
            {
                this._Intervals.Add(new HashSet<CEOC>());
            }

            this._Intervals[toAdd].Add(eoc);

            this._IntervalNumber.Add(eoc, toAdd);
        }

        /// <summary>
        /// An element that was never added leaves the set unchanged. Otherwise only intervals from
        /// one below to one above its own are scanned, clipped to the list. For example, with size
        /// 10, an element at 5 in interval 0 matches one at 19.9 in interval 1 but not one at 28 in
        /// interval 2. Candidates must share the element's parent and have no PairedWith; the
        /// element itself is excluded.
        /// </summary>
        public void GetNeighbors(CEOC eoc, HashSet<CEOC> neighbors)
        {
            bool contains = false;
            int interval = 0;
            contains = this._IntervalNumber.ContainsKey(eoc);

            if (contains)
            {
                interval = this._IntervalNumber[eoc];
            }

            if (contains)
            {
                int startFrom = interval - 1;
                if (startFrom < 0)
                    startFrom = 0;
                int finishAt = interval + 1;
                if (finishAt >= this._Intervals.Count)
                    finishAt = this._Intervals.Count - 1;

                for (int i = startFrom; i <= finishAt; i++)
                {
                    foreach (CEOC neighbor in this._Intervals[i])
                    {
                        if (!neighbors.Contains(neighbor) && neighbor != eoc && neighbor.Parent == eoc.Parent && neighbor.PairedWith == null)
                        {
                            neighbors.Add(neighbor);
                        }
                    }
                }
            }
        }

        #endregion
    }


    public class CNeighbourMap
    {
        #region Private fields

        /// <summary>
        /// One entry per dimension, in the same order as the feature vector indices.
        /// </summary>
        private List<CNeighbourMapEntry> _Map = null;
        private int _EntryNumber;

        #endregion

        #region Getters/setters

        public List<CNeighbourMapEntry> Map
        {
            get { return this._Map; }
        }

        public int EntryNumber
        {
            get { return this._EntryNumber; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// entryNb only sets the list's starting capacity; Builds adds the entries.
        /// </summary>
        public CNeighbourMap(int entryNb)
        {
            this._EntryNumber = entryNb;
            this._Map = new List<CNeighbourMapEntry>(this._EntryNumber);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Needs at least one entry, since it reads Map[0] directly. An element counts as a
        /// neighbour only if it is near in every dimension, so one missing from any dimension drops
        /// out of the intersection.
        /// </summary>
        public LinkedList<CEOC> GetNeighbors(CEOC eoc)
        {
            LinkedList<CEOC> neighbors = new LinkedList<CEOC> ();
            HashSet<CEOC> intersect1 = new HashSet<CEOC>();
            HashSet<CEOC> intersect2 = new HashSet<CEOC>();

            CNeighbourMapEntry entry = this._Map[0];
            entry.GetNeighbors(eoc, intersect1);

            for (int i = 1; i < this._Map.Count; i++)
            {
                entry = this._Map[i];
                intersect2.Clear();
                entry.GetNeighbors(eoc, intersect2);

                intersect1.IntersectWith(intersect2);
            }

            foreach (CEOC elem in intersect1)
            {
                neighbors.AddLast(elem);
            }

            return neighbors;
        }

        /// <summary>
        /// The length of neighbourhood sets both the number of dimensions and each entry's interval
        /// width. Calling this again appends a second set of entries. Only the direct children of
        /// node are added.
        /// </summary>
        public void Builds(CEOC node, double[] neighbourhood)
        {
            // Creation of the interval maps
            for (int i = 0; i < neighbourhood.Length; i++)
            {
                CNeighbourMapEntry entry = new CNeighbourMapEntry(neighbourhood[i]);
                this._Map.Add(entry);
            }
            // Addition of the neighbor nodes
            var cur = node.Childs.First;
            while (cur != null)
            {
                AddNode(cur.Value);
                cur = cur.Next;
            }
        }

        public void AddNode(CEOC node)
        {
            // The midpoint is (a+b)/2, built on a copy of a so the element's own features are left
            // unchanged. For example, a=(2,10) and b=(4,20) give (3,15).
            Vector vec = new Vector((double[])node.Features.a.Clone());
            vec.AddInplace(new Vector(node.Features.b));
            vec.ScaleInplace(0.5);

            // The feature length must not exceed the number of entries, since each coordinate goes
            // to the entry of the same index.
            for (int i = 0; i < vec.Length; i++)
            {
                this._Map[i].Add(vec[i], node);
            }
        }

        public void RemoveNode(CEOC node)
        {
            for (int j = 0; j < this._Map.Count; j++)
            {
                CNeighbourMapEntry entry = this._Map[j];
                entry.Remove(node);
            }
        }

        #endregion
    }
}
