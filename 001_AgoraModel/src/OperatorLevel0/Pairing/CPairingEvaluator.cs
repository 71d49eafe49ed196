using System;
using System.Collections.Generic;
using System.Linq;
using Agora.Model.ImageAnalysis;
using System.Diagnostics;
using MathNet.Numerics.LinearAlgebra;
using Agora.Model.Utils;
using System.Xml.Serialization;

namespace Agora.Model.OperatorLevel0.Pairing
{
    /// <summary>
    /// Evaluate a pairing
    /// </summary>
    [XmlInclude(typeof(CPairingEvaluator))]
    [XmlInclude(typeof(CPairingEvaluatorIntersection))]
    public class CPairingEvaluator
    {
        #region BASE_CLASS ATTRIBUTES

        /// <summary>
        /// The three flags only matter when Coefficients is set and pattern-graph comparators are
        /// used.
        /// </summary>
        private bool _EnableRotation = false, _EnableScaling = false, _EnableTranslation = false;

        /// <summary>
        /// Enable the rotation if <see cref="_Coefficients"/> != null
        /// </summary>
        public bool EnableRotation{get{return _EnableRotation;}set{_EnableRotation = value;}}
        /// <summary>
        /// Enable the scaling if <see cref="_Coefficients"/> != null
        /// </summary>
        public bool EnableScaling { get { return _EnableScaling; } set { _EnableScaling = value; } }
        /// <summary>
        /// Enable the translation if <see cref="_Coefficients"/> != null
        /// </summary>
        public bool EnableTranslation { get { return _EnableTranslation; } set { _EnableTranslation = value; } }

        /// <summary>
        /// All coefficientss to check
        /// </summary>
        protected double[][] _Coefficients = null;
        /// <summary>
        /// The Coefficientss to pair pattern with graph
        /// </summary>
        private CFeaturesComparator[] _PatternGraphComparators = null;
        /// <summary>
        /// The coefficientss to pair parent with parent
        /// </summary>
        private CFeaturesComparator[] _ParentGraphComparators = null;
        /// <summary>
        /// The coefficientss to pair childs with childs
        /// </summary>
        private CFeaturesComparator[][] _GraphGraphComparators = null;

        /// <summary>
        /// All coefficients
        /// </summary>
        public double[][] Coefficients { get { return _Coefficients; } set { _Coefficients = value; } }
        /// <summary>
        /// The Coefficientss to pair pattern with graph
        /// </summary>
        public CFeaturesComparator[] PatternGraphComparators { get { return _PatternGraphComparators; } set { _PatternGraphComparators = value; } }
        /// <summary>
        /// The coefficientss to pair parent with parent
        /// </summary>
        public CFeaturesComparator[] ParentGraphComparators { get { return _ParentGraphComparators; } set { _ParentGraphComparators = value; } }
        /// <summary>
        /// The coefficientss to pair childs with childs
        /// </summary>
        public CFeaturesComparator[][] GraphGraphComparators { get { return _GraphGraphComparators; } set { _GraphGraphComparators = value; } }

        #endregion


        /// <summary>
        /// Projection matrices built from a set of diagonal values
        /// </summary>
        protected Matrix[] _Projections = null;

        private CLinearTransformation _Transformation = new CLinearTransformation();

       

        #region BASE_CLASS METHOD

