/*
 * Inserts new EOCs into an image analysis graph as one configurable step. It groups EOCs of the
 * given child types that sit under a parent type. The step holds only type names and settings;
 * Apply resolves them against the analysis and builds a CPattern. It then wraps the pattern in a
 * level-0 COperatorInsert that shares this step's evaluator and modes. That operator is applied to
 * the graph root until it stops succeeding, or just once when Loop is false. Clone and the full
 * constructor copy every setting, so copies can be changed independently.
 */
using System;
using Agora.Model;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel0;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.Project;
using System.Diagnostics;

namespace Agora.Model.OperatorLevel1
{
    public class CInsert : CStepOperator
    {
        #region Attributes
        private string m_EOCTypeParent;
        public string EOCTypeParent
        {
            get { return m_EOCTypeParent; }
            set { m_EOCTypeParent = value; }
        }

        /// <summary>
        /// Child type names, in the order given to LoadPatternNChilds; Apply and ToString read this
        /// array without a null check, so it must be set before either is called.
        /// </summary>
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
        /// Handed to the pattern loader together with the child types; ToString accepts null here.
        /// </summary>
        private CFeatures[] m_features = null;
        public CFeatures[] Features
        {
            get { return m_features; }
            set { m_features = value; }
        }

        /// <summary>
        /// Given by reference to the level-0 operator in Apply, so it is not copied on each call;
        /// only Clone and the full constructor make an independent copy.
        /// </summary>
        private CPairingEvaluator m_evaluator = null;
        public CPairingEvaluator Evaluator
        {
            get { return m_evaluator; }
            set { m_evaluator = value; }
        }

        /// <summary>
        /// Optional; when null, Apply leaves the level-0 operator's neighbourhood settings as they
        /// are.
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

        /// <summary>
        /// When false, Apply makes a single insertion pass instead of repeating until nothing more
        /// pairs.
        /// </summary>
        private bool m_loop;
        public bool Loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }
        #endregion // Attributes

        #region Methods
        /// <summary>
        /// Starts with empty names, no child list and a fresh evaluator; Loop defaults to true, so
        /// Apply keeps inserting until the operator fails.
        /// </summary>
        public CInsert() 
        {
            EOCTypeParent = String.Empty;
            EOCTypeChilds = null;
            EOCTypeNewEOC = String.Empty;
            Features = null;
            Evaluator = new CPairingEvaluator();
            Neighbouroud = null;
            Modes = null;
            Loop = true;
        }

        /// <summary>
        /// Copies every argument so the step owns its data; String.Copy throws on a null name, and
        /// eoctypechilds and evaluator are dereferenced, so those must be non-null, while
        /// neighbouroud may be null.
        /// </summary>
        public CInsert(string eoctypeparent, string[] eoctypechilds, string eoctypeneweoc, CFeatures[] features, CPairingEvaluator evaluator, double[] neighbouroud, CFeatureMode[] modes, bool loop) 
        {
            EOCTypeParent = String.Copy(eoctypeparent);
            
            EOCTypeChilds = new string[eoctypechilds.Length];
            for (int i = 0; i < eoctypechilds.Length; i++)
            {
                EOCTypeChilds[i] = String.Copy(eoctypechilds[i]);
            }
            
            EOCTypeNewEOC = String.Copy(eoctypeneweoc);

            Features = CFeatures.CloneArray(features);

            Evaluator = evaluator.Clone();

            Neighbouroud = null;
            if (neighbouroud != null)
            {
                Neighbouroud = (double[]) neighbouroud.Clone();
            }

            Modes = CFeatureMode.CloneArray(modes);

            Loop = loop;

        }

        /// <summary>
        /// Rebuilds through the copying constructor, so the clone shares no arrays or evaluator
        /// with this step.
        /// </summary>
        public override CStepOperator Clone()
        {
            return new CInsert(EOCTypeParent, EOCTypeChilds, EOCTypeNewEOC, Features, Evaluator, Neighbouroud, Modes, Loop);
        }

