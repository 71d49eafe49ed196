/*
 * Runs a connected-component search as a configurable pipeline step by handing its settings to a
 * fresh level-0 finder on every Apply. The step keeps two EOC type names plus binarization and
 * range-map settings. Apply builds a pattern from the new-component type with the parent type
 * loaded into it, copies every setting across and runs the finder from the root of the analysis
 * graph. Clone and ToString carry or render the same set of settings.
 */
using System.Diagnostics;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;

namespace Agora.Model.OperatorLevel1
{
    public class CFindCC : Project.CStepOperator
    {

        private string _EOCTypeParent;
        private string _EOCTypeNewCC;
        private int _BinarizationBasicThreshold;
        private int _BinarizationSauvolaThresholdWindow;
        private float _BinarizationSauvolaThresholdKValue;
        private float _BinarizationSauvolaThresholdRValue;
        private bool _BinarizationUseSauvola;
        private int _RangeMapLookX;
        private int _RangeMapLookY;
        private bool _ExtendedBoundingBox;

        /// <summary>
        /// Null until the first Apply, then replaced on each call; Clone does not carry it over, so
        /// a clone builds its own.
        /// </summary>
        private OperatorLevel0.CFindCC _FindCC = null; 
       
        public string EOCTypeParent
        {
            get { return this._EOCTypeParent; }
            set { this._EOCTypeParent = value; }
        }

        public string EOCTypeNewCC
        {
            get { return this._EOCTypeNewCC; }
            set { this._EOCTypeNewCC = value; }
        }


        public int BinarizationBasicThreshold
        {
            get { return this._BinarizationBasicThreshold; }
            set { this._BinarizationBasicThreshold = value; }
        }

        public int BinarizationSauvolaThresholdWindow
        {
            get { return this._BinarizationSauvolaThresholdWindow; }
            set { this._BinarizationSauvolaThresholdWindow = value; }
        }

        public float BinarizationSauvolaThresholdKValue
        {
            get { return this._BinarizationSauvolaThresholdKValue; }
            set { this._BinarizationSauvolaThresholdKValue = value; }
        }

        public float BinarizationSauvolaThresholdRValue
        {
            get { return this._BinarizationSauvolaThresholdRValue; }
            set { this._BinarizationSauvolaThresholdRValue = value; }
        }

        public bool BinarizationUseSauvola
        {
            get { return this._BinarizationUseSauvola; }
            set { this._BinarizationUseSauvola = value; }
        }


        public int RangeMapLookX
        {
            get { return this._RangeMapLookX; }
            set { this._RangeMapLookX = value; }
        }

        public int RangeMapLookY
        {
            get { return this._RangeMapLookY; }
            set { this._RangeMapLookY = value; }
        }

        public bool ExtendedBoundingBox
        {
            get { return this._ExtendedBoundingBox; }
            set { this._ExtendedBoundingBox = value; }
        }



        /// <summary>
        /// Sets defaults for every numeric and flag setting but leaves both type names null, so
        /// they must be assigned before Apply can resolve them.
        /// </summary>
        public CFindCC()
        {
            this.BinarizationBasicThreshold = 150;
            this.BinarizationSauvolaThresholdWindow = 12;
            this.BinarizationSauvolaThresholdKValue = 0.5f;
            this.BinarizationSauvolaThresholdRValue = 128.0f;
            this.BinarizationUseSauvola = false;
            this.RangeMapLookX = 1;
            this.RangeMapLookY = 1;
            this.ExtendedBoundingBox = false;
        }

        /// <summary>
        /// Copying constructor used by Clone; the string parameters must not be null because
        /// string.Copy throws on null.
        /// </summary>
        public CFindCC(string eocTypeParent, string eocTypeNewCC,int binarizationBasicThreshold,int  binarizationSauvolaThresholdWindow, float binarizationSauvolaThresholdKValue, float binarizationSauvolaThresholdRValue, bool binarizationUseSauvola, int rangeMapLookX, int rangeMapLookY,bool extendedBoundingBox)
        {
            this.EOCTypeParent = string.Copy(eocTypeParent);
            this.EOCTypeNewCC = string.Copy(eocTypeNewCC);
            this.BinarizationBasicThreshold = binarizationBasicThreshold;
            this.BinarizationSauvolaThresholdWindow = binarizationSauvolaThresholdWindow;
            this.BinarizationSauvolaThresholdKValue = binarizationSauvolaThresholdKValue;
            this.BinarizationSauvolaThresholdRValue = binarizationSauvolaThresholdRValue;
            this.BinarizationUseSauvola = binarizationUseSauvola;
            this.RangeMapLookX = rangeMapLookX;
            this.RangeMapLookY = rangeMapLookY;
            this.ExtendedBoundingBox = extendedBoundingBox;
        }


