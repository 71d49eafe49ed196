/*
 * Runs a fixed image-analysis pipeline through one CViewModel, traced to the console. It points
 * the project at the executable's folder and its images subfolder, selects test01.png, and creates
 * the CC, IMAGE and INTERSECT labels. A level-1 find step adds CC elements under DOCUMENT, two
 * level-1 insert passes group pairs of CC into IMAGE, and a level-2 intersect combines pairs of
 * IMAGE into INTERSECT. Each step uses the element types made by the step before it, so the order
 * matters. The run ends by writing a debug image, saving the scenario and project, and reopening
 * the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using Agora;
using Agora.ViewModel;

using Agora.Model;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorLevel2;
using Agora.Model.OperatorLevel3;

namespace TestIntersection
{
    class Program
    {
        static void Main(string[] args)
        {
            // Clearing first drops the default listener, so trace output goes only to standard
            // output; false selects stdout rather than stderr.
            Trace.Listeners.Clear();
            Trace.Listeners.Add(new ConsoleTraceListener(false));

            CViewModel oViewModel = new CViewModel();

            oViewModel.ProjectSetProjectDirectory(
                AppDomain.CurrentDomain.BaseDirectory);

            // The paths come from the executable's directory, so the images folder must sit beside
            // the binary.
            oViewModel.ProjectSetImagesSubDirectory(
                Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory, "images"));

            oViewModel.ProjectSelectCurrentImage(
                Path.Combine(
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"), "test01.png"));

            // The same operator object is reused, so each MiscCreateLabel call takes the type name
            // set just before it.
            oViewModel.MiscOperatorCreateLabel.EOCTypeName = "CC";
            oViewModel.MiscCreateLabel();

            oViewModel.MiscOperatorCreateLabel.EOCTypeName = "IMAGE";
            oViewModel.MiscCreateLabel();

            oViewModel.MiscOperatorCreateLabel.EOCTypeName = "INTERSECT";
            oViewModel.MiscCreateLabel();

            oViewModel.L1OperatorFindCC.EOCTypeParent = "DOCUMENT";
            oViewModel.L1OperatorFindCC.EOCTypeNewCC = "CC";
            oViewModel.L1FindCC();

            oViewModel.L1OperatorInsert.EOCTypeParent = ("DOCUMENT");
            oViewModel.L1OperatorInsert.EOCTypeNewEOC = ("IMAGE");
            oViewModel.L1OperatorInsert.EOCTypeChilds = new string[] { "CC", "CC" };
            // This array is sized from the dimension count, like Modes below.
            oViewModel.L1OperatorInsert.Features = CFeatures.BuildArray(2, oViewModel.AnalysisGetDimensions().Length);
            oViewModel.L1OperatorInsert.Evaluator.PatternGraphComparators = null;
            // Of this matrix only entry [0][1] is tuned, and that entry pairs the first child with
            // the second.
            oViewModel.L1OperatorInsert.Evaluator.GraphGraphComparators = CFeaturesComparator.BuildMatrix(2, 5);
            oViewModel.L1OperatorInsert.Evaluator.GraphGraphComparators[0][1].Comparators[0].a0a1.MaxDistance = 5.0d;
            oViewModel.L1OperatorInsert.Evaluator.EnableRotation = false;
            oViewModel.L1OperatorInsert.Evaluator.EnableScaling = false;
            oViewModel.L1OperatorInsert.Evaluator.EnableTranslation = false;
            oViewModel.L1OperatorInsert.Evaluator.Coefficients = null;
            oViewModel.L1OperatorInsert.Neighbouroud = null;
            oViewModel.L1OperatorInsert.Modes = CFeatureMode.BuildArray(oViewModel.AnalysisGetDimensions().Length);
            oViewModel.L1OperatorInsert.Loop = false;
            oViewModel.L1Insert();

            // The evaluator keeps its earlier settings, so this second pass lifts comparator 0's
            // limit and caps comparator 1 at 5.0 instead.
            oViewModel.L1OperatorInsert.Evaluator.GraphGraphComparators[0][1].Comparators[0].a0a1.MaxDistance = double.PositiveInfinity;
            oViewModel.L1OperatorInsert.Evaluator.GraphGraphComparators[0][1].Comparators[1].a0a1.MaxDistance = 5.0d;
            oViewModel.L1Insert();

            oViewModel.L2OperatorIntersect.EOCTypeParent = "DOCUMENT";
            oViewModel.L2OperatorIntersect.EOCTypeNewEOC = "INTERSECT";
            oViewModel.L2OperatorIntersect.EOCTypeChilds = new string[] { "IMAGE", "IMAGE" };
            oViewModel.L2OperatorIntersect.Coefficients = new double[1][];
            // Unset entries stay 0, so only the first two dimensions get weight 1.0; fewer than
            // two dimensions would throw IndexOutOfRangeException.
            oViewModel.L2OperatorIntersect.Coefficients[0] = new double[oViewModel.AnalysisGetDimensions().Length];
            oViewModel.L2OperatorIntersect.Coefficients[0][0] = 1.0d;
            oViewModel.L2OperatorIntersect.Coefficients[0][1] = 1.0d;
            oViewModel.L2OperatorIntersect.Modes =
                CFeatureMode.BuildArray(oViewModel.AnalysisGetDimensions().Length);
            oViewModel.L2OperatorIntersect.Neighbouroud = null;
            oViewModel.L2Intersect();

            oViewModel.AnalysisGenerateDebugImage("debug01.png", 
                new List<string>(new string[]{ "IMAGE", "INTERSECT"}));

            oViewModel.ProjectScenarioSave("scen01.xml");
            oViewModel.ProjectSave("proj01.xml");
            // This reloads the project from the file just written.
            oViewModel.ProjectOpen("proj01.xml");
        }
    }
}
