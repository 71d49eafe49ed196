/*
 * Fits y as b0 + b1·x by solving the two-column matrix [ones, x] against y, then scores the fit as
 * the squared spread of fitted values around the mean of y divided by the squared spread of y
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Agora.Model.Utils
{
    /// <summary>
    /// A linear regression
    /// </summary>
    public class CLinearRegression
    {
        public CLinearRegression()
        {

        }

        public static CLinearRegressionResults Solve(Vector y, Vector x, out Vector b)
        {
            //
            // Create x
            //
            Vector a = Vector.Ones(x.Length);
            List<Vector> lvectors = new List<Vector>();
            lvectors.Add(a);
            lvectors.Add(x);
            var mgeox = Matrix.CreateFromColumns(lvectors);

            List<Vector> lvectorsy = new List<Vector>();
            lvectorsy.Add(y);
            var mgeoy = Matrix.CreateFromColumns(lvectorsy);

            // With more than two rows the system is overdetermined and Solve yields a
            // least-squares answer.
            var invmgeox = mgeox.Solve(mgeoy);

            //
            // Get the scale
            //
            b = invmgeox.GetColumnVector(0);

            //
            // Error = E(||ax+b-avg(y)||) / E(||y-avg(y)||) 
            //
            double navg = y.Average();
            Vector aerr = Vector.Create((double[])x);
            aerr.ScaleInplace(b[1]);
            aerr.AddInplace(b[0]);
            aerr.SubtractInplace(navg);
            Vector berr = Vector.Create((double[])y);
            berr.SubtractInplace(navg);

            double anormerr = aerr.SquaredNorm();
            double bnormerr = berr.SquaredNorm();
            // For a constant y the denominator is zero and the score stays 1; for x={0,1,2},
            // y={1,3,5} it gives b0=1, b1=2 and 8/8=1.
            double error = 1.0;
            if (bnormerr != 0.0)
                error = anormerr / bnormerr;
            return new CLinearRegressionResults(
                b[1], b[0], error);
        }
    }
}
