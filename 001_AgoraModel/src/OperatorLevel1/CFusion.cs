/*
 * Merges existing EOCs into new EOCs of type EOCTypeNewEOC, and can then run a delete over new
 * EOCs that hold another new EOC. Apply builds a two-child pattern from the child type names and
 * Features. It sets up a pairing evaluator with no transforms and the stored comparators, then
 * runs COperatorInsert from the graph root, pass after pass, until a pass inserts nothing. If
 * anything was inserted and Simplify is set, a COperatorDelete whose pattern uses the new type as
 * both parent and child runs once. Types are resolved on the analysis at each Apply; the operator
 * itself keeps names and copied arrays.
 */
using System.Diagnostics;

using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.Project;

namespace Agora.Model.OperatorLevel1
{
  public class CFusion : CStepOperator
  {
    private string eocTypeParent;
    private string[] eocTypeChilds;
    private string eocTypeNewEOC;
    private CFeatures[] features;
    private double[][] coefficients;
    private CFeaturesComparator[] patternGraphComparators;
    /// <summary>
    /// One row of comparators per index, copied row by row in the constructor and printed as i/j in
    /// ToString.
    /// </summary>
    private CFeaturesComparator[][] graphGraphComparators;
    /// <summary>
    /// Null means no neighbourhood is set on the insert operator; it is the only array the
    /// constructor accepts as null.
    /// </summary>
    private double[] neighbouroud;
    private CFeatureMode[] modes;
    /// <summary>
    /// Turns on the second, delete phase, which runs only if the first phase inserted something.
    /// </summary>
    private bool simplify;

    public string EOCTypeParent
    {
      get { return eocTypeParent; }
      set { eocTypeParent = value; }
    }

    public string[] EOCTypeChilds
    {
      get { return eocTypeChilds; }
      set { eocTypeChilds = value; }
    }

    public string EOCTypeNewEOC
    {
      get { return eocTypeNewEOC; }
      set { eocTypeNewEOC = value; }
    }

    public CFeatures[] Features
    {
      get { return features; }
      set { features = value; }
    }

    public double[][] Coefficients
    {
      get { return coefficients; }
      set { coefficients = value; }
    }

    public CFeaturesComparator[] PatternGraphComparators
    {
      get { return patternGraphComparators; }
      set { patternGraphComparators = value; }
    }

    public CFeaturesComparator[][] GraphGraphComparators
    {
      get { return graphGraphComparators; }
      set { graphGraphComparators = value; }
    }

    public double[] Neighbouroud
    {
      get { return neighbouroud; }
      set { neighbouroud = value; }
    }

    public CFeatureMode[] Modes
    {
      get { return modes; }
      set { modes = value; }
    }

    public bool Simplify
    {
      get { return simplify; }
      set { simplify = value; }
    }

    public CFusion()
    { }

    /// <summary>
    /// Deep-copies every array element by element, so the instance shares nothing with the caller.
    /// Every array except neighbouroud is read through Length first, so passing null for one of
    /// them throws.
    /// </summary>
    public CFusion(string eoctypeparent,
               string[] eoctypechilds,
               string eoctypeneweoc,
               CFeatures[] features,
               double[][] coefficients,
               CFeaturesComparator[] patterngraphcomparators,
               CFeaturesComparator[][] graphgraphcomparators,
               double[] neighbouroud,
               CFeatureMode[] modes,
               bool simplify)
    {
      EOCTypeParent = string.Copy(eoctypeparent);

      EOCTypeChilds = new string[eoctypechilds.Length];
      for (int i = 0; i < eoctypechilds.Length; i++)
        EOCTypeChilds[i] = string.Copy(eoctypechilds[i]);

      EOCTypeNewEOC =	string.Copy(eoctypeneweoc);

      Features = new CFeatures[features.Length];
      for (int i = 0; i < features.Length; i++)
        Features[i] = features[i].Clone();

      Coefficients = new double[coefficients.Length][];
      for (int f = 0; f < coefficients.Length; f++)
        Coefficients[f] = (double[]) coefficients[f].Clone();

      PatternGraphComparators =
        new CFeaturesComparator[patterngraphcomparators.Length];
      for (int f = 0; f < patterngraphcomparators.Length; f++)
        PatternGraphComparators[f] = patterngraphcomparators[f].Clone();

      GraphGraphComparators =
        new CFeaturesComparator[graphgraphcomparators.Length][];
      for (int f = 0; f < graphgraphcomparators.Length; f++)
      {
        GraphGraphComparators[f] =
          new CFeaturesComparator[graphgraphcomparators[f].Length];
        for (int g = 0; g < graphgraphcomparators[f].Length; g++)
          GraphGraphComparators[f][g] = graphgraphcomparators[f][g].Clone();
      }

      // Kept null when not given; Apply and ToString both check for that.
      Neighbouroud = null;
      if (neighbouroud != null)
        Neighbouroud = (double[]) neighbouroud.Clone();

      Modes = new CFeatureMode[modes.Length];
      for (int i = 0; i < modes.Length; i++)
        Modes[i] = modes[i].Clone();

      Simplify = simplify;
    }

