/*
 * A step operator that, for parents of type EOCTypeParent, inserts elements of type EOCTypeNewEOC
 * over children of types EOCTypeChild0 and EOCTypeChild1, judged by their X and Y Euclidean
 * features. Apply works in two phases. First it runs CSetFeatures for each child type: along the
 * spacing axis, a takes the minimum and b the maximum, and across it both take the average. Then
 * it builds a pairing evaluator from a projection onto X and Y and a comparator matrix, and runs
 * CInsert with them. With Replace set, CDelete is then run for both child types under the new
 * type.
 */
using System;
using System.Diagnostics;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.Project;

namespace Agora.Model.OperatorLevel3
{
    public class CEuclidianSpacing : CStepOperator
    {
        #region Enum

        /// <summary>
        /// Only Maximum changes the comparator in Apply. Minimum and Exact leave it as
        /// CFeaturesComparator builds it.
        /// </summary>
        public enum SpacingType { Maximum, Minimum, Exact };

        #endregion

        #region Local fields

        private string eocTypeParent;
        private string eocTypeChild0;
        private string eocTypeChild1;
        private string eocTypeNewEOC;
        private bool horizontal;
        private SpacingType type;
        private double xSpacing;
        private double xTolerance;
        private double ySpacing;
        private double yTolerance;
        private bool replace;

        #endregion

        #region Getters and setters

        public string EOCTypeParent
        {
            get { return eocTypeParent; }
            set { eocTypeParent = value; }
        }

        public string EOCTypeChild0
        {
            get { return eocTypeChild0; }
            set { eocTypeChild0 = value; }
        }

        public string EOCTypeChild1
        {
            get { return eocTypeChild1; }
            set { eocTypeChild1 = value; }
        }

        public string EOCTypeNewEOC
        {
            get { return eocTypeNewEOC; }
            set { eocTypeNewEOC = value; }
        }

        public bool Horizontal
        {
            get { return horizontal; }
            set { horizontal = value; }
        }

        public SpacingType Type
        {
            get { return type; }
            set { type = value; }
        }

        public double XSpacing
        {
            get { return xSpacing; }
            set { xSpacing = value; }
        }

        public double XTolerance
        {
            get { return xTolerance; }
            set { xTolerance = value; }
        }

        public double YSpacing
        {
            get { return ySpacing; }
            set { ySpacing = value; }
        }

        public double YTolerance
        {
            get { return yTolerance; }
            set { yTolerance = value; }
        }

