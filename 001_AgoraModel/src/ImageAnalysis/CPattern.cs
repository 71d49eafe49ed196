namespace Agora.Model.ImageAnalysis
{
    /// <summary>
    /// The small graph an operator looks for in the analysis: a root of the parent type with
    /// zero or more children; PatternType is the type given to the elements the operator makes.
    /// </summary>
    public class CPattern
    {
        #region Local fields

        private CEOCType _PatternType = null;
        private CGraph _Graph = new CGraph();

        #endregion

        #region Getters and setters

        public CEOCType PatternType
        {
            get { return this._PatternType; }
        }

        public CGraph Graph
        {
            get { return this._Graph; }
        }

        #endregion

        #region Constructors

        public CPattern(CEOCType patternType)
        {
            this._PatternType = patternType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A root of the parent type, with no child.
        /// </summary>
        public void LoadPatternSingle(CEOCType parent)
        {
            this._Graph.SetRoot(new CEOC(parent));
        }

        /// <summary>
        /// A root of the parent type with n children: child i has type childs[i] and the features
        /// features[i], or none when features is null.
        /// </summary>
        public void LoadPatternNChilds(int n, CEOCType parent, CEOCType[] childs, CFeatures[] features)
        {
            CEOC root = new CEOC(parent);
            for (int i = 0; i < n; i++)
            {
                CEOC child = new CEOC(childs[i]);
                child.Features = (features == null) ? null : features[i];
                root.AddChild(child);
            }
            this._Graph.SetRoot(root);
        }

        #endregion
    }
}
