/*
 * Apply merges children of one type into entries of a new type under a given parent type, in two
 * phases that each build a CInsert with a zero-filled, ndim-wide feature template and apply it to
 * the analysis. Phase 1 runs only when EOCTypeChilds differs from EOCTypeNewEOC, and if it reports
 * no change Apply returns false at once. Phase 2 repeats an insert that pairs two EOCTypeNewEOC
 * children under the same parent, judged by Comparator, each followed by a delete, until either
 * step reports no change. The result is true if any phase or round changed the analysis.
 */
using Agora.Model.Project;
using Agora.Model.ImageAnalysis;
using AForge.Imaging;
using AForge.Imaging.Filters;
using Agora.Model.OperatorLevel0.Pairing;
using System.Diagnostics;
using Agora.Model.OperatorLevel1;

namespace Agora.Model.OperatorLevel2
{
    public class CFusion : CStepOperator
    {
        private string _EOCTypeParent;
        private string _EOCTypeChilds;
        private string _EOCTypeNewEOC;
        /// <summary>
        /// Phase 2 places this comparator only at gcomps[0][1], so it judges the first paired
        /// child's features against the second's.
        /// </summary>
        private CFeaturesComparator _Comparator;
        /// <summary>
        /// May be null; it is handed unchanged to the phase 2 insert, and ToString prints it as
        /// "{}" when null.
        /// </summary>
        private double[] _Neighbouroud;
        /// <summary>
        /// Passed to both the phase 1 and phase 2 inserts.
        /// </summary>
        private CFeatureMode[] _Modes;

        public string EOCTypeParent { get { return _EOCTypeParent; } set { _EOCTypeParent = value; } }
        public string EOCTypeChilds { get { return _EOCTypeChilds; } set { _EOCTypeChilds = value; } }
        public string EOCTypeNewEOC { get { return _EOCTypeNewEOC; } set { _EOCTypeNewEOC = value; } }
        public CFeaturesComparator Comparator { get { return _Comparator; } set { _Comparator = value; } }
        public double[] Neighbouroud { get { return _Neighbouroud; } set { _Neighbouroud = value; } }
        public CFeatureMode[] Modes { get { return _Modes; } set { _Modes = value; } }

        public CFusion()
        {

        }

        /// <summary>
        /// Copies every argument, so the three names and comparator must be non-null because
        /// string.Copy and Clone are called on them; only neighbouroud may be null, in which case
        /// it stays null.
        /// </summary>
        public CFusion(string eoctypeparent, string eoctypechilds, string eoctypeneweoc,
            CFeaturesComparator comparator,
            double[] neighbouroud, 
            CFeatureMode[] modes)
        {
            EOCTypeParent = string.Copy(eoctypeparent);
            EOCTypeChilds = string.Copy(eoctypechilds);
            EOCTypeNewEOC = string.Copy(eoctypeneweoc);
            Comparator = comparator.Clone();
            Neighbouroud = null;
            if (neighbouroud != null)
            {
                Neighbouroud = (double[])neighbouroud.Clone();
            }
            Modes = CFeatureMode.CloneArray(modes);
        }

        /// <summary>
        /// The constructor copies these fields again, so the clone shares no arrays or comparator
        /// with this instance.
        /// </summary>
        public override CStepOperator Clone()
        {
            return new CFusion(EOCTypeParent, EOCTypeChilds, EOCTypeNewEOC, 
                Comparator, Neighbouroud, Modes);
        }

