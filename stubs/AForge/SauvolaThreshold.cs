// Stand-in for the AForge.Imaging library, written for this project (the real package is not served here).
using System;
using System.Drawing;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Sauvola local threshold: T = m * (1 + k * (s / r - 1)) with m and s the mean and standard
    /// deviation of the grey values in the window around each pixel; grey above T becomes 255.
    /// </summary>
    public class SauvolaThreshold
    {
        #region Fields
        private readonly int _Radius;
        private readonly double _K;
        private readonly double _R;
        #endregion

        #region Construction
        /// <summary>Creates the filter with the window size and the k and r parameters.</summary>
        public SauvolaThreshold(int window, float k, float r)
        {
            _Radius = Math.Max(0, window / 2);
            _K = k;
            _R = r;
        }
        #endregion

        #region Apply
        /// <summary>Binarises the image in place (window clipped at the borders).</summary>
        public void ApplyInPlace(Bitmap image)
        {
            ImageBytes pixels = new ImageBytes(image);
            int w = pixels.Width;
            int h = pixels.Height;
            int[] grey = new int[w * h];
            long[] sum = new long[(w + 1) * (h + 1)];
            long[] squares = new long[(w + 1) * (h + 1)];
            for (int y = 0; y < h; ++y)
            {
                long rowSum = 0;
                long rowSquares = 0;
                for (int x = 0; x < w; ++x)
                {
                    int v = pixels.GetGrey(x, y);
                    grey[y * w + x] = v;
                    rowSum += v;
                    rowSquares += v * v;
                    int i = (y + 1) * (w + 1) + x + 1;
                    sum[i] = sum[i - w - 1] + rowSum;
                    squares[i] = squares[i - w - 1] + rowSquares;
                }
            }
            for (int y = 0; y < h; ++y)
            {
                int top = Math.Max(0, y - _Radius);
                int bottom = Math.Min(h, y + _Radius + 1);
                for (int x = 0; x < w; ++x)
                {
                    int left = Math.Max(0, x - _Radius);
                    int right = Math.Min(w, x + _Radius + 1);
                    double n = (double)(right - left) * (bottom - top);
                    double mean = Area(sum, w, left, top, right, bottom) / n;
                    double variance = Area(squares, w, left, top, right, bottom) / n - mean * mean;
                    double deviation = Math.Sqrt(Math.Max(0.0, variance));
                    double t = mean * (1.0 + _K * (deviation / _R - 1.0));
                    pixels.SetGrey(x, y, grey[y * w + x] > t ? 255 : 0);
                }
            }
            pixels.Save();
        }
        #endregion

        #region Helpers
        private static long Area(long[] table, int w, int left, int top, int right, int bottom)
        {
            int stride = w + 1;
            return table[bottom * stride + right] - table[top * stride + right]
                - table[bottom * stride + left] + table[top * stride + left];
        }
        #endregion
    }
}
