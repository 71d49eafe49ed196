/*
 * Builds, for the bounding box of a CEOC on its page image, a byte map in which each pixel holds
 * the length of the run of white pixels it lies in, scaled into [Min, Max], and returns map values
 * for page coordinates. The constructor calls ComputeMap, which sets the box origin and size
 * fields, then either derives the map from the image and saves a 0..255 grey copy in
 * CImageAnalysis.Cache, or rebuilds the map from that cached copy. Both paths end with Normalize
 * to [Min, Max] followed by StoreMap into _Map, which GetCoordinate later reads.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;

using AForge.Imaging;
using AForge.Imaging.Filters;

using Agora.Model.Utils;

using MathNet.Numerics.Distributions;

namespace Agora.Model.ImageAnalysis
{
    /// <summary>
    /// Type, from the base class, selects the scan direction in ComputeRanges and is part of the
    /// cache key.
    /// </summary>
    public class CDimensionRangeMap : CDimension
    {
        /// <summary>
        /// AForge's Threshold turns grey levels at or above this value white (255) and the rest
        /// black (0), so ExtractWhitePixels sees only those two levels.
        /// </summary>
        private const       int BINARIZATION_THRESHOLD = 128;
        private const       uint COLOR_WHITE = 0xffffffff;
        private const       uint COLOR_BLACK = 0xff000000;

        /// <summary>
        /// One byte per box pixel, indexed [x, y] from the box's top-left corner; filled once by
        /// StoreMap.
        /// </summary>
        private byte[,]  _Map;
        private int      _XLength;
        private int      _YLength;
        /// <summary>
        /// Page coordinates of the box's top-left corner; GetCoordinate subtracts them to index
        /// _Map.
        /// </summary>
        private int      _XOrigin;
        private int      _YOrigin;

        /// <summary>
        /// Target range for the stored map, read only while the constructor runs, so later changes
        /// leave _Map as it is; it should stay within 0..255 because _Map holds bytes.
        /// </summary>
        public double Min;
        public double Max;

        private void StoreMap(uint[,] map, int xmin, int xmax, int ymin, int ymax)
        {
            Trace.WriteLine("Storing map...");
            for (int y = ymin ; y <= ymax ; ++y)
            {
                for (int x = xmin ; x <= xmax ; ++x)
                {
                    _Map[x, y] = Convert.ToByte(map[x, y]);
                }
            }
            Trace.WriteLine("Storing map OK.");
        }
        private void Normalize(uint[,] map, double minValue,  double maxValue, int xmin, int xmax, int ymin, int ymax)
        {
            Trace.WriteLine("Computing min/max for normalisation...");
            // Seeding from map[0, 0] stays inside the scanned area because ComputeMap always
            // passes xmin = ymin = 0.
            uint min = map[0, 0];
            uint max = map[0, 0];
            for (int y = ymin ; y <= ymax ; ++y)
            {
                for (int x = xmin ; x <= xmax ; ++x)
                {
                    min = Math.Min(min, map[x, y]);
                    max = Math.Max(max, map[x, y]);
                }
            }
            Trace.WriteLine("Computing min/max OK.");
            Trace.WriteLine("Normalisation between " + minValue.ToString() + " and " + maxValue.ToString() + " ...");
            // a is the slope, and b is chosen so that min maps to minValue and max maps to
            // maxValue. A region whose values are all equal maps to minValue.
            double a = (max == min) ? 0 : (maxValue - minValue) / Convert.ToDouble(max - min);
            // Example: min 2, max 10 and range 0..255 give a = 255 / 8 = 31.875 and b = (0·10 −
            // 255·2) / 8 = −63.75, so 2 maps to 0, 10 to 255 and 6 to 127.5.
            double b = (max == min) ? minValue : (minValue * Convert.ToDouble(max) - maxValue * Convert.ToDouble(min)) / Convert.ToDouble(max - min);
            for (int y = ymin ; y <= ymax ; ++y)
            {
                for (int x = xmin ; x <= xmax ; ++x)
                {
                    var src = Convert.ToDouble(map[x, y]);
                    var dst = a * src + b;
                    // Truncation drops the fraction, so 127.5 is stored as 127; Convert.ToUInt32
                    // throws OverflowException if the truncated value is −1 or less.
                    map[x, y] = Convert.ToUInt32(Math.Truncate(dst));
                }
            }
            Trace.WriteLine("Normalisation OK.");
        }
        /// <summary>
        /// Replaces each value with its absolute difference from the previous one along each row
        /// (horizontal) or column; the first cell of each line compares with itself and becomes 0.
        /// Example: row 5, 3, 7 becomes 0, 2, 4.
        /// </summary>
        private void Derivate(uint[,] map, bool horizontal, int xmin, int xmax, int ymin, int ymax)
        {
            Trace.WriteLine("Derivation...");
            int x, y;
            if (horizontal)
            {
                for (y = 0 ; y <= ymax ; ++y)
                {
                    // step 1: load first column
                    uint prev = map[0, y];
                    for (x = 0 ; x <= xmax ; ++x)
                    {
                        var cur = map[x, y];
                        // In the default unchecked context the uint subtraction wraps and the int
                        // cast restores the signed difference: cur 3 and prev 5 give 4294967294,
                        // then −2, then 2.
                        var diff = (uint)Math.Abs((int)(cur - prev));
                        map[x, y] = diff;
                        prev = cur;
                    }
                }
            }
            else
            {
                for (x = 0 ; x <= xmax ; ++x)
                {
                    // step 1: load first row
                    uint prev = map[x, 0];
                    for (y = 0 ; y <= ymax ; ++y)
                    {
                        var cur = map[x, y];
                        var diff = (uint)Math.Abs((int)(cur - prev));
                        map[x, y] = diff;
                        prev = cur;
                    }
                }
            }
            Trace.WriteLine("Derivation OK.");
        }
        /// <summary>
        /// Turns each row (horizontal) or column into running totals from its first cell: 1, 2, 3
        /// becomes 1, 3, 6.
        /// </summary>
        private void Integrate(uint[,] map, bool horizontal, int xmin, int xmax, int ymin, int ymax)
        {
            Trace.WriteLine("Integration...");
            int y;
            int x;
            if (horizontal)
            {
                for (y = 0 ; y <= ymax ; ++y)
                {
                    // step 1: start from an empty sum
                    uint prev = 0;
                    for (x = 0 ; x <= xmax ; ++x)
                    {
                        var cur = map[x, y];
                        map[x, y] = cur + prev;
                        prev = prev + cur;
                    }
                }
            }
            else
            {
                for (x = 0 ; x <= xmax ; ++x)
                {
                    // step 1: start from an empty sum
                    uint prev = 0;
                    for (y = 0 ; y <= ymax ; ++y)
                    {
                        var cur = map[x, y];
                        map[x, y] = cur + prev;
                        prev = prev + cur;
                    }
                }
            }
            Trace.WriteLine("Integration OK.");
        }
        /// <summary>
        /// Writes into every cell the length of the run of consecutive white pixels containing it,
        /// and 0 for non-white cells. With horizontal true each column is scanned along y; with
        /// false each row is scanned along x.
        /// </summary>
        private void ComputeRanges(uint[,] map, bool[,] whitePixel, bool horizontal, int xmin, int xmax, int ymin, int ymax)
        {
            Trace.WriteLine("Computing white consecutive pixels...");
            int x, y;
            uint value;
            int yEnd, xEnd;
            if (horizontal)
            {
                for (x = 0 ; x <= xmax ; ++x)
                {
                    y = 0;
                    while (y <= ymax)
                    {
                        // Empty loop body: advances yEnd past the white run starting at y, leaving
                        // yEnd == y when whitePixel[x, y] is false.
                        for (yEnd = y ; (yEnd <= ymax) && whitePixel[x,yEnd] ; ++yEnd) ;
                        value = (uint)(yEnd - y);
                        // The do-while writes at least one cell, so a non-white pixel (value 0)
                        // still advances y by one. A column of white, white, black, white yields
                        // 2, 2, 0, 1.
                        do
                        {
                            map[x,y] = value;
                            ++y;
                        }
                        while (y < yEnd);
                    }
                }
            }
            else
            {
                for (y = 0 ; y <= ymax ; ++y)
                {
                    x = 0;
                    while (x <= xmax)
                    {
                        for (xEnd = x ; (xEnd <= xmax) && whitePixel[xEnd,y] ; ++xEnd) ;
                        value = (uint)(xEnd - x);
                        do
                        {
                            map[x, y] = value;
                            ++x;
                        }
                        while (x < xEnd);
                    }
                }
            }
            Trace.WriteLine("Computing OK.");
        }
        /// <summary>
        /// Sets whitePixel[x, y] to true only where red, green and blue are all 255, reading the
        /// box-sized binarized image.
        /// </summary>
        private void ExtractWhitePixels(Bitmap binImage, bool[,] whitePixel, int xmin, int xmax, int ymin, int ymax)
        {
            Trace.WriteLine("Extract white pixels...");
            // Cloning to 32bpp ARGB lets GetPixel32bpp read the 8-bit grayscale output; the clone
            // is disposed at the end.
            Bitmap argb = binImage.Clone(new Rectangle(0, 0, binImage.Width, binImage.Height), PixelFormat.Format32bppArgb);
            FastBitmap fastArgb = new FastBitmap(argb);
            fastArgb.LockImage();
            for (int y = ymin ; y <= ymax ; ++y)
            {
                for (int x = xmin ; x <= xmax ; ++x)
                {
                    FastBitmap.PixelData32bpp pixel = fastArgb.GetPixel32bpp(x, y);
                    if (pixel.red == 255 && pixel.green == 255 && pixel.blue == 255)
                        whitePixel[x, y] = true;
                    else
                        whitePixel[x, y] = false;
                }
            }
            fastArgb.UnlockImage();
            argb.Dispose();
            Trace.WriteLine("Extract white pixels OK.");
        }
        private void ComputeMap(CEOC eoc)
        {
            // Name of the class declaring this method, used as the trace category and as the first
            // part of the cache key.
            string name = (new StackTrace()).GetFrame(0).GetMethod().ReflectedType.Name;
            Trace.WriteLine(Type.ToString()+"...", name);
            // The map covers the box alone, so the loops run over coordinates relative to its
            // top left corner, and GetCoordinate takes that corner off page coordinates.
            int xmin =  0;
            int xmax =  eoc.BoundingBox.Width - 1;
            int ymin =  0;
            int ymax =  eoc.BoundingBox.Height - 1;
            _XOrigin = eoc.BoundingBox.Left;
            _YOrigin = eoc.BoundingBox.Top;
            _XLength = eoc.BoundingBox.Width;
            _YLength = eoc.BoundingBox.Height;
            _Map = new byte[_XLength, _YLength];
            uint[,] map = new uint[_XLength, _YLength];
            //
            // check if this map exists in cache
            //
            FastBitmap fastPage = new FastBitmap(eoc.GetImage());
            fastPage.LockImage();
            // The hash covers the whole page image, not just the box, which is why the box is
            // added to the key; Guid(byte[]) requires it to be exactly 16 bytes.
            byte[] pageHash = fastPage.GetImageHash();
            fastPage.UnlockImage();
            Guid uuid = new Guid(pageHash);
            // The cache key combines the class name, the dimension type, the image hash and the
            // box. Two maps of different types or boxes for the same image therefore get separate
            // entries.
            string fileName = name + "." + Type.ToString() + "." + uuid.ToString() + "." + eoc.BoundingBox.ToString();
            // Cache miss: build the map from pixels, then store a grey image of it so later
            // instances with the same key skip this work.
            if (CImageAnalysis.Cache.Exist(fileName) == false)
            {
                //
                // build image for this EOC
                //
                Bitmap            region;
                Bitmap            grey;
                Grayscale         grayscale;
                ContrastStretch   contrast;
                Threshold         threshold;
                //
                // get image for which map must be built
                //
                region = eoc.GetImage().Clone(eoc.BoundingBox, eoc.GetImage().PixelFormat);
                //
                // convert to grayscale
                //
                Trace.WriteLine("Grayscale...");
                grayscale = Grayscale.CommonAlgorithms.BT709;
                // BT709 weights produce a new 8 bpp grayscale bitmap, so the colour region can be
                // disposed right away.
                grey = grayscale.Apply(region);
                region.Dispose();
                Trace.WriteLine("Grayscale OK.");
                //
                // stretch contrast
                //
                Trace.WriteLine("Contrast...");
                contrast = new ContrastStretch();
                // Stretches the grey levels to the full 0..255 span, so the fixed cut at 128 falls
                // relative to the region's own darkest and lightest levels.
                contrast.ApplyInPlace(grey);
                Trace.WriteLine("Contrast OK.");
                //
                // apply noise reduction
                //
                Trace.WriteLine("Noise reduction...");
                Trace.WriteLine("Noise reduction OK.");
                //
                // binarize
                //
                Trace.WriteLine("Binarization " + BINARIZATION_THRESHOLD.ToString() + " ...");
                threshold = new Threshold(BINARIZATION_THRESHOLD);
                threshold.ApplyInPlace(grey);
                Trace.WriteLine("Binarization OK.");
                //
                // erode / dilate
                //
                Trace.WriteLine("Erosion, dilatation, closing, opening...");
                Trace.WriteLine("Erosion, etc. OK.");
                //
                // compute map
                //
                Trace.WriteLine("Compute range map...");
                bool[,]    whitePixel = new bool[_XLength, _YLength];
                ExtractWhitePixels(grey, whitePixel, xmin, xmax, ymin, ymax);
                grey.Dispose();
                // Any other Type leaves map all zeros, which Normalize then turns into Min
                // everywhere.
                switch (Type)
                {
                    case CDimensionType.RANGEMAP_X: this.ComputeRanges(map, whitePixel, true, xmin, xmax, ymin, ymax); break;
                    case CDimensionType.RANGEMAP_Y: this.ComputeRanges(map, whitePixel, false, xmin, xmax, ymin, ymax); break;
                }
                Trace.WriteLine("Compute range map OK.");
                // Normalize must come before StoreMap: raw run lengths can exceed 255, and
                // Convert.ToByte throws OverflowException for such values.
                this.Normalize(map, this.Min, this.Max, xmin, xmax, ymin, ymax);
                this.StoreMap(map, xmin, xmax, ymin, ymax);
                //
                // store map in cache
                //
                Trace.WriteLine("Compute map image for cache storing...");
                // Rescales the already normalized map to 0..255 for the cached grey image; if
                // values span Min 0 to Max 10, a cell at 5 becomes 127.
                this.Normalize(map, 0, 255, xmin, xmax, ymin, ymax);
                Bitmap mapImage = new Bitmap(_XLength, _YLength, PixelFormat.Format32bppArgb);
                FastBitmap fastMap = new FastBitmap(mapImage);
                fastMap.LockImage();
                for (int y = ymin ; y <= ymax ; ++y)
                {
                    for (int x = xmin ; x <= xmax ; ++x)
                    {
                        FastBitmap.PixelData32bpp pixel = new FastBitmap.PixelData32bpp();
                        // The byte cast keeps the value because the previous Normalize limits it
                        // to 0..255; the grey level goes into all three colour channels.
                        pixel.red = pixel.green = pixel.blue = (byte)map[x, y];
                        pixel.alpha = 255;
                        fastMap.SetPixel32bpp(x, y, pixel);
                    }
                }
                fastMap.UnlockImage();
                CImageAnalysis.Cache.StoreInCache(fileName, mapImage);
                mapImage.Dispose();
                Trace.WriteLine("Compute map image for cache storing OK.");
                Trace.WriteLine("Garbage collect to free huge temporary memory...");
                map = null;
                // Drops the local uint array and forces a collection to reclaim the large
                // temporary arrays built on this path.
                GC.Collect();
                Trace.WriteLine("Garbage collect OK.");
            }
            else
            {
                //
                // load image corresponding to this map from cache
                // and rebuild map from image
                //
                Trace.WriteLine("Loading map image from cache ...");
                // Cache hit: the stored image is expected to have the box's width and height,
                // since the loops below read every box pixel from it.
                Bitmap mapImage = CImageAnalysis.Cache.LoadFromCache(fileName);
                Trace.WriteLine("Loading map image from cache OK.");
                Trace.WriteLine("Building map image from loaded map image ...");
                FastBitmap fastMap = new FastBitmap(mapImage);
                fastMap.LockImage();
                for (int y = ymin ; y <= ymax ; ++y)
                {
                    for (int x = xmin ; x <= xmax ; ++x)
                    {
                        FastBitmap.PixelData32bpp px = fastMap.GetPixel32bpp(x, y);
                        // Red alone suffices because the cached image wrote the same level into
                        // red, green and blue.
                        map[x, y] = px.red;
                    }
                }
                fastMap.UnlockImage();
                mapImage.Dispose();
                // Cached levels were stretched to 0..255, so this Normalize rescales them back to
                // [Min, Max], matching the miss path up to truncation.
                this.Normalize(map, this.Min, this.Max, xmin, xmax, ymin, ymax);
                this.StoreMap(map, xmin, xmax, ymin, ymax);
                Trace.WriteLine("Building map image from loaded map image OK.");
            }
            Trace.WriteLine("OK.", name);
        }
        public CDimensionRangeMap(CDimensionType type, double min, double max, CEOC eoc)
            : base(type)
        {
            this.Min = min;
            this.Max = max;
            this.ComputeMap(eoc);
        }
        /// <summary>
        /// properties[0] and properties[1] are read as page x and y and truncated toward zero.
        /// Points outside the map's box return NaN instead of throwing.
        /// </summary>
        public override double GetCoordinate(MathNet.Numerics.LinearAlgebra.Vector properties)
        {
            // Example: a box with Left 100 and properties[0] of 130.7 gives x = 30.
            int x = Convert.ToInt32(Math.Truncate(properties[0])) - _XOrigin;
            int y = Convert.ToInt32(Math.Truncate(properties[1])) - _YOrigin;
            if (x >= 0 && x < _XLength && y >= 0 && y < _YLength)
            {
                return Convert.ToDouble(_Map[x, y]);
            }
            else
            {
                return Double.NaN;
            }
        }
    }
}
