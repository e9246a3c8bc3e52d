/*
 * Maps coordinates between a pixel rectangle supplied on each call and a units rectangle held by
 * the object, passing both rectangles to UnitsConverter for the arithmetic. The units rectangle is
 * stored both as float and as integer bounds, and either setter keeps the two in step. Changed
 * fires only when a setter receives a different value. The ConvertX and ConvertY flags let the
 * single-axis methods pass a value through untouched. Pixel rectangles are narrowed by one in
 * width and height before every conversion.
 */
using System;
using System.Drawing;

namespace UnitsConversion
{
    public class UnitsPixelConverter : IExtendedDisplayCoordinatesConverter
    {
        public event EventHandler Changed;

        /// <summary>
        /// The two bounds mirror each other: setting BoundsF also stores its rounded integer form,
        /// and setting Bounds also stores it as floats.
        /// </summary>
        private RectangleF mBoundsF = RectangleF.Empty;
        private Rectangle mBounds = Rectangle.Empty;
        private bool mConvertX = true;
        private bool mConvertY = true;

        public bool ConvertX
        {
            get { return mConvertX; }
            set { mConvertX = value; }
        }

        public bool ConvertY
        {
            get { return mConvertY; }
            set { mConvertY = value; }
        }

        public RectangleF BoundsF
        {
            get
            {
                RectangleF boundsf = mBoundsF;
                // An empty float rectangle falls back to the integer bounds, widened to floats.
                if (boundsf.IsEmpty)
                    boundsf = mBounds;
                return boundsf;
            }
            set
            {
                if (mBoundsF != value)
                {
                    mBoundsF = value;
                    // Rectangle.Round rounds each of X, Y, width and height, so (0.4, 0, 10.6, 5)
                    // is stored as (0, 0, 11, 5).
                    mBounds = Rectangle.Round(value);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        public Rectangle Bounds
        {
            get
            {
                Rectangle bounds = mBounds;
                if (bounds.IsEmpty)
                {
                    // An empty integer rectangle falls back to the rounded float bounds.
                    return Rectangle.Round(mBoundsF);
                }
                return bounds;
            }
            set
            {
                if (value != mBounds)
                {
                    mBounds = value;
                    mBoundsF = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This is only an alias for BoundsF, so it shares its change check and Changed event.
        /// </summary>
        public RectangleF UnitsRectangle
        {
            get
            {
                return BoundsF;
            }
            set
            {
                BoundsF = value;
            }
        }






        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        public float ToXUnits(float value, System.Drawing.Rectangle srcBounds)
        {
            if (ConvertX)
            {
                return UnitsConverter.ConvertX(value, GetCorrectedWindowsRectangleF(srcBounds), BoundsF);
            }
            else
            {
                return value;
            }
        }

        public int ToXUnits(int value, System.Drawing.Rectangle srcBounds)
        {
            if (ConvertX)
            {
                // Integer overloads convert against the rounded Bounds and float overloads against
                // BoundsF, so their results can differ by rounding.
                return UnitsConverter.ConvertX(value, GetCorrectedWindowsRectangle(srcBounds), Bounds);
            }
            else
            {
                return value;
            }
        }

        public float ToYUnits(float value, System.Drawing.Rectangle srcBounds)
        {
            if (ConvertY)
            {
                return UnitsConverter.ConvertY(value, GetCorrectedWindowsRectangleF(srcBounds), BoundsF);
            }
            else
            {
                return value;
            }
        }

        public int ToYUnits(int value, System.Drawing.Rectangle srcBounds)
        {
            if (ConvertY)
            {
                return UnitsConverter.ConvertY(value, GetCorrectedWindowsRectangle(srcBounds), Bounds);
            }
            else
            {
                return value;
            }
        }

        public PointF FromUnits(PointF unitValue, Rectangle dstBounds)
        {
            // The point methods ignore ConvertX and ConvertY and always map both axes, using the
            // integer Bounds even for float points.
            return UnitsConverter.ConvertPointF(unitValue, Bounds, GetCorrectedWindowsRectangle(dstBounds));
        }

        public PointF ToUnits(PointF pixelValue, Rectangle srcBounds)
        {
            return UnitsConverter.ConvertPointF(pixelValue, GetCorrectedWindowsRectangle(srcBounds), Bounds);
        }

        private RectangleF GetCorrectedWindowsRectangleF(Rectangle WindowsRectangle)
        {
            // Width and height drop by one, so a 100-pixel-wide rectangle at Left 0 ends at Right
            // 99, the index of its last pixel column.
            return new RectangleF(	WindowsRectangle.Left, WindowsRectangle.Top,
                                    WindowsRectangle.Width - 1, WindowsRectangle.Height - 1);
        }

        private Rectangle GetCorrectedWindowsRectangle(Rectangle WindowsRectangle)
        {
            return new Rectangle(	WindowsRectangle.Left,
                                  WindowsRectangle.Top,
                                  WindowsRectangle.Width - 1,
                                  WindowsRectangle.Height - 1);
        }

        public float FromXUnits(float unitValue, Rectangle displayBounds)
        {
            if (ConvertX)
            {
                // The From methods swap source and destination compared with the To methods: the
                // units rectangle comes first and the narrowed display rectangle second.
                return UnitsConverter.ConvertX(unitValue, BoundsF, GetCorrectedWindowsRectangleF(displayBounds));
            }
            else
            {
                return unitValue;
            }
        }

        public int FromXUnits(int unitValue, Rectangle displayBounds)
        {
            if (ConvertX)
            {
                return UnitsConverter.ConvertX(unitValue, Bounds, GetCorrectedWindowsRectangle(displayBounds));
            }
            else
            {
                return unitValue;
            }
        }

        public float FromYUnits(float unitValue, Rectangle displayBounds)
        {
            if (ConvertY)
            {
                return UnitsConverter.ConvertY(unitValue, BoundsF, GetCorrectedWindowsRectangleF(displayBounds));
            }
            else
            {
                return unitValue;
            }
        }

        public int FromYUnits(int unitValue, Rectangle displayBounds)
        {
            if (ConvertY)
            {
                return UnitsConverter.ConvertY(unitValue, Bounds, GetCorrectedWindowsRectangle(displayBounds));
            }
            else
            {
                return unitValue;
            }
        }
    }
}
