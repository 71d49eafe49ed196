/*
 * Gives direct pointer access to the pixels of a 32bpp ARGB, 24bpp RGB or 8bpp indexed Bitmap. The
 * wrapper holds the caller's Bitmap itself, not a copy. LockImage locks the buffer and records the
 * base pointer and stride. Pixel reads and writes, hashing and Clone then address that buffer, and
 * UnlockImage must follow to release the lock. Pixels are read through small structs whose field
 * order matches the GDI+ byte layout in memory.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Agora.Model.Utils
{
    public class FastBitmap
    {
        /// <summary>
        /// Fields run blue, green, red, alpha because GDI+ stores 32bpp ARGB pixels in that byte
        /// order in memory; ToString prints them as (A, R, G, B).
        /// </summary>
        public struct PixelData32bpp
        {
            public byte blue;
            public byte green;
            public byte red;
            public byte alpha;

            public override string ToString()
            {
                return "(" + alpha + ", " + red + ", " + green + ", " + blue + ")";
            }
        };

        /// <summary>
        /// Three bytes with no padding, so sizeof is 3, matching the B, G, R layout of
        /// Format24bppRgb.
        /// </summary>
        public struct PixelData24bpp
        {
            public byte blue;
            public byte green;
            public byte red;

            public override string ToString()
            {
                return "(" + red + ", " + green + ", " + blue + ")";
            }
        };

        /// <summary>
        /// For Format8bppIndexed this byte is an index into the palette.
        /// </summary>
        public struct PixelData8bpp
        {
            public byte gray;

            public override string ToString()
            {
                return "(" + gray + ")";
            }
        };

        private Bitmap _WorkingBitmap = null;
        private int     _Height = 0;
        private int     _Stride = 0;
        private BitmapData _BitmapData = null;
        private unsafe byte* _PtrBase = null;

        /// <summary>
        /// Any other pixel format throws. No lock is taken here, so LockImage must come before any
        /// pixel access.
        /// </summary>
        public unsafe FastBitmap(Bitmap inputBitmap)
        {
            if (inputBitmap.PixelFormat == PixelFormat.Format32bppArgb ||
                inputBitmap.PixelFormat == PixelFormat.Format24bppRgb ||
                inputBitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                _WorkingBitmap = inputBitmap;
            }
            else
            {
                throw new Exception("FastBitmap supports only 8bpp, 24bpp and 32bpp images");
            }
        }

        public unsafe void LockImage()
        {
            Rectangle bounds = new Rectangle(Point.Empty, _WorkingBitmap.Size);

            // The whole bitmap stays locked for reading and writing until UnlockImage, and GDI+
            // rejects a second LockBits on it in the meantime.
            _BitmapData = _WorkingBitmap.LockBits(bounds, ImageLockMode.ReadWrite, _WorkingBitmap.PixelFormat);

            // The stride is in bytes and includes the row padding; a 10-pixel 24bpp row has
            // stride 32, not 30.
            _Stride = _BitmapData.Stride;
            _Height = _BitmapData.Height;

            _PtrBase = (byte*)_BitmapData.Scan0.ToPointer();
        }

        public unsafe void UnlockImage()
        {
            // Writes made through the pointer reach the Bitmap here. The pointer is then cleared,
            // so pixel methods need a fresh LockImage.
            _WorkingBitmap.UnlockBits(_BitmapData);
            _BitmapData = null;
            _PtrBase = null;
        }

        /// <summary>
        /// The byte offset is y * stride + x * 4; with stride 40, pixel (2, 1) sits at 40 + 8 = 48.
        /// No bounds check is made, so x and y must lie inside the image and the image must be
        /// locked.
        /// </summary>
        public unsafe PixelData32bpp GetPixel32bpp(int x, int y)
        {
            PixelData32bpp*    pixel        = (PixelData32bpp*)(_PtrBase + y * _Stride + x * sizeof(PixelData32bpp));
            return *pixel;
        }

        /// <summary>
        /// The value goes straight into the locked buffer.
        /// </summary>
        public unsafe void SetPixel32bpp(int x, int y, PixelData32bpp value)
        {
            PixelData32bpp*    pixel        = (PixelData32bpp*)(_PtrBase + y * _Stride + x * sizeof(PixelData32bpp));
            *pixel = value;
        }

        /// <summary>
        /// Same addressing with 3 bytes per pixel: with stride 32, pixel (3, 2) is at 64 + 9 = 73.
        /// </summary>
        public unsafe PixelData24bpp GetPixel24bpp(int x, int y)
        {
            PixelData24bpp*    pixel        = (PixelData24bpp*)(_PtrBase + y * _Stride + x * sizeof(PixelData24bpp));
            return *pixel;
        }

        public unsafe PixelData8bpp GetPixel8bpp(int x, int y)
        {
            PixelData8bpp*    pixel        = (PixelData8bpp*)(_PtrBase + y * _Stride + x * sizeof(PixelData8bpp));
            return *pixel;
        }

        /// <summary>
        /// Hashes stride * height bytes, so the row padding bytes are included along with the
        /// pixels. The image must be locked. MD5 yields 16 bytes.
        /// </summary>
        public byte[] GetImageHash()
        {
            int byteSize = _Stride * _Height;
            byte[] data = new byte[byteSize];

            Marshal.Copy(_BitmapData.Scan0, data, 0, byteSize);


            MD5 md5Hash = MD5.Create();

            return md5Hash.ComputeHash(data);
        }

        /// <summary>
        /// The target is created in the source's pixel format, and an indexed one takes the
        /// source's palette, so the rows copy byte for byte; the rectangle is not checked against
        /// the source bounds.
        /// </summary>
        public unsafe Bitmap Clone(int startX, int startY, int lengthX, int lengthY)
        {
            // This instance must be locked, since rows are read through its pointer. The target is
            // locked and unlocked here and is returned unlocked.
            Bitmap targetBitmap = new Bitmap(lengthX, lengthY, _WorkingBitmap.PixelFormat);
            if (_WorkingBitmap.PixelFormat == PixelFormat.Format8bppIndexed)
                targetBitmap.Palette = _WorkingBitmap.Palette;
            FastBitmap target = new FastBitmap(targetBitmap);

            target.LockImage();

            int sizePixel = 0;

            // The constructor admits only these three formats, so one case always matches.
            switch(_WorkingBitmap.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    sizePixel = sizeof(PixelData24bpp);
                    break;
                case PixelFormat.Format8bppIndexed:
                    sizePixel = sizeof(PixelData8bpp);
                    break;
                case PixelFormat.Format32bppArgb:
                    sizePixel = sizeof(PixelData32bpp);
                    break;
            }

            for (int y = 0; y < lengthY; y++)
            {
                // Source rows start at the requested corner: with 32bpp, stride 40, startX 2 and
                // startY 1, the first row begins at byte 48. Target rows use the target's own
                // stride.
                byte* ptrCurrentLineSource = _PtrBase + (startY + y) * _Stride + (startX) * sizePixel;
                byte* ptrCurrentLineTarget = target._PtrBase + (y) * target._Stride;

                // Copies lengthX * sizePixel bytes per row, leaving the target's row padding
                // untouched.
                for (int i = 0; i < lengthX * sizePixel; i++)
                {
                    *ptrCurrentLineTarget++ = *ptrCurrentLineSource++;
                }
            }

            target.UnlockImage();

            return targetBitmap;
        }
    }
}
