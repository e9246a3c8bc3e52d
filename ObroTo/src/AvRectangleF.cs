/*
 * Stores a rectangle as a location point plus a size and exposes the coordinates through settable
 * properties and read-only edges. The implicit conversions let it be passed wherever a RectangleF
 * is expected, and the reverse.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace ObroTo
{
    public partial struct AvRectangleF
    {
        public PointF Location;
        public SizeF Size;

        public float X { get { return Location.X; } set { Location.X = value; } }
        public float Y { get { return Location.Y; } set { Location.Y = value; } }
        public float Width { get { return Size.Width; } set { Size.Width = value; } }
        public float Height { get { return Size.Height; } set { Size.Height = value; } }

        public float Top { get { return Location.Y; } }
        public float Left { get { return Location.X; } }
        /// <summary>
        /// The edges are derived rather than stored: Y 10 and Height 5 give Bottom 15, and a
        /// negative Height puts Bottom above Top.
        /// </summary>
        public float Bottom { get { return Top + Height; } }
        public float Right { get { return Left + Width; } }

        public static implicit operator RectangleF(AvRectangleF rect) { return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height); }
        public static implicit operator AvRectangleF(RectangleF rect) { return new AvRectangleF(rect.X, rect.Y, rect.Width, rect.Height); }
    }
}
