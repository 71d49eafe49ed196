/*
 * Recomputes the features of child EOCs with a fixed set of feature modes. Apply builds a
 * one-child pattern from the parent and child type names and runs a COperatorSetPoints from the
 * graph root. That operator accepts every pairing and, for the graph element paired with the
 * pattern's first child, gives the element the operator's modes and recomputes its features.
 */
using System.Diagnostics;

using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.Project;

namespace Agora.Model.OperatorLevel1
{
  public class CSetPointMode : CStepOperator
  {
    private string eocTypeParent;
    private string eocTypeChild;
    private CFeatureMode[] modes;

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

    public CFeatureMode[] Modes
    {
      get { return modes; }
      set { modes = value; }
    }

    public CSetPointMode()
    { }

    /// <summary>
    /// Copies both names with string.Copy and clones each mode, so edits to the caller's array do
    /// not reach this instance.
    /// </summary>
    public CSetPointMode(string eocTypeParent, string eocTypeChild, CFeatureMode[] modes)
    {
      EOCTypeParent = string.Copy(eocTypeParent);
      EOCTypeChild = string.Copy(eocTypeChild);
      Modes = new CFeatureMode[modes.Length];
      for (int i = 0; i < modes.Length; i++ )
      {
        Modes[i] = modes[i].Clone();
      }
    }

    /// <summary>
    /// Goes through the copying constructor, so the clone has its own modes.
    /// </summary>
    public override CStepOperator Clone()
    {
      return new CSetPointMode(
                                EOCTypeParent,
                                EOCTypeChild,
                                Modes
                              );
    }

    public override bool Apply(CImageAnalysis analysis)
    {
      // Frame 0 is Apply, so name is this class's name, used as the trace category.
      string name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
      Trace.WriteLine(
                      "SetPoint mode {" +
                      string.Join<CFeatureMode>(",", Modes) + "}" +
                      "...",
                      name
                     );
      bool result;

      // The pattern root uses the type EOCNoType, and the parent/child types are resolved by name.
      // A name that is not found is passed on as whatever GetEOCTypeByName returns.
      CPattern Pattern = new CPattern(analysis.GetEOCTypeByID(CEOCType.EOCNoType));
      Pattern.LoadPatternNChilds(
                                  1,
                                  analysis.GetEOCTypeByName(EOCTypeParent),
                                  new CEOCType[]
                                    { analysis.GetEOCTypeByName(EOCTypeChild) },
                                  null
                                );

      COperator op = new COperatorSetPoints(Pattern);
      // No evaluator is needed: the EvaluatePairing of COperatorSetPoints returns true without
      // consulting one.
      op.PairingEvaluator = null;
      // COperatorSetPoints passes these modes through CFeatureMode.CloneArray onto each updated
      // element.
      op.FeatureModes = Modes;
      result = op.Apply(analysis.Graph.GetRoot());
      Trace.WriteLine("OK.", name);
      return result;
    }

    public override string ToString()
    {
      return "SetPointMode" +
             ":Parent=" + EOCTypeParent +
             ",Child=" + EOCTypeChild +
             ",Mode={" + string.Join<CFeatureMode>(",", Modes) + "}";
    }
  }
}
