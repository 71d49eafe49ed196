using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Xml.Serialization;

namespace Agora.Model.Project
{
    /// <summary>
    /// A step in a project scenario
    /// </summary>
    public class CScenarioStep
    {
        private CStepOperator _Operator = null;
        /// <summary>
        /// Not serialized; must be set through SetAnalysis before Apply is called.
        /// </summary>
        private CImageAnalysis _BeforeApply = null;
        private CImageAnalysis _AfterApply = null;

        /// <summary>
        /// The operator
        /// </summary>
        public CStepOperator Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        /// <summary>
        /// The analysis before the apply
        /// </summary>
        [XmlIgnore]
        public CImageAnalysis BeforeApply
        {
            get { return _BeforeApply; }
            set { _BeforeApply = value; }
        }

        /// <summary>
        /// The analysis after the apply
        /// </summary>
        [XmlIgnore]
        public CImageAnalysis AfterApply
        {
            get { return _AfterApply; }
            set { _AfterApply = value; }
        }

 
        /// <summary>
        /// Empty constructor
        /// </summary>
        public CScenarioStep() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="op"></param>
        public CScenarioStep(CStepOperator op)
        {
            _Operator = op;
        }


        /// <summary>
        /// Set the analysis
        /// </summary>
        /// <param name="a"></param>
        public void SetAnalysis(CImageAnalysis a)
        {
            _BeforeApply = a;
        }


        /// <summary>
        /// Apply the operator 
        /// </summary>
        public CImageAnalysis Apply()
        {
            // The operator works on a clone so BeforeApply stays untouched and Undo can return it.
            AfterApply = BeforeApply.Clone();
            _Operator.Apply(AfterApply);

            return AfterApply;
        }

        /// <summary>
        /// Undo the operator 
        /// </summary>
        public CImageAnalysis Undo()
        {
            // Returns the stored input without recomputing; AfterApply is left as it was.
            return BeforeApply;
        }
        

        /// <summary>
        /// To string cast
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws if the step was built with the empty constructor and no Operator was set.
            return _Operator.ToString();
        }
    }
}
