/*
 * A step operator that runs a COperatorSetFeatures search over elements of type EOCTypeParent that
 * have children of type EOCTypeChild, passing it the per-dimension Modes. Apply builds a
 * one-parent, one-child-type pattern, attaches the modes and runs the search operator from the
 * graph root. With Loop set, it repeats the search until a pass reports no change. Trace output is
 * indented around the work, and the header and footer lines are written only at the outermost
 * trace level.
 */
using System;
using System.Diagnostics;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.Project;

namespace Agora.Model.OperatorLevel1
{
    public class CSetFeatures : CStepOperator
    {
        #region Local fields

        private string eocTypeParent;
        private string eocTypeChild;
        private CFeatureMode[] modes;
        private bool loop;

        #endregion

        #region Getters and setters

        public string EOCTypeParent
        {
            get { return eocTypeParent; }
            set { eocTypeParent = value; }
        }

        public string EOCTypeChild
        {
            get { return eocTypeChild; }
            set { eocTypeChild = value; }
        }

        public CFeatureMode[] Modes
        {
            get { return modes; }
            set { modes = value; }
        }

        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Modes stays null here, and ToString iterates it, so it must be set before ToString is
        /// called.
        /// </summary>
        public CSetFeatures()
        {
            EOCTypeParent = string.Empty;
            EOCTypeChild = string.Empty;
            Modes = null;
            Loop = true;
        }

        /// <summary>
        /// Copies both type names and deep-copies the modes, so changes to the caller's array
        /// afterwards do not reach this operator. A null modes argument stays null.
        /// </summary>
        public CSetFeatures(string eocTypeParent, string eocTypeChild, CFeatureMode[] modes, bool loop)
        {
            EOCTypeParent = String.Copy(eocTypeParent);
            EOCTypeChild = String.Copy(eocTypeChild);
            Modes = CFeatureMode.CloneArray(modes);
            Loop = loop;
        }

        #endregion
 
        #region Methods

        /// <summary>
        /// Going through the constructor gives the clone its own copy of the modes.
        /// </summary>
        public override CStepOperator Clone()
        {
            return new CSetFeatures(EOCTypeParent, EOCTypeChild, Modes, Loop);
        }

        override public bool Apply(CImageAnalysis analysis)
        {
            // scope for tracing
            string name = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
            bool changed = false;

            // When another operator calls this one after indenting, as CEuclidianSpacing does,
            // this header is skipped and the output nests under the caller.
            if (Trace.IndentLevel == 0)
            {
                Trace.WriteLine(name);
            }

            Trace.Indent();

            /** Apply **/

            CPattern searchPattern = new CPattern(analysis.GetEOCTypeByID(CEOCType.EOCNoType));
            // Both type names are resolved through the analysis, and the search pattern is one
            // parent of the parent type with one child of the child type.
            searchPattern.LoadPatternNChilds(1, analysis.GetEOCTypeByName(EOCTypeParent), new CEOCType[] { analysis.GetEOCTypeByName(EOCTypeChild) }, null);
            COperator searchOperator = new COperatorSetFeatures(searchPattern);
            searchOperator.PairingEvaluator = null;
            searchOperator.FeatureModes = Modes;

            bool localChange = false;

            // The body runs at least once. With Loop true it repeats until a pass returns false;
            // with Loop false it makes a single pass. The result is true if any pass reported a
            // change.
            do 
            {
                localChange = searchOperator.Apply(analysis.Graph.GetRoot());
                changed |= localChange;
            }
            while (localChange && Loop);

            Trace.Unindent();

            if (Trace.IndentLevel == 0)
            {
                Trace.WriteLine("SetFeatures OK.", name);
            }

            return changed;
        }

        public override string ToString()
        {
            string m = "{";
            foreach (CFeatureMode mode in modes)
            {
                m += mode.ToString() + ",";
            }
            m += "}";

            return "SetFeatures:Parent=" + EOCTypeParent +
                ",Child=" + EOCTypeChild +
                ",Mode=" + m +
                ",Loop=" + Loop.ToString();
        }
        #endregion
    }
}