        /// <summary>
        /// Goes through the copying constructor, so the clone gets its own copies of the type-name
        /// strings and all the value settings.
        /// </summary>
        public override Project.CStepOperator  Clone()
        {
            return new CFindCC(this.EOCTypeParent, this.EOCTypeNewCC, this.BinarizationBasicThreshold, this.BinarizationSauvolaThresholdWindow, this.BinarizationSauvolaThresholdKValue, this.BinarizationSauvolaThresholdRValue, this.BinarizationUseSauvola, this.RangeMapLookX, this.RangeMapLookY,this.ExtendedBoundingBox);
        }

        public override bool Apply(CImageAnalysis analysis)
        {
            // Frame 0 is this Apply method, so this yields the declaring type's name, which is
            // passed as the trace category below.
            string name = (new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name);
            bool ret;
            // Prints only when no enclosing operator has indented the trace, so a nested call adds
            // no header line.
            Trace.WriteLineIf(Trace.IndentLevel == 0, "Find CC...", name);
            Trace.Indent();
            // Both type names must resolve in this analysis, because the pattern below is built
            // from them.
            Trace.Assert(analysis.GetEOCTypeByName(this.EOCTypeNewCC) != null);
            Trace.Assert(analysis.GetEOCTypeByName(this.EOCTypeParent) != null);

            // The pattern is keyed on the new-component type, and the parent type is loaded as its
            // single entry.
            CPattern pat = new CPattern(analysis.GetEOCTypeByName(this.EOCTypeNewCC));
            pat.LoadPatternSingle(analysis.GetEOCTypeByName(this.EOCTypeParent));

            // A new level-0 finder on each call means setting changes made between calls take
            // effect on the next run.
            this._FindCC = new OperatorLevel0.CFindCC(pat);
            this._FindCC.BinarizationBasicThreshold = this.BinarizationBasicThreshold;
            this._FindCC.BinarizationSauvolaThresholdKValue = this.BinarizationSauvolaThresholdKValue;
            this._FindCC.BinarizationSauvolaThresholdRValue = this.BinarizationSauvolaThresholdRValue;
            this._FindCC.BinarizationSauvolaThresholdWindow = this.BinarizationSauvolaThresholdWindow;
            this._FindCC.BinarizationUseSauvola = this.BinarizationUseSauvola;
            this._FindCC.RangeMapLookX = this.RangeMapLookX;
            this._FindCC.RangeMapLookY =this.RangeMapLookY;
            this._FindCC.ExtendedBoundingBox = this.ExtendedBoundingBox;


            // The search starts from the graph root, and the finder's result becomes this step's
            // return value.
            ret = this._FindCC.Apply(analysis.Graph.GetRoot());


 

            // Restores the indent level raised at entry so the closing message tests the same
            // level as the opening one.
            Trace.Unindent();
            Trace.WriteLineIf(Trace.IndentLevel == 0, "Find CC OK.", name);
            return ret;
        }

        /// <summary>
        /// Gives every setting as name=value pairs after the parent and new type names, with the
        /// bounding-box flag labelled ExtendedBB.
        /// </summary>
        public override string ToString()
        {
            return "FindCC:Parent=" + this.EOCTypeParent + ",New=" + this.EOCTypeNewCC+",BinarizationBasicThreshold="+this.BinarizationBasicThreshold.ToString()+",BinarizationSauvolaThresholdKValue="+this.BinarizationSauvolaThresholdKValue.ToString()+",BinarizationSauvolaThresholdRValue="+this.BinarizationSauvolaThresholdRValue.ToString()+",BinarizationSauvolaThresholdWindow="+this.BinarizationSauvolaThresholdWindow.ToString()+",BinarizationUseSauvola="+this.BinarizationUseSauvola.ToString()+",RangeMapLookX="+this.RangeMapLookX.ToString()+",RangeMapLookY="+this.RangeMapLookY.ToString()+",ExtendedBB="+this.ExtendedBoundingBox.ToString();
        }
    }
}
