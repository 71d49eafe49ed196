// Stand-in for the AForge.Imaging library, written for this project (the real package is not served here).
using System.Drawing;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Stretches the grey range found in the image linearly to 0..255.
    /// </summary>
    public class ContrastStretch
    {
        #region Apply
        /// <summary>Stretches the image in place; a flat image is left unchanged.</summary>
        public void ApplyInPlace(Bitmap image)
        {
            ImageBytes pixels = new ImageBytes(image);
            int min = 255;
            int max = 0;
            for (int y = 0; y < pixels.Height; ++y)
            {
                for (int x = 0; x < pixels.Width; ++x)
                {
                    int v = pixels.GetGrey(x, y);
                    min = v < min ? v : min;
                    max = v > max ? v : max;
                }
            }
            if (max <= min)
            {
                return;
            }
            int range = max - min;
            for (int y = 0; y < pixels.Height; ++y)
            {
                for (int x = 0; x < pixels.Width; ++x)
                {
                    int v = pixels.GetGrey(x, y);
                    pixels.SetGrey(x, y, ((v - min) * 255 + range / 2) / range);
                }
            }
            pixels.Save();
        }
        #endregion
    }

    /// <summary>
    /// Fixed threshold: grey values at or above the threshold become 255, the others 0.
    /// </summary>
    public class Threshold
    {
        #region Fields
        private readonly int _Threshold;
        #endregion

        #region Construction
        /// <summary>Creates the filter with the given threshold.</summary>
        public Threshold(int t)
        {
            _Threshold = t;
        }
        #endregion

        #region Apply
        /// <summary>Binarises the image in place.</summary>
        public void ApplyInPlace(Bitmap image)
        {
            ImageBytes pixels = new ImageBytes(image);
            for (int y = 0; y < pixels.Height; ++y)
            {
                for (int x = 0; x < pixels.Width; ++x)
                {
                    pixels.SetGrey(x, y, pixels.GetGrey(x, y) >= _Threshold ? 255 : 0);
                }
            }
            pixels.Save();
        }
        #endregion
    }

    /// <summary>
    /// Replaces each of R, G and B by 255 minus its value.
    /// </summary>
    public class Invert
    {
        #region Apply
        /// <summary>Inverts the image in place.</summary>
        public void ApplyInPlace(Bitmap image)
        {
            ImageBytes pixels = new ImageBytes(image);
            for (int y = 0; y < pixels.Height; ++y)
            {
                for (int x = 0; x < pixels.Width; ++x)
                {
                    pixels.InvertPixel(x, y);
                }
            }
            pixels.Save();
        }
        #endregion
    }
}
