// Stand-in for the AForge.Imaging library, written for this project (the real package is not served here).
using System.Collections.Generic;
using System.Drawing;

namespace AForge.Imaging
{
    /// <summary>
    /// Finds the 8-connected groups of non-black pixels (any of R, G, B above 0).
    /// </summary>
    public class BlobCounter
    {
        #region Fields
        private readonly List<Rectangle> _Rectangles = new List<Rectangle>();
        #endregion

        #region Processing
        /// <summary>Finds the objects of the image, in raster order of their first pixel.</summary>
        public void ProcessImage(Bitmap image)
        {
            _Rectangles.Clear();
            ImageBytes pixels = new ImageBytes(image);
            int w = pixels.Width;
            int h = pixels.Height;
            bool[] todo = new bool[w * h];
            for (int y = 0; y < h; ++y)
            {
                for (int x = 0; x < w; ++x)
                {
                    int r, g, b;
                    pixels.GetRgb(x, y, out r, out g, out b);
                    todo[y * w + x] = r > 0 || g > 0 || b > 0;
                }
            }
            Stack<int> stack = new Stack<int>();
            for (int start = 0; start < todo.Length; ++start)
            {
                if (!todo[start])
                {
                    continue;
                }
                int minX = w, minY = h, maxX = -1, maxY = -1;
                todo[start] = false;
                stack.Push(start);
                while (stack.Count > 0)
                {
                    int p = stack.Pop();
                    int px = p % w;
                    int py = p / w;
                    minX = px < minX ? px : minX;
                    maxX = px > maxX ? px : maxX;
                    minY = py < minY ? py : minY;
                    maxY = py > maxY ? py : maxY;
                    for (int ny = py - 1; ny <= py + 1; ++ny)
                    {
                        for (int nx = px - 1; nx <= px + 1; ++nx)
                        {
                            if (nx >= 0 && ny >= 0 && nx < w && ny < h && todo[ny * w + nx])
                            {
                                todo[ny * w + nx] = false;
                                stack.Push(ny * w + nx);
                            }
                        }
                    }
                }
                _Rectangles.Add(new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1));
            }
        }

        /// <summary>Bounding boxes of the objects found by the last <see cref="ProcessImage"/>.</summary>
        public Rectangle[] GetObjectsRectangles()
        {
            return _Rectangles.ToArray();
        }
        #endregion
    }
}