    /// <summary>
    /// Reuses the copying constructor, so the clone is independent down to each comparator and
    /// mode.
    /// </summary>
    public override CStepOperator Clone()
    {
      return new CFusion(
                                EOCTypeParent,
                                EOCTypeChilds,
                                EOCTypeNewEOC,
                                Features,
                                Coefficients,
                                PatternGraphComparators,
                                GraphGraphComparators,
                                Neighbouroud,
                                Modes,
                                Simplify
                              );
    }

    public override bool Apply(CImageAnalysis analysis)
    {
      // Frame 0 is Apply, so name is the declaring class name, used as the trace category.
      string name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
      bool result = false;

      // Construct log string
      string logString = "";
      // With new type C and children A and B, the log line reads C <- { A + B +  }.
      logString += EOCTypeNewEOC + " <- { ";
      for (int i = 0; i < EOCTypeChilds.Length; i++ )
      {
        logString += EOCTypeChilds[i] + " + ";
      }
      logString += " }";
      Trace.WriteLine(logString, name);

      ////////////////////////////////////////////////////////////////////////
      // Phase 1 : Fusion

      Trace.WriteLine("Phase 1 : Fusion...", name);
      // Build child EOC type array
      CEOCType[] childsEOC = new CEOCType[EOCTypeChilds.Length];
      // A name that is not found is stored as whatever GetEOCTypeByName returns; nothing checks it
      // here.
      for (int i = 0; i < EOCTypeChilds.Length; i++)
      {
        childsEOC[i] = analysis.GetEOCTypeByName(
                                                    EOCTypeChilds[i]
                                                  );
      }

      // Build the pattern
      CPattern Pattern = new CPattern(analysis.GetEOCTypeByName(
                                                                  EOCTypeNewEOC
                                                                )
                                     );
      // The pattern has two children, of the first two types of childsEOC. The Features array is
      // matched to childsEOC by index.
      Pattern.LoadPatternNChilds(
                                      2,
                                      analysis.GetEOCTypeByName(
                                                                  EOCTypeParent
                                                                ),
                                      childsEOC,
                                      Features
                                      );

      // Create the pairing evaluator
      CPairingEvaluator pairing = new CPairingEvaluator();

      // With every transform off, candidate children are compared at their actual position, size
      // and orientation.
      pairing.EnableRotation = false;
      pairing.EnableScaling = false;
      pairing.EnableTranslation = false;
      pairing.SetProjectionMatrixsFromDiagonalValues(
                                                        Coefficients
                                                    );
      // The stored arrays are handed over as they are, so the evaluator uses this operator's own
      // comparator arrays rather than copies.
      pairing.PatternGraphComparators = PatternGraphComparators;
      pairing.GraphGraphComparators = GraphGraphComparators;

      COperator op = new COperatorInsert(Pattern);
      op.FeatureModes = Modes;
      op.PairingEvaluator = pairing;
      // When Neighbouroud is null, the operator's neighbourhood settings are left as constructed.
      if (Neighbouroud != null)
      {
        op.EnableNeighbourhood = true;
        op.Neighbourhood = Neighbouroud;
      }

      bool inserted;

      // Each pass applies the insert once from the root, and the loop stops at the first pass that
      // returns false. result collects the passes with OR, so one successful pass is enough and
      // the closing false pass does not reset it.
      do
      {
        inserted =
          op.Apply(analysis.Graph.GetRoot());
        result |= inserted;
      }
      while (inserted);

      // Simplification is skipped when no fusion happened, even if Simplify is set.
      if (result)
      {
        ////////////////////////////////////////////////////////////////////////
        // Phase 2 : Simplification

        if (Simplify)
        {
          Trace.WriteLine("Phase 2 : Simplification...", name);
          // Parent and child both use the new type, so the pattern matches a new EOC that holds
          // another new EOC; no features are passed.
          Pattern = new CPattern(analysis.GetEOCTypeByID(CEOCType.EOCNoType));
          Pattern.LoadPatternNChilds(1,
            analysis.GetEOCTypeByName(EOCTypeNewEOC),
            new CEOCType[] { analysis.GetEOCTypeByName(EOCTypeNewEOC) },
                                      null
                                    );

          // Its return value is added to result, so a delete that changes nothing still leaves
          // the fusion's success.
          op = new COperatorDelete(Pattern, false);
          // Unlike the insert, the delete gets no modes, no evaluator and no neighbourhood.
          op.FeatureModes = null;
          op.PairingEvaluator = null;
          op.EnableNeighbourhood = false;

          result |= op.Apply(analysis.Graph.GetRoot());
        }
      }

      Trace.WriteLine("OK.", name);

      return result;
    }

