/*
 * Runs one fixed pass over a single image through the view model: set the project and images
 * directories, select mots01.png, create CC and WORD labels, run FindCC, then run Insert for WORD
 * with two CC children. Each operator is set up through its view-model property before its run
 * method is called, so the settings must come first. It ends by writing a debug image for WORD,
 * saving scenario and project, and reopening the project file.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Agora.ViewModel;
using Agora.Model;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;

using System.Diagnostics;

namespace TestInsert
{
    class Program
    {
        static void Main(string[] args)
        {
            Trace.Listeners.Clear();
            // Clearing first drops the default listener, so trace messages go only to standard
            // output (false selects stdout, not stderr).
            Trace.Listeners.Add(new ConsoleTraceListener(false));

            CViewModel lViewModel = new CViewModel();

            string lProjectDir = AppDomain.CurrentDomain.BaseDirectory;
            lViewModel.ProjectSetProjectDirectory(lProjectDir);

            string lImagesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images");
            lViewModel.ProjectSetImagesSubDirectory(lImagesDir);

            // The image must exist under BaseDirectory/images.
            string lImage = Path.Combine(lImagesDir, "mots01.png");
            lViewModel.ProjectSelectCurrentImage(lImage);

            // cc patterns

            lViewModel.MiscOperatorCreateLabel.EOCTypeName = "CC";
            lViewModel.MiscCreateLabel();

            // word pattern
            lViewModel.MiscOperatorCreateLabel.EOCTypeName = "WORD";
            lViewModel.MiscCreateLabel();


            lViewModel.L1OperatorFindCC.EOCTypeParent = "DOCUMENT";
            lViewModel.L1OperatorFindCC.EOCTypeNewCC = "CC";
            lViewModel.L1FindCC();

            // find subpattern
            lViewModel.L1OperatorInsert.EOCTypeParent = "DOCUMENT";
            lViewModel.L1OperatorInsert.EOCTypeNewEOC = "WORD";
            lViewModel.L1OperatorInsert.EOCTypeChilds = new string[] { "CC", "CC" };
            // Two rows of features, one per entry in EOCTypeChilds, each sized to the analysis
            // dimension count.
            lViewModel.L1OperatorInsert.Features = CFeatures.BuildArray(2, lViewModel.AnalysisGetDimensions().Length);
            lViewModel.L1OperatorInsert.Evaluator.PatternGraphComparators = null;
            lViewModel.L1OperatorInsert.Evaluator.GraphGraphComparators = CFeaturesComparator.BuildMatrix(2, 5);
            // Only this one comparator in the 2 by 5 matrix gets a MaxDistance.
            lViewModel.L1OperatorInsert.Evaluator.GraphGraphComparators[0][1].Comparators[0].a0b1.MaxDistance = 10;
            lViewModel.L1OperatorInsert.Evaluator.EnableRotation = false;
            lViewModel.L1OperatorInsert.Evaluator.EnableScaling = false;
            lViewModel.L1OperatorInsert.Evaluator.EnableTranslation = false;
            // One row of five zero coefficients, matching the five columns built above.
            lViewModel.L1OperatorInsert.Evaluator.Coefficients = new double[][] { new double[]{ 0,0,0,0,0} };
            lViewModel.L1OperatorInsert.Neighbouroud = null;
            lViewModel.L1OperatorInsert.Modes = CFeatureMode.BuildArray(lViewModel.AnalysisGetDimensions().Length);
            lViewModel.L1OperatorInsert.Loop = false;
            lViewModel.L1Insert();

            // generate the debug image
            lViewModel.AnalysisGenerateDebugImage("debug01.png", new List<string>(new string[] { "WORD" }));

            // save the model
            lViewModel.ProjectScenarioSave("scen01.xml");
            // ProjectOpen below reads back the file written here.
            lViewModel.ProjectSave("proj01.xml");

            // reload project
            lViewModel.ProjectOpen("proj01.xml");
        }
    }
}
