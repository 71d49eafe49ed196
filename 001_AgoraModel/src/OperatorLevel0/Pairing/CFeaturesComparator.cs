/*
 * Compares the features of two elements dimension by dimension, applying one
 * CFeatureMatrixComparator to each dimension index and requiring every one to pass. The static
 * helpers build arrays and square matrices of comparators with no limits, and they deep-copy such
 * arrays, so one entry can be edited without touching the others. The default constructor leaves
 * the array empty, and such a comparator accepts any pair.
 */
using Agora.Model.ImageAnalysis;

namespace Agora.Model.OperatorLevel0.Pairing
{
    /// <summary>
    /// Compares two features, one CFeatureMatrixComparator per dimension; they match when every
    /// dimension keeps its limits.
    /// </summary>
    public class CFeaturesComparator
    {
        #region Local fields

        /// <summary>
        /// The empty default makes Compare return true for every pair. Compare reads f0.a[k] for
        /// each k below this length, so features must have at least that many dimensions.
        /// </summary>
        private CFeatureMatrixComparator[] _Comparators = new CFeatureMatrixComparator[0];

        #endregion

        #region Getters and setters

        public CFeatureMatrixComparator[] Comparators
        {
            get { return this._Comparators; }
            // The array given is stored as it is, not copied.
            set { this._Comparators = value; }
        }

        #endregion

        #region Constructors

        public CFeaturesComparator()
        {
        }

        public CFeaturesComparator(int nbDim)
        {
            this._Comparators = new CFeatureMatrixComparator[nbDim];
            for (int k = 0; k < nbDim; k++)
            {
                this._Comparators[k] = new CFeatureMatrixComparator();
            }
        }

        #endregion

        #region Static

        /// <summary>
        /// Deep copy; null gives null.
        /// </summary>
        public static CFeaturesComparator[] CloneArray(CFeaturesComparator[] array)
        {
            // A null array gives null, but a null entry inside the array throws when it is cloned.
            if (array == null)
                return null;

            CFeaturesComparator[] clone = new CFeaturesComparator[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                clone[i] = array[i].Clone();
            }
            return clone;
        }

        public static CFeaturesComparator[][] CloneArrayArray(CFeaturesComparator[][] array)
        {
            if (array == null)
                return null;

            CFeaturesComparator[][] clone = new CFeaturesComparator[array.Length][];
            for (int i = 0; i < array.Length; i++)
            {
                // Each row is copied on its own, so rows may differ in length or be null.
                clone[i] = CloneArray(array[i]);
            }
            return clone;
        }

        /// <summary>
        /// n comparators with no limit.
        /// </summary>
        public static CFeaturesComparator[] BuildArray(int n, int nbDim)
        {
            CFeaturesComparator[] array = new CFeaturesComparator[n];
            for (int i = 0; i < n; i++)
            {
                array[i] = new CFeaturesComparator(nbDim);
            }
            return array;
        }

        /// <summary>
        /// n by n comparators with no limit.
        /// </summary>
        public static CFeaturesComparator[][] BuildMatrix(int n, int nbDim)
        {
            // Example: n = 2 and nbDim = 3 give 4 separate comparators, each holding 3 unlimited
            // dimension comparators.
            CFeaturesComparator[][] matrix = new CFeaturesComparator[n][];
            for (int i = 0; i < n; i++)
            {
                matrix[i] = BuildArray(n, nbDim);
            }
            return matrix;
        }

        #endregion

        #region Methods

        public bool Compare(CFeatures f0, CFeatures f1)
        {
            // The loop stops at the first dimension whose limits fail.
            for (int k = 0; k < this._Comparators.Length; k++)
            {
                if (!this._Comparators[k].Check(f0, f1, k))
                    return false;
            }
            return true;
        }

        public CFeaturesComparator Clone()
        {
            CFeaturesComparator clone = new CFeaturesComparator();
            clone._Comparators = new CFeatureMatrixComparator[this._Comparators.Length];
            for (int k = 0; k < this._Comparators.Length; k++)
            {
                clone._Comparators[k] = this._Comparators[k].Clone();
            }
            return clone;
        }

        public override string ToString()
        {
            // The text keeps a trailing comma, such as "{c0,c1,}", and an empty comparator prints
            // "{}".
            string res = "{";
            foreach (CFeatureMatrixComparator c in this._Comparators)
            {
                res += c.ToString() + ",";
            }
            return res + "}";
        }

        #endregion
    }
}