    public override string ToString()
    {
      // Each part uses braces with a comma after every item, so two features print as {f0,f1,}.
      string strFeatures = "{";
      foreach (CFeatures features in Features)
        strFeatures += features.ToString() + ",";
      strFeatures += "}";

      string childs = "{";
      foreach (string strChild in EOCTypeChilds)
        childs += strChild + ",";
      childs += "}";

      string strCoefficients = "{";
      foreach (double[] coeffs in Coefficients)
      {
        strCoefficients += "{";
        foreach (double coef in coeffs)
          strCoefficients += coef.ToString() + ",";
        strCoefficients += "},";
      }
      strCoefficients += "}";

      string strPGComparators = "{";
      // Pattern-graph comparators are labelled by index as 0=...,1=..., and graph-graph ones by
      // row and column as i/j=..., with one brace group per row.
      for (int i = 0; i < PatternGraphComparators.Length; i++)
      {
        CFeaturesComparator comp = PatternGraphComparators[i];
        strPGComparators += i.ToString() + "=" + comp.ToString() + ",";
      }
      strPGComparators += "}";

      string strGGComparators = "{";
      for (int i = 0; i < GraphGraphComparators.Length; i++)
      {
        strGGComparators += "{";
        for (int j = 0; j < GraphGraphComparators[i].Length; j++)
        {
          CFeaturesComparator comp = GraphGraphComparators[i][j];
          strGGComparators += i.ToString() + "/" + j.ToString() + "=";
          strGGComparators += comp.ToString() + ",";
        }
        strGGComparators += "},";
      }
      strGGComparators += "}";

      // A null Neighbouroud prints as {}.
      string strNeighbouroud = "{";
      if (Neighbouroud != null)
        foreach (double value in Neighbouroud)
          strNeighbouroud += value.ToString() + ",";
      strNeighbouroud += "}";

      string strModes = "{";
      foreach (CFeatureMode mode in Modes)
        strModes += mode.ToString() + ",";
      strModes += "}";

      return "Fusion" +
        ":Parent=" + EOCTypeParent +
        ",Childs=" + childs +
        ",New=" + EOCTypeNewEOC +
        ",Features=" + strFeatures +
        ",Coefficients=" + strCoefficients +
        ",ScoresPG=" + strPGComparators +
        ",ScoresGG=" + strGGComparators +
        ",Neighbouroud=" + strNeighbouroud +
        ",Modes=" + strModes;
    }
  }
}
