/*
 * Offsets points and finds the quadrant a point lies in. The two offset helpers differ only in Y:
 * GetOffsetedPosition subtracts the Y offset, while GetOffsetedGraphicalPosition mirrors the
 * source Y against it. The Point, PointF and int overloads all forward to the float versions.
 */
using System;
using System.Drawing;

namespace ObroTo.Math
{
    public class Cartesian
    {
        public static PointF GetOffsetedPosition(PointF source, PointF offset)
        {
            return GetOffsetedPosition(source, offset.X, offset.Y);
        }

        public static PointF GetOffsetedPosition(PointF source, float xOffset, float yOffset)
        {
            // Source (10,20) with offset (5,3) gives (15,17).
            return new PointF(source.X + xOffset, source.Y - yOffset);
        }

        public static PointF GetOffsetedGraphicalPosition(PointF source, PointF offset)
        {
            return GetOffsetedGraphicalPosition(source, offset.X, offset.Y);
        }

        public static PointF GetOffsetedGraphicalPosition(PointF source, float xOffset, float yOffset)
        {
            // Source (10,20) with offsets 5 and 100 gives (15,80).
            return new PointF(source.X + xOffset, yOffset - source.Y);
        }

        public static int GetCadran(Point pt)
        {
            return GetCadran(new PointF(pt.X, pt.Y));
        }

        public static int GetCadran(PointF pt)
        {
            return GetCadran(pt.X, pt.Y);
        }

        public static int GetCadran(int X, int Y)
        {
            return GetCadran((float)X, (float)Y);
        }

        /// <summary>
        /// Returns a 0-based index. Points on the axes go to the side that includes zero: X=0 with
        /// Y&gt;0 gives 1, the origin gives 2, and Y=0 with X&gt;0 gives 3.
        /// </summary>
        public static int GetCadran(float X, float Y)
        {
            int idx = 0;

            if (X > 0 && Y > 0)
            {
                //1st Cadran
                idx = 0;
            }
            else if (X <= 0 && Y > 0)
            {
                //2nd Cadran
                idx = 1;
            }
            else if (X <= 0 && Y <= 0)
            {
                //3rd Cadran
                idx = 2;
            }
            else
            {
                //4th Cadran
                idx = 3;
            }

            return idx;
        }
    }
}
