/*
 * Runs each sample program under mono, loads the project or scenario it wrote and checks the
 * contents, then exercises the view model's checks on a fresh project folder. Run finds the
 * repository root by walking up to Agora.sln and deletes the expected outputs in the program's
 * build folder. It then starts the program in a new working folder and fails on a timeout or a
 * non-zero exit code. The outputs are read afterwards from the build folder, not from the working
 * folder. The view-model tests open a project through Open and expect each bad call to throw
 * CExceptionViewModel with the description of its type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel2;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;
using Agora.ViewModel;
using Xunit;

namespace AgoraTests
{
    /// <summary>
    /// Runs the sample programs as their users run them and reads back what they wrote, and
    /// meets the checks of the view model as a program would.
    /// </summary>
    public class ProgramTests
    {
        #region Programs

        /// <summary>
        /// Runs the built program of that folder with mono and returns the folder it ran in.
        /// </summary>
        private static string Run(string folder, string assembly, params string[] outputs)
        {
            // CodeBase is a URI, so LocalPath turns it into a file path. The name of the folder
            // above the test folder is taken as the build configuration, so that
            // .../bin/Debug/net48 gives Debug.
            string testDir = Path.GetDirectoryName(new Uri(typeof(ProgramTests).Assembly.CodeBase).LocalPath);
            string configuration = Path.GetFileName(Path.GetDirectoryName(testDir));
            string root = testDir;
            while (!File.Exists(Path.Combine(root, "Agora.sln")))
            {
                root = Path.GetDirectoryName(root);
                // GetDirectoryName returns null at the filesystem root, so a tree without
                // Agora.sln fails here instead of looping forever.
                Assert.NotNull(root);
            }
            string dir = Path.Combine(root, folder, "bin", configuration, "net48");
            foreach (string output in outputs)
            {
                // Old outputs are removed first so that a stale file cannot pass the test;
                // File.Delete does nothing when the file is missing.
                File.Delete(Path.Combine(dir, output));
            }

            // The path is quoted so that a folder name with spaces stays a single argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, assembly + ".exe") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.WorkingDirectory = TestPage.NewFolder();
            using (Process process = Process.Start(info))
            {
                // Both streams are read asynchronously from the start, so a program that fills one
                // pipe cannot stall while the test waits on the other.
                var stdout = process.StandardOutput.ReadToEndAsync();
                var stderr = process.StandardError.ReadToEndAsync();
                // 180000 ms is three minutes; a program still running after that is killed and the
                // test fails.
                if (!process.WaitForExit(180000))
                {
                    process.Kill();
                    Assert.True(false, assembly + " did not end");
                }
                // The wait without a timeout also lets the redirected output finish, so stdout and
                // stderr are complete in the failure message.
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, assembly + " exited with " + process.ExitCode + "\n" + stdout.Result + stderr.Result);
            }
            return dir;
        }

        /// <summary>
        /// counts holds "LABEL=n" items; childs, the number of children of each element of the
        /// first label, left to right; (x, y) a point of the debug image on a box of that label.
        /// </summary>
        [Theory]
        [InlineData("003_TestClassifyByPosition", "TestClassifyByPosition", "CHAR=1", "1", 20, 10)]
        [InlineData("004_TestClassifyBySize", "TestClassifyBySize", "SQUARE=2", "1,1", 10, 15)]
        [InlineData("005_TestClassifyBySize", "TestClassifyBySize2", "CHAR=2", "1,1", 20, 10)]
        [InlineData("006_TestFusion", "TestFusion", "WORD=2", "3,2", 10, 20)]
        [InlineData("007_TestInsert", "TestInsert", "WORD=2", "2,2", 10, 20)]
        [InlineData("008_TestIntersection", "TestIntersection", "IMAGE=2,INTERSECT=1", "2,2", 40, 45)]
        public void ProgramWritesAProjectThatLoadsBackWithItsElements(string folder, string assembly, string counts, string childs, int x, int y)
        {
            // These are the three files the samples write: the debug image, the scenario and the
            // project.
            string dir = Run(folder, assembly, "debug01.png", "scen01.xml", "proj01.xml");

            CProject project = CProject.Load(Path.Combine(dir, "proj01.xml"));

            CImageAnalysis analysis = project.Scenario.Analysis;
            // Worked case: "IMAGE=2,INTERSECT=1" checks for 2 IMAGE and 1 INTERSECT, and childs
            // "2,2" is then read for IMAGE, the first label.
            string[] items = counts.Split(',');
            foreach (string item in items)
            {
                string[] pair = item.Split('=');
                Assert.Equal(int.Parse(pair[1]), TestPage.Count(analysis, pair[0]));
            }
            List<CEOC> first = TestPage.Elements(analysis, items[0].Split('=')[0]);
            Assert.Equal(childs, string.Join(",", first.OrderBy(e => e.BoundingBox.Left).ThenBy(e => e.BoundingBox.Top).Select(e => e.Childs.Count)));
            using (Bitmap debug = new Bitmap(Path.Combine(dir, "debug01.png")))
            {
                Assert.Equal(Color.Red.ToArgb(), debug.GetPixel(x, y).ToArgb());
            }
        }

        [Fact]
        public void ScenarioProgramWritesItsThreeSteps()
        {
            string dir = Run("009_TestScenarioXML", "TestScenarioXML", "s01.xml");

            CScenario scenario = CScenario.Load(Path.Combine(dir, "s01.xml"));

            Assert.Equal(new[] { 1, 2, 3, 4 }, scenario.Dimensions);
            Assert.Equal(3, scenario.Steps.Count);
            Assert.Equal("CHILD", Assert.IsType<CCreateLabel>(scenario.Steps[0].Operator).EOCTypeName);
            Assert.Equal("NEW", Assert.IsType<CCreateLabel>(scenario.Steps[1].Operator).EOCTypeName);
            CClassifyByFeatures classify = Assert.IsType<CClassifyByFeatures>(scenario.Steps[2].Operator);
            Assert.Equal("CHILD", classify.EOCTypeChild);
            Assert.Equal("NEW", classify.EOCTypeNewEOC);
            Assert.Equal(CClassifyByFeatures.ClassificationType.ClassifyByPosition, classify.Type);
            Assert.Equal(new double[] { 1, 2, 3, 4 }, classify.ChildFeatures.b);
        }

        #endregion

        #region View model checks

        private static void Throws(CExceptionViewModel.Type type, Action action)
        {
            CExceptionViewModel e = Assert.Throws<CExceptionViewModel>(action);
            // Only the start of the message is compared, so any text after the description does
            // not matter.
            Assert.StartsWith(CExceptionViewModel.Description[(int)type], e.Message);
        }

        /// <summary>
        /// A view model on a new project folder holding one page in images/.
        /// </summary>
        private static CViewModel Open(out string dir)
        {
            dir = TestPage.NewFolder();
            TestPage.Write(Path.Combine(dir, "images"), "page.png", 60, 40, new Rectangle(10, 10, 8, 8));
            CViewModel model = new CViewModel();
            // The project folder is set before the images folder, because the images folder must
            // lie inside it.
            model.ProjectSetProjectDirectory(dir);
            model.ProjectSetImagesSubDirectory(Path.Combine(dir, "images"));
            return model;
        }

        [Fact]
        public void ImagesFolderAndImageMustBeInTheProject()
        {
            string dir;
            CViewModel model = Open(out dir);
            string outside = TestPage.NewFolder();
            TestPage.Write(outside, "page.png", 60, 40);
            // dir + "2" is a sibling folder whose path begins with dir's path, and it must still
            // count as outside the project.
            TestPage.Write(dir + "2", "page.png", 60, 40);

            Throws(CExceptionViewModel.Type.ProjectSubDirectoryNotInProjectDirectory, () => model.ProjectSetImagesSubDirectory(outside));
            Throws(CExceptionViewModel.Type.ProjectSubDirectoryNotInProjectDirectory, () => model.ProjectSetImagesSubDirectory(dir + "2"));
            // The project folder itself is not accepted as its own images folder.
            Throws(CExceptionViewModel.Type.ProjectSubDirectoryNotInProjectDirectory, () => model.ProjectSetImagesSubDirectory(dir));
            Throws(CExceptionViewModel.Type.ProjectCurrentImageNotExisting, () => model.ProjectSelectCurrentImage(Path.Combine(outside, "page.png")));
            // An image must exist and must lie in the images folder. page.png under images is the
            // only one, so it gets number 0.
            Throws(CExceptionViewModel.Type.ProjectCurrentImageNotExisting, () => model.ProjectSelectCurrentImage(Path.Combine(dir, "images", "none.png")));
            model.ProjectSelectCurrentImage(Path.Combine(dir, "images", "page.png"));
            Assert.Equal(0, model.Project.CurrentImageNum);
        }

        [Fact]
        public void ProjectAndScenarioFilesThatCannotBeReadOrWritten()
        {
            string dir;
            CViewModel model = Open(out dir);
            model.ProjectSelectCurrentImage(Path.Combine(dir, "images", "page.png"));
            // The XML is truncated, so the load fails while parsing rather than while opening the
            // file.
            File.WriteAllText(Path.Combine(dir, "broken.xml"), "<CProject><CurrentImageNum>x");

            Throws(CExceptionViewModel.Type.ProjectCannotLoad, () => model.ProjectOpen("none.xml"));
            Throws(CExceptionViewModel.Type.ProjectCannotLoad, () => model.ProjectOpen("broken.xml"));
            // Saving into a missing folder fails instead of creating the folder, as the last check
            // confirms.
            Throws(CExceptionViewModel.Type.ProjectCannotSave, () => model.ProjectSave(Path.Combine("none", "proj01.xml")));
            Throws(CExceptionViewModel.Type.ScenarioCannotSave, () => model.ProjectScenarioSave(Path.Combine("none", "scen01.xml")));
            Assert.False(Directory.Exists(Path.Combine(dir, "none")));
        }

        [Fact]
        public void DimensionsAndDebugImageNeedAnImage()
        {
            string dir;
            CViewModel model = Open(out dir);

            // No image has been selected yet, so no dimensions are set. The debug image needs them
            // too, so it is not written.
            Throws(CExceptionViewModel.Type.ScenarioDimensionsNotSet, () => model.AnalysisGetDimensions());
            Throws(CExceptionViewModel.Type.ScenarioDimensionsNotSet, () => model.AnalysisGenerateDebugImage("debug01.png", new List<string> { "CC" }));
            Assert.False(File.Exists(Path.Combine(dir, "debug01.png")));
        }

        #endregion
    }
}
