/*
 * Performs a classification step by building one CInsert from the parent, child and new type
 * names, the child features and a CPairingEvaluator, then applying it to the analysis. The chosen
 * ClassificationType sets the flags handed to the evaluator. When Replace is set, a deletion pass
 * follows. Clone and the full constructor pass every reference argument through a copying call
 * instead of storing it directly. ToString flattens the whole configuration into a single line.
 */
#define TRACE

using System;
using System.Xml.Serialization;
using System.Diagnostics;

using Agora.Model.Project;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.Utils;
using Agora.Model.ImageAnalysis;

namespace Agora.Model.OperatorLevel2
{
    public class CClassifyByFeatures : CStepOperator
    {
        #region Public Properties.

        public string EOCTypeParent { get; set; }
        public string EOCTypeChild { get; set; }
        public string EOCTypeNewEOC { get; set; }
        public CFeatures ChildFeatures { get; set; }
        public double[][] Coefficients { get; set; }
        public CFeaturesComparator Comparator { get; set; }

        /// <summary>
        /// Apply treats No the same as ClassifyByPosition: neither sets the form-only flag or the
        /// size-normalisation flag of the evaluator.
        /// </summary>
        public enum ClassificationType
        {
            No,
            ClassifyByPosition,
            ClassifyBySize,
            ClassifyByForm
        }

        public ClassificationType Type { get; set; }
        public bool Replace { get; set; }

        #endregion

        #region Initialization.

        /// <summary>
        /// Every reference is left null here, but Clone and ToString dereference them, so they must
        /// be assigned before either is called.
        /// </summary>
        public CClassifyByFeatures()
        {
            this.EOCTypeChild = null;
            this.EOCTypeNewEOC = null;
            this.EOCTypeParent = null;
            this.ChildFeatures = null;
            this.Coefficients = null;
            this.Comparator = null;
            this.Type = ClassificationType.ClassifyByPosition;
            this.Replace = false;
        }

        /// <summary>
        /// Stores the results of string.Copy, Clone and CPairingEvaluator.CloneArrayArray rather
        /// than the arguments themselves.
        /// </summary>
        public CClassifyByFeatures(string eocTypeParent, string eocTypeChild, string eocTypeNewEOC, CFeatures childFeatures, double[][] coefficients, CFeaturesComparator comparator, ClassificationType type, bool replace)
        {
            this.EOCTypeParent = string.Copy(eocTypeParent);
            this.EOCTypeChild = string.Copy(eocTypeChild);
            this.EOCTypeNewEOC = string.Copy(eocTypeNewEOC);
            this.ChildFeatures = childFeatures.Clone(); ;
            this.Coefficients = CPairingEvaluator.CloneArrayArray(coefficients);
            this.Comparator = comparator.Clone();
            this.Type = type;
            this.Replace = replace;
        }

        public override CStepOperator Clone()
        {
            return new CClassifyByFeatures(this.EOCTypeParent, this.EOCTypeChild, this.EOCTypeNewEOC,  this.ChildFeatures, this.Coefficients, this.Comparator, this.Type, this.Replace);
        }

        #endregion

        #region Apply.

        public override bool Apply(CImageAnalysis analysis)
        {
            // Frame 0 is Apply itself, so this gives the name of the class whose Apply is running,
            // which is used as the trace category.
            String name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;

            bool applyok = false;

            // Only the outermost operator writes the start and end lines; inside another
            // operator's Indent it only indents further. Indent and Unindent must stay paired so
            // the level returns to where it was.
            if (Trace.IndentLevel==0) Trace.WriteLine("Classify...", name);
            Trace.Indent();

            // Passed to CFeatureMode.BuildArray to size the per-dimension feature modes.
            int imageDimensionalitly = analysis.GetDimensions().Length; // Image dimensionality.

            // Apply insertion.
            ///////////////////

            CInsert insertOperator = new CInsert(EOCTypeParent,
                                            new string[]{EOCTypeChild},
                                            EOCTypeNewEOC,
                                            new CFeatures[]{ChildFeatures}, // Criteria.
                                            new CPairingEvaluator(false, // Not inverted.
                                                                                Type == ClassificationType.ClassifyByForm, // Type of generated descriptors is forms only.
                                                                                (Type == ClassificationType.ClassifyByForm || Type == ClassificationType.ClassifyBySize), // Need of size normalisation.
                                                    Coefficients,
                                                    new CFeaturesComparator[] { Comparator },
                                                    null, // No outdoor key words.
                                                    null), // No pairing modes.
                                                    null, // No position constarint.
                                                    CFeatureMode.BuildArray(imageDimensionalitly), // No feature change.
                                                    true);

            // The evaluator flags follow Type: ClassifyByForm gives form-only plus size
            // normalisation, ClassifyBySize gives size normalisation only, and ClassifyByPosition
            // and No give neither. This insertion's result is the method's return value.
            applyok = insertOperator.Apply(analysis);

            // The deletion runs after the insertion, built from the new and child type names. Its
            // own result is not checked and does not change the return value.
            if (Replace)
            {
                CDelete deleteOperator = new CDelete(this.EOCTypeNewEOC, this.EOCTypeChild, false, true);
                deleteOperator.Apply(analysis);
            }

            Trace.Unindent();
            if (Trace.IndentLevel==0) Trace.WriteLine("OK.", name);

            return applyok;
        }

        #endregion

        #region To String.

        public override string ToString()
        {
            string strfeatures = ChildFeatures.ToString();

            string strCoefficients = "{";

            // Each row and each value is followed by a comma, so [[0.5, 1], [2]] becomes
            // {{0.5,1,},{2,},}. Values are formatted by string concatenation, so they use the
            // current culture's number format.
            foreach (double[] row in Coefficients)
            {
                strCoefficients += "{";

                foreach (double value in row)
                    strCoefficients += value + ",";

                strCoefficients += "},";
            }

            strCoefficients += "}";

            string strbuffscores = Comparator.ToString();

            // Enum.GetName yields the member name of Type, for instance ClassifyBySize. The string
            // ends with a trailing comma.
            return "Classify:" + "Type=" + Enum.GetName(typeof(ClassificationType), Type) + ",Parent=" + EOCTypeParent + ",Child=" + EOCTypeChild + ",New=" + EOCTypeNewEOC + ",Replace=" + Replace.ToString() + ",Features=" + strfeatures + ",Coefficients=" + strCoefficients + ",Scores=" + strbuffscores + ",";
        }

        #endregion
    }
}