        public bool Replace
        {
            get { return replace; }
            set { replace = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// By default the type names are null, so they must be set before Apply, which passes them
        /// on to the operators it builds.
        /// </summary>
        public CEuclidianSpacing()
        {
            EOCTypeParent = null;
            EOCTypeChild0 = null;
            EOCTypeChild1 = null;
            EOCTypeNewEOC = null;
            Horizontal = true;
            Type = SpacingType.Exact;
            XSpacing = 0.0;
            XTolerance = 0.0;
            YSpacing = 0.0;
            YTolerance = 0.0;
            Replace = false;
        }

        /// <summary>
        /// The numeric parameters come in the order X spacing, X tolerance, Y spacing, Y tolerance.
        /// </summary>
        public CEuclidianSpacing(string eocTypeParent, string eocTypeChild0, string eocTypeChild1, string eocTypeNewEOC, bool horizontal, SpacingType type, double xSpacing, double xTolerance, double yspacing, double yTolerance, bool replace)
	    {
            EOCTypeParent = eocTypeParent;
            EOCTypeChild0 = eocTypeChild0;
            EOCTypeChild1 = eocTypeChild1;
            EOCTypeNewEOC = eocTypeNewEOC;
            Horizontal = horizontal;
            Type = type;
            XSpacing = xSpacing;
            XTolerance = xTolerance;
            YSpacing = yspacing;
            YTolerance = yTolerance;
            Replace = replace;
	    }
        #endregion

        #region Methods
        override public CStepOperator Clone()
        {
            return new CEuclidianSpacing(EOCTypeParent, EOCTypeChild0, EOCTypeChild1, EOCTypeNewEOC, Horizontal, Type,
                XSpacing, XTolerance, YSpacing, YTolerance, Replace);
        }

        override public bool Apply(CImageAnalysis analysis)
        {
            // scope for tracing
            string name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
            bool changed = false;

            Trace.WriteLine("Euclidian spacing...", name);

            /** Apply **/

            int nbDim = analysis.GetDimensions().Length;
            // Inits
            double[][] projection = CPairingEvaluator.CreateNullProjection(nbDim);
            // Row 0 of the projection gets 1 in the X and Y columns; every other entry keeps the
            // value from CreateNullProjection.
            int xIndex = analysis.GetDimensionIndex(CDimensionType.EUCLIDIAN_X);
            int yIndex = analysis.GetDimensionIndex(CDimensionType.EUCLIDIAN_Y);
            projection[0][xIndex] = 1;
            projection[0][yIndex] = 1;

            // Setting Features
            // Operations
            Trace.WriteLine("Phase 1 : Set Features...", name);
            Trace.Indent();

            CFeatureMode[] modes = null;
            CSetFeatures setFeatureOp = null;
            // The if and else-if cover both bool values, so exactly one branch runs.
            if (Horizontal == false)
            {
                // In vertical mode, along Y a takes the minimum and b the maximum, and across X
                // both take the average. Every other dimension keeps BuildArray's default Min/Max
                // pair.
                modes = CFeatureMode.BuildArray(nbDim);

                modes[xIndex].aMode = CFeatureMode.SetFeatureMode.AverageAll;
                modes[xIndex].bMode = CFeatureMode.SetFeatureMode.AverageAll;
                modes[yIndex].aMode = CFeatureMode.SetFeatureMode.Min;
                modes[yIndex].bMode = CFeatureMode.SetFeatureMode.Max;

                // Both child types get the same modes, each run looping until no change, before
                // any insertion happens.
                setFeatureOp = new CSetFeatures(EOCTypeParent, EOCTypeChild0, modes, true);
                setFeatureOp.Apply(analysis);
                setFeatureOp = new CSetFeatures(EOCTypeParent, EOCTypeChild1, modes, true);
                setFeatureOp.Apply(analysis);
            }
            else if (Horizontal == true)
            {
                // Horizontal mode swaps the roles: X gets Min/Max and Y is averaged.
                modes = CFeatureMode.BuildArray(nbDim);

                modes[xIndex].aMode = CFeatureMode.SetFeatureMode.Min;
                modes[xIndex].bMode = CFeatureMode.SetFeatureMode.Max;
                modes[yIndex].aMode = CFeatureMode.SetFeatureMode.AverageAll;
                modes[yIndex].bMode = CFeatureMode.SetFeatureMode.AverageAll;

                setFeatureOp = new CSetFeatures(EOCTypeParent, EOCTypeChild0, modes, true);
                setFeatureOp.Apply(analysis);
                setFeatureOp = new CSetFeatures(EOCTypeParent, EOCTypeChild1, modes, true);
                setFeatureOp.Apply(analysis);
            }

            Trace.Unindent();
            Trace.WriteLine("Phase 1 : OK.", name);

            // Inserting 
            Trace.WriteLine("Phase 2 : Insert " + EOCTypeNewEOC + "...", name);
            Trace.Indent();

            // The comparator has one slot per dimension, and only the X and Y slots are adjusted
            // below.
            CFeaturesComparator maxComp = new CFeaturesComparator(nbDim);

            switch (Type)
            {
                case SpacingType.Maximum:
                    if (Horizontal == false)
                    {
                        // In vertical mode the X comparator is given XTolerance (alignment across the
                        // spacing axis) and the Y comparator YSpacing (the gap along it).
                        maxComp.Comparators[xIndex].a0b1.SignedDistance = false;
                        maxComp.Comparators[xIndex].a0b1.MaxDistance = XTolerance;

                        maxComp.Comparators[yIndex].a0b1.SignedDistance = true;
                        maxComp.Comparators[yIndex].a0b1.MaxDistance = YSpacing;
                    } 
                    else if (Horizontal == true)
                    {
                        // Horizontal mode mirrors vertical: X gets the signed limit XSpacing and Y
                        // the unsigned limit YTolerance. For example, XSpacing 20 and YTolerance 5
                        // set X to signed, max 20, and Y to unsigned, max 5. In this mode
                        // XTolerance and YSpacing are not read, just as XSpacing and YTolerance
                        // are not read in vertical mode.
                        maxComp.Comparators[xIndex].a0b1.SignedDistance = true;
                        maxComp.Comparators[xIndex].a0b1.MaxDistance = XSpacing;

                        maxComp.Comparators[yIndex].a0b1.SignedDistance = false;
                        maxComp.Comparators[yIndex].a0b1.MaxDistance = YTolerance;
                    }
                    break;
                default:
                    break;
            }

            // The matrix is 2 by 2 for the two child types, in the same order as the array passed
            // to CInsert. Only entry [0][1], child0 against child1, gets the configured
            // comparator; the other entries keep what BuildMatrix gives.
            CFeaturesComparator[][] compMatrix = CFeaturesComparator.BuildMatrix(2, nbDim);
            compMatrix[0][1] = maxComp;

            // CInsert receives two zeroed feature templates of nbDim values each, the evaluator
            // built from the projection and matrix, and a default mode array.
            CInsert insertOp = new CInsert(EOCTypeParent, new string[] { EOCTypeChild0, EOCTypeChild1 }, EOCTypeNewEOC,
                new CFeatures[] { new CFeatures(new double[nbDim], new double[nbDim]), 
                                  new CFeatures(new double[nbDim], new double[nbDim]) },
                new CPairingEvaluator(false, false, false, projection, 
                    null, null, compMatrix),
                null, CFeatureMode.BuildArray(nbDim), true);

            // The return value reflects only the insertion; the Phase 1 runs and the deletions
            // below do not count toward it.
            changed = insertOp.Apply(analysis);

            // With Replace, each new element takes the place of its children, whose own children
            // move up into it.
            if (Replace)
            {
                // Deletes child0-type elements under the new type first, then child1-type
                // elements, with the same flags.
                new CDelete(EOCTypeNewEOC, EOCTypeChild0, false, true).Apply(analysis);
                new CDelete(EOCTypeNewEOC, EOCTypeChild1, false, true).Apply(analysis);
            }

            Trace.Unindent();
            Trace.WriteLine("Phase 2 : OK.", name);

            /** End Apply **/

            Trace.WriteLine("Euclidian spacing OK.", name);

            return changed;
        }

        /// <summary>
        /// The string ends with a trailing comma after Replace.
        /// </summary>
        public override string ToString()
        {
            return "EuclidianSpacing:Parent=" + EOCTypeParent +
                ",Child0=" + EOCTypeChild0 +
                ",Child1=" + EOCTypeChild1 +
                ",New=" + EOCTypeNewEOC +
                ",H/V=" + Horizontal.ToString() +
                ",Type=" + Type.ToString() +
                ",XSpc=" + XSpacing.ToString() +
                ",XTol=" + XTolerance.ToString() +
                ",YSpc=" + YSpacing.ToString() +
                ",YTol=" + YTolerance.ToString() +
                ",Replace=" + Replace.ToString() +
				",";
        }
        #endregion
    }
}