        public override bool Apply(CImageAnalysis analysis)
        {
            // Trace value
            string strModuleName = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;

            // Returned value
            bool bSomethingChanged = false;

            // Sizes every zero feature vector and comparator built below; for example ndim 2 gives
            // two-element arrays for a and b.
            int ndim = analysis.GetDimensions().Length;

            //
            // Fase 1 : Create parent for childs with the same parent & EOC
            // 
            if (EOCTypeChilds != EOCTypeNewEOC)
            {
                // Writes only at indent level 0, so a fusion run while other tracing is already
                // indented logs nothing here.
                if (Trace.IndentLevel == 0) Trace.WriteLine("Phase 1 : " + EOCTypeChilds + "->" + EOCTypeNewEOC + "...", strModuleName);
                Trace.Indent();
                

                // Create an insert with maximum crossing strategy
                var ins = new CInsert(EOCTypeParent, new string[] { EOCTypeChilds }, EOCTypeNewEOC,
                    new CFeatures[] { new CFeatures(new double[ndim], new double[ndim]) },
                    new CPairingEvaluator(false, false, false, new double[][] { new double[ndim] },
                        CFeaturesComparator.BuildArray(1, ndim), null, null),
                    null, Modes, true);
                bSomethingChanged = ins.Apply(analysis);

                Trace.Unindent();
                if (Trace.IndentLevel == 0) Trace.WriteLine("Phase 1 : OK.", strModuleName);
                
                // With no new entries from phase 1, phase 2 is skipped; when the two type names
                // are equal, phase 1 is skipped and the result starts false.
                if (bSomethingChanged == false)
                    return bSomethingChanged;
            }

            //
            // Fase 2 : Insert the new EOC
            //
            // Doublons and remove old childs.
            //
            if (Trace.IndentLevel == 0) Trace.WriteLine("Phase 2 : Insertion & simplification...", strModuleName);
            Trace.Indent();

            // A 2x2 matrix matches the two-child pattern of the insert below; only entry [0][1] is
            // replaced.
            CFeaturesComparator[][] gcomps = CFeaturesComparator.BuildMatrix(2, ndim);
            gcomps[0][1] = Comparator; // ONLY RELATIONSHIP BETWEEN CHILDS ARE TAKEN IN ACCOUNT FOR THE COMPARISON

            // The evaluator has null pattern and parent comparators, so its EvaluatePairing runs
            // only the child-to-child check, comparing the features of the two paired candidates
            // through gcomps.
            var insert = new CInsert(EOCTypeParent, new string[] { EOCTypeNewEOC, EOCTypeNewEOC }, EOCTypeNewEOC, 
                new CFeatures[] 
                { 
                    new CFeatures(new double[ndim], new double[ndim]),
                    new CFeatures(new double[ndim], new double[ndim]) 
                },
                new CPairingEvaluator(false, false,false, new double[][] { new double[ndim] },
                    null, null, gcomps), 
                Neighbouroud, Modes, true);

            // Applied only after an insert that reported a change.
            CDelete delete = new CDelete(EOCTypeNewEOC, EOCTypeNewEOC, false, true);

            bool bRest;
            // The loop ends as soon as insert or delete returns false; OR-ing into
            // bSomethingChanged keeps the result true once any round succeeded.
            do
            {
                bRest = insert.Apply(analysis);
                if (bRest)
                {
                    bRest = delete.Apply(analysis);
                }
                bSomethingChanged |= bRest;
            }
            while (bRest);


            Trace.Unindent();
            if (Trace.IndentLevel == 0) Trace.WriteLine("Phase 2 : OK.", strModuleName);
            

            return bSomethingChanged;
        }

        /// <summary>
        /// To string cast
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each value is followed by a comma, so {1,2} prints as "{1,2,}".
            string strNeighbouroud = "{";
            if (Neighbouroud != null)
            {
                foreach (double d in Neighbouroud)
                {
                    strNeighbouroud += d.ToString() + ",";
                }
            }
            strNeighbouroud += "}";
            string strModes = "{";
            foreach (CFeatureMode mode in Modes)
            {
                strModes += mode.ToString() + ",";
            }
            strModes += "}";  
            return "Fusion:Parent=" + EOCTypeParent + ",Childs=" + EOCTypeChilds + ",New=" + EOCTypeNewEOC + 
                ",Comparator=" + Comparator.ToString() +
                ",Modes=" + strModes +
                "Neighbouroud=" + strNeighbouroud + ",";
        }
    }
}
