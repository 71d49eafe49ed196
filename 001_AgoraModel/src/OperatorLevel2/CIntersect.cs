/*
 * Builds intersection EOCs by running a level-1 CInsert whose pairing is decided by a
 * CPairingEvaluatorIntersection built from the stored coefficients. Apply sizes the insertion's
 * feature array from the analysis dimensions. When the first child type name contains the new type
 * name, Apply treats the intersection as recursive and runs a CDelete on the new type after each
 * successful insertion round. Rounds repeat until a round reports no change. The result is true if
 * any round changed the graph.
 */
using System;
using System.Linq;
using Agora.Model.Project;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel1;
using System.Diagnostics;

namespace Agora.Model.OperatorLevel2
{
    public class CIntersect : CStepOperator
    {
        #region Attributes
        private string m_EOCTypeParent;
        public string EOCTypeParent
        {
            get { return m_EOCTypeParent; }
            set { m_EOCTypeParent = value; }
        }

        private string[] m_EOCTypeChilds;
        public string[] EOCTypeChilds
        {
            get { return m_EOCTypeChilds; }
            set { m_EOCTypeChilds = value; }
        }

        private string m_EOCTypeNewEOC;
        public string EOCTypeNewEOC
        {
            get { return m_EOCTypeNewEOC; }
            set { m_EOCTypeNewEOC = value; }
        }

        /// <summary>
        /// Wrapped into a new CPairingEvaluatorIntersection on every Apply.
        /// </summary>
        private double[][] m_coefficients;
        public double[][] Coefficients
        {
            get { return m_coefficients; }
            set { m_coefficients = value; }
        }

        /// <summary>
        /// Copied and printed but not passed on: Apply builds its CInsert with a null
        /// neighbourhood.
        /// </summary>
        private double[] m_neighbourood = null;
        public double[] Neighbouroud
        { 
            get { return m_neighbourood; }
            set { m_neighbourood = value; }
        }

        private CFeatureMode[] m_modes = null;
        public CFeatureMode[] Modes
        {
            get { return m_modes; }
            set { m_modes = value; }
        }
        #endregion // Attributes

        #region Methods
        /// <summary>
        /// Leaves every field null; they must be assigned before Apply, Clone or ToString, which
        /// dereference them.
        /// </summary>
        public CIntersect() { }

        public CIntersect(string eoctypeparent, string[] eoctypechilds, string eoctypeneweoc, double[][] coefficients, double[] neighbouroud, CFeatureMode[] modes)
        {
            EOCTypeParent = String.Copy(eoctypeparent);

            EOCTypeChilds = new string[eoctypechilds.Length];
            for (int i = 0; i < eoctypechilds.Length; i++)
            {
                EOCTypeChilds[i] = String.Copy(eoctypechilds[i]);
            }

            EOCTypeNewEOC = String.Copy(eoctypeneweoc);

            Coefficients = CPairingEvaluator.CloneArrayArray(coefficients);

            Neighbouroud = null;
            if (neighbouroud != null)
            {
                Neighbouroud = (double[])neighbouroud.Clone();
            }

            Modes = CFeatureMode.CloneArray(modes);
        }

        public override CStepOperator Clone()
        {
            return new CIntersect(EOCTypeParent, EOCTypeChilds, EOCTypeNewEOC, Coefficients, Neighbouroud, Modes);
        }
        
        public override bool Apply(CImageAnalysis analysis)
        {
            // Init debug trace
            string name = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;
            bool ret = false;

            // Number of analysis dimensions, used to size the per-child feature array that is
            // built for the insertion.
            int dimensions = analysis.GetDimensions().Length;

            #region Trace
            // Reads the first two child names, so at least two are required.
            if (Trace.IndentLevel == 0) Trace.WriteLine(EOCTypeChilds[0] + "+" + EOCTypeChilds[1] + "->" + EOCTypeNewEOC +"...", name);
            Trace.Indent();
            #endregion

            // Detect recursive intersection
            bool simplify = false;
            // A plain substring test: a new type Line with a first child named Line or TextLine
            // switches simplification on.
            if (EOCTypeChilds[0].Contains(EOCTypeNewEOC))
            {
                Trace.WriteLine("RECURSIVE intersection detected --> Simplification ON.", name);
                simplify = true;
            }

            // Loop is true, so each insert.Apply keeps inserting until no pairing succeeds; the
            // intersection evaluator alone decides which children pair.
            CInsert insert = new CInsert(EOCTypeParent, EOCTypeChilds, EOCTypeNewEOC, CFeatures.BuildArray(EOCTypeChilds.Length, dimensions), new CPairingEvaluatorIntersection(this.Coefficients), null, this.Modes, true);
            CDelete delete = new CDelete(EOCTypeNewEOC, EOCTypeNewEOC, false, true);

            bool res;

            // Without simplification, the second insert call returns false and ends the loop; with
            // it, a failed insert also stops the loop, while after a successful insert the delete
            // result decides whether another round follows.
            do {
                res = insert.Apply(analysis);
                if (res && simplify)
                {
                    res = delete.Apply(analysis);
                }
                ret |= res;
            } while(res);

            #region Trace
            Trace.Unindent();
            if (Trace.IndentLevel == 0) Trace.WriteLine("OK.", name);
            #endregion

            return ret;
        }

        public override string ToString()
        {
            #region EOCType Childs
            string msgChilds = "{";
            foreach (string ch in EOCTypeChilds)
            {
                msgChilds += ch+",";
            }
            msgChilds += "}";
            #endregion //EOCType Childs

            #region Neighbouroud
            string msgNeighbouroud = "{";
            if (Neighbouroud != null)
            {
                foreach (double n in Neighbouroud)
                {
                    msgNeighbouroud += n + ",";
                }
            }
            msgNeighbouroud += "}";
            #endregion //Neighbouroud

            #region Modes
            string msgModes = "{";
            foreach (CFeatureMode m in Modes)
            {
                msgModes += m.ToString()+",";
            }
            msgModes += "}";
            #endregion //Modes
            

            #region Coefficients
            string msgCoeff = "{";
            foreach (double[] row in Coefficients)
            {
                msgCoeff += "{";
                foreach (double value in row)
                {
                    msgCoeff += value+",";
                }
                msgCoeff += "},";
            }
            msgCoeff += "}";
            #endregion // Coefficients

            return "Intersection:"+
                "Parent=" + EOCTypeParent +
                ",Childs=" + msgChilds +
                ",New=" + EOCTypeNewEOC +
                ",Coefficients=" + msgCoeff +
                ",Modes=" + msgModes +
                "Neighbouroud=" + msgNeighbouroud +
                "," +
                "";
        }
        #endregion //Methods
    }
}
