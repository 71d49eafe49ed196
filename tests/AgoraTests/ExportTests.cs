/*
 * Builds a synthetic page of rectangular letters, runs a scenario that fuses letters into words,
 * lines and blocks and then exports them, and checks the ALTO XML, the copied page image and the
 * per-element thumbnails. Line lays out the letters, Fusion builds each grouping step, Export
 * assembles page and project, and Box reads an element's rectangle back from its attributes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;
using Xunit;

namespace AgoraTests
{
    /// <summary>
    /// The ALTO export of a project whose scenario groups letters into words, lines and blocks.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// ALTO v2 namespace; every element lookup must be qualified with it or it finds nothing.
        /// </summary>
        private static readonly XNamespace Alto = "http://www.loc.gov/standards/alto/ns-v2#";

        /// <summary>
        /// Letters 6x10, 4 px apart in a word, 16 px between words.
        /// </summary>
        private static IEnumerable<Rectangle> Line(int x, int y, params int[] words)
        {
            // Each entry of words is a letter count, so Line(20, 20, 3, 2) yields letters at x 20,
            // 30, 40 and 62, 72.
            foreach (int letters in words)
            {
                for (int i = 0; i < letters; i++, x += 10)
                {
                    yield return new Rectangle(x, y, 6, 10);
                }
                // The loop has already stepped 10 past the last letter, so the next word starts 22
                // after it, leaving a 16 px gap.
                x += 12;
            }
        }

        /// <summary>
        /// Joins two elements when, on dimension k (0 X, 1 Y), the end of the first lies within gap
        /// of the start of the second; along X their tops must also lie within 5 px.
        /// </summary>
        private static Agora.Model.OperatorLevel2.CFusion Fusion(string childs, string parent, int k, double gap)
        {
            CFeaturesComparator comparator = new CFeaturesComparator(5);
            // With letters 4 px apart and words 16 px apart, a gap of 8 joins letters into words
            // but not words, and a gap of 20 then joins words into lines.
            comparator.Comparators[k].b0a1.MaxDistance = gap;
            if (k == 0)
            {
                // Tops of the lines at y 20 and y 40 differ by 20, so their words are not joined
                // along X.
                comparator.Comparators[1].a0a1.MaxDistance = 5;
            }
            return new Agora.Model.OperatorLevel2.CFusion("DOCUMENT", childs, parent, comparator, null, CFeatureMode.BuildArray(5));
        }

        /// <summary>
        /// A project on a page of two blocks: lines of 3+2 and 4 letters at the top, one line of
        /// 2+3 letters far below; its scenario ends with the export.
        /// </summary>
        private static CProject Export(bool thumbnails, out string dir)
        {
            dir = TestPage.NewFolder();
            // Lines at y 20 and y 40 are 10 px apart and join under the 15 px Y gap; the line at y
            // 150 forms its own block.
            Rectangle[] letters = Line(20, 20, 3, 2).Concat(Line(20, 40, 4)).Concat(Line(100, 150, 2, 3)).ToArray();
            TestPage.Write(Path.Combine(dir, "pages"), "page.png", 200, 200, letters);
            CProject project = TestPage.Project(dir);
            TestPage.Add(project.Scenario, new CCreateLabel("CC"), new CCreateLabel("WORD"), new CCreateLabel("LINE"), new CCreateLabel("BLOCK"),
                TestPage.FindCC(),
                Fusion("CC", "WORD", 0, 8), Fusion("WORD", "LINE", 0, 20), Fusion("LINE", "BLOCK", 1, 15),
                new CExportResults(new List<string> { "BLOCK" }, new List<string> { "LINE" }, new List<string> { "WORD" }, new List<string> { "CC" },
                    new List<string>(), thumbnails, false, false));
            return project;
        }

        private static Rectangle Box(XElement e)
        {
            // Attributes are read as float and truncated to whole pixels.
            return new Rectangle((int)(float)e.Attribute("HPOS"), (int)(float)e.Attribute("VPOS"), (int)(float)e.Attribute("WIDTH"), (int)(float)e.Attribute("HEIGHT"));
        }

        [Fact]
        public void AltoHoldsTheBlocksLinesAndStringsOfThePage()
        {
            string dir;
            CProject project = Export(false, out dir);
            string xml = Path.Combine(dir, "alto", "00000.xml");

            XDocument alto = XDocument.Load(xml);
            XElement page = alto.Descendants(Alto + "Page").Single();
            Assert.Equal(200f, (float)page.Attribute("WIDTH"));
            Assert.Equal(200f, (float)page.Attribute("HEIGHT"));
            List<XElement> blocks = page.Descendants(Alto + "TextBlock").OrderBy(b => (float)b.Attribute("VPOS")).ToList();
            // First block spans x 20 to 78 (last letter at 72 plus 6) and y 20 to 50; the second
            // spans x 100 to 158 and one line height.
            Assert.Equal(new[] { new Rectangle(20, 20, 58, 30), new Rectangle(100, 150, 58, 10) }, blocks.Select(Box));
            Assert.Equal(new[] { 2, 1 }, blocks.Select(b => b.Elements(Alto + "TextLine").Count()));
            // 14 strings, one per letter: 5 + 4 + 5.
            Assert.Equal(14, page.Descendants(Alto + "String").Count());
            XElement line = blocks[0].Elements(Alto + "TextLine").First();
            Assert.Equal(new Rectangle(20, 20, 58, 10), Box(line));
            // Index 3 is the first letter of the second word, at x 62.
            Assert.Equal(new Rectangle(62, 20, 6, 10), Box(line.Elements(Alto + "String").ElementAt(3)));
            List<XElement> steps = alto.Descendants(Alto + "ocrProcessingStep").ToList();
            // The steps list each scenario operation before the export, preceded by the renaming
            // of the page image.
            Assert.Equal(new[] { "RenameOriginalImage", "CreateLabel", "CreateLabel", "CreateLabel", "CreateLabel", "FindCC", "Fusion", "Fusion", "Fusion" },
                steps.Select(s => (string)s.Element(Alto + "processingStepDescription")));
            Assert.Equal(Path.Combine("pages", "page.png") + "," + Path.Combine("images", "00000.png"), (string)steps[0].Element(Alto + "processingStepSettings"));
            Assert.True(File.Exists(Path.Combine(dir, "images", "00000.png")));
            Assert.False(File.Exists(xml + ".bak"));

            string first = File.ReadAllText(xml);
            // Running the scenario again keeps the earlier XML as a .bak file and writes identical
            // XML.
            project.ScenarioApply();

            Assert.Equal(first, File.ReadAllText(xml + ".bak"));
            Assert.Equal(first, File.ReadAllText(xml));
        }

        [Fact]
        public void ThumbnailsHoldEveryTextElementAtItsSize()
        {
            string dir;
            Export(true, out dir);

            string folder = Path.Combine(dir, "alto", "images_text", "00000");
            List<string> names = Directory.GetFiles(folder, "*.png").Select(Path.GetFileNameWithoutExtension).ToList();
            // File names are grouped by their number of dot-separated parts; the counts match 2
            // blocks, 3 lines, 5 words and 14 strings.
            Assert.Equal(new[] { 2, 3, 5, 14 }, new[] { 2, 3, 4, 5 }.Select(n => names.Count(x => x.Split('.').Length == n)));
            XDocument alto = XDocument.Load(Path.Combine(dir, "alto", "00000.xml"));
            foreach (string kind in new[] { "TextBlock", "TextLine", "String" })
            {
                XElement e = alto.Descendants(Alto + kind).Last();
                // Each thumbnail is named after the element's ID and must have the size given by
                // its ALTO box.
                using (Bitmap thumb = new Bitmap(Path.Combine(folder, (string)e.Attribute("ID") + ".png")))
                {
                    Assert.Equal(Box(e).Size, thumb.Size);
                }
            }
        }
    }
}