        public override bool Apply(CImageAnalysis analysis)
        {

            // Init debug trace

            string name = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;
            bool ret = false;

            #region Trace
            // For new type Word with children A and B the message reads "Insert : Word <- { A + B
            // }"; it is written only at indent level 0, so an insertion run from inside a step
            // that has already indented, such as CIntersect, prints nothing.
            string msg = "Insert : "+EOCTypeNewEOC + " <- { ";
            for (int i = 0; i < EOCTypeChilds.Length; i++)
            {
                msg = msg + EOCTypeChilds[i] + ((i == EOCTypeChilds.Length-1) ? "" : " + ");
            }
            msg += " }";
            if (Trace.IndentLevel == 0) Trace.WriteLine(msg, name);
            Trace.Indent();
            #endregion

            // Check the EOCType names' validity
            Trace.Assert(analysis.GetEOCTypeByName(this.EOCTypeParent) != null);
            // Each name is checked and then resolved, giving a CEOCType array in the same order as
            // the names.
            CEOCType[] eoctypechilds = new CEOCType[this.EOCTypeChilds.Length];
            for (int i = 0; i < this.EOCTypeChilds.Length; i++)
            {
                Trace.Assert(analysis.GetEOCTypeByName(this.EOCTypeChilds[i]) != null);
                eoctypechilds[i] = analysis.GetEOCTypeByName(this.EOCTypeChilds[i]);
            }


            // Load the pattern and the child EOCTypes
            CPattern p = new CPattern(analysis.GetEOCTypeByName(EOCTypeNewEOC));
            p.LoadPatternNChilds(this.EOCTypeChilds.Length, analysis.GetEOCTypeByName(EOCTypeParent), eoctypechilds, Features);

            COperator op = new COperatorInsert(p);
            // COperatorInsert clones FeatureModes into each new EOC, so the created EOCs do not
            // keep this array.
            op.FeatureModes = Modes;



            // Update the operator with pairing evaluator
            op.PairingEvaluator = this.Evaluator;

            // Update the operator with neighborhood
            if (Neighbouroud != null)
            {
                op.EnableNeighbourhood = true;
                op.Neighbourhood = Neighbouroud;
            }

            bool res;

            // Because this is a do-while loop, the operator runs at least once; ret records
            // whether any pass succeeded, and with Loop set the passes repeat until one finds
            // nothing to insert.
            do
            {
                res = op.Apply(analysis.Graph.GetRoot());
                ret |= res;
            } while (res && Loop);


            #region Trace
            Trace.Unindent();
            if (Trace.IndentLevel == 0) Trace.WriteLine("Insert OK.", name);
            #endregion

            return ret;
        }

        public override string ToString()
        {
            #region Features
            string msgFeat = "{";
            if (Features != null)
            {
                foreach (CFeatures f in Features)
                {
                    msgFeat += f.ToString()+",";
                }
            }
            msgFeat += "}";
            #endregion //Features

            #region Evaluator
            string msgEval = Evaluator.ToString();
            #endregion //Evaluator
            
            #region Childs
            string msgChilds = "{";
            // Unlike Features and Neighbouroud, the child names and Modes are enumerated without a
            // null check; each list keeps a trailing comma, for example {A,B,}.
            foreach (string ch in EOCTypeChilds)
            {
                msgChilds += ch+",";
            }
            msgChilds += "}";
            #endregion //Childs

            #region Neighbouroud
            string msgNeighbouroud = "{";
            if (Neighbouroud != null)
            {
                foreach (double n in Neighbouroud)
                {
                    msgNeighbouroud += n+",";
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

            return "Insert:"+
                "Parent="+EOCTypeParent+
                ",Childs="+msgChilds+
                ",New="+EOCTypeNewEOC+
                ",Features="+msgFeat+
                ","+msgEval+
                ",Neighbouroud="+msgNeighbouroud+
                ",Modes="+msgModes+
                ",Loop="+Loop.ToString()+
                "";
        }

        #endregion //Methods
    }
}
