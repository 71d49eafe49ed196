/*
 * Runs a fixed analysis pipeline on one image from the executable's folder. It creates the CC and
 * CHAR labels, finds connected components labelled CC under DOCUMENT, then classifies those CC
 * children into CHAR by feature comparison. It then writes a debug image of the CHAR results,
 * saves scenario and project files, and reopens the project.
 */
using System;
using Agora.ViewModel;
using System.Collections.Generic;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using System.IO;
using Agora.Model.OperatorLevel2;
using System.Diagnostics;

namespace TestClassifyByPosition {
    class Program {
        static void Main(string[] args) {
            Trace.Listeners.Clear();
            // Passing false sends trace output to standard output rather than standard error.
            Trace.Listeners.Add(new ConsoleTraceListener(false));
            var viewModel = new CViewModel();
            // All paths hang off the executable's directory, so images/sizes01.png must sit beside
            // it.
            viewModel.ProjectSetProjectDirectory(AppDomain.CurrentDomain.BaseDirectory);
            viewModel.ProjectSetImagesSubDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"));
            viewModel.ProjectSelectCurrentImage(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"), "sizes01.png"));

            // The same label operator is reused: each type name is set before its create call.
            viewModel.MiscOperatorCreateLabel.EOCTypeName = "CC";
            viewModel.MiscCreateLabel();
            viewModel.MiscOperatorCreateLabel.EOCTypeName = "CHAR";
            viewModel.MiscCreateLabel();

            viewModel.L1OperatorFindCC.EOCTypeParent = "DOCUMENT";
            viewModel.L1OperatorFindCC.EOCTypeNewCC = "CC";
            viewModel.L1FindCC();

            viewModel.L2OperatorClassifyByFeatures.EOCTypeParent = "DOCUMENT";
            viewModel.L2OperatorClassifyByFeatures.EOCTypeChild = "CC";
            viewModel.L2OperatorClassifyByFeatures.EOCTypeNewEOC = "CHAR";
            // Only the first two feature entries are nonzero, matching the coefficient row that
            // weights just those two.
            viewModel.L2OperatorClassifyByFeatures.ChildFeatures = new CFeatures(new double[] { 20, 5, 0, 0, 0 }, new double[] { 30, 15, 0, 0, 0 });
            viewModel.L2OperatorClassifyByFeatures.Coefficients = new double[][] { new double[] { 1, 1, 0, 0, 0 } };
            viewModel.L2OperatorClassifyByFeatures.Comparator = new CFeaturesComparator(viewModel.AnalysisGetDimensions().Length);
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[0].a0a1.MaxDistance = 5;
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[0].b0b1.MaxDistance = 5;
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[1].a0a1.MaxDistance = 5;
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[1].b0b1.MaxDistance = 5;
            viewModel.L2ClassifyByFeatures();

            viewModel.AnalysisGenerateDebugImage("debug01.png", new List<string>(new string[] { "CHAR" }));

            // Reopening the project file just saved exercises a save-and-load round trip.
            viewModel.ProjectScenarioSave("scen01.xml");
            viewModel.ProjectSave("proj01.xml");
            viewModel.ProjectOpen("proj01.xml");
        }
    }
}
