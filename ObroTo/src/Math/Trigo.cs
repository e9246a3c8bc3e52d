/*
 * Converts polar coordinates to Cartesian points and finds which 90-degree quadrant an angle lies
 * in.
 */
#region

using System;
using System.Drawing;
using ObroTo.Math;

#endregion

namespace ObroTo.Math
{
    public sealed class Trigo
    {
        public static PointF GetPolarCartesianPosition(PolarCoordinates coordinate)
        {
            return GetPolarCartesianPosition(coordinate.Angle, coordinate.Amplitude);
        }

        public static PointF GetPolarCartesianPosition(Angle angle, float fLength)
        {
            // x = length·cos, y = length·sin; for example, 90° with length 2 gives roughly (0, 2).
            var result =
                new PointF((float) (fLength*System.Math.Cos(angle.Radians)), (float) (fLength*System.Math.Sin(angle.Radians))
                    );

            return result;
        }

        public static int GetCadran(Angle angle)
        {
            // C# remainder keeps the sign, so -30° stays -30 and is then shifted to 330, giving
            // quadrant 3; 450° becomes 90, giving 1. Results run from 0 to 3.
            double dTmp = angle.Degrees%360;
            if (dTmp < 0)
            {
                dTmp = 360 + dTmp;
            }

            return (int) (dTmp/90.0);
        }
    }
}
