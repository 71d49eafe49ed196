// Stand-in for the MathNet.Iridium Vector/Matrix API, written for this project.
// Solve and the singular value decomposition are handed on to MathNet.Numerics.

using System;
using System.Collections.Generic;

namespace MathNet.Numerics.LinearAlgebra
{
    /// <summary>
    /// Dense matrix of doubles, stored row-major.
    /// </summary>
    public class Matrix
    {
        #region Fields

        private double[,] _Data;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the given array without copying it.
        /// </summary>
        internal Matrix(double[,] data)
        {
            _Data = data;
        }

        #endregion

        #region Factories

        /// <summary>
        /// rows × cols matrix with ones on the main diagonal.
        /// </summary>
        public static Matrix Identity(int rows, int cols)
        {
            if (rows < 0 || cols < 0)
            {
                throw new ArgumentException("Sizes must not be negative.");
            }

            double[,] data = new double[rows, cols];
            for (int i = 0; i < rows && i < cols; i++)
            {
                data[i, i] = 1.0;
            }

            return new Matrix(data);
        }

        /// <summary>
        /// Square matrix with the given vector on its diagonal.
        /// </summary>
        public static Matrix Diagonal(Vector diagonal)
        {
            if (diagonal == null)
            {
                throw new ArgumentNullException(nameof(diagonal));
            }

            int n = diagonal.Length;
            double[,] data = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                data[i, i] = diagonal[i];
            }

            return new Matrix(data);
        }

        /// <summary>
        /// Matrix whose columns are the given vectors, which must all have the same length.
        /// </summary>
        public static Matrix CreateFromColumns(IList<Vector> columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException(nameof(columns));
            }

            if (columns.Count == 0)
            {
                throw new ArgumentException("At least one column is needed.", nameof(columns));
            }

            int rows = columns[0].Length;
            int cols = columns.Count;
            double[,] data = new double[rows, cols];
            for (int j = 0; j < cols; j++)
            {
                Vector column = columns[j];
                if (column == null || column.Length != rows)
                {
                    throw new ArgumentException("All columns must have the same length.", nameof(columns));
                }

                for (int i = 0; i < rows; i++)
                {
                    data[i, j] = column[i];
                }
            }

            return new Matrix(data);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of rows.
        /// </summary>
        public int RowCount
        {
            get { return _Data.GetLength(0); }
        }

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int ColumnCount
        {
            get { return _Data.GetLength(1); }
        }

        /// <summary>
        /// Singular value decomposition of this matrix, computed on each access.
        /// </summary>
        public SingularValueDecomposition SingularValueDecomposition
        {
            get { return new SingularValueDecomposition(this); }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Independent copy of this matrix.
        /// </summary>
        public Matrix Clone()
        {
            return new Matrix((double[,])_Data.Clone());
        }

        /// <summary>
        /// Replaces this matrix by its transpose, in place.
        /// </summary>
        public void Transpose()
        {
            int rows = RowCount;
            int cols = ColumnCount;
            double[,] data = new double[cols, rows];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    data[j, i] = _Data[i, j];
                }
            }

            _Data = data;
        }

        /// <summary>
        /// New matrix this · other.
        /// </summary>
        public Matrix Multiply(Matrix other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            if (ColumnCount != other.RowCount)
            {
                throw new ArgumentException("Matrix sizes do not match for multiplication.", nameof(other));
            }

            int rows = RowCount;
            int inner = ColumnCount;
            int cols = other.ColumnCount;
            double[,] data = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < inner; k++)
                    {
                        sum += _Data[i, k] * other._Data[k, j];
                    }

                    data[i, j] = sum;
                }
            }

            return new Matrix(data);
        }

        /// <summary>
        /// New vector this · v.
        /// </summary>
        public Vector Multiply(Vector v)
        {
            if (v == null)
            {
                throw new ArgumentNullException(nameof(v));
            }

            if (ColumnCount != v.Length)
            {
                throw new ArgumentException("Matrix and vector sizes do not match.", nameof(v));
            }

            int rows = RowCount;
            int cols = ColumnCount;
            Vector result = new Vector(rows);
            for (int i = 0; i < rows; i++)
            {
                double sum = 0.0;
                for (int j = 0; j < cols; j++)
                {
                    sum += _Data[i, j] * v[j];
                }

                result[i] = sum;
            }

            return result;
        }

        /// <summary>
        /// Multiplies every entry by factor, in place.
        /// </summary>
        public void Multiply(double factor)
        {
            int rows = RowCount;
            int cols = ColumnCount;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    _Data[i, j] *= factor;
                }
            }
        }

        /// <summary>
        /// Sum of the main diagonal.
        /// </summary>
        public double Trace()
        {
            double sum = 0.0;
            int n = Math.Min(RowCount, ColumnCount);
            for (int i = 0; i < n; i++)
            {
                sum += _Data[i, i];
            }

            return sum;
        }

        /// <summary>
        /// Solves this · X = b; the least-squares solution when this is not square.
        /// </summary>
        public Matrix Solve(Matrix b)
        {
            if (b == null)
            {
                throw new ArgumentNullException(nameof(b));
            }

            if (b.RowCount != RowCount)
            {
                throw new ArgumentException("Right-hand side must have as many rows as the matrix.", nameof(b));
            }

            Matrix<double> a = ToNumerics();
            Matrix<double> rhs = b.ToNumerics();
            Matrix<double> x;
            if (RowCount == ColumnCount)
            {
                x = a.LU().Solve(rhs);
            }
            else if (RowCount > ColumnCount)
            {
                x = a.QR().Solve(rhs);
            }
            else
            {
                x = a.Svd(true).Solve(rhs);
            }

            return FromNumerics(x);
        }

        /// <summary>
        /// Copy of column j.
        /// </summary>
        public Vector GetColumnVector(int j)
        {
            if (j < 0 || j >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException(nameof(j));
            }

            int rows = RowCount;
            Vector result = new Vector(rows);
            for (int i = 0; i < rows; i++)
            {
                result[i] = _Data[i, j];
            }

            return result;
        }

        #endregion

        #region Conversion to MathNet.Numerics

        /// <summary>
        /// Dense MathNet.Numerics copy of this matrix.
        /// </summary>
        internal Matrix<double> ToNumerics()
        {
            return Matrix<double>.Build.DenseOfArray(_Data);
        }

        /// <summary>
        /// Copy of a MathNet.Numerics matrix.
        /// </summary>
        internal static Matrix FromNumerics(Matrix<double> m)
        {
            return new Matrix(m.ToArray());
        }

        #endregion
    }
}
