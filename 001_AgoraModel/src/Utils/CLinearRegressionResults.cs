/*
 * Holds three public doubles, a, b and r2, which start at zero or take the constructor's values.
 */
namespace Agora.Model.Utils
{
	public class CLinearRegressionResults
	{
		public double a = 0;
		public double b = 0;
		public double r2 = 0;
		public CLinearRegressionResults()
		{

		}
		public CLinearRegressionResults(double a, double b, double r2)
		{
			this.a = a;
			this.b = b;
			this.r2 = r2;
		}
	}
}
