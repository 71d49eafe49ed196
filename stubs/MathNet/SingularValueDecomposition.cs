// Stand-in for the MathNet.Iridium Vector/Matrix API, written for this project.
// Solve and the singular value decomposition are handed on to MathNet.Numerics.

using System;

namespace MathNet.Numerics.LinearAlgebra
{
    /// <summary>
    /// Singular value decomposition A = U·S·Vᵀ of a matrix, computed by MathNet.Numerics.
    /// </summary>
    public class SingularValueDecomposition
    {
        #region Fields

        private readonly Matrix _U;
        private readonly Matrix _S;
        private readonly Matrix _V;

        #endregion

        #region Constructor

        /// <summary>
        /// Decomposes the given matrix.
        /// </summary>
        public SingularValueDecomposition(Matrix matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }

            var svd = matrix.ToNumerics().Svd(true);
            _U = Matrix.FromNumerics(svd.U);
            _V = Matrix.FromNumerics(svd.VT.Transpose());

            int rows = matrix.RowCount;
            int cols = matrix.ColumnCount;
            double[,] s = new double[rows, cols];
            for (int i = 0; i < svd.S.Count && i < rows && i < cols; i++)
            {
                s[i, i] = svd.S[i];
            }

            _S = new Matrix(s);
        }

        #endregion

        #region Properties

        /// <summary>
        /// U, the left singular vectors as columns.
        /// </summary>
        public Matrix LeftSingularVectors
        {
            get { return _U; }
        }

        /// <summary>
        /// V (not transposed), the right singular vectors as columns.
        /// </summary>
        public Matrix RightSingularVectors
        {
            get { return _V; }
        }

        /// <summary>
        /// The singular values on the diagonal of a matrix the size of the decomposed one.
        /// </summary>
        public Matrix S
        {
            get { return _S; }
        }

        #endregion
    }
}
