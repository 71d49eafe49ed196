// Stand-in for the AForge.Imaging library, written for this project (the real package is not served here).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging
{
    /// <summary>
    /// Copy of a bitmap's pixels in a byte array (B, G, R[, A] order), with grey and colour access.
    /// Reads 8bpp indexed, 24bpp and 32bpp images; <see cref="Save"/> writes the bytes back.
    /// </summary>
    internal sealed class ImageBytes
    {
        #region Fields
        private readonly Bitmap _Image;
        private readonly byte[] _Bytes;
        private readonly int _PixelSize;
        private readonly int _RowSize;
        private readonly Color[] _Palette;
        #endregion

        #region Construction
        /// <summary>Copies the pixels of the image.</summary>
        public ImageBytes(Bitmap image)
        {
            _Image = image;
            _PixelSize = PixelSizeOf(image.PixelFormat);
            Width = image.Width;
            Height = image.Height;
            _RowSize = Width * _PixelSize;
            _Bytes = new byte[_RowSize * Height];
            if (_PixelSize == 1)
            {
                _Palette = image.Palette.Entries;
            }
            Copy(ImageLockMode.ReadOnly);
        }
        #endregion

        #region Properties
        /// <summary>Image width in pixels.</summary>
        public int Width { get; }

        /// <summary>Image height in pixels.</summary>
        public int Height { get; }
        #endregion

        #region Pixel access
        /// <summary>Reads the red, green and blue values of a pixel.</summary>
        public void GetRgb(int x, int y, out int r, out int g, out int b)
        {
            int i = y * _RowSize + x * _PixelSize;
            if (_PixelSize == 1)
            {
                int index = _Bytes[i];
                if (_Palette != null && index < _Palette.Length)
                {
                    Color c = _Palette[index];
                    r = c.R;
                    g = c.G;
                    b = c.B;
                }
                else
                {
                    r = g = b = index;
                }
                return;
            }
            b = _Bytes[i];
            g = _Bytes[i + 1];
            r = _Bytes[i + 2];
        }

        /// <summary>Reads the grey value of a pixel (BT709 weights; exact for R = G = B).</summary>
        public int GetGrey(int x, int y)
        {
            int r, g, b;
            GetRgb(x, y, out r, out g, out b);
            return (2125 * r + 7154 * g + 721 * b + 5000) / 10000;
        }

        /// <summary>Writes a grey value (R = G = B, alpha 255).</summary>
        public void SetGrey(int x, int y, int value)
        {
            int i = y * _RowSize + x * _PixelSize;
            byte v = (byte)Math.Max(0, Math.Min(255, value));
            _Bytes[i] = v;
            if (_PixelSize >= 3)
            {
                _Bytes[i + 1] = v;
                _Bytes[i + 2] = v;
            }
            if (_PixelSize == 4)
            {
                _Bytes[i + 3] = 255;
            }
        }

        /// <summary>Replaces each colour value of a pixel by 255 minus it (alpha unchanged).</summary>
        public void InvertPixel(int x, int y)
        {
            int i = y * _RowSize + x * _PixelSize;
            int count = Math.Min(_PixelSize, 3);
            for (int c = 0; c < count; ++c)
            {
                _Bytes[i + c] = (byte)(255 - _Bytes[i + c]);
            }
        }

        /// <summary>Writes the bytes back into the image.</summary>
        public void Save()
        {
            Copy(ImageLockMode.WriteOnly);
        }
        #endregion

        #region Helpers
        private void Copy(ImageLockMode mode)
        {
            Rectangle all = new Rectangle(0, 0, Width, Height);
            BitmapData data = _Image.LockBits(all, mode, _Image.PixelFormat);
            try
            {
                for (int y = 0; y < Height; ++y)
                {
                    IntPtr row = new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
                    if (mode == ImageLockMode.ReadOnly)
                    {
                        Marshal.Copy(row, _Bytes, y * _RowSize, _RowSize);
                    }
                    else
                    {
                        Marshal.Copy(_Bytes, y * _RowSize, row, _RowSize);
                    }
                }
            }
            finally
            {
                _Image.UnlockBits(data);
            }
        }

        private static int PixelSizeOf(PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format8bppIndexed: return 1;
                case PixelFormat.Format24bppRgb: return 3;
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb: return 4;
                default: throw new ArgumentException("Unsupported pixel format: " + format);
            }
        }
        #endregion
    }
}
