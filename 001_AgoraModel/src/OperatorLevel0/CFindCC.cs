/*
 * Expands an element into its connected components. The element's region is cropped from its
 * image, made grayscale, binarized with either a fixed threshold or Sauvola's local threshold, and
 * then inverted. The binary result is cached under a key built from the operator's settings, a
 * hash of the source pixels and the bounding box. Each blob found in it becomes a child element
 * measured as a component, and the parent's features are then aggregated from the new children.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using Agora.Model.Utils;
using Agora.Model.ImageAnalysis;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace Agora.Model.OperatorLevel0
{
    public class CFindCC : COperatorExpand
    {
        /// <summary>
        /// Pixel level for the fixed threshold; the Sauvola settings below apply instead when
        /// BinarizationUseSauvola is set.
        /// </summary>
        public int BinarizationBasicThreshold = 150;
        public int BinarizationSauvolaThresholdWindow = 12;
        public float BinarizationSauvolaThresholdKValue = 0.5f;
        public float BinarizationSauvolaThresholdRValue = 128;
        public bool BinarizationUseSauvola = false;
        /// <summary>
        /// Strip sizes for the rangemap measure, placed in GLOBALDATA only while the children are
        /// measured.
        /// </summary>
        public int RangeMapLookX = 1;
        public int RangeMapLookY = 1;
        public bool ExtendedBoundingBox = false;

        public CFindCC( CPattern p )
            : base( p )
        {
        }

        public override int GetHashCode()
        {
            // Each value is weighted by its place, so changes to two settings cannot cancel out.
            return ((((((BinarizationBasicThreshold.GetHashCode() * 31 + BinarizationSauvolaThresholdWindow.GetHashCode()) * 31 + BinarizationSauvolaThresholdKValue.GetHashCode()) * 31 + BinarizationSauvolaThresholdRValue.GetHashCode()) * 31 +
                BinarizationUseSauvola.GetHashCode()) * 31 + RangeMapLookX.GetHashCode()) * 31 + RangeMapLookY.GetHashCode()) * 31 + ExtendedBoundingBox.GetHashCode();
        }

        public override void Expand(CEOC eoc)
        {
            string me = new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name;
            Trace.WriteLine("Expand...", me);

            Bitmap nsrc = null;

            FastBitmap fastImage = new FastBitmap(eoc.GetImage());
            fastImage.LockImage();
            // The image is locked only while its hash is taken; new Guid(byte[]) needs exactly 16
            // bytes.
            byte[] sourceHash = fastImage.GetImageHash();
            fastImage.UnlockImage();
            Guid sourceGuid = new Guid(sourceHash);
            // Changing any setting counted in GetHashCode, the image content or the box changes
            // the key.
            String cacheKey = base.ToString() + "." + this.GetHashCode() + "." + sourceGuid.ToString() + "." + eoc.BoundingBox.ToString();
            if (!CImageAnalysis.Cache.Exist(cacheKey))
            {
                Bitmap cropped = eoc.GetImage().Clone(eoc.BoundingBox, eoc.GetImage().PixelFormat);
                Trace.WriteLine("Grayscale...");
                nsrc = AForge.Imaging.Filters.Grayscale.CommonAlgorithms.BT709.Apply(cropped);
                cropped.Dispose();
                Trace.WriteLine("Grayscale OK.");

                Threshold tThreshold = new Threshold(BinarizationBasicThreshold);
                SauvolaThreshold tSauvola = new SauvolaThreshold(BinarizationSauvolaThresholdWindow, BinarizationSauvolaThresholdKValue, BinarizationSauvolaThresholdRValue);
                if (BinarizationUseSauvola)
                {
                    Trace.WriteLine("Sauvola Filter...");
                    tSauvola.ApplyInPlace(nsrc);
                    Trace.WriteLine("Sauvola OK.");
                }
                else
                {
                    Trace.WriteLine("Threshold Filter...");
                    tThreshold.ApplyInPlace(nsrc);
                    Trace.WriteLine("Threshold OK.");
                }

                Trace.WriteLine("Invert...");
                Invert tInvert = new Invert();
                // After inversion the dark ink becomes the bright foreground that BlobCounter
                // reports as objects.
                tInvert.ApplyInPlace(nsrc);
                Trace.WriteLine("Invert OK.");

                CImageAnalysis.Cache.StoreInCache(cacheKey, nsrc);
            }
            else
            {
                nsrc = CImageAnalysis.Cache.LoadFromCache(cacheKey);
            }

            Trace.WriteLine("Detect CC...");
            BlobCounter bc = new BlobCounter();
            bc.ProcessImage(nsrc);
            Trace.WriteLine("Detect CC OK.");
            // Blob rectangles are relative to the cropped image.
            Rectangle[] rects = bc.GetObjectsRectangles();
            Trace.WriteLine("Adding " + rects.Length + " CC to graph...");
            CEOC leaf = null;

            int lookX = GLOBALDATA.RANGEMAP_LOOK_X;
            int lookY = GLOBALDATA.RANGEMAP_LOOK_Y;

            // Measure reads the look sizes from GLOBALDATA, so this operator's values are set for
            // the loop and the earlier ones restored after it.
            GLOBALDATA.RANGEMAP_LOOK_X = this.RangeMapLookX;
            GLOBALDATA.RANGEMAP_LOOK_Y = this.RangeMapLookY;

            foreach (Rectangle r in rects)
            {
                // Shifts each blob back into image coordinates: parent box (100,50,200,40) and
                // blob (10,5,8,12) give (110,55,8,12). With ExtendedBoundingBox the child keeps
                // its x extent but spans the parent's full height, giving (110,50,8,40).
                Rectangle rect = new Rectangle(eoc.BoundingBox.X + r.X, this.ExtendedBoundingBox == false ? eoc.BoundingBox.Y + r.Y : eoc.BoundingBox.Y, r.Width, this.ExtendedBoundingBox == false ? r.Height : eoc.BoundingBox.Height);
          
                // Children share the parent's bitmap and take the pattern's type.
                leaf = new CEOC( eoc.GetImage(), rect, this.Pattern.PatternType );
                eoc.AddChild(leaf);

                leaf.Measure(CEOCType.EOCCC);
            }

            GLOBALDATA.RANGEMAP_LOOK_X = lookX;
            GLOBALDATA.RANGEMAP_LOOK_Y = lookY;

            // Folds the new children's features into this element and possibly its ancestors.
            eoc.ComputeFeatures();


            Trace.WriteLine("Adding CC OK.");
            Trace.WriteLine("OK.", me);
        }

        public override String ToString()
        {
            return base.ToString() + "BinarizationBasicThreshold=" + BinarizationBasicThreshold.ToString() + ".BinarizationSauvolaThresholdKValue=" + BinarizationSauvolaThresholdKValue + ".BinarizationSauvolaThresholdRValue=" + BinarizationSauvolaThresholdRValue + ".BinarizationSauvolaThresholdWindow=" + BinarizationSauvolaThresholdWindow + ".BinarizationUseSauvola=" + BinarizationUseSauvola + ".RangeMapLookX=" + RangeMapLookX + ".RangeMapLookY=" + RangeMapLookY;
        }

    }
}
