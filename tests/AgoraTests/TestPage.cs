using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;
using Agora.Model.Utils;

// The model keeps the current project, image and cache in static fields: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AgoraTests
{
    /// <summary>
    /// Makes page images of black rectangles on white in a folder of their own, and reads the
    /// elements of an analysis back.
    /// </summary>
    public static class TestPage
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "agora-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a 32bpp PNG of the given size with the rectangles filled in black.
        /// </summary>
        public static string Write(string dir, string name, int width, int height, params Rectangle[] shapes)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            using (Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                foreach (Rectangle r in shapes)
                {
                    g.FillRectangle(Brushes.Black, r);
                }
                image.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// A scenario initialized on a new page holding the rectangles, with no project folder.
        /// </summary>
        public static CScenario Scenario(int width, int height, params Rectangle[] shapes)
        {
            GLOBALDATA.ProjectDirectory = null;
            CScenario scenario = new CScenario();
            scenario.Init(Write(NewFolder(), "page.png", width, height, shapes));
            return scenario;
        }

        /// <summary>
        /// FindCC of CC under DOCUMENT, with the fixed threshold or Sauvola's.
        /// </summary>
        public static Agora.Model.OperatorLevel1.CFindCC FindCC(bool sauvola = false)
        {
            return new Agora.Model.OperatorLevel1.CFindCC("DOCUMENT", "CC", 150, 12, 0.5f, 128, sauvola, 1, 1, false);
        }

        /// <summary>
        /// A project in dir on the images of its pages folder, in name order, the first current.
        /// </summary>
        public static CProject Project(string dir)
        {
            CProject project = new CProject();
            project.SetDirectory(dir);
            project.SetImagesSubDirectory("pages");
            project.ImageFilenames.Sort();
            project.SetCurrentImage(0);
            return project;
        }

        /// <summary>
        /// A 200x100 page holding the rectangles, the labels created and its CC found.
        /// </summary>
        public static CScenario Labelled(Rectangle[] shapes, params string[] labels)
        {
            CScenario s = Scenario(200, 100, shapes);
            foreach (string label in labels)
            {
                Add(s, new CCreateLabel(label));
            }
            Add(s, FindCC());
            return s;
        }

        public static void Add(CScenario scenario, params CStepOperator[] ops)
        {
            foreach (CStepOperator op in ops)
            {
                scenario.AddStep(new CScenarioStep(op));
            }
        }

        /// <summary>
        /// The elements of that label, breadth first.
        /// </summary>
        public static List<CEOC> Elements(CImageAnalysis analysis, string label)
        {
            List<CEOC> res = new List<CEOC>();
            CBFS bfs = new CBFS();
            bfs.Start(analysis.Graph.GetRoot());
            CEOC eoc;
            while ((eoc = bfs.GetNext()) != null)
            {
                if (eoc.Eoctype != null && eoc.Eoctype.TypeName == label)
                {
                    res.Add(eoc);
                }
            }
            return res;
        }

        public static int Count(CImageAnalysis analysis, string label)
        {
            return Elements(analysis, label).Count;
        }
    }
}
