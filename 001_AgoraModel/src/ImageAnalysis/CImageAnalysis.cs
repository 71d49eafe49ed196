using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using Agora.Model.Utils;

namespace Agora.Model.ImageAnalysis
{
    /// <summary>
    /// The analysis of one page image: the element tree rooted at the whole page, the labels
    /// (element types) known so far and the dimensions every element is measured on.
    /// </summary>
    public class CImageAnalysis
    {
        #region Static fields

        /// <summary>
        /// Cache of computed images for the current page; set when a scenario is initialized.
        /// </summary>
        public static CCache Cache = null;

        #endregion

        #region Local fields

        private CGraph _Graph = new CGraph();
        private List<CEOCType> _EOCTypes = new List<CEOCType>();
        private CDimensionType[] _Dimensions = null;

        #endregion

        #region Getters and setters

        public CGraph Graph
        {
            get { return this._Graph; }
        }

        /// <summary>
        /// The labels, id 0 (no type, the wildcard) and DOCUMENT first.
        /// </summary>
        public List<CEOCType> EOCTypes
        {
            get { return this._EOCTypes; }
        }

        #endregion

        #region Constructors

        private CImageAnalysis()
        {
        }

        /// <summary>
        /// Builds the root DOCUMENT element over the whole image, sets its dimensions and
        /// measures it.
        /// </summary>
        public CImageAnalysis(string imageFilename, CDimensionType[] dimensions)
        {
            Trace.WriteLine("Analysis of " + imageFilename + "...");
            this._Dimensions = dimensions;
            this._EOCTypes.Add(new CEOCType(CEOCType.EOCNoType, CEOCType.EOCNoTypeName));
            this._EOCTypes.Add(new CEOCType(CEOCType.EOCDocument, CEOCType.EOCDocumentName));

            Bitmap image = new Bitmap(imageFilename);
            CEOC root = new CEOC(image, new Rectangle(0, 0, image.Width, image.Height), GetEOCTypeByID(CEOCType.EOCDocument));
            this._Graph.SetRoot(root);
            root.SetDimensions(dimensions);
            root.Measure(CEOCType.EOCDocument);
            Trace.WriteLine("Analysis OK.");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deep copy of the tree; the labels are a new list holding the same CEOCType objects,
        /// which the copied elements share.
        /// </summary>
        public CImageAnalysis Clone()
        {
            CImageAnalysis clone = new CImageAnalysis();
            clone._Graph = this._Graph.Clone();
            clone._EOCTypes = new List<CEOCType>(this._EOCTypes);
            clone._Dimensions = this._Dimensions;
            return clone;
        }

        /// <summary>
        /// Null when no label has that name.
        /// </summary>
        public CEOCType GetEOCTypeByName(string name)
        {
            return this._EOCTypes.Find(t => t.TypeName == name);
        }

        public CEOCType GetEOCTypeByID(int id)
        {
            return this._EOCTypes.Find(t => t.Type == id);
        }

        /// <summary>
        /// Creates a label with the next free id; an existing name is left as it is.
        /// </summary>
        public CEOCType CreateEOCType(string name)
        {
            int id = 0;
            foreach (CEOCType t in this._EOCTypes)
            {
                id = Math.Max(id, t.Type + 1);
            }
            return CreateEOCType(id, name);
        }

        /// <summary>
        /// Creates a label with the given id; an existing name is left as it is.
        /// </summary>
        public CEOCType CreateEOCType(int id, string name)
        {
            CEOCType type = GetEOCTypeByName(name);
            if (type == null)
            {
                type = new CEOCType(id, name);
                this._EOCTypes.Add(type);
            }
            return type;
        }

        /// <summary>
        /// Removes the label of that name; false when there is none.
        /// </summary>
        public bool DeleteEOCType(string name)
        {
            return this._EOCTypes.RemoveAll(t => t.TypeName == name) > 0;
        }

        public CDimensionType[] GetDimensions()
        {
            return this._Dimensions;
        }

        /// <summary>
        /// -1 when the analysis has no such dimension.
        /// </summary>
        public int GetDimensionIndex(CDimensionType type)
        {
            return Array.IndexOf(this._Dimensions, type);
        }

        #endregion
    }
}
