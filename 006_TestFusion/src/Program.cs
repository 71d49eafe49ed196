/*
 * Runs a fixed processing chain on one image from the images folder under the program's base
 * directory. It creates the CC and WORD labels, then runs L1FindCC to produce CC elements under
 * DOCUMENT, and L2Fusion to merge them into WORD elements. It then writes a debug image of the
 * WORD elements, saves the scenario, and saves and reopens the project.
 */
using System;
using Agora.ViewModel;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.ImageAnalysis;
using System.IO;

namespace TestFusion
{
    class Program
    {
        static void Main(string[] args)
        {
            // Replaces any configured trace listeners with one console listener, so the model's
            // trace output goes only to the console.
            System.Diagnostics.Trace.Listeners.Clear();
            System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.ConsoleTraceListener(false));
            CViewModel model = new CViewModel();
            model.ProjectSetProjectDirectory(AppDomain.CurrentDomain.BaseDirectory);
            model.ProjectSetImagesSubDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"));
            model.ProjectSelectCurrentImage(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"), "mots01.png"));
            model.MiscOperatorCreateLabel.EOCTypeName = "CC";
            model.MiscCreateLabel();
            model.MiscOperatorCreateLabel.EOCTypeName = "WORD";
            model.MiscCreateLabel();
            model.L1OperatorFindCC.EOCTypeParent = "DOCUMENT";
            model.L1OperatorFindCC.EOCTypeNewCC = "CC";
            model.L1FindCC();
            model.L2OperatorFusion.EOCTypeParent = "DOCUMENT";
            model.L2OperatorFusion.EOCTypeChilds = "CC";
            model.L2OperatorFusion.EOCTypeNewEOC = "WORD";
            model.L2OperatorFusion.Comparator = new CFeaturesComparator(model.AnalysisGetDimensions().Length);
            // Only the first comparator's MaxDistance is changed.
            model.L2OperatorFusion.Comparator.Comparators[0].b0a1.MaxDistance = 20;
            model.L2OperatorFusion.Neighbouroud = null;
            model.L2OperatorFusion.Modes = CFeatureMode.BuildArray(model.AnalysisGetDimensions().Length);            
            model.L2Fusion();
            model.AnalysisGenerateDebugImage("debug01.png", new System.Collections.Generic.List<string>(new string[] { "WORD" }));
            model.ProjectScenarioSave("scen01.xml");

            // Saving and then reopening the same file makes a project round trip.
            model.ProjectSave("proj01.xml");
            model.ProjectOpen("proj01.xml");
        }
    }
}
