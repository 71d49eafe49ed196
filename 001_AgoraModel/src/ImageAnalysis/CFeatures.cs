/*
 * A weighted feature made of two vectors, a and b, with one value per dimension; the weight
 * defaults to 1. The constructors either allocate zeroed vectors of a given size or keep the
 * arrays passed in. Clone and CloneArray copy both vectors, so copies share no storage with the
 * source.
 */
using System;

using MathNet.Numerics.LinearAlgebra;

namespace Agora.Model.ImageAnalysis
{
    public class CFeatures
    {
        private double _weight = 1;
        private double[] _a = null;
        private double[] _b = null;

        #region Constructors

        public CFeatures()
        {
        }

        public CFeatures(int nbDim)
        {
            this._a = new double[nbDim];
            this._b = new double[nbDim];
        }

        /// <summary>
        /// The arrays are stored as given, not copied, so later changes the caller makes to them
        /// show through here.
        /// </summary>
        public CFeatures(double[] v0, double[] v1)
        {
            this._a = v0;
            this._b = v1;
        }

        public CFeatures(double w, double[] v0, double[] v1)
        {
            this._weight = w;
            this._a = v0;
            this._b = v1;
        }


        public CFeatures(Vector v0, Vector v1)
        {
            this._a = (double[])v0;
            this._b = (double[])v1;
        }
        #endregion

        public double weight
        {
            get { return this._weight; }
            set { this._weight = value; }
        }

        public double[] a
        {
            get { return this._a; }
            set { this._a = value; }
        }

        public double[] b
        {
            get { return this._b; }
            set { this._b = value; }
        }

        #region Methodes

        #region Statique
        public static CFeatures[] BuildArray(int nbFeatures, int nbDimensions)
        {
            CFeatures[] array = new CFeatures[nbFeatures];

            for (int i = 0; i < nbFeatures; i++)
            {
                array[i] = new CFeatures(nbDimensions);
            }

            return array;
        }
        #endregion

        /// <summary>
        /// Needs a and b to be non-null. The weight and both arrays are copied into the new
        /// instance.
        /// </summary>
        public CFeatures Clone()
        {
            return new CFeatures(this.weight, 
                (double[])this.a.Clone(),
                (double[])this.b.Clone());
        }

        /// <summary>
        /// A null array gives null, but a null entry throws. This differs from
        /// CFeatureMode.CloneArray, which puts a default in its place.
        /// </summary>
        public static CFeatures[] CloneArray(CFeatures[] array)
        {
            CFeatures[] clone = null;
            if (array != null)
            {
                clone = new CFeatures[array.Length];

                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i] == null)
                        throw new Exception("Can't clone null Feature.");
                    clone[i] = array[i].Clone();
                }
            }

            return clone;
        }

        /// <summary>
        /// The loop runs over the length of a and also indexes b, so b must be at least as long.
        /// Values print with one decimal and are joined by "|". For example, weight 1, a={0,2.5}
        /// and b={1,3} give "{w=1,[0.0|2.5],[1.0|3.0]}" under a culture that uses a period.
        /// </summary>
        public override string ToString()
        {
            string str0 = "[";
            string str1 = "[";

            for (int i = 0; i < this._a.Length; i++)
            {
                double val = this._a[i];
                string val_s = val.ToString("F1"); 
                str0 += val_s + (i == this._a.Length - 1 ? "" : "|");
                val = this._b[i];
                val_s = val.ToString("F1");
                str1 += val_s + (i == this._b.Length - 1 ? "" : "|");
            }

            str0 += "]";
            str1 += "]";

            string res = "{w=" + this._weight +
                ",";
            res += str0 + ",";
            res += str1 + "}";

            return res;
        }
        
        #endregion
    }
}
