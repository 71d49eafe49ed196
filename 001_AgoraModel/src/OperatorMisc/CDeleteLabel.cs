using System.Diagnostics;
using Agora.Model.Project;
using Agora.Model.ImageAnalysis;

namespace Agora.Model.OperatorMisc
{
    /// <summary>
    /// Delete a label. Elements that still carry it keep their type object.
    /// </summary>
    public class CDeleteLabel : CStepOperator
    {
        private string _EOCTypeName = "";

        public string EOCTypeName
        {
            get { return _EOCTypeName; }
            set { _EOCTypeName = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CDeleteLabel() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        public CDeleteLabel(string name)
        {
            _EOCTypeName = name.ToUpper();
        }

        /// <summary>
        /// Clone operator
        /// </summary>
        /// <returns></returns>
        public override CStepOperator Clone()
        {
            return new CDeleteLabel(_EOCTypeName);
        }

        /// <summary>
        /// Returns false when no label had that name.
        /// </summary>
        /// <param name="analysis"></param>
        /// <returns></returns>
        public override bool Apply(CImageAnalysis analysis)
        {
            // Trace value
            string strModuleName = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
            Trace.WriteLine("Delete label " + _EOCTypeName + "... ", strModuleName);

            bool res = analysis.DeleteEOCType(_EOCTypeName.ToUpper());

            Trace.WriteLine("OK.", strModuleName);

            return res;
        }

        /// <summary>
        /// To string cast
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "DeleteLabel:Type=" + EOCTypeName;
        }
    }
}
