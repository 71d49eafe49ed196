/*
 * Dimensions are the axes along which an element's features are measured, and each subclass turns
 * a property vector into one coordinate through GetCoordinate. The Euclidian variant reads x or y
 * straight from the first two vector entries. It also records the element's bounding-box extent as
 * Min and Max. The child-count variant always returns 0.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

namespace Agora.Model.ImageAnalysis
{
    public abstract class CDimension
    {
        /// Property Type
        CDimensionType _type;
        public CDimensionType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public CDimension(CDimensionType type) 
        {
            this.Type = type;
        }

        /// <summary>
        /// CEOC.ComputeZoneAverage passes a two-entry vector holding one pixel's (x, y) and skips
        /// any NaN result.
        /// </summary>
        public abstract double GetCoordinate(Vector properties);

        public string GetFriendlyName()
        {
            // Returns the enum member's name, such as EUCLIDIAN_X; Enum.GetName yields null for a
            // value with no named member.
            return Enum.GetName(typeof(CDimensionType), this.Type);
        }
    }

    // -------------------------------------------------------

    public class CDimensionEuclidian : CDimension
    {
        public double Min;
        public double Max;

        /// <summary>
        /// Min and Max copy the element's box at construction, so later box changes are not
        /// reflected; any other type leaves both at 0.
        /// </summary>
        public CDimensionEuclidian(CDimensionType type, CEOC eoc) : base(type)
        {
            switch (type)
            {
                case CDimensionType.EUCLIDIAN_X:
                    this.Min = eoc.BoundingBox.Left;
                    this.Max = eoc.BoundingBox.Right;
                    break;

                case CDimensionType.EUCLIDIAN_Y:
                    this.Min = eoc.BoundingBox.Top;
                    this.Max = eoc.BoundingBox.Bottom;
                    break;
            }
        }

        public override double GetCoordinate(Vector properties)
        {
            // Types other than EUCLIDIAN_X and EUCLIDIAN_Y fall through and return 0.
            double value = 0;

            switch (this.Type)
            {
                case CDimensionType.EUCLIDIAN_X:
                    value = properties[0];
                    break;

                case CDimensionType.EUCLIDIAN_Y:
                    value = properties[1];
                    break;
            }

            return value;
        }
    }

    // -------------------------------------------------------

    public class CDimensionChildsNumber : CDimension
    {
        public CDimensionChildsNumber(CDimensionType type, CEOC eoc) : base(type)
        {
        }

        public override double GetCoordinate(Vector properties)
        {
            return 0;
        }
    }
}
