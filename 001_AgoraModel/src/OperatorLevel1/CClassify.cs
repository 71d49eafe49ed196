/*
 * Configures and runs one classification step. It builds a pattern of a parent with a single child
 * described by ChildFeatures, then sets up a pairing evaluator whose allowed transforms depend on
 * Type. Both go to a COperatorInsert applied once at the graph root, which can create EOCs of type
 * EOCTypeNewEOC. The three type names are looked up on the CImageAnalysis only when Apply runs, so
 * the operator holds just names and copied data, and Clone yields an independent copy.
 */
using System;
using System.Diagnostics;

using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.Project;

namespace Agora.Model.OperatorLevel1
{
  public class CClassify : CStepOperator
  {
    /// <summary>
    /// Each value selects which transforms the pairing may factor out before ChildFeatures is
    /// compared; the switch in Apply handles all three.
    /// </summary>
    public enum ClassificationType
    {
      ClassifyByPosition,
      ClassifyBySize,
      ClassifyByForm
    };

    private string eocTypeParent;
    private string eocTypeChild;
    private string eocTypeNewEOC;
    private CFeatures childFeatures;
    /// <summary>
    /// Rows of diagonal values that Apply turns into the evaluator's projection matrices.
    /// </summary>
    private double[][] coefficients;
    private CFeaturesComparator comparator;
    private ClassificationType type;

    public string EOCTypeParent
    {
      get { return eocTypeParent; }
      set { eocTypeParent = value; }
    }

    public string EOCTypeChild
    {
      get { return eocTypeChild; }
      set { eocTypeChild = value; }
    }

    public string EOCTypeNewEOC
    {
      get { return eocTypeNewEOC; }
      set { eocTypeNewEOC = value; }
    }

    public CFeatures ChildFeatures
    {
      get { return childFeatures; }
      set { childFeatures = value; }
    }

    public double[][] Coefficients
    {
      get { return coefficients; }
      set { coefficients = value; }
    }

    public CFeaturesComparator Comparator
    {
      get { return comparator; }
      set { comparator = value; }
    }

    public ClassificationType Type
    {
      get { return type; }
      set { type = value; }
    }

    public CClassify()
    { }

    /// <summary>
    /// Copies every argument: the strings with string.Copy, the features and comparator with Clone,
    /// and each coefficient row separately, so later edits to the caller's arrays do not reach this
    /// instance. A null argument makes the copying throw.
    /// </summary>
    public CClassify(string eocTypeParent,
                       string eocTypeChild,
                       string eocTypeNewEOC,
                       CFeatures childFeatures,
                       double[][] coefficients,
                       CFeaturesComparator comparator,
                       ClassificationType type)
    {
      EOCTypeParent = string.Copy(eocTypeParent);
      EOCTypeChild = string.Copy(eocTypeChild);
      EOCTypeNewEOC =	string.Copy(eocTypeNewEOC);
      ChildFeatures = childFeatures.Clone();
      Coefficients = new double[coefficients.Length][];
      for (int f = 0; f < coefficients.Length; f++)
        Coefficients[f] = (double[]) coefficients[f].Clone();
      Comparator = comparator.Clone();
      Type = type;
    }

    /// <summary>
    /// Goes through the copying constructor, so the clone shares no arrays with this operator.
    /// </summary>
    public override CStepOperator Clone()
    {
      return new CClassify(
                                EOCTypeParent,
                                EOCTypeChild,
                                EOCTypeNewEOC,
                                ChildFeatures,
                                Coefficients,
                                Comparator,
                                Type
                              );
    }

    public override bool Apply(CImageAnalysis analysis)
    {
      // Frame 0 is Apply itself, so name is the declaring class's name, used as the trace
      // category.
      string name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
      Trace.WriteLine("Classify...", name);

      // Only the new type is checked; the parent and child types are passed on as whatever the
      // lookup returns.
      Trace.Assert(
                     analysis.GetEOCTypeByName(EOCTypeNewEOC) != null
                  );

      bool result;
      CPattern Pattern = new CPattern(analysis.GetEOCTypeByName(EOCTypeNewEOC));
      Pattern.LoadPatternNChilds(
                                  1,
                                  analysis.GetEOCTypeByName(EOCTypeParent),
                                  new CEOCType[]
                                    { analysis.GetEOCTypeByName(EOCTypeChild) },
                                  new CFeatures[1] { ChildFeatures }
                                );

      CPairingEvaluator pairing = new CPairingEvaluator();

      switch (Type)
      {
        // Translation only: a candidate's position is discounted, but its size and orientation
        // still count.
        case ClassificationType.ClassifyBySize:
          pairing.EnableRotation = false;
          pairing.EnableScaling = false;
          pairing.EnableTranslation = true;
          break;
        // No transform at all: features are compared where they are, so absolute position matters.
        case ClassificationType.ClassifyByPosition:
          pairing.EnableRotation = false;
          pairing.EnableScaling = false;
          pairing.EnableTranslation = false;
          break;
        // Translation and scaling: position and size are discounted, leaving the shape.
        case ClassificationType.ClassifyByForm:
          pairing.EnableRotation = false;
          pairing.EnableScaling = true;
          pairing.EnableTranslation = true;
          break;
      }

      pairing.SetProjectionMatrixsFromDiagonalValues(Coefficients);
      pairing.PatternGraphComparators = new CFeaturesComparator[] { Comparator };
      pairing.GraphGraphComparators = null;

      // One default mode per component of ChildFeatures.a, so the mode count matches the feature
      // vector length.
      CFeatureMode[] modePoint = CFeatureMode.BuildArray(ChildFeatures.a.Length);

      COperator op;
      op = new COperatorInsert(Pattern);
      op.PairingEvaluator = pairing;
      op.FeatureModes = modePoint;
      op.EnableNeighbourhood = false;

      // A single insert pass, unlike CFusion, which repeats until nothing is inserted; the result
      // is this pass's return value.
      result = op.Apply(analysis.Graph.GetRoot());
      Trace.WriteLine("OK.", name);
      return result;
    }

    public override string ToString()
    {
      string strFeatures = ChildFeatures.ToString();

      // Rows are nested in braces with trailing commas, so coefficients {{1,2},{3}} print as
      // {{1,2,},{3,},}.
      string strCoefficients = "{";
      foreach (double[] coeffs in Coefficients)
      {
        strCoefficients += "{";
        foreach (double coef in coeffs)
        {
          strCoefficients += coef.ToString() + ",";
        }
        strCoefficients += "},";
      }
      strCoefficients += "}";

      string strComparator = Comparator.ToString();

      return "Classify" +
        ":Type=" + System.Enum.GetName(typeof(ClassificationType), Type) +
        ",Parent=" + EOCTypeParent +
        ",Child=" + EOCTypeChild +
        ",New=" + EOCTypeNewEOC +
        ",Features=" + strFeatures +
        ",Coefficients=" + strCoefficients +
        ",Scores=" + strComparator;
    }
  }
}
