using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorLevel3;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;

using GUI.L3Operations;
using GUI.MiscOperations;

namespace SpacingExample
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Trace.Listeners.Clear();
            // Passing false sends trace output to standard output rather than standard error.
            Trace.Listeners.Add(new ConsoleTraceListener(false));
            Application.EnableVisualStyles();

            // The project folder is the program's own folder. The page lives in "pages", because
            // the export writes its own images/ and alto/ folders under the project folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string page = Path.Combine(Path.Combine(dir, "pages"), "page01.png");
            CProject project = new CProject();
            project.SetDirectory(dir);
            project.SetImagesSubDirectory("pages");
            project.SetCurrentImage(page);
            CScenario scenario = project.Scenario;

            // Labels first: every later step names them.
            foreach (string label in new string[] { "CC", "WORD", "LINE" })
            {
                scenario.AddStep(new CScenarioStep(new CCreateLabel(label)));
            }

            CFindCC findCC = new CFindCC();
            findCC.EOCTypeParent = "DOCUMENT";
            findCC.EOCTypeNewCC = "CC";
            scenario.AddStep(new CScenarioStep(findCC));

            // Letters are 4 px apart inside a word and 16 px apart between words: the right edge
            // of one letter and the left edge of the next may be 8 px apart, on the same line
            // (tops within 5 px).
            CImageAnalysis analysis = scenario.Analysis;
            int nbDim = analysis.GetDimensions().Length;
            CFeaturesComparator comparator = new CFeaturesComparator(nbDim);
            comparator.Comparators[analysis.GetDimensionIndex(CDimensionType.EUCLIDIAN_X)].b0a1.MaxDistance = 8;
            comparator.Comparators[analysis.GetDimensionIndex(CDimensionType.EUCLIDIAN_Y)].a0a1.MaxDistance = 5;
            scenario.AddStep(new CScenarioStep(new Agora.Model.OperatorLevel2.CFusion("DOCUMENT", "CC", "WORD",
                comparator, null, CFeatureMode.BuildArray(nbDim))));

            // The labels the dialogs offer: every label of the analysis but the one of id 0.
            List<string> labels = new List<string>();
            foreach (CEOCType type in scenario.Analysis.EOCTypes)
            {
                if (type.Type != CEOCType.EOCNoType)
                {
                    labels.Add(type.TypeName);
                }
            }

            // WORDs side by side become LINE elements; the user gives the spacing and tolerance.
            EuclidianSpacing spacing = new EuclidianSpacing();
            spacing.Operator = new CEuclidianSpacing("DOCUMENT", "WORD", "WORD", "LINE", true,
                CEuclidianSpacing.SpacingType.Maximum, 0, 0, 0, 0, false);
            spacing.Labels = labels;
            spacing.NbDimensions = nbDim;
            spacing.OriginalImage = new Bitmap(page);
            if (spacing.ShowDialog() == DialogResult.OK)
            {
                Trace.WriteLine("Spacing step: " + spacing.Operator.ToString());
                scenario.AddStep(new CScenarioStep(spacing.Operator));
            }

            ExportResults export = new ExportResults();
            export.Labels = labels;
            if (export.ShowDialog() == DialogResult.OK)
            {
                scenario.AddStep(new CScenarioStep(new CExportResults(export.LabelsAltoBlock, export.LabelsAltoLine,
                    export.LabelsAltoWord, export.LabelsAltoString, export.LabelsAltoIllustration,
                    export.AltoGenerateThumbnails, export.AltoThumbnailsJPEGFormat, export.AltoThumbnailsPrefixOriginalFilename)));
                Trace.WriteLine("ALTO file: " + Path.Combine(Path.Combine(dir, "alto"), "00000.xml"));
            }

            project.ScenarioSave("scenario.xml");
            project.Save(Path.Combine(dir, "project.xml"));
            Trace.WriteLine("Scenario and project saved in " + dir);
        }
    }
}
