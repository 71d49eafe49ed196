/*
 * Deletes children of one type under parents of another, with both types looked up by name in the
 * analysis. Apply builds a one-level pattern of the parent type with a single child type and wraps
 * it in a delete operator with no pairing evaluator or feature modes. It runs that operator from
 * the graph root, repeating while a pass still deletes something when Loop is set. It reports
 * whether any pass deleted.
 */
using System;
using System.Xml.Serialization;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.Project;
using Agora.Model.Utils;
using System.Diagnostics;

namespace Agora.Model.OperatorLevel1
{
    public class CDelete : CStepOperator
    {
        string _eocTypeParent;
        string _eocTypeChild;
        bool _deleteAll;
        bool _loop;

        public string EOCTypeParent
        {
            get { return this._eocTypeParent; }
            set { this._eocTypeParent = value; }
        }

        public string EOCTypeChild
        {
            get { return this._eocTypeChild; }
            set { this._eocTypeChild = value; }
        }

        public bool DeleteAll
        {
            get { return this._deleteAll; }
            set { this._deleteAll = value; }
        }

        public bool Loop
        {
            get { return this._loop; }
            set { this._loop = value; }
        }

        public CDelete()
        {
            this.EOCTypeParent = String.Empty;
            this.EOCTypeChild = String.Empty;
            this.DeleteAll = false;
            // Defaults are empty type names, DeleteAll off and repetition on.
            this.Loop = true;
        }

        public CDelete(string eocTypeParent, string eocTypeChild, bool deleteAll, bool loop)
        {
            // string.Copy throws on a null name, so both type names must be given.
            this.EOCTypeParent = string.Copy(eocTypeParent);
            this.EOCTypeChild = string.Copy(eocTypeChild);
            this.DeleteAll = deleteAll;
            this.Loop = loop;
        }

        public override CStepOperator Clone()
        {
            return new CDelete(this.EOCTypeParent, this.EOCTypeChild, this.DeleteAll, this.Loop);
        }

        public override bool Apply(CImageAnalysis analysis)
        {
            string me = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
            bool done = false;
            // Only the outermost step logs its start and end, so nested steps stay quiet apart
            // from the indentation.
            if (Trace.IndentLevel == 0) { Trace.WriteLine("Delete child " + this.EOCTypeChild + "...", me); }
            Trace.Indent();

            CPattern fPat = new CPattern(null);
            fPat.LoadPatternNChilds(1, analysis.GetEOCTypeByName(EOCTypeParent), new CEOCType[] { analysis.GetEOCTypeByName(this.EOCTypeChild) }, null);

            COperator fOperator = new COperatorDelete(fPat, this.DeleteAll);
            fOperator.PairingEvaluator = null;
            fOperator.FeatureModes = null;

            bool deleted;
            do
            {
                deleted = fOperator.Apply(analysis.Graph.GetRoot());
                // done keeps track of any deletion, because the last pass, which ends the loop,
                // deletes nothing.
                done |= deleted;
            }
            while (deleted && Loop);

            Trace.Unindent();
            if (Trace.IndentLevel == 0) { Trace.WriteLine("Delete child OK.", me); }

            return done;
        }

        public override String ToString()
        {
            return "Delete:Parent=" + this.EOCTypeParent + ",Child=" + this.EOCTypeChild + ",DeleteAll=" + DeleteAll + ",Loop=" + Loop;
        }
    }
}
