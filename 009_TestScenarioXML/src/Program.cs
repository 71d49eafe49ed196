using System;
using System.IO;

using Agora.Model;
using Agora.Model.Project;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorMisc;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorLevel2;

namespace TestScenarioXML
{
  class Program
  {
    static void Main(string[] args)
    {
      CScenario scen = new CScenario();

      scen.Dimensions = new int[] { 1, 2, 3, 4 };
      // Both files are resolved beside the program, not the working directory.
      scen.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sizes01.jpg"));

      CScenarioStep step;

      CCreateLabel createLabelChild = new CCreateLabel("CHILD");
      step = new CScenarioStep(createLabelChild);
      scen.AddStep(step);

      CCreateLabel createLabelNew = new CCreateLabel("NEW");
      step = new CScenarioStep(createLabelNew);
      scen.AddStep(step);
      
      // The child and new-object type names must match the labels created by the two earlier
      // steps, so those steps are added first.
      CClassifyByFeatures neweoc = new CClassifyByFeatures();

      // Four feature bounds, matching the comparator size and the four coefficients.
      neweoc.ChildFeatures = new CFeatures(new double[] { 0, 0, 0, 0 }, new double[] { 1, 2, 3, 4 });
      neweoc.Comparator = new CFeaturesComparator(4);
      neweoc.Coefficients = new double[][] { new double[] { 1, 1, 1, 1 } };
      neweoc.EOCTypeChild = "CHILD";
      neweoc.EOCTypeNewEOC = "NEW";
      neweoc.EOCTypeParent = "DOCUMENT";
      neweoc.Type = CClassifyByFeatures.ClassificationType.ClassifyByPosition;
      step = new CScenarioStep(neweoc);
      scen.AddStep(step);

      scen.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "s01.xml"));

      // Reloads the file just written, so the XML round trip is exercised; the loaded scenario is
      // not compared against the original.
      CScenario scen2 = CScenario.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "s01.xml"));

    }
  }
}