        /// <summary>
        /// Default constructor
        /// </summary>
        public CPairingEvaluator()
        {
            _EnableTranslation = false;
            _EnableScaling = false;
            _EnableRotation = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="enablerotation"></param>
        /// <param name="enablescaling"></param>
        /// <param name="enabletranslation"></param>
        /// <param name="coefficients"></param>
        /// <param name="patterngraphcomparators"></param>
        /// <param name="parentgraphcomparators"></param>
        /// <param name="graphgraphcomparators"></param>
        public CPairingEvaluator(bool enablerotation, bool enablescaling,
            bool enabletranslation, double[][] coefficients,
            CFeaturesComparator[] patterngraphcomparators,
            CFeaturesComparator[] parentgraphcomparators,
            CFeaturesComparator[][] graphgraphcomparators)
        {
            _EnableRotation = enablerotation;
            _EnableScaling = enablescaling;
            _EnableTranslation = enabletranslation;
            // All inputs are deep-copied, so later edits by the caller do not affect this
            // evaluator.
            _Coefficients = CloneArrayArray(coefficients);
            _PatternGraphComparators = CFeaturesComparator.CloneArray(patterngraphcomparators);
            _ParentGraphComparators = CFeaturesComparator.CloneArray(parentgraphcomparators);
            _GraphGraphComparators = CFeaturesComparator.CloneArrayArray(graphgraphcomparators);
        }


        /// <summary>
        /// Deep copy
        /// </summary>
        /// <returns></returns>
        public virtual CPairingEvaluator Clone()
        {
            return new CPairingEvaluator(
                                            _EnableRotation,
                                            _EnableScaling,
                                            _EnableTranslation,
                                            _Coefficients,
                                            _PatternGraphComparators,
                                            _ParentGraphComparators,
                                            _GraphGraphComparators);
        }

        /// <summary>
        /// Deep copy a double[][]
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static double[][] CloneArrayArray(double[][] array)
        {
            double[][] res = null;
            if (array != null)
            {
                res = new double[array.Length][];
                for (int i = 0; i < array.Length; i++)
                    res[i] = (double[])array[i].Clone();
            }
            return res;
        }

#endregion
        /// <summary>
        /// Create a projection matrix corresponding to the canonical projection in the "nbDim" space
        /// </summary>
        /// <param name="nbDim">Number of dimension</param>
        /// <returns></returns>
        public static double[][] CreateStandardProjection(int nbDim)
        {
            double[][] res = new double[1][];
            res[0] = new double[nbDim];
            for (int p = 0; p < nbDim; p++)
            {
                res[0][p] = 1;
            }
            return res;
        }

        /// <summary>
        /// Create null projection
        /// </summary>
        /// <param name="nbDim"></param>
        /// <returns></returns>
        public static double[][] CreateNullProjection(int nbDim)
        {
            double[][] res = new double[1][];
            res[0] = new double[nbDim];
            for (int p = 0; p < nbDim; p++)
            {
                res[0][p] = 0;
            }
            return res;
        }


        /// <summary>
        /// Build projection matrix from a set of diagonal values
        /// </summary>
        /// <param name="diagonalValues"></param>
        public void SetProjectionMatrixsFromDiagonalValues(double[][] diagonalValues)
        {
            // Projections are built once and cached; changing Coefficients later has no effect on
            // an evaluator already used.
            if (_Projections == null)
            {
                if (diagonalValues != null)
                {
                    _Projections = new Matrix[diagonalValues.Length];
                    for (int i = 0; i < diagonalValues.Length; i++)
                    {
                        // One diagonal matrix per coefficient row, which scales or zeroes each
                        // feature dimension; for example {1,0} keeps only the first.
                        _Projections[i] = Matrix.Diagonal(new Vector(diagonalValues[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Update feature from 2d points Vector
        /// </summary>
        /// <param name="features"></param>
        /// <param name="points"></param>
        private void UpdateFeaturesFromPoints(
            List<CFeatures> features, List<Vector> points)
        {
            // Points come in pairs, a then b per feature, in the order GetPointsFromFeatures
            // produced them.
            int j = 0;
            foreach (var feat in features)
            {
                Vector pt1 = points[j];
                Vector pt2 = points[j + 1];
                j = j + 2;

                feat.a = (double[])pt1;
                feat.b = (double[])pt2;
            }
        }

        /// <summary>
        /// Get 2d points Vector from features
        /// </summary>
        /// <param name="features"></param>
        /// <returns></returns>
        private List<Vector> GetPointsFromFeatures(List<CFeatures> features)
        {
            List<Vector> ld = new List<Vector>();
            foreach (var feature in features)
            {
                ld.Add(new Vector(feature.a));
                ld.Add(new Vector(feature.b));

            }
            return ld;
        }

        /// <summary>
        /// Get features associated to the pattern graph pairing in the "features" vector
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="patternFeatures"></param>
        /// <param name="graphFeatures"></param>
        private void GetPairingFeatures(CPattern pattern,
            List<CFeatures> patternFeatures, List<CFeatures> graphFeatures)
        {
            CEOC parent = pattern.Graph.GetRoot();

            // Pairing with graph
            foreach (var childOfPattern in parent.Childs)
            {
                // Each pattern child must already be paired with a candidate; Value throws
                // otherwise.
                CEOC childOfGraph = childOfPattern.PairedWithCandidate.Value;
                Trace.Assert(childOfPattern.Features != null);
                Trace.Assert(childOfGraph.Features != null);
                patternFeatures.Add(childOfPattern.Features.Clone());
                graphFeatures.Add(childOfGraph.Features.Clone());

            }
        }

        /// <summary>
        /// Check constraint to fit pattern against the graph
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private bool CheckPairingPatternGraph(CPattern pattern)
        {
            bool bRes = true;

            // Coefficients must be non-null here, otherwise _Projections stays null and the loop
            // throws.
            SetProjectionMatrixsFromDiagonalValues(this.Coefficients);


            // Pour chaque parent a comparer
            for (int i = 0; i < _Projections.Length; i++)
            {
                // Update features pairing
                List<CFeatures> patternFeatures = new List<CFeatures>();
                List<CFeatures> graphFeatures = new List<CFeatures>();
                // Features are rebuilt for every projection because the previous pass overwrote
                // them with transformed values.
                GetPairingFeatures(pattern, patternFeatures, graphFeatures);

                // Get points from features
                List<Vector> graphPoints = GetPointsFromFeatures(graphFeatures);
                List<Vector> patternsPoints = GetPointsFromFeatures(patternFeatures);

                // Compute a normalized transformation to map graphPoints into patternsPoints
                int p = graphPoints[0].Length;
                CLinearTransformation transf = new CLinearTransformation(p);
                transf.A = _Projections[i];

                // Projection
                graphPoints = transf.TransformPoints(graphPoints);
                patternsPoints = transf.TransformPoints(patternsPoints);
                
                // Normalize geometrically
                _Transformation.ComputeBestTransformation(graphPoints, patternsPoints, _EnableTranslation, _EnableScaling, _EnableRotation);

                // Apply transformation to features
                List<Vector> alignedGraphPoints = _Transformation.TransformPoints(graphPoints);

                // Update features from points
                UpdateFeaturesFromPoints(graphFeatures, alignedGraphPoints);
                // Pattern features keep the projected but unaligned points; only the graph side is
                // aligned.
                UpdateFeaturesFromPoints(patternFeatures, patternsPoints);

                // For each pairing
                for (int j = 0; j < _PatternGraphComparators.Length; j++)
                {
                    CFeatures df1 = patternFeatures[j];
                    CFeatures df2 = graphFeatures[j];
                    bRes = bRes && _PatternGraphComparators[j].Compare(df1, df2);
                    if (!bRes)
                        break;
                }
                if (!bRes) 
                    break;
            }
            return bRes;
        }

        /// <summary>
        /// Check constraint to fit pattern children with graph parents
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private bool CheckPairingParentGraph(CPattern pattern)
        {
            bool bRes = true;

            CEOC parent = pattern.Graph.GetRoot();

            // Pairing with graph
            int i = 0;
            foreach (var childOfPattern in parent.Childs)
            {
                CEOC childOfGraph = childOfPattern.PairedWithCandidate.Value;

                CEOC parentOfGraph = childOfGraph.Parent;

                // Every paired graph region must be a child of the region paired with the pattern
                // root.
                Trace.Assert(parent.PairedWithCandidate.Value == parentOfGraph);

                CFeatures df1 = childOfGraph.Features;
                CFeatures df2 = parentOfGraph.Features;
                
                // For each pairing
                CFeaturesComparator comp = _ParentGraphComparators[i];
                bRes = bRes && comp.Compare(df1, df2);
                if (!bRes)
                    break;
                i++;
            }
            return bRes;
        }

        /// <summary>
        /// Check constraint to fit pattern Graph parents with graph graph
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private bool CheckPairingGraphGraph(CPattern pattern)
        {
            bool bRes = true;

            CEOC parent = pattern.Graph.GetRoot();

            // Pairing with graph
            int i = 0;
            // Compares every ordered pair of children, including a child with itself, so the grid
            // must be children by children.
            foreach (var childOfPattern1 in parent.Childs)
            {
                int j = 0;
                foreach (var childOfPattern2 in parent.Childs)
                {
                    CEOC childOfGraph1 = childOfPattern1.PairedWithCandidate.Value;
                    CEOC childOfGraph2 = childOfPattern2.PairedWithCandidate.Value;

                    CFeatures df1 = childOfGraph1.Features;
                    CFeatures df2 = childOfGraph2.Features;

                    // For each pairing
                    CFeaturesComparator comp = _GraphGraphComparators[i][j];
                    bRes = bRes && comp.Compare(df1, df2);
                    if (!bRes)
                        break;

                    j++;
                }
                if (!bRes)
                    break;
                i++;
            }
            return bRes;
        }
                                                
        /// <summary>
        /// The evaluation function to pair
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public virtual bool EvaluatePairing(CPattern pattern)
        {
            bool bRes = true;

            if (_PatternGraphComparators != null)
                bRes = bRes && CheckPairingPatternGraph(pattern);

            
            if (_ParentGraphComparators != null)
                bRes = bRes && CheckPairingParentGraph(pattern);

            if (_GraphGraphComparators != null)
                bRes = bRes && CheckPairingGraphGraph(pattern);


            return bRes;
        }
    }

    /// <summary>
    /// Pairing evaluator that check if the set of entities defined by the parents
    /// in the pattern intersect the set of entities defined by the candidates
    /// This is a O(N2) valuation
    /// </summary>
    public class CPairingEvaluatorIntersection : CPairingEvaluator
    {
        public CPairingEvaluatorIntersection()
        {

        }


        public CPairingEvaluatorIntersection(double[][] coefficients)
        {
            _Coefficients = CPairingEvaluator.CloneArrayArray(coefficients);

        }

        public override CPairingEvaluator Clone()
        {
            return new CPairingEvaluatorIntersection(_Coefficients);
        }

        public override bool EvaluatePairing(CPattern pattern)
        {
            bool bRes = true;


            // Projections are cached from the first call; Coefficients must be non-null.
            SetProjectionMatrixsFromDiagonalValues(this._Coefficients);


            // Pour chaque parent a comparer
            for (int i = 0; i < _Projections.Length; i++)
            {
                int n = Coefficients[i].Length;

                CLinearTransformation transf = new CLinearTransformation(n);
                transf.A = _Projections[i];

                // Pairing with graph
                CEOC parent = pattern.Graph.GetRoot();
                foreach (var childOfPattern1 in parent.Childs)
                {
                    foreach (var childOfPattern2 in parent.Childs)
                    {
                        CEOC testedOfGraph1 = childOfPattern1.PairedWithCandidate.Value;
                        CEOC testedOfGraph2 = childOfPattern2.PairedWithCandidate.Value;

                        // A region is not tested against itself, nor when two pattern children map
                        // to the same region.
                        if (testedOfGraph1 == testedOfGraph2)
                        {
                            continue;
                        }

                        // Compute feature intersection
                        List<Vector> vectors = new List<Vector>();
                        vectors.Add(new Vector(testedOfGraph1.Features.a));
                        vectors.Add(new Vector(testedOfGraph1.Features.b));
                        vectors.Add(new Vector(testedOfGraph2.Features.a));
                        vectors.Add(new Vector(testedOfGraph2.Features.b));

                        vectors = transf.TransformPoints(vectors);

                        CFeatures df1 = new CFeatures(vectors[0], vectors[1]);
                        CFeatures df2 = new CFeatures(vectors[2], vectors[3]);


                        // Boxes must overlap on every projected axis; one separated axis rejects
                        // the pairing. Touching edges count as overlapping.
                        for (int k = 0; k < df1.a.Length; k++)
                        {
                            double dp1min = Math.Min(df1.a[k], df1.b[k]);
                            double dp1max = Math.Max(df1.a[k], df1.b[k]);
                            double dp2min = Math.Min(df2.a[k], df2.b[k]);
                            double dp2max = Math.Max(df2.a[k], df2.b[k]);

                            // Example: intervals [0,2] and [3,5] are separated, while [0,3] and
                            // [3,5] overlap.
                            if ((dp1max < dp2min) || (dp2max < dp1min))
                            {
                                bRes = false;
                                break;
                            }
                        }
                        // For each pairing
                        if (!bRes)
                            break;
                    }
                    if (!bRes)
                        break;
                }
                if (!bRes)
                    break;

            }
            return bRes;
        }

        /// <summary>
        /// To string cast
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string strCoefficients = "{";
            if (Coefficients != null)
            {
                foreach (double[] ds in Coefficients)
                {
                    strCoefficients += "{";
                    foreach (double d in ds)
                        strCoefficients += d.ToString() + ",";
                    strCoefficients += "},";
                }
            }
            strCoefficients += "}";
            return "EvaluatorIntersection={" +
                "Coefficients=" + strCoefficients + ",}";
        }
    }
}
