/*
 * Holds the settings for a step that names a parent type, a big type and a small type, plus a
 * big-EOC size. Clone copies these settings, and Apply only writes a trace line and returns false,
 * leaving the analysis unchanged.
 */
using System.Diagnostics;

using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.Project;

namespace Agora.Model.OperatorLevel2
{
  public class CDeleteIncludedEOC : CStepOperator
  {
    private string eocTypeParent;
    private string eocTypeBig;
    private string eocTypeSmall;
    private double[] bigEOCSize;

    public string EOCTypeParent
    {
      get { return eocTypeParent; }
      set { eocTypeParent = value; }
    }

    public string EOCTypeBig
    {
      get { return eocTypeBig; }
      set { eocTypeBig = value; }
    }

    public string EOCTypeSmall
    {
      get { return eocTypeSmall; }
      set { eocTypeSmall = value; }
    }

    public double[] BigEOCSize
    {
      get { return bigEOCSize; }
      set { bigEOCSize = value; }
    }

    public override CStepOperator Clone()
    {
      CDeleteIncludedEOC clone = new CDeleteIncludedEOC();
      clone.EOCTypeParent = EOCTypeParent;
      clone.EOCTypeBig = EOCTypeBig;
      clone.EOCTypeSmall = EOCTypeSmall;
      // The strings are shared as they are; only the size array is cloned, and a null size stays
      // null.
      clone.BigEOCSize = (BigEOCSize == null) ? null : (double[])BigEOCSize.Clone();
      return clone;
    }

    public override bool Apply(CImageAnalysis analysis)
    {
      // name is the declaring class name, used as the trace category.
      string name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
      Trace.WriteLine("Delete included EOC...", name);

      return false;
    }
  }
}
