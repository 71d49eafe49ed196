/*
 * Exercises step operators on small generated pages through the TestPage helpers: each test builds
 * a scenario on a page of black rectangles, creates labels and finds the CC, then adds steps or
 * applies operators directly and walks the element graph breadth first to check labels, counts and
 * bounding boxes. Steps passed to TestPage.Add are already reflected in the analysis when the
 * asserts run, while the level-1 Classify and Fusion operators are run by calling Apply on the
 * analysis. The project tests write images into a pages folder, then run, save or reload a whole
 * project and check its files and state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorLevel3;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;
using Xunit;

namespace AgoraTests
{
    /// <summary>
    /// The other steps: labels and deletion, features, the compound level-3 steps, the
    /// whole-project run and the level-1 steps that a caller applies itself.
    /// </summary>
    public class StepTests
    {
        #region Pages

        /// <summary>
        /// Each CC wrapped in an element of the given label.
        /// </summary>
        private static CInsert Wrap(string label)
        {
            // With the three CC of a page, every CC ends up under its own element of the label,
            // which the later tests then delete, recompute or pair.
            return new CInsert("DOCUMENT", new string[] { "CC" }, label, CFeatures.BuildArray(1, 5), new CPairingEvaluator(), null, CFeatureMode.BuildArray(5), true);
        }

        /// <summary>
        /// Builds a bare element with five features and the given children in order, so tests can
        /// nest elements by hand without running any step.
        /// </summary>
        private static CEOC Element(CEOCType type, params CEOC[] childs)
        {
            CEOC e = new CEOC(type);
            e.Features = new CFeatures(5);
            foreach (CEOC c in childs)
            {
                e.AddChild(c);
            }
            return e;
        }

        /// <summary>
        /// Three 6x10 boxes on one row with lefts 10, 20 and 60: the first gap is 4 pixels (16 to
        /// 20) and the second is 34 (26 to 60), so only the first two fall within a spacing of 10.
        /// </summary>
        private static readonly Rectangle[] Three = { new Rectangle(10, 10, 6, 10), new Rectangle(20, 10, 6, 10), new Rectangle(60, 10, 6, 10) };

        #endregion

        #region Labels and deletion

        [Fact]
        public void DeleteLabelRemovesIt()
        {
            CScenario s = TestPage.Labelled(Three, "CC", "TMP");
            // The label is given in lower case, and the test expects it to remove TMP anyway.
            TestPage.Add(s, new CDeleteLabel("tmp"));

            Assert.Null(s.Analysis.GetEOCTypeByName("TMP"));
            Assert.NotNull(s.Analysis.GetEOCTypeByName("CC"));
            // Deleting a label that no longer exists reports no change.
            Assert.False(new CDeleteLabel("TMP").Apply(s.Analysis));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeleteKeepsOrDropsTheChildren(bool deleteAll)
        {
            CScenario s = TestPage.Labelled(Three, "CC", "BOX");
            // The delete flag decides what happens to the CC under each BOX: false keeps all three
            // as direct children of the root, true drops them with their parent.
            TestPage.Add(s, Wrap("BOX"), new CDelete("DOCUMENT", "BOX", deleteAll, false));

            CEOC root = s.Analysis.Graph.GetRoot();
            Assert.Equal(0, TestPage.Count(s.Analysis, "BOX"));
            Assert.Equal(deleteAll ? 0 : 3, root.Childs.Count(c => c.Eoctype.TypeName == "CC"));
            // Children moved up must point back to the root, so parent and child links stay in
            // step.
            Assert.All(root.Childs, c => Assert.Same(root, c.Parent));
        }

        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 1)]
        public void DeleteLoopsUntilNothingIsLeft(bool loop, int boxes)
        {
            CScenario s = TestPage.Labelled(Three, "CC", "BOX");
            CImageAnalysis analysis = s.Analysis;
            CEOCType box = analysis.GetEOCTypeByName("BOX");
            CEOC leaf = TestPage.Elements(analysis, "CC")[0];
            leaf.Parent.RemoveChild(leaf);
            // Moves the first CC into a chain root, BOX, BOX, BOX, CC, giving two BOX elements
            // whose parent is a BOX.
            analysis.Graph.GetRoot().AddChild(Element(box, Element(box, Element(box, leaf))));

            // Deletes BOX under BOX while keeping the children; without looping one of the three
            // boxes goes and two are left, with looping it repeats until only the outer BOX
            // remains. Either way all 3 CC survive.
            Assert.True(new CDelete("BOX", "BOX", false, loop).Apply(analysis));

            Assert.Equal(boxes, TestPage.Count(analysis, "BOX"));
            Assert.Equal(3, TestPage.Count(analysis, "CC"));
        }

        #endregion

        #region Features

        [Fact]
        public void SetFeaturesRecomputesWithTheModesOnce()
        {
            CScenario s = TestPage.Labelled(Three, "CC", "BOX");
            TestPage.Add(s, Wrap("BOX"));
            CFeatureMode[] modes = CFeatureMode.BuildArray(5);
            // Only feature 1 gets AverageAll; every other feature keeps the default mode.
            modes[1] = new CFeatureMode(CFeatureMode.SetFeatureMode.AverageAll, CFeatureMode.SetFeatureMode.AverageAll);
            CSetFeatures setFeatures = new CSetFeatures("DOCUMENT", "BOX", modes, true);
            TestPage.Add(s, setFeatures);

            List<CEOC> boxes = TestPage.Elements(s.Analysis, "BOX");
            // Both ends of feature 1 are expected at 14.5, while feature 0 is still expected to
            // start at the box's left edge.
            Assert.All(boxes, b => Assert.Equal(14.5, b.Features.a[1]));
            Assert.All(boxes, b => Assert.Equal(14.5, b.Features.b[1]));
            Assert.All(boxes, b => Assert.Equal(b.BoundingBox.Left, b.Features.a[0]));
            // A second apply on features already set reports no change, which the test name calls
            // recomputing once.
            Assert.False(setFeatures.Apply(s.Analysis));
        }

        [Fact]
        public void SetPointModeRecomputesTheFeatures()
        {
            CScenario s = TestPage.Labelled(Three, "CC", "BOX");
            TestPage.Add(s, Wrap("BOX"));
            CFeatureMode[] modes = CFeatureMode.BuildArray(5);
            modes[0] = new CFeatureMode(CFeatureMode.SetFeatureMode.AverageAll, CFeatureMode.SetFeatureMode.AverageAll);

            Assert.True(new CSetPointMode("DOCUMENT", "BOX", modes).Apply(s.Analysis));

            // The 6-pixel boxes span Left to Left+5, and the test expects the b end of feature 0
            // at Left+2.5, halfway across.
            Assert.All(TestPage.Elements(s.Analysis, "BOX"), b => Assert.Equal(b.BoundingBox.Left + 2.5, b.Features.b[0]));
        }

        #endregion

        #region Level 3

        [Theory]
        [InlineData(false, CEuclidianFeatures.SizeClassificationType.Exact, 20, 100, 130)]
        [InlineData(true, CEuclidianFeatures.SizeClassificationType.Maximum, 20, 130)]
        [InlineData(true, CEuclidianFeatures.SizeClassificationType.Minimum, 100)]
        [InlineData(true, CEuclidianFeatures.SizeClassificationType.Exact, 20, 130)]
        public void EuclidianFeaturesFiltersByPositionAndSize(bool useSize, CEuclidianFeatures.SizeClassificationType sizeType, params int[] lefts)
        {
            // A 10x10 at left 20, a 30x30 at left 100, a 10x10 at left 130 and a 10x10 at left
            // 170; the left at 170 is missing from every expected row, so the position bounds of
            // 150 and 75 always exclude it.
            Rectangle[] shapes = { new Rectangle(20, 20, 10, 10), new Rectangle(100, 20, 30, 30), new Rectangle(130, 60, 10, 10), new Rectangle(170, 80, 10, 10) };
            CScenario s = TestPage.Labelled(shapes, "CC", "NEW");
            CEuclidianFeatures op = new CEuclidianFeatures("DOCUMENT", "CC", "NEW", false, true, useSize,
                0, 0, 0, 0, 0, 150, 0, 75, sizeType, 15, 2, 15, 2, false);
            // The size is overridden after construction: 9 for Exact and 15 otherwise. The
            // expected rows show Exact then keeping the two 10x10 squares, Maximum keeping them
            // too, and Minimum keeping only the 30x30.
            op.SizeX = op.SizeY = (sizeType == CEuclidianFeatures.SizeClassificationType.Exact) ? 9 : 15;
            TestPage.Add(s, op);

            List<CEOC> found = TestPage.Elements(s.Analysis, "NEW");
            Assert.Equal(lefts, found.Select(e => e.BoundingBox.Left).OrderBy(x => x));
            // Every new element wraps exactly one CC.
            Assert.All(found, e => Assert.Equal("CC", e.Childs.Single().Eoctype.TypeName));
            // The test expects exactly 4 labels, so the step adds none of its own.
            Assert.Equal(4, s.Analysis.EOCTypes.Count);
            // The node count must be the shapes plus the new elements plus the root, so no CC is
            // copied and nothing else is added.
            Assert.Equal(shapes.Length + found.Count + 1, CountAll(s.Analysis));
        }

        /// <summary>
        /// Counts every node a breadth-first walk reaches from the root, the root included.
        /// </summary>
        private static int CountAll(CImageAnalysis analysis)
        {
            int n = 0;
            Agora.Model.Utils.CBFS bfs = new Agora.Model.Utils.CBFS();
            bfs.Start(analysis.Graph.GetRoot());
            while (bfs.GetNext() != null)
            {
                n++;
            }
            return n;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EuclidianSpacingGroupsCloseNeighbours(bool horizontal)
        {
            // The vertical case turns Three on its side: 10x6 boxes at tops 10, 24 and 60 leave
            // gaps of 8 and 30, so again only the first two are within 10.
            Rectangle[] shapes = horizontal ? Three : new[] { new Rectangle(10, 10, 10, 6), new Rectangle(10, 24, 10, 6), new Rectangle(10, 60, 10, 6) };
            CScenario s = TestPage.Labelled(shapes, "CC", "WORD", "PAIR");
            TestPage.Add(s, Wrap("WORD"));
            // Pairs WORD neighbours in the chosen direction whose spacing is at most 10, and puts
            // each pair under a PAIR.
            TestPage.Add(s, new CEuclidianSpacing("DOCUMENT", "WORD", "WORD", "PAIR", horizontal, CEuclidianSpacing.SpacingType.Maximum, 10, 3, 10, 3, false));

            List<CEOC> pairs = TestPage.Elements(s.Analysis, "PAIR");
            Assert.Single(pairs);
            Assert.Equal(Rectangle.Union(shapes[0], shapes[1]), pairs[0].BoundingBox);
            // The two paired WORDs leave the root for the PAIR, leaving only the third WORD there.
            Assert.Equal(1, s.Analysis.Graph.GetRoot().Childs.Count(c => c.Eoctype.TypeName == "WORD"));
        }

        #endregion

        #region Project and level 1

        [Fact]
        public void ProjectApplyRunsTheScenarioOnEveryImage()
        {
            string dir = TestPage.NewFolder();
            TestPage.Write(Path.Combine(dir, "pages"), "a.png", 100, 50, new Rectangle(10, 10, 5, 5));
            TestPage.Write(Path.Combine(dir, "pages"), "b.png", 100, 50, new Rectangle(10, 10, 5, 5), new Rectangle(50, 10, 5, 5));
            CProject project = TestPage.Project(dir);
            // Page a has one rectangle and page b has two; the export lists CC, and each one is
            // expected as an Illustration element in that page's ALTO file.
            TestPage.Add(project.Scenario, new CCreateLabel("CC"), TestPage.FindCC(),
                new CExportResults(new List<string>(), new List<string>(), new List<string>(), new List<string>(), new List<string> { "CC" }, false, false, false));

            project.Apply();

            // After the run the last image, index 1, is current, and the analysis holds that
            // page's 2 CC.
            Assert.Equal(1, project.CurrentImageNum);
            Assert.Equal(2, TestPage.Count(project.Scenario.Analysis, "CC"));
            // Splitting on the tag and subtracting one counts how many times it occurs.
            Assert.Equal(1, File.ReadAllText(Path.Combine(dir, "alto", "00000.xml")).Split(new[] { "<Illustration " }, 0).Length - 1);
            Assert.Equal(2, File.ReadAllText(Path.Combine(dir, "alto", "00001.xml")).Split(new[] { "<Illustration " }, 0).Length - 1);
        }

        [Fact]
        public void ProjectLoadAppliesTheSavedSteps()
        {
            string dir = TestPage.NewFolder();
            // Three again, plus a 20x20 square at (150, 60) that only the BIG step at minimum size
            // 15 is expected to pick out.
            TestPage.Write(Path.Combine(dir, "pages"), "a.png", 200, 100, new Rectangle(10, 10, 6, 10), new Rectangle(20, 10, 6, 10), new Rectangle(60, 10, 6, 10), new Rectangle(150, 60, 20, 20));
            CProject project = TestPage.Project(dir);
            CFeatureMode[] modes = CFeatureMode.BuildArray(5);
            modes[1] = new CFeatureMode(CFeatureMode.SetFeatureMode.AverageAll, CFeatureMode.SetFeatureMode.AverageAll);
            // Twelve steps in all: five labels, FindCC, Wrap, SetFeatures, spacing, a looping
            // delete of WORD under DOCUMENT, the size filter and the label deletion.
            TestPage.Add(project.Scenario, new CCreateLabel("CC"), new CCreateLabel("WORD"), new CCreateLabel("PAIR"), new CCreateLabel("BIG"), new CCreateLabel("TMP"),
                TestPage.FindCC(), Wrap("WORD"),
                new CSetFeatures("DOCUMENT", "WORD", modes, true),
                new CEuclidianSpacing("DOCUMENT", "WORD", "WORD", "PAIR", true, CEuclidianSpacing.SpacingType.Maximum, 10, 3, 10, 3, false),
                new CDelete("DOCUMENT", "WORD", false, true),
                new CEuclidianFeatures("DOCUMENT", "CC", "BIG", false, false, true, 0, 0, 0, 0, 0, 0, 0, 0, CEuclidianFeatures.SizeClassificationType.Minimum, 15, 0, 15, 0, false),
                new CDeleteLabel("TMP"));
            // The scenario file is saved before the project, which is then reloaded from its file
            // alone.
            project.ScenarioSave("scenario.xml");
            project.Save(Path.Combine(dir, "project.xml"));

            CProject loaded = CProject.Load(Path.Combine(dir, "project.xml"));

            CImageAnalysis analysis = loaded.Scenario.Analysis;
            Assert.Equal(12, loaded.Scenario.Steps.Count);
            // The PAIR spans lefts 10 to 25, 16 pixels wide, the union of the first two boxes.
            Assert.Equal(new Rectangle(10, 10, 16, 10), TestPage.Elements(analysis, "PAIR").Single().BoundingBox);
            // The looping delete removes only the lone WORD whose parent is DOCUMENT; the two
            // WORDs under the PAIR stay.
            Assert.Equal(2, TestPage.Count(analysis, "WORD"));
            Assert.Equal(new Rectangle(150, 60, 20, 20), TestPage.Elements(analysis, "BIG").Single().BoundingBox);
            Assert.Null(analysis.GetEOCTypeByName("TMP"));
        }

        [Fact]
        public void ProjectLoadsWithoutACurrentImage()
        {
            string dir = TestPage.NewFolder();
            TestPage.Write(Path.Combine(dir, "pages"), "a.png", 50, 50);
            TestPage.Write(Path.Combine(dir, "pages"), "b.png", 50, 50);
            CProject project = TestPage.Project(dir);
            TestPage.Add(project.Scenario, new CCreateLabel("CC"));
            project.ScenarioSave("scenario.xml");
            // lost.xml records image 1 as current, and none.xml records -1.
            project.SetCurrentImage(1);
            project.Save(Path.Combine(dir, "lost.xml"));
            project.CurrentImageNum = -1;
            project.Save(Path.Combine(dir, "none.xml"));
            // Deleting b.png leaves lost.xml pointing at an image that is no longer there.
            File.Delete(Path.Combine(dir, "pages", "b.png"));

            foreach (string name in new[] { "lost.xml", "none.xml" })
            {
                CProject loaded = CProject.Load(Path.Combine(dir, name));
                // Both files are expected to load with no current image and no analysis, but with
                // the saved step kept.
                Assert.Equal(-1, loaded.CurrentImageNum);
                Assert.Single(loaded.Scenario.Steps);
                Assert.Null(loaded.Scenario.Analysis);
            }
        }

        [Fact]
        public void ClassifyOfLevelOneRunsWhenApplied()
        {
            // Squares of 11, 10, 5 and 30 pixels at lefts 20, 100, 60 and 150.
            Rectangle[] sizes = { new Rectangle(20, 5, 11, 11), new Rectangle(100, 50, 10, 10), new Rectangle(60, 40, 5, 5), new Rectangle(150, 40, 30, 30) };
            CScenario s = TestPage.Labelled(sizes, "CC", "CHAR");
            CFeaturesComparator comparator = new CFeaturesComparator(5);
            // Features 0 and 1 accept a distance of up to 2 from the size 10, so the 11 and 10
            // squares match and the 5 and 30 do not.
            comparator.Comparators[0].a0a1.MaxDistance = comparator.Comparators[0].b0b1.MaxDistance = 2;
            comparator.Comparators[1].a0a1.MaxDistance = comparator.Comparators[1].b0b1.MaxDistance = 2;
            CClassify classify = new CClassify("DOCUMENT", "CC", "CHAR", new CFeatures(new double[5], new double[] { 10, 10, 0, 0, 0 }),
                new double[][] { new double[] { 1, 1, 0, 0, 0 } }, comparator, CClassify.ClassificationType.ClassifyBySize);

            Assert.True(classify.Apply(s.Analysis));

            Assert.Equal(new[] { 20, 100 }, TestPage.Elements(s.Analysis, "CHAR").Select(c => c.BoundingBox.Left).OrderBy(x => x));
        }

        [Fact]
        public void FusionOfLevelOneRunsWhenApplied()
        {
            // Two close pairs, lefts 10 and 20 and lefts 80 and 90, with a 4-pixel gap inside each
            // pair and 54 pixels between the pairs.
            Rectangle[] four = { new Rectangle(10, 10, 6, 10), new Rectangle(20, 10, 6, 10), new Rectangle(80, 10, 6, 10), new Rectangle(90, 10, 6, 10) };
            CScenario s = TestPage.Labelled(four, "CC", "WORD");
            CFeaturesComparator[][] gg = CFeaturesComparator.BuildMatrix(2, 5);
            // Only the first-to-second comparator is configured: a signed b0a1 distance capped at
            // -5.
            gg[0][1].Comparators[0].b0a1.SignedDistance = true;
            gg[0][1].Comparators[0].b0a1.MaxDistance = -5;
            Agora.Model.OperatorLevel1.CFusion fusion = new Agora.Model.OperatorLevel1.CFusion("DOCUMENT", new[] { "CC", "CC" }, "WORD", CFeatures.BuildArray(2, 5),
                new double[][] { new double[5] }, CFeaturesComparator.BuildArray(2, 5), gg, null, CFeatureMode.BuildArray(5), true);

            Assert.True(fusion.Apply(s.Analysis));

            // Each close pair is expected to fuse into one 16-pixel-wide WORD, and the two pairs
            // are not joined.
            Assert.Equal(new[] { new Rectangle(10, 10, 16, 10), new Rectangle(80, 10, 16, 10) }, TestPage.Elements(s.Analysis, "WORD").Select(w => w.BoundingBox).OrderBy(r => r.X));
        }

        #endregion
    }
}
