// Stand-in for the AForge.Imaging library, written for this project (the real package is not served here).
using System.Drawing;
using System.Drawing.Imaging;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Converts a colour image to grey with weighted red, green and blue values.
    /// </summary>
    public class Grayscale
    {
        #region Fields
        private readonly double _Red;
        private readonly double _Green;
        private readonly double _Blue;
        #endregion

        #region Construction
        /// <summary>Creates the filter with the given channel weights.</summary>
        public Grayscale(double cr, double cg, double cb)
        {
            _Red = cr;
            _Green = cg;
            _Blue = cb;
        }
        #endregion

        #region Common algorithms
        /// <summary>Ready-made grey conversions.</summary>
        public static class CommonAlgorithms
        {
            /// <summary>ITU-R BT.709 weights.</summary>
            public static readonly Grayscale BT709 = new Grayscale(0.2125, 0.7154, 0.0721);
        }
        #endregion

        #region Apply
        /// <summary>Returns a new Format32bppArgb grey image (R = G = B, alpha 255).</summary>
        public Bitmap Apply(Bitmap src)
        {
            ImageBytes source = new ImageBytes(src);
            Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            ImageBytes target = new ImageBytes(result);
            for (int y = 0; y < source.Height; ++y)
            {
                for (int x = 0; x < source.Width; ++x)
                {
                    int r, g, b;
                    source.GetRgb(x, y, out r, out g, out b);
                    target.SetGrey(x, y, (int)(_Red * r + _Green * g + _Blue * b + 0.5));
                }
            }
            target.Save();
            return result;
        }
        #endregion
    }
}
