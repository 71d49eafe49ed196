using Agora.Model.Project;
using Agora.Model.ImageAnalysis;


namespace Agora.Model.OperatorLevel0
{
  public class COperatorSetPoints : COperator
  {
    public COperatorSetPoints(CPattern p) : base(p) { }

    /// <summary>
    /// Every match is accepted, so all parent/child pairs found by the pattern are updated.
    /// </summary>
    protected override bool EvaluatePairing()
    {
      return true;
    }

    /// <summary>
    /// Only the first pattern child is used. Its paired instance gets features recomputed from the
    /// configured modes.
    /// </summary>
    protected override void UpdateGraph()
    {
      var root = Pattern.Graph.Root;
      var pChild = root.Value.Childs.First;
      var instanceChild = pChild.Value.PairedWith;
      instanceChild.Value.Features = ComputeFeatures(instanceChild.Value);
    }

    /// <summary>
    /// The element's features recomputed from its children with the operator's modes, which it
    /// keeps.
    /// </summary>
    protected CFeatures ComputeFeatures(CEOC eoc)
    {
      eoc.FeatureModes = CFeatureMode.CloneArray(FeatureModes);
      eoc.ComputeFeatures();
      return eoc.Features;
    }
  }
}
