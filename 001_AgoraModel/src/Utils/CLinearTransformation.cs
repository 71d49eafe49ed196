/*
 * Represents an affine map y = A·x + B and applies it to single vectors or point lists.
 * ComputeBestTransformation fits A and B to paired point sets: it centres both sets on their
 * centroids, derives a scale, and optionally a rotation, from the covariance matrices, then sets B
 * so that the x centroid lands on the y centroid. Fitting overwrites A and B in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Agora.Model.Utils
{
    public class CLinearTransformation
    {
        /// <summary>
        /// Both stay null after the parameterless constructor until they are assigned or computed.
        /// </summary>
        public Matrix A = null;
        public Vector B = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CLinearTransformation()
        {

        }

        /// <summary>
        /// Identity map in n dimensions: A is the n×n identity and B is zero.
        /// </summary>
        public CLinearTransformation(int n)
        {
            A = Matrix.Identity(n, n);
            B = new Vector(n, 0.0);
        }

        /// <summary>
        /// obj.A and obj.B must be non-null, because both are cloned.
        /// </summary>
        public CLinearTransformation(CLinearTransformation obj)
        {
            A = obj.A.Clone();
            B = obj.B.Clone();
        }

        public Vector Transform(Vector U)
        {
            if (U == null) throw (new Exception("Transform: U = null !"));
            if (A == null || B == null) throw (new Exception("Transform: A or B = null !"));
            // Accepts only a square n×n A with a length-n B, so a transform never changes
            // dimension.
            if (A.ColumnCount != U.Length || A.RowCount != U.Length || B.Length != U.Length) throw (new Exception("Transform: sizes of A or B != size of U !"));

            Vector UB = A.Multiply(U);
            UB.AddInplace(B);

            return UB;
        }

        /// <summary>
        /// Returns a new list in input order; the first invalid point throws from Transform.
        /// </summary>
        public List<Vector> TransformPoints(List<Vector> x0)
        {
            List<Vector> ret = new List<Vector>();

            foreach (Vector p01 in x0)
            {
                Vector p02 = Transform(p01);
                ret.Add(p02);
            }

            return ret;
        }

        /// <summary>
        /// Compute the best possible transformation between x0 and y0
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="enableScaling"></param>
        /// <param name="enableRotation"></param>
        public void ComputeBestTransformation(List<Vector> x0, List<Vector> y0, bool enableTranslation, bool enableScaling, bool enableRotation)
        {
            // Both lists must be non-empty with equal counts, and x0[0] sets the dimension for
            // every branch below.
            if (x0.Count != y0.Count)
            {
                throw (new Exception("Lengths of point sets x0 and y0 are not identical"));
            }

            if (enableTranslation)
            {
                // Compute translation
                Vector sumX0 = new Vector(x0[0].Length, 0.0);
                Vector sumY0 = new Vector(y0[0].Length, 0.0);
                for (int i = 0; i < x0.Count ; i++)
                {
                    sumX0.AddInplace(x0[i]);
                    sumY0.AddInplace(y0[i]);
                }
                // Centroids: for x0 = {(0,0),(2,0)} and y0 = {(1,1),(3,1)}, the x centroid is
                // (1,0) and the y centroid is (2,1).
                sumX0.ScaleInplace(1.0/x0.Count);
                sumY0.ScaleInplace(1.0/y0.Count);

                // Compute points in origin
                List<Vector> x1 = new List<Vector>();
                List<Vector> y1 = new List<Vector>();
                for (int i = 0; i < x0.Count; i++)
                {
                    // Works on copies, so the caller's point vectors are not shifted.
                    Vector xi = new Vector(x0[i].CopyToArray());
                    xi.SubtractInplace(sumX0);
                    x1.Add(xi);

                    Vector yi = new Vector(y0[i].CopyToArray());
                    yi.SubtractInplace(sumY0);
                    y1.Add(yi);
                }

                if (enableScaling)
                {
                    // Compute Rotation/Scaling
                    Matrix covX = Matrix.CreateFromColumns(x1);
                    Matrix CovX1 = Matrix.CreateFromColumns(x1);
                    CovX1.Transpose();
                    Matrix covY = Matrix.CreateFromColumns(y1);
                    // mat1 is the cross-covariance Y1·X1ᵀ/N and mat2 the covariance X1·X1ᵀ/N; both
                    // use the same N, so the 1/N factors cancel in the scale ratios below.
                    Matrix mat1 = covY.Multiply(CovX1);
                    mat1.Multiply(1.0 / covY.ColumnCount);
                    Matrix mat2 = covX.Multiply(CovX1);
                    mat2.Multiply(1.0 / covX.ColumnCount);

                    if (enableRotation)
                    {
                        SingularValueDecomposition svd = mat1.SingularValueDecomposition;
                        Matrix U = svd.LeftSingularVectors;
                        Matrix V = svd.RightSingularVectors;
                        // Rotation is taken as U·Vt from the SVD of the cross-covariance. The scale
                        // is trace(S)/trace(mat2).
                        V.Transpose();
                        this.A = U.Multiply(V);
                        this.A.Multiply(svd.S.Trace() / mat2.Trace());
                    }
                    else
                    {
                        // Scaling without rotation uses the factor trace(mat1)/trace(mat2); in the
                        // example both centred sets are {(-1,0),(1,0)}, which gives 1.
                        A = Matrix.Identity(mat1.RowCount, mat1.RowCount);
                        A.Multiply(mat1.Trace() / mat2.Trace());
                    }
                }
                else
                {
                    A = Matrix.Identity(x0[0].Length, x0[0].Length);
                }

                B = A.Multiply(sumX0);
                B.ScaleInplace(-1);
                B.AddInplace(sumY0);
            }
            else
            {
                // With translation off, the scaling and rotation flags are ignored too, and A is
                // the identity.
                A = Matrix.Identity(x0[0].Length, x0[0].Length);
                B = new Vector(x0[0].Length);
            }
        }
    }
}
