// Stand-in for the MathNet.Iridium Vector/Matrix API, written for this project.
// Solve and the singular value decomposition are handed on to MathNet.Numerics.

using System;
using System.Collections;
using System.Collections.Generic;

namespace MathNet.Numerics.LinearAlgebra
{
    /// <summary>
    /// Dense vector of doubles.
    /// </summary>
    public class Vector : IEnumerable<double>
    {
        #region Fields

        private readonly double[] _Data;

        #endregion

        #region Constructors

        /// <summary>
        /// Vector of n zeros.
        /// </summary>
        public Vector(int n)
            : this(n, 0.0)
        {
        }

        /// <summary>
        /// Vector of n entries, each set to value.
        /// </summary>
        public Vector(int n, double value)
        {
            if (n < 0)
            {
                throw new ArgumentException("Length must not be negative.", nameof(n));
            }

            _Data = new double[n];
            if (value != 0.0)
            {
                for (int i = 0; i < n; i++)
                {
                    _Data[i] = value;
                }
            }
        }

        /// <summary>
        /// Wraps the given array without copying it.
        /// </summary>
        public Vector(double[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            _Data = data;
        }

        #endregion

        #region Factories

        /// <summary>
        /// Vector of n ones.
        /// </summary>
        public static Vector Ones(int n)
        {
            return new Vector(n, 1.0);
        }

        /// <summary>
        /// New vector holding a copy of the given array.
        /// </summary>
        public static Vector Create(double[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            return new Vector((double[])data.Clone());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of entries.
        /// </summary>
        public int Length
        {
            get { return _Data.Length; }
        }

        /// <summary>
        /// Entry at index i.
        /// </summary>
        public double this[int i]
        {
            get { return _Data[i]; }
            set { _Data[i] = value; }
        }

        #endregion

        #region In-place arithmetic

        /// <summary>
        /// Adds v entry by entry.
        /// </summary>
        public void AddInplace(Vector v)
        {
            CheckSameLength(v);
            for (int i = 0; i < _Data.Length; i++)
            {
                _Data[i] += v._Data[i];
            }
        }

        /// <summary>
        /// Adds a scalar to every entry.
        /// </summary>
        public void AddInplace(double value)
        {
            for (int i = 0; i < _Data.Length; i++)
            {
                _Data[i] += value;
            }
        }

        /// <summary>
        /// Subtracts v entry by entry.
        /// </summary>
        public void SubtractInplace(Vector v)
        {
            CheckSameLength(v);
            for (int i = 0; i < _Data.Length; i++)
            {
                _Data[i] -= v._Data[i];
            }
        }

        /// <summary>
        /// Subtracts a scalar from every entry.
        /// </summary>
        public void SubtractInplace(double value)
        {
            for (int i = 0; i < _Data.Length; i++)
            {
                _Data[i] -= value;
            }
        }

        /// <summary>
        /// Multiplies every entry by factor.
        /// </summary>
        public void ScaleInplace(double factor)
        {
            for (int i = 0; i < _Data.Length; i++)
            {
                _Data[i] *= factor;
            }
        }

        #endregion

        #region Queries and copies

        /// <summary>
        /// Sum of the squares of the entries.
        /// </summary>
        public double SquaredNorm()
        {
            double sum = 0.0;
            for (int i = 0; i < _Data.Length; i++)
            {
                sum += _Data[i] * _Data[i];
            }

            return sum;
        }

        /// <summary>
        /// Copy of the entries.
        /// </summary>
        public double[] CopyToArray()
        {
            return (double[])_Data.Clone();
        }

        /// <summary>
        /// Independent copy of this vector.
        /// </summary>
        public Vector Clone()
        {
            return new Vector(CopyToArray());
        }

        /// <summary>
        /// Copy of the entries as an array.
        /// </summary>
        public static explicit operator double[](Vector v)
        {
            if (v == null)
            {
                return null;
            }

            return v.CopyToArray();
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// Enumerates the entries.
        /// </summary>
        public IEnumerator<double> GetEnumerator()
        {
            return ((IEnumerable<double>)_Data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Helpers

        private void CheckSameLength(Vector v)
        {
            if (v == null)
            {
                throw new ArgumentNullException(nameof(v));
            }

            if (v._Data.Length != _Data.Length)
            {
                throw new ArgumentException("Vector lengths do not match.", nameof(v));
            }
        }

        #endregion
    }
}
