/*
 * Runs a console test of the Agora view model. It points a project at the executable's folder and
 * its images subfolder, selects one image and creates the CC and CHAR labels. It then finds
 * connected components under DOCUMENT as CC and classifies those CC children into CHAR by size.
 * Finally it writes a debug image of the CHAR elements, saves scenario and project files, and
 * reopens the project.
 */
using System;
using Agora;
using Agora.ViewModel;
using Agora.Model.OperatorLevel0.Pairing;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Agora.Model.ImageAnalysis;
namespace TestClassifyBySize
{
    class Program
    {
        static void Main(string[] args)
        {
            // Sends Trace output to the console, and the false argument writes it to standard
            // output rather than standard error.
            Trace.Listeners.Clear();
            Trace.Listeners.Add(new ConsoleTraceListener(false));
            CViewModel viewModel = new CViewModel();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string dirImages = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"images");
            viewModel.ProjectSetProjectDirectory(dir);
            viewModel.ProjectSetImagesSubDirectory(dirImages);
            

            viewModel.ProjectSelectCurrentImage(Path.Combine(dirImages, "sizes01.png"));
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
            // The second array sets the first two features to 10, which is the reference that the
            // size tolerances below are measured from.
            viewModel.L2OperatorClassifyByFeatures.ChildFeatures = new CFeatures(new double[5], new double[5]{10,10,0,0,0});
            viewModel.L2OperatorClassifyByFeatures.Coefficients = new double[1][];
            // A single coefficient row weights only the first two features, leaving the other
            // three at zero.
            viewModel.L2OperatorClassifyByFeatures.Coefficients[0]= new double[5] { 1, 1, 0, 0, 0 };
            // The comparator is sized by the analysis dimension count, and Comparators[0] and [1]
            // are indexed below, so that count must be at least two.
            viewModel.L2OperatorClassifyByFeatures.Comparator = new CFeaturesComparator(viewModel.AnalysisGetDimensions().Length);
            // Each tolerance is 2, so with ClassifyBySize classification a CC is meant to become CHAR
            // when its first two features fall within 2 of the reference 10.
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[0].a0a1.MaxDistance = 2;
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[0].b0b1.MaxDistance = 2;
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[1].a0a1.MaxDistance = 2;
            viewModel.L2OperatorClassifyByFeatures.Comparator.Comparators[1].b0b1.MaxDistance = 2;
            viewModel.L2OperatorClassifyByFeatures.Type = Agora.Model.OperatorLevel2.CClassifyByFeatures.ClassificationType.ClassifyBySize;
            viewModel.L2ClassifyByFeatures();

            // Only elements of type CHAR are drawn into the debug image.
            viewModel.AnalysisGenerateDebugImage("debug01.png",new List<string>(){"CHAR"});
            viewModel.ProjectScenarioSave("scen01.xml");
            viewModel.ProjectSave("proj01.xml");
            // Reads back the project file written on the previous line.
            viewModel.ProjectOpen("proj01.xml");
        }
    }
}
