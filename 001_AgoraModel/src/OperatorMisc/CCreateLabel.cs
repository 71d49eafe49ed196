using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Diagnostics;
using Agora.Model.Project;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;

namespace Agora.Model.OperatorMisc
{
    /// <summary>
    /// Create a label. If the create_label already exists, the creation is ignored (no mattter if the type is different)
    /// </summary>
    public class CCreateLabel : CStepOperator
    {
        private int _EOCType = CEOCType.EOCNoType; // No type = Not used
        private string _EOCTypeName = "";

        public int EOCType
        {
            get { return _EOCType; }
            set { _EOCType = value; }
        }

        public string EOCTypeName
        {
            get { return _EOCTypeName; }
            set { _EOCTypeName = value; }
        }


        /// <summary>
        /// Default constructor
        /// </summary>
        public CCreateLabel() { }
        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        public CCreateLabel(string name) 
        {
            // Names are stored upper-case so lookups by name ignore case.
            _EOCTypeName = name.ToUpper();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CCreateLabel(int type, string name)
        {
            _EOCType = type;
            _EOCTypeName = name.ToUpper();
        }

        /// <summary>
        /// Clone operator
        /// </summary>
        /// <returns></returns>
        public override CStepOperator Clone()
        {
            // Copies the current type, which may have been filled in by an earlier Apply.
            return new CCreateLabel(_EOCType, _EOCTypeName.ToUpper());
        }
        

        /// <summary>
        /// Warning - _EOCType is set !
        /// </summary>
        /// <param name="analysis"></param>
        /// <returns></returns>
        public override bool Apply(CImageAnalysis analysis)
        {
            // Trace value
            string strModuleName = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
            Trace.WriteLine("Create label " + _EOCTypeName + "... ", strModuleName);

            // Upper-cased again because the property setter stores the name as given.
            _EOCTypeName = _EOCTypeName.ToUpper();
            
            // Any type but EOCNoType asks for that explicit ID; EOCNoType lets the analysis choose
            // one.
            if (_EOCType != CEOCType.EOCNoType)
            {
                // New label with explicit ID
                analysis.CreateEOCType(_EOCType, _EOCTypeName);
            }
            else
            {
                // New label with new ID
                analysis.CreateEOCType(_EOCTypeName);
                // Caches the chosen ID on the operator, so later applies and clones reuse it
                // instead of allocating a new one.
                _EOCType = analysis.GetEOCTypeByName(_EOCTypeName).Type;
            }

            // Trace value
            Trace.WriteLine("OK.", strModuleName);

            return true;
        }

        /// <summary>
        /// To string cast
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "CreateLabel:Type=" + EOCTypeName;
        }

    }
}
