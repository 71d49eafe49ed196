using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Agora.Model.ImageAnalysis;
using Agora.Model.Utils;

namespace Agora.Model.Project
{
    /// <summary>
    /// The steps applied, in order, to the analysis of one image; each step works on the
    /// analysis the one before it left.
    /// </summary>
    public class CScenario
    {
        #region Local fields

        /// <summary>
        /// The dimensions as CDimensionType values; null gives the five that the operators index:
        /// X, Y, RANGEMAP_X, RANGEMAP_Y and CHILDS_NUMBER.
        /// </summary>
        private int[] _Dimensions = null;
        private List<CScenarioStep> _Steps = new List<CScenarioStep>();
        private CImageAnalysis _InitialAnalysis = null;
        private CImageAnalysis _Analysis = null;

        #endregion

        #region Getters and setters

        public int[] Dimensions
        {
            get { return this._Dimensions; }
            set { this._Dimensions = value; }
        }

        public List<CScenarioStep> Steps
        {
            get { return this._Steps; }
            set { this._Steps = value; }
        }

        /// <summary>
        /// The analysis after the last applied step; null before Init.
        /// </summary>
        [XmlIgnore]
        public CImageAnalysis Analysis
        {
            get { return this._Analysis; }
        }

        #endregion

        #region Constructors

        public CScenario()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the dimensions and the cache for the image and starts a new analysis of it; the
        /// steps are kept, to be applied again by Apply.
        /// </summary>
        public void Init(string image)
        {
            CDimensionType[] dims;
            if (this._Dimensions == null)
            {
                dims = new CDimensionType[] { CDimensionType.EUCLIDIAN_X, CDimensionType.EUCLIDIAN_Y, CDimensionType.RANGEMAP_X, CDimensionType.RANGEMAP_Y, CDimensionType.CHILDS_NUMBER };
            }
            else
            {
                dims = new CDimensionType[this._Dimensions.Length];
                for (int i = 0; i < dims.Length; i++)
                {
                    dims[i] = (CDimensionType)this._Dimensions[i];
                }
            }
            GLOBALDATA.DIMENSIONS = dims;
            CImageAnalysis.Cache = new CCache(image);

            this._InitialAnalysis = new CImageAnalysis(image, dims);
            this._Analysis = this._InitialAnalysis;
            GLOBALDATA.ScenarioSteps.Clear();
        }

        /// <summary>
        /// Adds the step and, once the scenario is initialized, applies it at once.
        /// </summary>
        public void AddStep(CScenarioStep step)
        {
            this._Steps.Add(step);
            if (this._Analysis != null)
            {
                ApplyStep(step);
            }
        }

        public void ClearSteps()
        {
            this._Steps.Clear();
            this._Analysis = this._InitialAnalysis;
            GLOBALDATA.ScenarioSteps.Clear();
        }

        /// <summary>
        /// Applies every step in order, from the analysis that Init made.
        /// </summary>
        public void Apply()
        {
            this._Analysis = this._InitialAnalysis;
            GLOBALDATA.ScenarioSteps.Clear();
            foreach (CScenarioStep step in this._Steps)
            {
                ApplyStep(step);
            }
        }

        private void ApplyStep(CScenarioStep step)
        {
            step.SetAnalysis(this._Analysis);
            this._Analysis = step.Apply();
            GLOBALDATA.ScenarioSteps.Add(step.ToString());
        }

        /// <summary>
        /// Scenario serialization.
        /// </summary>
        public void Save(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CScenario));
            using (StreamWriter file = new StreamWriter(filename))
            {
                serializer.Serialize(file, this);
            }
        }

        /// <summary>
        /// Scenario deserialization.
        /// </summary>
        public static CScenario Load(string filename)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(CScenario));
            using (StreamReader file = new StreamReader(filename))
            {
                return (CScenario)deserializer.Deserialize(file);
            }
        }

        #endregion
    }
}
