/*
 * Exports one analysed image as an ALTO XML file, optionally with a cropped thumbnail for each
 * exported element. Apply copies the current image into the project's "images" folder under a
 * zero-padded number, builds an empty ALTO tree in _AltoData, fills it from a breadth-first walk
 * of the analysis graph, then serializes it into the "alto" folder. The configured type-name lists
 * decide which graph nodes become text blocks, text lines, words, strings or illustrations. The
 * steps share state through instance fields (image IDs, the ALTO tree, a cached source bitmap), so
 * they only work in the order Apply calls them.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using Agora.Model.Project;
using Agora.Model.Utils;
using Agora.Model.ImageAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using AgoraAlto;
using System.Xml.Serialization;

// CLASSES /////////////////////////////////////////////////////////////////////////////

namespace Agora.Model.OperatorMisc
{
    public class CExportResults : CStepOperator
    {
        #region CStepOperator

        // Constructor(s) ----------------
        public CExportResults() { }
        /// <summary>
        /// Copies each type name into this instance's own lists, so later changes to the caller's
        /// lists do not reach this operator; Clone relies on this to give the copy independent
        /// lists.
        /// </summary>
        public CExportResults(
            List<string> textblockEOCTypes, List<string> textlineEOCTypes, List<string> wordEOCTypes, List<string> stringEOCTypes, List<string> illustrationEOCTypes,
            Boolean generateThumbnails, Boolean jpegFormat, Boolean filenamePrefix)
        {

            // allocate
            _AltoTextblockEOCTypes.Clear();
            foreach (var token in textblockEOCTypes)
            {
                _AltoTextblockEOCTypes.Add(new String(token.ToCharArray()));
            }

            _AltoTextlineEOCTypes.Clear();
            foreach (var token in textlineEOCTypes)
            {
                _AltoTextlineEOCTypes.Add(new String(token.ToCharArray()));
            }

            _AltoWordEOCTypes.Clear();
            foreach (var token in wordEOCTypes)
            {
                _AltoWordEOCTypes.Add(new String(token.ToCharArray()));
            }

            _AltoStringEOCTypes.Clear();
            foreach (var token in stringEOCTypes)
            {
                _AltoStringEOCTypes.Add(new String(token.ToCharArray()));
            }

            _AltoIllustrationEOCTypes.Clear();
            foreach (var token in illustrationEOCTypes)
            {
                _AltoIllustrationEOCTypes.Add(new String(token.ToCharArray()));
            }

            // Set through the public properties, which write the same backing fields.
            AltoGenerateThumbnails = generateThumbnails;
            AltoThumbnailsJPEGFormat = jpegFormat;
            AltoThumbnailsPrefixOriginalFilename = filenamePrefix;
        }

        // Clone
        public override CStepOperator Clone()
        {
            // Only configuration is carried over: the five type lists and the three thumbnail
            // flags. Per-image state such as the ALTO tree and cached bitmap starts empty in the
            // copy.
            return new CExportResults(_AltoTextblockEOCTypes, _AltoTextlineEOCTypes, _AltoWordEOCTypes, _AltoStringEOCTypes, _AltoIllustrationEOCTypes,
                                      _AltoGenerateThumbnails, _AltoThumbnailsJPEGFormat, _AltoThumbnailsPrefixOriginalFilename);
        }

        // Apply
        public override bool Apply(CImageAnalysis analysis)
        {
            // Takes the declaring type of the current method (this class's name) and uses it as
            // the trace category.
            string fName = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;
            Trace.WriteLine("Start export...", fName);

            // Each step is its own statement, so every step runs even after an earlier one returns
            // false, and the result is false if any step failed. The order matters: the rename
            // sets the IDs that the ALTO structure uses, and filling and saving need the tree that
            // CreateAltoStructure builds.
            bool res = true;
            res &= GLOBALDATA.CheckDestinationDirectories();
            res &= RetrieveAndRenameImage();
            res &= CreateAltoStructure();
            res &= FillAltoStructure(analysis);
            res &= SaveAltoStructure();

            Trace.WriteLine("OK.", fName);

            return res;
        }

        public override String ToString()
        {

            // Output has the form "Export:AltoStringType={a,b,},AltoTextlineType={...},...", with
            // a comma after every name. The thumbnail flags are not included.
            String res = "Export:";

            res += "AltoStringType={";
            foreach (var token in _AltoStringEOCTypes)
            {
                res += (token + ",");
            }
            res += "},AltoTextlineType={";
            foreach (var token in _AltoTextlineEOCTypes)
            {
                res += (token + ",");
            }
            res += "},AltoWordType={";
            foreach (var token in _AltoWordEOCTypes)
            {
                res += (token + ",");
            }
            res += "},AltoTextblockType={";
            foreach (var token in _AltoTextblockEOCTypes)
            {
                res += (token + ",");
            }
            res += "},AltoIllustrationType={";
            foreach (var token in _AltoIllustrationEOCTypes)
            {
                res += (token + ",");
            }
            res += "}";

            return res;
        }

        #endregion // CStepOperator

        #region Members

        /// <summary>
        /// Type names matched against each node's Eoctype.TypeName when the graph is walked; an
        /// empty list means no node gets that ALTO role.
        /// </summary>
        private List<String> _AltoTextblockEOCTypes = new List<String>();
        private List<String> _AltoTextlineEOCTypes = new List<String>();
        private List<String> _AltoWordEOCTypes = new List<String>();
        private List<String> _AltoStringEOCTypes = new List<String>();
        private List<String> _AltoIllustrationEOCTypes = new List<String>();        

        /// <summary>
        /// Thumbnail options: whether crops are written, JPEG instead of PNG, and whether the
        /// original file name prefixes each thumbnail name.
        /// </summary>
        private bool _AltoGenerateThumbnails = false;
        private bool _AltoThumbnailsJPEGFormat = false;
        private bool _AltoThumbnailsPrefixOriginalFilename = false;

        [XmlElement("AltoGenerateThumbnails")]
        public bool AltoGenerateThumbnails { get => _AltoGenerateThumbnails; set => _AltoGenerateThumbnails = value; }
        [XmlElement("AltoThumbnailsJPEGFormat")]
        public bool AltoThumbnailsJPEGFormat { get => _AltoThumbnailsJPEGFormat; set => _AltoThumbnailsJPEGFormat = value; }
        [XmlElement("AltoThumbnailsPrefixOriginalFilename")]
        public bool AltoThumbnailsPrefixOriginalFilename { get => _AltoThumbnailsPrefixOriginalFilename; set => _AltoThumbnailsPrefixOriginalFilename = value; }

        /// <summary>
        /// XmlSerializer writes each list as an element holding one "EOCType" child per name; the
        /// setter replaces the list object itself.
        /// </summary>
        [XmlArray("AltoTextblockEOCTypes")]
        [XmlArrayItem("EOCType", typeof(string))]
        public List<String> AltoTextblockEOCTypes { get => _AltoTextblockEOCTypes; set => _AltoTextblockEOCTypes = value; }

        [XmlArray("AltoTextlineEOCTypes")]
        [XmlArrayItem("EOCType", typeof(string))]
        public List<String> AltoTextlineEOCTypes { get => _AltoTextlineEOCTypes; set => _AltoTextlineEOCTypes = value; }

        [XmlArray("AltoWordEOCTypes")]
        [XmlArrayItem("EOCType", typeof(string))]
        public List<String> AltoWordEOCTypes { get => _AltoWordEOCTypes; set => _AltoWordEOCTypes = value; }

        [XmlArray("AltoStringEOCTypes")]
        [XmlArrayItem("EOCType", typeof(string))]
        public List<String> AltoStringEOCTypes { get => _AltoStringEOCTypes; set => _AltoStringEOCTypes = value; }

        [XmlArray("AltoIllustrationEOCTypes")]
        [XmlArrayItem("EOCType", typeof(string))]
        public List<String> AltoIllustrationEOCTypes { get => _AltoIllustrationEOCTypes; set => _AltoIllustrationEOCTypes = value; }

        /// <summary>
        /// Set by RetrieveAndRenameImage for the current image and read by the later export steps.
        /// </summary>
        private string _OriginalImageBasename = null;
        private string _OriginalImageID = null;

        private string _AltoImageFilename = null;
        private string _AltoImageBasename = null;
        private string _AltoImageID = null;

        /// <summary>
        /// The ALTO tree for the current image, rebuilt by CreateAltoStructure on every Apply.
        /// </summary>
        private alto _AltoData = null;
        /// <summary>
        /// Source bitmap cache kept across calls and reloaded only when the source path changes;
        /// _ThumbnailsCounter counts text thumbnails for progress traces.
        /// </summary>
        private Bitmap _SrcImage = null;
        private string _SrcImageFilename = null;
        private int _ThumbnailsCounter = 0;

        #endregion // Members

        #region Helpers

        /// <summary>
        /// Comparison for List.Sort that orders nodes left to right by the left edge of their
        /// bounding box; nodes with equal edges have no guaranteed relative order after sorting.
        /// </summary>
        private static int CompareEOCByBoundingBoxLeft(CEOC x, CEOC y)
        {
            return x.BoundingBox.Left - y.BoundingBox.Left;
        }

        /// <summary>
        /// Same as above, but orders nodes top to bottom by the top edge.
        /// </summary>
        private static int CompareEOCByBoundingBoxTop(CEOC x, CEOC y)
        {
            return x.BoundingBox.Top - y.BoundingBox.Top;
        }

        // RetrieveAndRenameImage
        private bool RetrieveAndRenameImage()
        {
            bool res = true;

            // open image
            Trace.Assert(File.Exists(GLOBALDATA.CurrentImageFilename), "Cannot open file " + GLOBALDATA.CurrentImageFilename);

            // The original name must contain a dot, because the ID is the text before the last dot
            // ("scan.page.tif" gives "scan.page").
            _OriginalImageBasename = Path.GetFileName(GLOBALDATA.CurrentImageFilename);
            _OriginalImageID = _OriginalImageBasename.Substring(0, _OriginalImageBasename.LastIndexOf("."));

            // The image number is padded to at least five digits: 42 becomes "00042", while 123456
            // keeps all six digits. This ID names the PNG, the XML file and the page.
            _AltoImageID = string.Format("{0:00000}", GLOBALDATA.CurrentImageNum);
            _AltoImageBasename = _AltoImageID + ".png";
            // The copy is always re-encoded as PNG, whatever the source format, at
            // <ProjectDirectory>/images/<ID>.png.
            _AltoImageFilename = Path.Combine(GLOBALDATA.ProjectDirectory, Path.Combine("images", _AltoImageBasename));

            // An existing numbered image is deleted and rewritten from the current image. A
            // failure makes the result false, since the old file may be gone or left unchanged.
            if (System.IO.File.Exists(_AltoImageFilename))
            {
                try
                {
                    System.IO.File.Delete(_AltoImageFilename);
                    using (Bitmap renamedSrc = new Bitmap(GLOBALDATA.CurrentImageFilename))
                        renamedSrc.Save(_AltoImageFilename, ImageFormat.Png);
                }
                catch (Exception)
                {
                    // application is probably already open, cannot re-create...
                    res = false;
                }
            }
            else
            {
                // No existing file here, so no try block; an exception from loading or saving
                // reaches the caller of Apply.
                using (Bitmap renamedSrc = new Bitmap(GLOBALDATA.CurrentImageFilename))
                    renamedSrc.Save(_AltoImageFilename, ImageFormat.Png);
            }

            return res;
        }

        // CreateAltoStructure
        private bool CreateAltoStructure()
        {
            string fName = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;

            Trace.WriteLine("Creating ALTO structure...", fName);

            // ALTO : FILE IDENTIFIER
            fileIdentifierType fileIdentifier = new fileIdentifierType();
            // Relative to the "alto" folder where the XML is saved, pointing to the "images"
            // folder that holds the renamed PNG.
            fileIdentifier.fileIdentifierLocation = "../images";

            // ALTO : RESET
            Trace.WriteLine("Alto structure for " + _OriginalImageBasename + "(" + _AltoImageBasename + ")");
            _AltoData = new AgoraAlto.alto();

            // ALTO : DESCRIPTION
            _AltoData.Description = new altoDescription();
            _AltoData.Description.MeasurementUnit = altoDescriptionMeasurementUnit.pixel;
            _AltoData.Description.MeasurementUnitSpecified = true;
            _AltoData.Description.sourceImageInformation = new sourceImageInformationType();
            _AltoData.Description.sourceImageInformation.fileName = _AltoImageBasename;
            _AltoData.Description.sourceImageInformation.fileIdentifier = new fileIdentifierType[] { fileIdentifier };

            // One slot for the rename step plus one per scenario step; the loop below fills slots
            // 1 to Count.
            _AltoData.Description.OCRProcessing = new altoDescriptionOCRProcessing[1 + GLOBALDATA.ScenarioSteps.Count];

            // first processing step is always the rename of the original image 
            _AltoData.Description.OCRProcessing[0] = new altoDescriptionOCRProcessing();
            _AltoData.Description.OCRProcessing[0].ID = "OCR.0";
            _AltoData.Description.OCRProcessing[0].ocrProcessingStep = new processingStepType();
            _AltoData.Description.OCRProcessing[0].ocrProcessingStep.processingSoftware = new processingSoftwareType();
            _AltoData.Description.OCRProcessing[0].ocrProcessingStep.processingSoftware.softwareName = "AGORA";
            _AltoData.Description.OCRProcessing[0].ocrProcessingStep.processingSoftware.softwareVersion = "3.0";
            _AltoData.Description.OCRProcessing[0].ocrProcessingStep.processingStepDescription = new string[] { "RenameOriginalImage" };
            // Settings hold the source and destination paths separated by a comma, for example
            // "<images subdir>/scan.tif,images/00042.png".
            _AltoData.Description.OCRProcessing[0].ocrProcessingStep.processingStepSettings = Path.Combine(GLOBALDATA.ImagesSubDirectory, _OriginalImageBasename) + "," + Path.Combine("images", _AltoImageBasename);

            for (int i = 1; i < 1 + GLOBALDATA.ScenarioSteps.Count; ++i)
            {
                _AltoData.Description.OCRProcessing[i] = new altoDescriptionOCRProcessing();
                _AltoData.Description.OCRProcessing[i].ID = "OCR." + i.ToString();
                _AltoData.Description.OCRProcessing[i].ocrProcessingStep = new processingStepType();
                _AltoData.Description.OCRProcessing[i].ocrProcessingStep.processingSoftware = new processingSoftwareType();
                _AltoData.Description.OCRProcessing[i].ocrProcessingStep.processingSoftware.softwareName = "AGORA";
                _AltoData.Description.OCRProcessing[i].ocrProcessingStep.processingSoftware.softwareVersion = "3.0";
                // Every scenario step string needs at least one colon: the text before it becomes
                // the step description and the text after the first colon becomes the settings.
                // For "Binarize:threshold=128" this gives "Binarize" and "threshold=128"; with
                // "A:b:c" only "b" is kept.
                string[] tokens = GLOBALDATA.ScenarioSteps[i - 1].Split(':');

                _AltoData.Description.OCRProcessing[i].ocrProcessingStep.processingStepDescription = new string[] { tokens[0] };
                _AltoData.Description.OCRProcessing[i].ocrProcessingStep.processingStepSettings = tokens[1];
            }

            // ALTO : STYLES
            _AltoData.Styles = new altoStyles();
            // One paragraph style per text block, text line and string type name, in that order,
            // so STYLEREFS on exported elements can refer to them. Word and illustration types get
            // no style.
            _AltoData.Styles.ParagraphStyle = new altoStylesParagraphStyle[_AltoTextblockEOCTypes.Count + _AltoTextlineEOCTypes.Count + _AltoStringEOCTypes.Count];
            
            int counter = 0;
            foreach (var token in _AltoTextblockEOCTypes)
            {
                _AltoData.Styles.ParagraphStyle[counter] = new altoStylesParagraphStyle();
                _AltoData.Styles.ParagraphStyle[counter].ID = token;
                counter++;
            }
            foreach (var token in _AltoTextlineEOCTypes)
            {
                _AltoData.Styles.ParagraphStyle[counter] = new altoStylesParagraphStyle();
                _AltoData.Styles.ParagraphStyle[counter].ID = token;
                counter++;
            }
            foreach (var token in _AltoStringEOCTypes)
            {
                _AltoData.Styles.ParagraphStyle[counter] = new altoStylesParagraphStyle();
                _AltoData.Styles.ParagraphStyle[counter].ID = token;
                counter++;
            }

            // ALTO : LAYOUT
            _AltoData.Layout = new altoLayout();

            // ALTO : PAGE
            _AltoData.Layout.Page = new altoLayoutPage[1];
            _AltoData.Layout.Page[0] = new altoLayoutPage();
            // Page ID equals the image ID, and every element ID below starts with it.
            _AltoData.Layout.Page[0].ID = _AltoImageID;

            // ALTO : PAGE PRINTSPACE
            _AltoData.Layout.Page[0].PrintSpace = new PageSpaceType();
            // A zero width and height mark the print space as empty; FillAltoStructure checks this
            // to know that the first text block should replace it rather than be merged into it.
            _AltoData.Layout.Page[0].PrintSpace.HPOS = 0.0f;
            _AltoData.Layout.Page[0].PrintSpace.VPOS = 0.0f;
            _AltoData.Layout.Page[0].PrintSpace.WIDTH = 0.0f;
            _AltoData.Layout.Page[0].PrintSpace.HEIGHT = 0.0f;
            // Text blocks and illustrations stay null when no matching node is found.
            _AltoData.Layout.Page[0].PrintSpace.TextBlock = null;
            _AltoData.Layout.Page[0].PrintSpace.Illustration = null;

            Trace.WriteLine("Creating ALTO structure OK.", fName);

            return true;
        }

        // FillAltoStructure 
        private bool FillAltoStructure(CImageAnalysis analysis)
        {
            string fName = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;

            Trace.WriteLine("Filling alto structure...", fName);

            if (AltoGenerateThumbnails)
            {
                Trace.WriteLine("Thumbnails generation is ON : may be quite long...");
                _ThumbnailsCounter = 0;
            }

            List<CEOC> textblocks = new List<CEOC>();
            List<CEOC> illustrations = new List<CEOC>();

            // Visits the analysis graph breadth-first from the root; GetNext returns null once no
            // nodes are left.
            CBFS bfs = new CBFS();
            bfs.Start(analysis.Graph.GetRoot());            
            CEOC currEOC;
            while ((currEOC = bfs.GetNext()) != null)
            {
                // The DOCUMENT node's box gives the page size. If there are several such nodes,
                // the last one visited wins; if there are none, the page size is left unspecified.
                if (currEOC.Eoctype == analysis.GetEOCTypeByName("DOCUMENT"))
                {
                    _AltoData.Layout.Page[0].HEIGHTSpecified = true;
                    _AltoData.Layout.Page[0].WIDTHSpecified = true;
                    _AltoData.Layout.Page[0].HEIGHT = currEOC.BoundingBox.Height;
                    _AltoData.Layout.Page[0].WIDTH = currEOC.BoundingBox.Width;
                }

                // Text blocks and illustrations are kept in visit order and are not sorted. A type
                // listed in both lists is treated only as a text block.
                if (_AltoTextblockEOCTypes.Contains(currEOC.Eoctype.TypeName))
                {
                    textblocks.Add(currEOC);
                }
                else if (_AltoIllustrationEOCTypes.Contains(currEOC.Eoctype.TypeName))
                {
                    illustrations.Add(currEOC);
                }
            }

            if (textblocks.Count > 0)
            {
                // textblocks
                _AltoData.Layout.Page[0].PrintSpace.TextBlock = new TextBlockType[textblocks.Count];
                for (int i = 0; i < textblocks.Count; ++i)
                {
                    CEOC textblock = textblocks[i];
                    Trace.WriteLine("Processing textblock " + textblock.Eoctype.TypeName + textblock.BoundingBox.ToString());

                    // ALTO : PAGE PRINTSPACE : TEXTBLOCK
                    TextBlockType textBlock = new TextBlockType();

                    // Block IDs are "<page>.<index>", for example "00042.0", and line, word and
                    // string IDs extend them with one more index at each level.
                    textBlock.ID = _AltoData.Layout.Page[0].ID + "." + i.ToString();
                    textBlock.STYLEREFS = textblock.Eoctype.TypeName;

                    textBlock.HPOS = textblock.BoundingBox.Left;
                    textBlock.VPOS = textblock.BoundingBox.Top;
                    textBlock.WIDTH = textblock.BoundingBox.Width;
                    textBlock.HEIGHT = textblock.BoundingBox.Height;

                    GenerateThumbnailText(textBlock.ID, textblock.BoundingBox);

                    // Grows the print space to the union of all text blocks. For example, blocks
                    // (10,20,100,50) and (5,80,60,30) give a print space of (5,20,105,90): left 5,
                    // top 20, right 110, bottom 110. Illustrations are not counted.
                    Rectangle blockRect = new Rectangle((int)textBlock.HPOS, (int)textBlock.VPOS, (int)textBlock.WIDTH, (int)textBlock.HEIGHT);
                    Rectangle printSpaceRect;
                    if (_AltoData.Layout.Page[0].PrintSpace.WIDTH == 0.0f && _AltoData.Layout.Page[0].PrintSpace.HEIGHT == 0.0f)
                    {
                        printSpaceRect = blockRect;
                    }
                    else
                    {
                        printSpaceRect = new Rectangle((int)_AltoData.Layout.Page[0].PrintSpace.HPOS, (int)_AltoData.Layout.Page[0].PrintSpace.VPOS,
                                                 (int)_AltoData.Layout.Page[0].PrintSpace.WIDTH, (int)_AltoData.Layout.Page[0].PrintSpace.HEIGHT);
                    }
                    Rectangle unionRect = Rectangle.Union(blockRect, printSpaceRect);

                    _AltoData.Layout.Page[0].PrintSpace.HPOS = unionRect.Left;
                    _AltoData.Layout.Page[0].PrintSpace.VPOS = unionRect.Top;
                    _AltoData.Layout.Page[0].PrintSpace.WIDTH = unionRect.Width;
                    _AltoData.Layout.Page[0].PrintSpace.HEIGHT = unionRect.Height;

                    List<CEOC>  textlines = new List<CEOC>();
                    // Only direct children of the block are checked for line types; lines are then
                    // ordered top to bottom.
                    foreach (var t in textblock.Childs)
                    {
                        if (_AltoTextlineEOCTypes.Contains(t.Eoctype.TypeName))
                        {
                            textlines.Add(t);
                        }
                    }

                    if (textlines.Count > 0)
                    {
                        textlines.Sort(CompareEOCByBoundingBoxTop);

                        // ALTO : PAGE PRINTSPACE : TEXTBLOCK : TEXTLINE
                        textBlock.TextLine = new TextBlockTypeTextLine[textlines.Count];
                        for (int j = 0; j < textlines.Count; ++j)
                        {                            
                            CEOC textline = textlines[j];
                            TextBlockTypeTextLine textLine = new TextBlockTypeTextLine();
                            textLine.ID = textBlock.ID + "." + j.ToString();
                            textLine.STYLEREFS = textline.Eoctype.TypeName;
                            textLine.HPOS = textline.BoundingBox.Left;
                            textLine.VPOS = textline.BoundingBox.Top;
                            textLine.WIDTH = textline.BoundingBox.Width;
                            textLine.HEIGHT = textline.BoundingBox.Height;

                            GenerateThumbnailText(textLine.ID, textline.BoundingBox);

                            // Words are direct children of the line, ordered left to right. Words
                            // produce no ALTO element of their own; only a thumbnail is written
                            // under the word's ID.
                            List<CEOC> words = new List<CEOC>();
                            foreach (var w in textline.Childs)
                            {
                                if (_AltoWordEOCTypes.Contains(w.Eoctype.TypeName))
                                {
                                    words.Add(w);
                                }
                            }

                            if (words.Count > 0)
                            {
                                words.Sort(CompareEOCByBoundingBoxLeft);

                                // Strings of all words in the line are collected into one flat
                                // String array, in word order and then in string order within each
                                // word.
                                List<StringType> strings = new List<StringType>();

                                for (int k = 0; k < words.Count; ++k)
                                {
                                    CEOC word = words[k];
                                    string wordId = textLine.ID + "." +  k.ToString();

                                    GenerateThumbnailText(wordId, word.BoundingBox);

                                    List<CEOC> wordStrings = new List<CEOC>();
                                    foreach (var s in word.Childs)
                                    {
                                        if (_AltoStringEOCTypes.Contains(s.Eoctype.TypeName))
                                        {
                                            wordStrings.Add(s);
                                        }
                                    }

                                    if (wordStrings.Count > 0)
                                    {
                                        wordStrings.Sort(CompareEOCByBoundingBoxLeft);

                                        // ALTO : PAGE PRINTSPACE : TEXTBLOCK : TEXTLINE : STRINGS
                                        for (int l = 0; l < wordStrings.Count; ++l)
                                        {
                                            CEOC stringEOC = wordStrings[l];
                                            StringType sd = new StringType();
                                            // The ID encodes page, block, line, word and string,
                                            // for example "00042.0.3.1.0".
                                            sd.ID = wordId + "." + l.ToString();
                                            sd.STYLEREFS = stringEOC.Eoctype.TypeName;
                                            // Content is always "*"; no recognised text from the
                                            // node is written. Only the position and style come
                                            // from the node.
                                            sd.CONTENT = "*";
                                            sd.HPOS = stringEOC.BoundingBox.Left;
                                            sd.VPOS = stringEOC.BoundingBox.Top;
                                            sd.WIDTH = stringEOC.BoundingBox.Width;
                                            sd.HEIGHT = stringEOC.BoundingBox.Height;
                                            sd.HPOSSpecified = true;
                                            sd.VPOSSpecified = true;
                                            sd.HEIGHTSpecified = true;
                                            sd.WIDTHSpecified = true;

                                            GenerateThumbnailText(sd.ID, stringEOC.BoundingBox);

                                            strings.Add(sd);
                                        }
                                    }
                                }

                                // A line whose words hold no matching strings keeps a null String
                                // array rather than an empty one.
                                if (strings.Count > 0)
                                {
                                    textLine.String = strings.ToArray();
                                } 
                            }

                            textBlock.TextLine[j] = textLine;
                        }
                    }

                    _AltoData.Layout.Page[0].PrintSpace.TextBlock[i] = textBlock;
                }
            }

            if (illustrations.Count > 0)
            {
                _AltoData.Layout.Page[0].PrintSpace.Illustration = new IllustrationType[illustrations.Count];
                for (int ii = 0; ii < illustrations.Count; ++ii)
                {
                    Trace.WriteLine("Processing illustration " + illustrations[ii].Eoctype.TypeName + illustrations[ii].BoundingBox.ToString());
                    IllustrationType ill = new IllustrationType();
                    // Illustration indexes continue after the text block indexes, so IDs on the
                    // same page do not clash: with 3 text blocks, illustrations get "00042.3",
                    // "00042.4" and so on.
                    int realIndex = ii + textblocks.Count;
                    ill.ID = _AltoData.Layout.Page[0].ID + "." + realIndex.ToString();
                    ill.STYLEREFS = illustrations[ii].Eoctype.TypeName;
                    ill.HPOS = illustrations[ii].BoundingBox.Left;
                    ill.VPOS = illustrations[ii].BoundingBox.Top;
                    ill.WIDTH = illustrations[ii].BoundingBox.Width;
                    ill.HEIGHT = illustrations[ii].BoundingBox.Height;

                    GenerateThumbnailIllustration(ill.ID, illustrations[ii].BoundingBox);

                    _AltoData.Layout.Page[0].PrintSpace.Illustration[ii] = ill;
                }
            }

            Trace.WriteLine("Filling alto structure OK.", fName);

            return true;
        }

        // SaveAltoStructure
        private bool SaveAltoStructure()
        {
            string fName = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;

            Trace.WriteLine("Saving ALTO structure...", fName);

            // save file
            String filename = _AltoImageID + ".xml";
            // Written to <ProjectDirectory>/alto/<ID>.xml, the same ID as the PNG.
            String fullPathFilename = Path.Combine(GLOBALDATA.ProjectDirectory, Path.Combine("alto", filename));

            Trace.WriteLine("Creating ALTO file " + fullPathFilename + "...");
            if (File.Exists(fullPathFilename))
            {
                Trace.WriteLine("Backuping file " + fullPathFilename + "... ");
                // Any existing XML file is copied to "<name>.xml.bak" first, replacing an older
                // backup, before the StreamWriter overwrites the original.
                File.Copy(fullPathFilename, fullPathFilename + ".bak", true);
                Trace.WriteLine("Backuping OK.");
            }
            XmlSerializer serializer = new XmlSerializer(typeof(alto));
            using (StreamWriter writer = new StreamWriter(fullPathFilename))
            {
                serializer.Serialize(writer, _AltoData);
            }

            Trace.WriteLine("Saving ALTO structure OK.", fName);

            return true;
        }

        /// <summary>
        /// Crops rect from the renamed PNG and saves it to dstFilename, in JPEG or PNG depending on
        /// _AltoThumbnailsJPEGFormat to match the extension built by BuildThumbnailFilename. It
        /// needs _AltoData from CreateAltoStructure for the source name.
        /// </summary>
        private void GenerateThumbnail(string dstFilename, Rectangle rect)
        {
            string srcFilename = Path.Combine(Path.Combine(GLOBALDATA.ProjectDirectory, "images"), _AltoData.Description.sourceImageInformation.fileName);

            // Reloads only when the path changes, so all thumbnails of one image reuse one decoded
            // bitmap; the previous cached bitmap is disposed first.
            if (srcFilename != _SrcImageFilename)
            {
                _SrcImageFilename = new String(srcFilename.ToCharArray());
                if (_SrcImage != null) _SrcImage.Dispose();
                // The file bitmap is disposed right away, and the cache keeps a 32-bit ARGB clone
                // for the FastBitmap crop below.
                using (Bitmap loaded = new Bitmap(_SrcImageFilename))
                    _SrcImage = loaded.Clone(new Rectangle(0, 0, loaded.Width, loaded.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }
            
            FastBitmap srcImageFB = new FastBitmap(_SrcImage);
            srcImageFB.LockImage();
            // Copies the rectangle while the pixels are locked; the cache stays loaded for the
            // next call, and only the crop is disposed.
            Bitmap thumb = srcImageFB.Clone(rect.X, rect.Y, rect.Width, rect.Height);
            srcImageFB.UnlockImage();

            thumb.Save(dstFilename, _AltoThumbnailsJPEGFormat ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            thumb.Dispose();
        }

        /// <summary>
        /// Saves img as JPEG with the given encoder quality; if no JPEG encoder is installed, it
        /// returns without writing anything.
        /// </summary>
        private void saveJpeg(string path, Bitmap img, long quality)
        {
            // Encoder parameter for image quality 
            EncoderParameter qualityParam = new EncoderParameter(Encoder.Quality, quality);

            // Jpeg image codec 
            ImageCodecInfo jpegCodec = getEncoderInfo("image/jpeg");
            if (jpegCodec == null)
                return;

            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;
            img.Save(path, jpegCodec, encoderParams);
        }

        private ImageCodecInfo getEncoderInfo(string mimeType)
        {
            // Linear search of the installed GDI+ encoders; returns the first one whose MIME type
            // matches exactly, or null if none does.
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            return null;
        }

        /// <summary>
        /// Builds names like "00042.0.1.png"; with the prefix and JPEG options set, an original
        /// "scan.tif" gives "scan.tif.00042.0.1.jpg", because the prefix keeps the original
        /// extension.
        /// </summary>
        private string BuildThumbnailFilename(string ID)
        {
            string filenameBegin = "";
            if (_AltoThumbnailsPrefixOriginalFilename)
            {
                filenameBegin = _OriginalImageBasename + ".";
            }

            string fileExtension = "png";
            if (_AltoThumbnailsJPEGFormat)
            {
                fileExtension = "jpg";
            }

            return filenameBegin + ID + "." + fileExtension;
        }

        /// <summary>
        /// Does nothing unless thumbnails are enabled. Text thumbnails for blocks, lines, words and
        /// strings all share one folder per page.
        /// </summary>
        private void GenerateThumbnailText(string ID, Rectangle rect)
        {
            if (!AltoGenerateThumbnails)
                return;

            // Traces the running count once every 100 text thumbnails, as a progress sign during
            // long exports.
            _ThumbnailsCounter++;
            if((_ThumbnailsCounter % 100) == 0)
                Trace.WriteLine(_ThumbnailsCounter);

            // The first dot-separated token of an ID is the page ID, so each page's thumbnails go
            // into their own directory, for example "alto/images_text/00042".
            string[] filenameTokens = ID.Split('.');
            string filenameDir = filenameTokens[0];
            string basepath = Path.Combine(Path.Combine(GLOBALDATA.ProjectDirectory, "alto/images_text"), filenameDir);

            if (!Directory.Exists(basepath))
            {
                Directory.CreateDirectory(basepath);
            }

            string dstFilename = Path.Combine(basepath, BuildThumbnailFilename(ID));

            GenerateThumbnail(dstFilename, rect);
        }

        /// <summary>
        /// Same as the text variant but writes to "alto/images_illustration/&lt;page&gt;" and does
        /// not update the progress counter.
        /// </summary>
        private void GenerateThumbnailIllustration(string ID, Rectangle rect)
        {
            if (!AltoGenerateThumbnails)
                return;

            string[] filenameTokens = ID.Split('.');
            string filenameDir = filenameTokens[0];
            string basepath = Path.Combine(Path.Combine(GLOBALDATA.ProjectDirectory, "alto/images_illustration"), filenameDir);

            if (!Directory.Exists(basepath))
            {
                Directory.CreateDirectory(basepath);
            }

            string dstFilename = Path.Combine(basepath, BuildThumbnailFilename(ID));

            GenerateThumbnail(dstFilename, rect);
        }

        #endregion //Helpers
    }
}
