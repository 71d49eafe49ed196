/*
 * Holds a pair of aggregation choices for one dimension, one for the a vector of a feature and one
 * for the b vector, each taken from SetFeatureMode. The static helpers build arrays of default
 * pairs, deep-copy them, compare them element by element and parse a mode from its name. An array
 * of these is indexed by dimension, as CEuclidianSpacing does when it sets the modes for X and Y.
 */
using System;

namespace Agora.Model.ImageAnalysis
{
    public class CFeatureMode
    {
        #region Enum

        public enum SetFeatureMode { No, Average, Min, Max, AverageAll };

        #endregion

        #region Local fields

        private SetFeatureMode _aMode;
        private SetFeatureMode _bMode;

        #endregion

        #region Getters and setters

        public SetFeatureMode aMode
        {
            get { return _aMode; }
            set { _aMode = value; }
        }

        public SetFeatureMode bMode
        {
            get { return _bMode; }
            set { _bMode = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The default pair is a=Min and b=Max, so every entry from BuildArray and every null
        /// replaced in CloneArray starts with these.
        /// </summary>
        public CFeatureMode()
        {
            aMode = SetFeatureMode.Min;
            bMode = SetFeatureMode.Max;
        }

        public CFeatureMode(SetFeatureMode amode, SetFeatureMode bmode)
        {
            aMode = amode;
            bMode = bmode;
        }

        #endregion

        #region Methods

        #region Static
        public static CFeatureMode[] BuildArray(int nb)
        {
            CFeatureMode[] array = new CFeatureMode[nb];

            for (int i = 0; i < nb; i++)
            {
                array[i] = new CFeatureMode();
            }

            return array;
        }
        #endregion

        public CFeatureMode Clone()
        {
		    return new CFeatureMode(aMode, bMode);
        }

        /// <summary>
        /// Returns false when either argument is null, even when both are. Otherwise entries are
        /// equal only when both their a and b modes match, position by position.
        /// </summary>
        public static bool CompareArrays(CFeatureMode[] array1, CFeatureMode[] array2)
        {
            if (array1 == null)
                return false;
            if (array2 == null)
                return false;

            if (array1.Length != array2.Length)
                return false;

            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i].aMode != array2[i].aMode)
                    return false;
                if (array1[i].bMode != array2[i].bMode)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A null entry becomes a default Min/Max pair in the copy rather than staying null, so the
        /// result has no null entries.
        /// </summary>
        public static CFeatureMode[] CloneArray(CFeatureMode[] array)
        {
            if (array == null)
                return null;

            CFeatureMode[] clone = new CFeatureMode[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != null)
                {
                    clone[i] = array[i].Clone();
                }
                else
                {
                    clone[i] = new CFeatureMode();
                }
            }

            return clone;
        }

        /// <summary>
        /// The match is case-sensitive, and unknown names fall back to No. For example "Max" gives
        /// Max, while "max" or "Maximum" gives No.
        /// </summary>
        public static SetFeatureMode FromString(string s)
        {
            SetFeatureMode res = SetFeatureMode.No;

            foreach (SetFeatureMode mode in Enum.GetValues(typeof(SetFeatureMode)))
            {
                if (s.CompareTo(Enum.GetName(typeof(SetFeatureMode),mode)) == 0)
                {
                    res = mode;
                }
            }

            return res;
        }

        /// <summary>
        /// For example, the default pair prints as "{a=Min,b=Max}".
        /// </summary>
        public override string ToString()
        {
            string res = "{a=" + Enum.GetName(typeof(SetFeatureMode),aMode) + ",";
            res += "b=" + Enum.GetName(typeof(SetFeatureMode), bMode) + "}";

            return res;
        }
        #endregion
    }
}
