using System;
using Agora.Model.ImageAnalysis;

namespace Agora.Model.OperatorLevel0.Pairing
{
    /// <summary>
    /// A limit on the distance d between two feature values. Unsigned: |d| &lt;= MaxDistance.
    /// Signed: the sign of MaxDistance gives the side, 0 &lt;= d &lt;= MaxDistance or
    /// MaxDistance &lt;= d &lt;= 0, so an infinite MaxDistance states only a direction.
    /// </summary>
    public class CDistanceLimit
    {
        #region Local fields

        private double _MaxDistance = double.PositiveInfinity;
        private bool _SignedDistance = false;

        #endregion

        #region Getters and setters

        public double MaxDistance
        {
            get { return this._MaxDistance; }
            set { this._MaxDistance = value; }
        }

        public bool SignedDistance
        {
            get { return this._SignedDistance; }
            set { this._SignedDistance = value; }
        }

        #endregion

        #region Methods

        public bool Check(double d)
        {
            if (!this._SignedDistance)
            {
                return Math.Abs(d) <= this._MaxDistance;
            }
            if (this._MaxDistance >= 0)
            {
                return d >= 0 && d <= this._MaxDistance;
            }
            return d <= 0 && d >= this._MaxDistance;
        }

        public CDistanceLimit Clone()
        {
            CDistanceLimit clone = new CDistanceLimit();
            clone._MaxDistance = this._MaxDistance;
            clone._SignedDistance = this._SignedDistance;
            return clone;
        }

        public bool Compare(CDistanceLimit limit)
        {
            return this._MaxDistance.Equals(limit._MaxDistance) && this._SignedDistance == limit._SignedDistance;
        }

        public override string ToString()
        {
            return (this._SignedDistance ? "+-" : "|") + this._MaxDistance.ToString();
        }

        #endregion
    }

    /// <summary>
    /// The four distance limits between two elements on one dimension k, for the first features
    /// f0 and the second f1: a0b1 limits f0.a[k] - f1.b[k], and likewise the other three. By
    /// default nothing is limited.
    /// </summary>
    public class CFeatureMatrixComparator
    {
        #region Local fields

        private CDistanceLimit _a0a1 = new CDistanceLimit();
        private CDistanceLimit _a0b1 = new CDistanceLimit();
        private CDistanceLimit _b0a1 = new CDistanceLimit();
        private CDistanceLimit _b0b1 = new CDistanceLimit();

        #endregion

        #region Getters and setters

        public CDistanceLimit a0a1
        {
            get { return this._a0a1; }
            set { this._a0a1 = value; }
        }

        public CDistanceLimit a0b1
        {
            get { return this._a0b1; }
            set { this._a0b1 = value; }
        }

        public CDistanceLimit b0a1
        {
            get { return this._b0a1; }
            set { this._b0a1 = value; }
        }

        public CDistanceLimit b0b1
        {
            get { return this._b0b1; }
            set { this._b0b1 = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when the features f0 and f1 keep all four limits on dimension k.
        /// </summary>
        public bool Check(CFeatures f0, CFeatures f1, int k)
        {
            return this._a0a1.Check(f0.a[k] - f1.a[k])
                && this._a0b1.Check(f0.a[k] - f1.b[k])
                && this._b0a1.Check(f0.b[k] - f1.a[k])
                && this._b0b1.Check(f0.b[k] - f1.b[k]);
        }

        /// <summary>
        /// True when both hold the same settings.
        /// </summary>
        public bool Compare(CFeatureMatrixComparator comparator)
        {
            return this._a0a1.Compare(comparator._a0a1)
                && this._a0b1.Compare(comparator._a0b1)
                && this._b0a1.Compare(comparator._b0a1)
                && this._b0b1.Compare(comparator._b0b1);
        }

        public CFeatureMatrixComparator Clone()
        {
            CFeatureMatrixComparator clone = new CFeatureMatrixComparator();
            clone._a0a1 = this._a0a1.Clone();
            clone._a0b1 = this._a0b1.Clone();
            clone._b0a1 = this._b0a1.Clone();
            clone._b0b1 = this._b0b1.Clone();
            return clone;
        }

        public override string ToString()
        {
            return "{a0a1=" + this._a0a1 + ",a0b1=" + this._a0b1 + ",b0a1=" + this._b0a1 + ",b0b1=" + this._b0b1 + "}";
        }

        #endregion
    }
}
