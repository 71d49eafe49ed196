/*
 * Runs each analysis step on small synthetic pages and checks the elements it leaves in the graph,
 * then checks the lower-level rules those steps rely on. Sizes and Letters are the shared page
 * layouts. Classify and PairInsert build the operators, so each test states only its own numbers.
 * A scenario comes from TestPage, gets labels and steps through TestPage.Add, and is read back by
 * label through TestPage.Elements or Count. Results are compared as bounding boxes sorted by x and
 * then y, so the order of elements in the graph does not matter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorLevel2;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;
using Agora.Model.Utils;
using MathNet.Numerics.LinearAlgebra;
using Xunit;

namespace AgoraTests
{
    /// <summary>
    /// The core steps, each through a scenario on a page made for it, and the rules they rest on.
    /// </summary>
    public class ModelTests
    {
        #region Pages

        /// <summary>
        /// Squares 11x11 at (20,5), 10x10 at (100,50), 5x5 at (60,40), 30x30 at (150,40).
        /// </summary>
        private static readonly Rectangle[] Sizes =
        {
            new Rectangle(20, 5, 11, 11), new Rectangle(100, 50, 10, 10), new Rectangle(60, 40, 5, 5), new Rectangle(150, 40, 30, 30)
        };

        /// <summary>
        /// Letters 6x10 at x = 10, 20, 30 and 90, 100.
        /// </summary>
        private static readonly Rectangle[] Letters =
        {
            new Rectangle(10, 15, 6, 10), new Rectangle(20, 15, 6, 10), new Rectangle(30, 15, 6, 10), new Rectangle(90, 15, 6, 10), new Rectangle(100, 15, 6, 10)
        };

        /// <summary>
        /// Builds a CHAR classifier over the CC children of DOCUMENT in which only dimensions 0 and
        /// 1 get a limit, tolerance on both the a and the b corner. The arrays a and b are the
        /// features to match, and type picks what is compared.
        /// </summary>
        private static CClassifyByFeatures Classify(CClassifyByFeatures.ClassificationType type, double[] a, double[] b, double tolerance, bool replace)
        {
            CFeaturesComparator comparator = new CFeaturesComparator(5);
            for (int k = 0; k < 2; k++)
            {
                comparator.Comparators[k].a0a1.MaxDistance = tolerance;
                comparator.Comparators[k].b0b1.MaxDistance = tolerance;
            }
            return new CClassifyByFeatures("DOCUMENT", "CC", "CHAR", new CFeatures(a, b), new double[][] { new double[] { 1, 1, 0, 0, 0 } }, comparator, type, replace);
        }

        /// <summary>
        /// An insert of two CC side by side, the second starting at most gap pixels after the
        /// first ends.
        /// </summary>
        private static CInsert PairInsert(string newType, double gap, double[] neighbourhood, bool loop)
        {
            // There is one comparator for each ordered pair of the two children. Only gg[0][1] is
            // set, so only the distance from the first child's end to the second child's start is
            // limited.
            CFeaturesComparator[][] gg = CFeaturesComparator.BuildMatrix(2, 5);
            if (gap >= 0)
            {
                // The limit is signed, so direction counts and the pair is taken only as first,
                // then second. A negative gap leaves the comparator at its defaults.
                gg[0][1].Comparators[0].b0a1.SignedDistance = true;
                gg[0][1].Comparators[0].b0a1.MaxDistance = -gap;
            }
            CPairingEvaluator evaluator = new CPairingEvaluator(false, false, false, null, null, null, gg);
            return new CInsert("DOCUMENT", new string[] { "CC", "CC" }, newType, CFeatures.BuildArray(2, 5), evaluator, neighbourhood, CFeatureMode.BuildArray(5), loop);
        }

        private static List<Rectangle> Boxes(IEnumerable<CEOC> elements)
        {
            return elements.Select(e => e.BoundingBox).OrderBy(r => r.X).ThenBy(r => r.Y).ToList();
        }

        #endregion

        #region Jobs

        [Fact]
        public void CreateLabelGivesTheNextIdAndKeepsAnExistingName()
        {
            // An unnamed label takes the next free id, here 2, while an explicit id such as 7 is
            // kept. The lower-case "word" is found as WORD, and the third call, "Word", leaves the
            // count at four.
            CScenario s = TestPage.Scenario(50, 50, new Rectangle(5, 5, 5, 5));
            TestPage.Add(s, new CCreateLabel("word"), new CCreateLabel(7, "line"), new CCreateLabel("Word"));

            Assert.Equal(2, s.Analysis.GetEOCTypeByName("WORD").Type);
            Assert.Equal(7, s.Analysis.GetEOCTypeByName("LINE").Type);
            Assert.Equal(4, s.Analysis.EOCTypes.Count);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FindCCFindsEachShapeWithItsBox(bool sauvola)
        {
            // Both thresholding modes must find the same four squares.
            CScenario s = TestPage.Scenario(200, 100, Sizes);
            TestPage.Add(s, new CCreateLabel("CC"), TestPage.FindCC(sauvola));

            List<CEOC> ccs = TestPage.Elements(s.Analysis, "CC");
            Assert.Equal(Boxes(ccs), Sizes.OrderBy(r => r.X).ToList());
            CEOC first = ccs.First(c => c.BoundingBox.X == 20);
            // a is the top-left corner and b the bottom-right pixel, inclusive: the 11x11 square
            // at (20, 5) ends at 20 + 11 - 1 = 30 and 5 + 11 - 1 = 15.
            Assert.Equal(new double[] { 20, 5 }, first.Features.a.Take(2));
            Assert.Equal(new double[] { 30, 15 }, first.Features.b.Take(2));
        }

        [Fact]
        public void FindCCOnAPageWithoutInkAndAfterOtherSettings()
        {
            // A page with no ink gives no CC rather than failing.
            Assert.Equal(0, TestPage.Count(TestPage.Labelled(new Rectangle[0], "CC").Analysis, "CC"));

            // Grey 130 is ink under a threshold of 140 only; (120, 8) and (140, 252) share no
            // cached image.
            string path = Path.Combine(TestPage.NewFolder(), "grey.png");
            using (Bitmap image = new Bitmap(60, 40, PixelFormat.Format32bppArgb))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                g.FillRectangle(new SolidBrush(Color.FromArgb(130, 130, 130)), 10, 10, 20, 10);
                image.Save(path, ImageFormat.Png);
            }
            // In each row settings[0] and settings[1] go to CFindCC, and settings[2] is the number
            // of CC expected.
            foreach (int[] settings in new[] { new[] { 120, 8, 0 }, new[] { 140, 252, 1 } })
            {
                CScenario s = new CScenario();
                s.Init(path);
                TestPage.Add(s, new CCreateLabel("CC"), new CFindCC("DOCUMENT", "CC", settings[0], settings[1], 0.5f, 128, false, 1, 1, false));
                Assert.Equal(settings[2], TestPage.Count(s.Analysis, "CC"));
            }
        }

        [Fact]
        public void ClassifyByPositionKeepsTheShapeInPlace()
        {
            CScenario s = TestPage.Labelled(Sizes, "CC", "CHAR");
            // Corners (20, 5) and (30, 15) with a tolerance of 5 match only the 11x11 square,
            // since the 10x10 square at (100, 50) lies far away.
            TestPage.Add(s, Classify(CClassifyByFeatures.ClassificationType.ClassifyByPosition, new double[] { 20, 5, 0, 0, 0 }, new double[] { 30, 15, 0, 0, 0 }, 5, false));

            Assert.Equal(new[] { new Rectangle(20, 5, 11, 11) }, Boxes(TestPage.Elements(s.Analysis, "CHAR")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClassifyBySizeIgnoresPositionAndReplaceDropsTheChildren(bool replace)
        {
            CScenario s = TestPage.Labelled(Sizes, "CC", "CHAR");
            // Size 10 by 10 with a tolerance of 2 takes the 11x11 and the 10x10 square wherever
            // they sit, and leaves the 5x5 and the 30x30.
            TestPage.Add(s, Classify(CClassifyByFeatures.ClassificationType.ClassifyBySize, new double[5], new double[] { 10, 10, 0, 0, 0 }, 2, replace));

            List<CEOC> chars = TestPage.Elements(s.Analysis, "CHAR");
            Assert.Equal(new[] { new Rectangle(20, 5, 11, 11), new Rectangle(100, 50, 10, 10) }, Boxes(chars));
            // With replace, each CHAR drops its CC child, so only 2 CC are left, the unmatched
            // squares. Without replace, all 4 CC stay, one of them under each CHAR.
            Assert.All(chars, c => Assert.Equal(replace ? 0 : 1, c.Childs.Count));
            Assert.Equal(replace ? 2 : 4, TestPage.Count(s.Analysis, "CC"));
        }

        [Fact]
        public void ClassifyByFormIgnoresSize()
        {
            Rectangle[] shapes = { new Rectangle(10, 10, 10, 10), new Rectangle(40, 10, 30, 30), new Rectangle(100, 10, 10, 30) };
            CScenario s = TestPage.Labelled(shapes, "CC", "CHAR");
            // The two squares, 10x10 and 30x30, share a form. The 10x30 bar does not, although its
            // width matches.
            TestPage.Add(s, Classify(CClassifyByFeatures.ClassificationType.ClassifyByForm, new double[5], new double[] { 10, 10, 0, 0, 0 }, 2, false));

            Assert.Equal(new[] { shapes[0], shapes[1] }, Boxes(TestPage.Elements(s.Analysis, "CHAR")));
        }

        [Fact]
        public void InsertOfOneChildTypeWrapsEachMatch()
        {
            CScenario s = TestPage.Labelled(Letters, "CC", "BOX");
            // With a single child type, each CC gets its own BOX with the same bounding box.
            CInsert insert = new CInsert("DOCUMENT", new string[] { "CC" }, "BOX", CFeatures.BuildArray(1, 5), new CPairingEvaluator(), null, CFeatureMode.BuildArray(5), true);
            TestPage.Add(s, insert);

            List<CEOC> boxes = TestPage.Elements(s.Analysis, "BOX");
            Assert.Equal(Letters.ToList(), Boxes(boxes));
            Assert.All(boxes, b => Assert.Equal("CC", b.Childs.First.Value.Eoctype.TypeName));
        }

        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 1)]
        public void InsertOfTwoChildsLoopsUntilNothingPairs(bool loop, int groups)
        {
            Rectangle[] four = { new Rectangle(10, 15, 6, 10), new Rectangle(20, 15, 6, 10), new Rectangle(30, 15, 6, 10), new Rectangle(40, 15, 6, 10) };
            CScenario s = TestPage.Labelled(four, "CC");
            // Worked case: each letter ends 5 pixels before the next one starts (15 to 20), which
            // is within the gap of 5. One pass pairs 10 with 20 and 30 with 40. Because the new
            // type is CC again, looping pairs those two groups into one spanning 10 to 45, which
            // is (10, 15, 36, 10).
            TestPage.Add(s, PairInsert("CC", 5, null, loop));

            CEOC root = s.Analysis.Graph.GetRoot();
            Assert.Equal(groups, root.Childs.Count);
            Assert.All(root.Childs, g => Assert.Equal(2, g.Childs.Count));
            Assert.Equal(loop ? new Rectangle(10, 15, 36, 10) : new Rectangle(10, 15, 16, 10), root.Childs.First.Value.BoundingBox);
        }

        [Fact]
        public void FusionJoinsLettersIntoWords()
        {
            CScenario s = TestPage.Labelled(Letters, "CC", "WORD");
            CFeaturesComparator comparator = new CFeaturesComparator(5);
            // From a letter's end to the next letter's start the gap is 5 within the first three
            // letters, but 55 from 35 to 90. A limit of 20 therefore gives the words 10 to 35 and
            // 90 to 105.
            comparator.Comparators[0].b0a1.MaxDistance = 20;
            TestPage.Add(s, new Agora.Model.OperatorLevel2.CFusion("DOCUMENT", "CC", "WORD", comparator, null, CFeatureMode.BuildArray(5)));

            List<CEOC> words = TestPage.Elements(s.Analysis, "WORD");
            Assert.Equal(new[] { new Rectangle(10, 15, 26, 10), new Rectangle(90, 15, 16, 10) }, Boxes(words));
            Assert.Equal(new[] { 3, 2 }, words.OrderBy(w => w.BoundingBox.X).Select(w => w.Childs.Count(c => c.Eoctype.TypeName == "CC")));
        }

        [Fact]
        public void IntersectGroupsCrossingElements()
        {
            Rectangle[] cross = { new Rectangle(40, 0, 10, 10), new Rectangle(40, 80, 10, 10), new Rectangle(0, 40, 10, 10), new Rectangle(80, 40, 10, 10), new Rectangle(150, 0, 10, 10), new Rectangle(150, 80, 10, 10) };
            CScenario s = TestPage.Labelled(cross, "CC", "IMAGE", "INTERSECT");
            // For vertical pairs, comparator 0 limits the distance between the a corners to 5, so
            // the pair shares a left x. For horizontal pairs, comparator 1 limits both a and b, so
            // the pair shares its top and bottom.
            CInsert vertical = PairInsert("IMAGE", -1, null, false);
            vertical.Evaluator.GraphGraphComparators[0][1].Comparators[0].a0a1.MaxDistance = 5;
            CInsert horizontal = PairInsert("IMAGE", -1, null, false);
            horizontal.Evaluator.GraphGraphComparators[0][1].Comparators[1].a0a1.MaxDistance = 5;
            horizontal.Evaluator.GraphGraphComparators[0][1].Comparators[1].b0b1.MaxDistance = 5;
            double[][] xy = { new double[] { 1, 1, 0, 0, 0 } };
            // The vertical step runs first and takes the four CC at y = 0 and y = 80, so the
            // horizontal step can only pair the two at y = 40. That makes 3 IMAGE in all, and only
            // the pair at x = 40 crosses the horizontal one.
            TestPage.Add(s, vertical, horizontal, new CIntersect("DOCUMENT", new string[] { "IMAGE", "IMAGE" }, "INTERSECT", xy, null, CFeatureMode.BuildArray(5)));

            List<CEOC> intersect = TestPage.Elements(s.Analysis, "INTERSECT");
            Assert.Single(intersect);
            // The crossing pair spans x 0 to 89 and y 0 to 89, which gives (0, 0, 90, 90).
            Assert.Equal(new Rectangle(0, 0, 90, 90), intersect[0].BoundingBox);
            Assert.Equal(2, intersect[0].Childs.Count);
            Assert.Equal(3, TestPage.Count(s.Analysis, "IMAGE"));
        }

        [Fact]
        public void ScenarioSavedAndLoadedAppliesTheSameSteps()
        {
            CScenario s = TestPage.Labelled(Sizes, "CC", "CHAR", "BOX", "WORD", "INTERSECT");
            TestPage.Add(s, Classify(CClassifyByFeatures.ClassificationType.ClassifyBySize, new double[5], new double[] { 10, 10, 0, 0, 0 }, 2, false));
            TestPage.Add(s, PairInsert("BOX", 1000, new double[] { 1000, 1000, 1000, 1000, 1000 }, false));
            CFeaturesComparator gap = new CFeaturesComparator(5);
            gap.Comparators[0].b0a1.MaxDistance = 50;
            TestPage.Add(s, new Agora.Model.OperatorLevel2.CFusion("DOCUMENT", "CHAR", "WORD", gap, null, CFeatureMode.BuildArray(5)));
            TestPage.Add(s, new CIntersect("DOCUMENT", new string[] { "WORD", "BOX" }, "INTERSECT", new double[][] { new double[] { 1, 0, 0, 0, 0 } }, null, CFeatureMode.BuildArray(5)));
            string file = Path.Combine(TestPage.NewFolder(), "s.xml");
            s.Save(file);

            // The loaded scenario runs on a fresh copy of the same page, so equal counts show that
            // every step and its settings came through the XML round trip.
            CScenario loaded = CScenario.Load(file);
            loaded.Init(TestPage.Write(TestPage.NewFolder(), "again.png", 200, 100, Sizes));
            loaded.Apply();

            Assert.Equal(s.Steps.Select(x => x.Operator.GetType()), loaded.Steps.Select(x => x.Operator.GetType()));
            Assert.Equal(s.Steps.Select(x => x.ToString()), loaded.Steps.Select(x => x.ToString()));
            foreach (string label in new[] { "CC", "CHAR", "BOX", "WORD", "INTERSECT" })
            {
                Assert.Equal(TestPage.Count(s.Analysis, label), TestPage.Count(loaded.Analysis, label));
            }
            // GLOBALDATA.ScenarioSteps is shared state, and after Apply it must hold the text of
            // the loaded steps.
            Assert.Equal(GLOBALDATA.ScenarioSteps, loaded.Steps.Select(x => x.ToString()));
            // The two CHAR squares lie 70 pixels apart, from 30 to 100, which is beyond the fusion
            // gap of 50, so they stay two separate words.
            Assert.Equal(2, TestPage.Count(loaded.Analysis, "WORD"));
            Assert.Equal(1, TestPage.Count(loaded.Analysis, "INTERSECT"));
        }

        #endregion

        #region Rules

        [Fact]
        public void RangeMapOfABoxIsReadInPageCoordinates()
        {
            // A bar at x = 20, 21: its columns hold no white run, the others the whole height.
            CScenario s = TestPage.Scenario(40, 20, new Rectangle(20, 0, 2, 20));
            // The unlabelled box covers x 10 to 29 of the page image.
            CEOC box = new CEOC(s.Analysis.Graph.GetRoot().GetImage(), new Rectangle(10, 0, 20, 20), null);
            box.SetDimensions(new[] { CDimensionType.RANGEMAP_X });

            CDimension map = box.Dimensions[0];
            // Points are given in page coordinates, not box coordinates: x = 20 lies on the bar, x
            // = 29 lies on the box's right edge, and x = 35 lies past that edge, so it gives NaN.
            Assert.Equal(GLOBALDATA.RANGEMAP_NORMALIZE_MIN, map.GetCoordinate(new Vector(new double[] { 20, 5 })));
            Assert.Equal(GLOBALDATA.RANGEMAP_NORMALIZE_MAX, map.GetCoordinate(new Vector(new double[] { 29, 5 })));
            Assert.True(double.IsNaN(map.GetCoordinate(new Vector(new double[] { 35, 5 }))));
        }

        [Fact]
        public void RemovedElementKeepsItsOwnDimensions()
        {
            CEOC parent = new CEOC(new CEOCType(CEOCType.EOCDocument, "DOCUMENT"));
            CEOC child = new CEOC(null, new Rectangle(10, 20, 5, 6), new CEOCType(CEOCType.EOCCC, "CC"));
            child.SetDimensions(new[] { CDimensionType.EUCLIDIAN_X, CDimensionType.EUCLIDIAN_Y });
            parent.AddChild(child);
            parent.RemoveChild(child);

            // Taking the child out of its parent must not clear its dimensions, so Measure still
            // gives its top-left corner (10, 20).
            child.Measure(CEOCType.EOCCC);
            Assert.Equal(new double[] { 10, 20 }, child.Features.a);
        }

        [Fact]
        public void BestTransformationFindsARotation()
        {
            List<Vector> x = new List<Vector>();
            List<Vector> y = new List<Vector>();
            foreach (double[] p in new[] { new double[] { 1, 0, 0 }, new double[] { 0, 2, 0 }, new double[] { -1, 0, 1 }, new double[] { 0, -3, 2 }, new double[] { 2, 1, -1 } })
            {
                x.Add(new Vector(p));
                // A quarter turn about Z, then a shift.
                y.Add(new Vector(new double[] { -p[1] + 5, p[0] + 7, p[2] - 1 }));
            }
            CLinearTransformation t = new CLinearTransformation();
            // The five points do not lie in one plane, so the fit is pinned down in all three
            // axes.
            t.ComputeBestTransformation(x, y, true, true, true);

            List<Vector> mapped = t.TransformPoints(x);
            for (int i = 0; i < x.Count; i++)
            {
                for (int k = 0; k < 3; k++)
                {
                    // Values are compared to 6 decimal places, because the fit is computed
                    // numerically.
                    Assert.Equal(y[i][k], mapped[i][k], 6);
                }
            }
        }

        [Fact]
        public void CloneOfAnIndexedImageKeepsItsPalette()
        {
            Bitmap source = new Bitmap(4, 4, PixelFormat.Format8bppIndexed);
            ColorPalette palette = source.Palette;
            for (int i = 0; i < palette.Entries.Length; i++)
            {
                // Every entry is set to 255 - i in each channel and then stored back, because
                // Palette returns a copy.
                palette.Entries[i] = Color.FromArgb(255 - i, 255 - i, 255 - i);
            }
            source.Palette = palette;
            FastBitmap fast = new FastBitmap(source);
            fast.LockImage();
            // The 2x2 region at (1, 1) is cloned while the image is locked.
            Bitmap clone = fast.Clone(1, 1, 2, 2);
            fast.UnlockImage();

            Assert.Equal(source.Palette.Entries.Select(c => c.ToArgb()), clone.Palette.Entries.Select(c => c.ToArgb()));
        }

        [Fact]
        public void DistanceLimitsAreSignedOrUnsigned()
        {
            CFeatures f0 = new CFeatures(new double[] { 10 }, new double[] { 20 });
            CFeatures f1 = new CFeatures(new double[] { 14 }, new double[] { 26 });
            CFeaturesComparator c = new CFeaturesComparator(1);
            CDistanceLimit limit = c.Comparators[0].a0a1;

            // Unsigned: |14 - 10| = 4 passes a limit of 4 and fails a limit of 3.9.
            limit.MaxDistance = 4;
            Assert.True(c.Compare(f0, f1));
            limit.MaxDistance = 3.9;
            Assert.False(c.Compare(f0, f1));

            // Signed, the order counts: -4 passes f0 then f1, where 14 is 4 past 10, but not the
            // reverse. With infinite limits, negative infinity passes f0 then f1, while positive
            // infinity fails that order and passes f1 then f0.
            limit.SignedDistance = true;
            limit.MaxDistance = -4;
            Assert.True(c.Compare(f0, f1));
            Assert.False(c.Compare(f1, f0));
            limit.MaxDistance = double.NegativeInfinity;
            Assert.True(c.Compare(f0, f1));
            limit.MaxDistance = double.PositiveInfinity;
            Assert.False(c.Compare(f0, f1));
            Assert.True(c.Compare(f1, f0));
        }

        [Fact]
        public void ArrangementNeverReusesAStoredElement()
        {
            CEOCType cc = new CEOCType(CEOCType.EOCCC, "CC");
            CEOC candidate = new CEOC(cc);
            new CGraph(candidate);
            for (int i = 0; i < 4; i++)
            {
                candidate.AddChild(new CEOC(cc));
            }
            CPattern pattern = new CPattern(cc);
            // The pattern root has two CC children. Once it is paired with candidate, its children
            // are matched against candidate's four.
            pattern.LoadPatternNChilds(2, cc, new[] { cc, cc }, null);
            CEOC pRoot = pattern.Graph.GetRoot();
            pRoot.PairWithCandidate(candidate.Node);

            CArrangement arrangement = new CArrangement(pRoot, candidate, null);
            HashSet<string> seen = new HashSet<string>();
            // Every ordered pair of two different children comes up exactly once: 4 x 3 = 12.
            for (bool more = arrangement.GetFirst(); more; more = arrangement.GetNext())
            {
                CEOC e0 = pRoot.Childs.First.Value.PairedWithCandidate.Value;
                CEOC e1 = pRoot.Childs.Last.Value.PairedWithCandidate.Value;
                Assert.NotSame(e0, e1);
                Assert.True(seen.Add(e0.GetHashCode() + "/" + e1.GetHashCode()));
            }
            Assert.Equal(12, seen.Count);

            Assert.True(arrangement.GetFirst());
            // PairingStore keeps the current match. Later arrangements must leave out those two
            // children, which leaves 2 x 1 = 2 orders of the other two.
            arrangement.PairingStore();
            List<CEOC> stored = pRoot.Childs.Select(p => p.PairedWith.Value).ToList();
            int count = 0;
            // count++ sits in the loop's step, so it counts each arrangement visited.
            for (bool more = arrangement.GetFirst(); more; more = arrangement.GetNext(), count++)
            {
                Assert.DoesNotContain(pRoot.Childs.First.Value.PairedWithCandidate.Value, stored);
                Assert.DoesNotContain(pRoot.Childs.Last.Value.PairedWithCandidate.Value, stored);
            }
            Assert.Equal(2, count);
        }

        [Fact]
        public void NeighbourhoodLimitsThePairs()
        {
            Rectangle far = new Rectangle(180, 5, 6, 10);
            Rectangle[] shapes = { far, new Rectangle(10, 20, 6, 10), new Rectangle(20, 20, 6, 10) };
            // Only the first dimension is narrowed, to 15; the other four stay at 1000.
            double[] neighbourhood = { 15, 1000, 1000, 1000, 1000 };

            CScenario without = TestPage.Labelled(shapes, "CC", "PAIR");
            TestPage.Add(without, PairInsert("PAIR", -1, null, false));
            CScenario with = TestPage.Labelled(shapes, "CC", "PAIR");
            TestPage.Add(with, PairInsert("PAIR", -1, neighbourhood, false));

            // Without a neighbourhood, the first PAIR can take the far element at x = 180. With
            // one, only the letters 10 apart can pair, giving 10 to 25, which is (10, 20, 16, 10).
            Assert.Contains(TestPage.Elements(without.Analysis, "PAIR")[0].Childs, c => c.BoundingBox == far);
            Assert.Equal(new Rectangle(10, 20, 16, 10), TestPage.Elements(with.Analysis, "PAIR")[0].BoundingBox);

            // An element taken out of the map and put back.
            CEOC root = TestPage.Labelled(shapes, "CC").Analysis.Graph.GetRoot();
            CNeighbourMap map = new CNeighbourMap(5);
            map.Builds(root, neighbourhood);
            CEOC first = root.Childs.Single(c => c.BoundingBox.X == 10);
            // Once removed from the map, first has no neighbours. Added back, it sees only the
            // shape at x = 20, 10 away, because the far one lies 170 away, beyond 15.
            map.RemoveNode(first);
            Assert.Empty(map.GetNeighbors(first));
            map.AddNode(first);
            Assert.Equal(new[] { shapes[2] }, map.GetNeighbors(first).Select(c => c.BoundingBox));
        }

        #endregion
    }
}
