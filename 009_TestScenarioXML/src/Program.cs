/*
 * Builds a four-dimension scenario from an image, adds two label-creation steps and then one
 * feature-classification step, saves it as XML and loads that file back to exercise the round
 * trip.
 */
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

      scen.Dimensions = new int[] { (int)CDimensionType.EUCLIDIAN_X, (int)CDimensionType.EUCLIDIAN_Y, (int)CDimensionType.RANGEMAP_X, (int)CDimensionType.RANGEMAP_Y };
      // The path is resolved against the application's base directory, so the image must sit
      // beside the executable, not in the working directory.
      scen.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sizes01.jpg"));

      CScenarioStep step;

      CCreateLabel createLabelChild = new CCreateLabel("CHILD");
      step = new CScenarioStep(createLabelChild);
      scen.AddStep(step);

      CCreateLabel createLabelNew = new CCreateLabel("NEW");
      step = new CScenarioStep(createLabelNew);
      scen.AddStep(step);
      
      CClassifyByFeatures classify = new CClassifyByFeatures();

      // Both arrays hold four values, as does the single coefficient row, matching the
      // comparator's size of 4.
      classify.ChildFeatures = new CFeatures(new double[] { 0, 0, 0, 0 }, new double[] { 1, 2, 3, 4 });
      classify.Comparator = new CFeaturesComparator(4);
      classify.Coefficients = new double[][] { new double[] { 1, 1, 1, 1 } };
      // These type names reuse the strings given to the two label steps.
      classify.EOCTypeChild = "CHILD";
      classify.EOCTypeNewEOC = "NEW";
      classify.EOCTypeParent = "DOCUMENT";
      classify.Type = CClassifyByFeatures.ClassificationType.ClassifyByPosition;
      step = new CScenarioStep(classify);
      scen.AddStep(step);

      scen.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "s01.xml"));

      CScenario.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "s01.xml"));

    }
  }
}
