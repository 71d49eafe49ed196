/*
 * Elements of an image analysis form a tree: each CEOC holds an optional image, a bounding box, a
 * type and a linked list of children. It also records each child's list node, so children can be
 * removed or paired directly. Dimensions and images are looked up by walking up the parent chain
 * to the nearest element that has them. Measure fills a leaf's feature intervals from its box and
 * the pixels around it, and ComputeFeatures folds the children's intervals into the parent's by
 * per-dimension feature modes, possibly continuing upward. Elements can also be linked
 * symmetrically to a candidate partner and to a confirmed partner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using Agora.Model.Utils;

namespace Agora.Model.ImageAnalysis
{
    /// <summary>
    /// Pairs an integer type id with a display name; the constants list the built-in ids and names,
    /// and ToString renders for example {4,CHAR}.
    /// </summary>
    public class CEOCType
    {
        // EOC TYPES
        public const int EOCNoType = 0;
        public const int EOCDocument = 1;
        public const int EOCCC = 2;
        public const int EOCNoise = 3;
        public const int EOCChar = 4;
        public const int EOCImage = 5;
        public const int EOCWord = 6;
        public const int EOCLine = 7;
        public const int EOCBlock = 8;
        public const int EOCVector = 9;
        public const int EOCTmp = 10;

        // EOC TYPES NAMES
        public const string EOCNoTypeName = "NONAME";
        public const string EOCDocumentName = "DOCUMENT";
        public const string EOCCCName = "CC";
        public const string EOCNoiseName = "NOISE";
        public const string EOCCharName = "CHAR";
        public const string EOCImageName = "IMAGE";
        public const string EOCWordName = "WORD";
        public const string EOCLineName = "LINE";
        public const string EOCBlockName = "BLOCK";
        public const string EOCVectorName = "VECTOR";
        public const string EOCTmpName = "TMP";

        public int Type;
        public string TypeName;

        /// <summary>
        /// The default is NoType with no name, which IsMatching treats as matching any type.
        /// </summary>
        public CEOCType()
        {
            this.Type = EOCNoType;
            this.TypeName = null;
        }

        public CEOCType( int id, string s )
        {
            this.Type = id;
            this.TypeName = s;
        }

        /**
         * Return the official name for the EOC type
         */
        public override string ToString()
        {
            return "{" + Type + "," + TypeName + "}";
        }
    }

    public class CEOC
    {
        private CEOC _Parent = null;
        /// Property Parent
        public CEOC Parent
        {
            get { return this._Parent; }
        }

        private CEOCType _Eoctype = null;
        public CEOCType Eoctype
        {
            get { return this._Eoctype; }
            set { this._Eoctype = value; }
        }

        /// <summary>
        /// The list node that wraps this element in its parent's Childs list; AddChild sets it,
        /// RemoveChild(CEOC) clears it, and pairing links point at such nodes.
        /// </summary>
        private LinkedListNode<CEOC> _Node = null;
        public LinkedListNode<CEOC> Node
        {
            get { return this._Node; }
            set { this._Node = value; }
        }

        private LinkedList<CEOC> _Childs = new LinkedList<CEOC>();
        public LinkedList<CEOC> Childs
        {
            get { return this._Childs; }
        }

        /// <summary>
        /// Confirmed partner, held as the partner's list node; PairingStore sets it on both sides.
        /// </summary>
        private LinkedListNode<CEOC> _PairedWith = null;
        public LinkedListNode<CEOC> PairedWith
        {
            get { return this._PairedWith; }
            set { this._PairedWith = value; }
        }

        /// <summary>
        /// Tentative partner, also kept on both sides; PairingStore promotes it to PairedWith.
        /// </summary>
        private LinkedListNode<CEOC> _PairedWithCandidate = null;
        public LinkedListNode<CEOC> PairedWithCandidate
        {
            get { return this._PairedWithCandidate; }
            set { this._PairedWithCandidate = value; }
        }

        private CFeatures _Features = null;
        public CFeatures Features
        {
            get { return this._Features; }
            set { this._Features = value; }
        }

        private CFeatureMode[] _FeatureModes = null;
        public CFeatureMode[] FeatureModes
        {
            get { return this._FeatureModes; }
            set { this._FeatureModes = value; }
        }

        /// <summary>
        /// Null means the element inherits the nearest ancestor's dimensions through GetDimensions.
        /// </summary>
        private CDimension[] _Dimensions = null;
        public CDimension[] Dimensions
        {
            get { return this._Dimensions; }
            set { this._Dimensions = value; }
        }

        private Rectangle _BoundingBox = new Rectangle();
        public Rectangle BoundingBox
        {
            get { return this._BoundingBox; }
            set { this._BoundingBox = value; }
        }

        /// <summary>
        /// Null means GetImage falls back to an ancestor's image; leaves made by CFindCC share
        /// their parent's bitmap.
        /// </summary>
        private Bitmap _Image = null;
        public Bitmap Image
        {
            get { return this._Image; }
            set { this._Image = value; }
        }

        /**
         * Constructor...
         */
        public CEOC()
        {
        }

        /**
         * Constructor...
         */
        public CEOC( CEOCType t )
        {
            this._Eoctype = t;
        }

        /**
         * Constructor...
         */
        public CEOC( Bitmap im, Rectangle r, CEOCType t)
	    {
            this._Image = im;
            this._BoundingBox = new Rectangle(r.X, r.Y, r.Width, r.Height);
            this._Eoctype = t;
	    }

        /// <summary>
        /// Children are cloned recursively and re-added, so each copy gets a fresh list node and
        /// the clone as parent; the clone itself has no parent, node or pairings. Dimensions, image
        /// and type are shared by reference, while features and feature modes are copied.
        /// </summary>
        public CEOC Clone()
        {
            CEOC clone = new CEOC();

            clone._BoundingBox = new Rectangle(this._BoundingBox.X, this._BoundingBox.Y, this._BoundingBox.Width, this._BoundingBox.Height);

            foreach (CEOC e in this._Childs)
            {
                CEOC clonedChild = e.Clone();

                clone.AddChild(clonedChild);
            }

            clone._Dimensions = this._Dimensions;

            clone._Eoctype = this._Eoctype;

            clone._Image = this._Image;

            // _Features must be set before cloning, as Clone is called on it directly.
            clone._Features = this._Features.Clone();

            clone._FeatureModes = CFeatureMode.CloneArray(this._FeatureModes);

            return clone;
        }

        public void AddChild(CEOC child)
        {
            // The node is kept on the child so RemoveChild(CEOC) and the pairing methods can reach
            // it later.
            child._Node = new LinkedListNode<CEOC>(child);

            AddChild(child._Node);
        }

        public void AddChild(LinkedListNode<CEOC> child)
        {
            child.Value._Parent = this;

            // LinkedList.AddLast throws if the node already belongs to a list, so a child must
            // leave its old parent before joining another.
            this._Childs.AddLast(child);
        }

        public void RemoveChild(CEOC child)
        {
            RemoveChild(child._Node);

            child._Node = null;
        }

        public void RemoveChild(LinkedListNode<CEOC> child)
        {
            // LinkedList.Remove throws if the node is not in this element's list.
            this._Childs.Remove(child);
            // A detached element keeps its own dimensions; it no longer inherits its parent's.
            child.Value._Parent = null;
        }

        public bool IsMatching(CEOC eoc)
        {
            // A null element never matches.
            if (eoc == null) return false;

            return IsMatching(eoc.Eoctype);
        }

        public bool IsMatching(CEOCType type)
        {
            // NoType on either side acts as a wildcard: CHAR (4) against NoType matches, CHAR (4)
            // against WORD (6) does not.
            if (this._Eoctype.Type != CEOCType.EOCNoType && type.Type != CEOCType.EOCNoType)
            {
                if (this._Eoctype.Type != type.Type)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The partner stores this element's own node, so this element should already sit in a
        /// parent's list; an earlier candidate on either side is overwritten, not unlinked.
        /// </summary>
        public void PairWithCandidate(LinkedListNode<CEOC> eoc)
        {
            this._PairedWithCandidate = eoc;
            eoc.Value._PairedWithCandidate = this._Node;
        }

        public void UnpairCandidate()
        {
            // Both sides are cleared together, so the link is never left one-sided.
            LinkedListNode<CEOC> candi = this._PairedWithCandidate;
            if (candi != null)
            {
                this._PairedWithCandidate = null;
                candi.Value._PairedWithCandidate = null;
            }
        }

        public void PairingStore()
        {
            // Promotes the current candidate to a confirmed pairing; the candidate must be set,
            // and the candidate links stay in place.
            PairingStore(this._PairedWithCandidate);
        }

        public void PairingStore(LinkedListNode<CEOC> eoc)
        {
            this._PairedWith = eoc;
            // As with candidates, the partner receives this element's own node.
            eoc.Value._PairedWith = this._Node;
        }

        public void PairingRemove()
        {
            LinkedListNode<CEOC> pair = this._PairedWith;
            if (pair != null)
            {
                this._PairedWith = null;
                pair.Value._PairedWith = null;
            }
        }

        public void ComputeBoundingBox()
        {
            bool first = true;
            // Needs at least one child; the box becomes the smallest rectangle covering every
            // child, so children (0,0,10,10) and (20,5,5,5) give (0,0,25,10).
            Trace.Assert(this._Childs.Count > 0);
            foreach (CEOC child in this._Childs)
            {
                if (first)
                {
                    // The union of the first child's box with itself is just that box, so the
                    // element's old box does not leak into the result.
                    this._BoundingBox = Rectangle.Union(child._BoundingBox, child._BoundingBox);
                    first = false;
                }
                else
                {
                    this._BoundingBox = Rectangle.Union(this._BoundingBox, child._BoundingBox);
                }
            }
        }

        public void SetDimensions( CDimensionType[] dimensionTypes )
        {
            // One dimension per requested type, in the same order; a type not handled below leaves
            // its slot null.
            this._Dimensions = new CDimension[dimensionTypes.Length];
            for (int i = 0; i < dimensionTypes.Length; i++)
            {
                CDimensionType dt = dimensionTypes[i];
                switch (dt)
                {
                    case CDimensionType.EUCLIDIAN_X:
                        // Euclidian dimensions take a snapshot of this element's current box, so
                        // the box should be set before this call.
                        this._Dimensions[i] = new CDimensionEuclidian(dt, this);
                        break;

                    case CDimensionType.EUCLIDIAN_Y:
                        this._Dimensions[i] = new CDimensionEuclidian(dt, this);
                        break;

                    case CDimensionType.RANGEMAP_X:
                        this._Dimensions[i] = new CDimensionRangeMap(dt, GLOBALDATA.RANGEMAP_NORMALIZE_MIN, GLOBALDATA.RANGEMAP_NORMALIZE_MAX, this);
                        break;

                    case CDimensionType.RANGEMAP_Y:
                        this._Dimensions[i] = new CDimensionRangeMap(dt, GLOBALDATA.RANGEMAP_NORMALIZE_MIN, GLOBALDATA.RANGEMAP_NORMALIZE_MAX, this);
                        break;

                    case CDimensionType.CHILDS_NUMBER:
                        this._Dimensions[i] = new CDimensionChildsNumber(dt, this);
                        break;
                }
            }
        }

        public CDimension[] GetDimensions()
        {
            CDimension[] d = null;
            CEOC c = this;

            // Walks from this element up through its ancestors and returns the first non-null
            // array, or null if none of them has dimensions.
            do
            {
                d = c._Dimensions;
                if (d != null) break;
                c = c._Parent;
            } while (c != null);

            return d;
        }

        public Bitmap GetImage()
        {
            Bitmap d = null;
            CEOC c = this;

            // The same upward walk as GetDimensions, returning the nearest image or null.
            do
            {
                d = c._Image;
                if (d != null) break;
                c = c._Parent;
            } while (c != null);

            return d;
        }

        private double ComputeZoneAverage(Rectangle zone, CDimension dimension)
        {
            double avg = 0.0;

            int nb = 0;
            // Right and Bottom are exclusive, so the loops cover exactly the zone's pixels: a 3x2
            // zone at (10,5) samples x 10..12 and y 5..6, six points.
            int left = zone.Left;
            int right = zone.Right - 1;
            int top = zone.Top;
            int bottom = zone.Bottom - 1;
            double sum = 0;
            double val;

            MathNet.Numerics.LinearAlgebra.Vector properties = new MathNet.Numerics.LinearAlgebra.Vector(2);

            for( int j = top ; j <= bottom ; j++ )
            {
                for( int i = left ; i <= right ; i++ )
                {
                    properties[0] = i;
                    properties[1] = j;

                    val = dimension.GetCoordinate( properties );
                    // NaN samples are left out of both sum and count, so they do not pull the
                    // average toward zero.
                    if( !double.IsNaN(val) )
                    {
                        sum += val;
                        nb++;
                    }
                }
            }

            if( nb > 0 )
            {
                avg = sum / nb;
            }
            else
            {
                // With no usable samples, including an empty zone, the result is NaN, which
                // Measure turns into 0.
                avg = double.NaN;
            }

            return avg;
        }

        public void Measure(int eocType)
        {
            CDimension[] dims = GetDimensions();

            // Modes are cleared so that ComputeFeatures does nothing on this element until new
            // modes are set.
            this._FeatureModes = null;

            // Only document and connected-component types are handled; any other type keeps the
            // existing features.
            switch (eocType)
            {
                case CEOCType.EOCDocument:
                    // Needs dimensions on this element or an ancestor. Only the first two
                    // dimensions are filled, spanning 0 to the last pixel column and row.
                    this._Features = new CFeatures(dims.Length);
                    this._Features.a[0] = 0;
                    this._Features.a[1] =  0;
                    this._Features.b[0] = this._BoundingBox.Right - 1; // en prenant la boite englobante de l'image complete, on mesure (width-1, height-1)
                    this._Features.b[1] = this._BoundingBox.Bottom - 1;
                    break;

                case CEOCType.EOCCC: // corps du diviser pour reigner
                    this._Features = new CFeatures(dims.Length);
                    for (int i = 0; i < dims.Length; i++)
                    {
                        CDimension d = dims[i];

                        switch (d.Type)
                        {
                            case CDimensionType.EUCLIDIAN_X:
                                // Euclidian intervals run from the first to the last covered
                                // pixel: Left 10 and Width 5 give 10 to 14.
                                this._Features.a[i] = this._BoundingBox.Left;
                                this._Features.b[i] = this._BoundingBox.Right - 1; // choix arbitraire pour mesurer (width-1)
                                break;
                            case CDimensionType.EUCLIDIAN_Y:
                                this._Features.a[i] = this._BoundingBox.Top;
                                this._Features.b[i] = this._BoundingBox.Bottom - 1; // choix arbitraire pour mesurer (height-1)
                                break;
                            case CDimensionType.RANGEMAP_X:
                                // Averages the dims[2] coordinate over strips RANGEMAP_LOOK_X
                                // pixels wide just outside the left and right edges, at the box's
                                // height. With Left 10, Width 5 and a look of 2, the strips cover
                                // x 8..9 and x 15..16. The left average is negated into a, the
                                // right one goes into b, and a strip with no valid samples gives
                                // 0.
                                double avgRangeMapLeft = this.ComputeZoneAverage(new Rectangle(this._BoundingBox.Left - GLOBALDATA.RANGEMAP_LOOK_X, this._BoundingBox.Top, GLOBALDATA.RANGEMAP_LOOK_X, this._BoundingBox.Height), dims[2]);
                                double avgRangeMapRight = this.ComputeZoneAverage(new Rectangle(this._BoundingBox.Right, this._BoundingBox.Top, GLOBALDATA.RANGEMAP_LOOK_X, this._BoundingBox.Height), dims[2]);
                                this._Features.a[i] = double.IsNaN( avgRangeMapLeft ) ? 0 : -avgRangeMapLeft;
                                this._Features.b[i] = double.IsNaN( avgRangeMapRight ) ? 0 : avgRangeMapRight;
                                break;

                            case CDimensionType.RANGEMAP_Y:
                                // The same as the X case, with strips RANGEMAP_LOOK_Y rows tall
                                // above and below the box, sampled through dims[3].
                                double avgRangeMapTop = this.ComputeZoneAverage(new Rectangle(this._BoundingBox.Left, this._BoundingBox.Top - GLOBALDATA.RANGEMAP_LOOK_Y, this._BoundingBox.Width, GLOBALDATA.RANGEMAP_LOOK_Y), dims[3]);
                                double avgRangeMapBottom = this.ComputeZoneAverage(new Rectangle(this._BoundingBox.Left, this._BoundingBox.Bottom, this._BoundingBox.Width, GLOBALDATA.RANGEMAP_LOOK_Y), dims[3]);
                                this._Features.a[i] = double.IsNaN( avgRangeMapTop ) ? 0 : -avgRangeMapTop;
                                this._Features.b[i] = double.IsNaN( avgRangeMapBottom ) ? 0 : avgRangeMapBottom;
                                break;

                            case CDimensionType.CHILDS_NUMBER:
                                // A single component starts with a zero child-count interval.
                                this._Features.a[i] = 0;
                                this._Features.b[i] = 0;
                                break;

                        }
                    }
                    break;


            }
        }

        public void ComputeFeatures()
        {
            CDimension[] dims = GetDimensions();
            // Without feature modes there is nothing to aggregate.
            if (this._FeatureModes == null) return;
            int nbDim = dims.Length;
            // Each dimension needs exactly one mode.
            if (nbDim != this.FeatureModes.Length) throw new Exception("nbDim != this.FeatureModes.Length");

            // Every child must already have features, since their weights and intervals are read
            // here.
            CFeatures[] childFeatures = new CFeatures[ this.Childs.Count ];
            int i = 0;
            double w = 0;
            foreach (CEOC child in this.Childs)
            {
                childFeatures[i] = child.Features;
                w += child.Features.weight;
                i++;
			}
            // A zero total weight becomes 1, so the parent's weight is never zero, even with no
            // children.
            if (w == 0)
                w = 1;

            CFeatures pF = new CFeatures(w, new double[nbDim], new double[nbDim]);
            for (int d = 0; d < nbDim; d++)
            {
                CFeatureMode m = this.FeatureModes[ d ];
                // The kind of dimension d comes from GLOBALDATA.DIMENSIONS, not from dims; only
                // its mode comes from this element.
                CDimensionType dt = GLOBALDATA.DIMENSIONS[d];
                switch (dt)
                {
                    case CDimensionType.CHILDS_NUMBER:
                        // The count overload turns the child count into interval ends, so Min and
                        // Max modes on 3 children give 2.5 and 3.5.
                        pF.a[d] = this.ComputeFeature( m.aMode, Childs.Count );
                        pF.b[d] = this.ComputeFeature( m.bMode, Childs.Count );
                        break;
                    default:
                        pF.a[d] = this.ComputeFeature( d, true, m.aMode, childFeatures );
                        pF.b[d] = this.ComputeFeature( d, false, m.bMode, childFeatures );
                        break;
                }
            }

            this.Features = pF;

            // Recomputes the parent when the midpoint of feature 4 equals the child count: an
            // interval of 2.5 to 3.5 with 3 children has midpoint 3, so the update climbs one
            // level. A parent must exist here.
            if( (Features.a[4] + Features.b[4])/2 == Childs.Count )
            {
                Trace.Assert(this != this._Parent);
                this._Parent.ComputeFeatures();
            }
        }

        /// <summary>
        /// Aggregates column numFeature of the children's a values (when a is true) or b values
        /// into one number; Min and Max over an empty list give positive or negative infinity, and
        /// the averages give 0.
        /// </summary>
        private double ComputeFeature(int numFeature, bool a, CFeatureMode.SetFeatureMode mode, CFeatures[] featuresList)
        {
            double f = 0;
            double w;
            double weightSum = 0;
            switch (mode)
            {
                case CFeatureMode.SetFeatureMode.Min:
                    f = double.PositiveInfinity;
                    foreach (CFeatures ff in featuresList)
                    {
                        f = Math.Min(f, a ? ff.a[numFeature] : ff.b[numFeature]);
                    }
                    break;

                case CFeatureMode.SetFeatureMode.Max:
                    f = double.NegativeInfinity;
                    foreach (CFeatures ff in featuresList)
                    {
                        f = Math.Max(f, a ? ff.a[numFeature] : ff.b[numFeature]);
                    }
                    break;

                case CFeatureMode.SetFeatureMode.Average:
                    weightSum = 0;
                    f = 0;
                    for( int i = 0 ; i < featuresList.Length ; i++ )
                    {
                        CFeatures ff = featuresList[i];
                        w = ff.weight;
                        double val = a ? ff.a[numFeature] : ff.b[numFeature];
                        // Example: values 10 with weight 2 and 4 with weight 0 give (20 + 4) / 3 =
                        // 8.
                        if (w > 0)
                        {
                            f += val * w;
                            weightSum += w;
                        }
                        else
                        {
                            // no weight -> consider it with weight=1
                            f += val;
                            weightSum += 1;
                        }
                    }
                    if (weightSum > 0) f /= weightSum;
                    break;

                case CFeatureMode.SetFeatureMode.AverageAll:
                    weightSum = 0;
                    f = 0;
                    for (int i = 0; i < featuresList.Length; i++)
                    {
                        CFeatures ff = featuresList[i];
                        w = ff.weight;
                        // Uses both ends of each child's interval, so the result is the weighted
                        // mean of midpoints: a 2, b 6 and weight 1 give 8 / 2 = 4. This is why
                        // weightSum grows by twice the weight.
                        double val = ff.a[numFeature] + ff.b[numFeature];
                        if (w > 0)
                        {
                            f += val * w;
                            weightSum += 2 * w;
                        }
                        else
                        {
                            // no weight -> consider it with weight=1
                            f += val;
                            weightSum += 2;
                        }
                    }
                    if (weightSum > 0) f /= weightSum;
                    break;
            }

            return f;

        }

        /// <summary>
        /// Turns a count n into one interval end: Min gives n - 0.5 and Max gives n + 0.5, so Min
        /// on a and Max on b bracket n; both averages return n.
        /// </summary>
        private double ComputeFeature(CFeatureMode.SetFeatureMode mode, double n)
        {
            double f = 0;

            switch (mode)
            {
                case CFeatureMode.SetFeatureMode.Min:
                    f = n - 0.5;
                    break;

                case CFeatureMode.SetFeatureMode.Max:
                    f = n + 0.5;
                    break;

                case CFeatureMode.SetFeatureMode.Average:
                    f = n;
                    break;

                case CFeatureMode.SetFeatureMode.AverageAll:
                    f = n;
                    break;
            }

            return f;
        }
    }
}
