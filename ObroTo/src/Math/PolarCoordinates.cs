/*
 * Represents a point as an angle and an amplitude (distance from the origin) and converts it to
 * and from X/Y coordinates. X and Y are the amplitude times the cosine and sine of the angle's
 * radian value. FromCartesianCoordinates goes the other way, using an arcsine that is then
 * corrected by quadrant. Every rotation helper adds an offset to the angle; the origin-based ones
 * first shift the point into a frame centred on the rotation origin, rotate it there, then shift
 * it back.
 */
using System;
using System.Drawing;

namespace ObroTo.Math
{
    public struct PolarCoordinates
    {
        private Angle mAngle;
        private float mAmplitude;

        public PolarCoordinates(Angle angle, float amplitude)
        {
            mAngle = angle;
            mAmplitude = amplitude;
        }

        public Angle Angle
        {
            get
            {
                return mAngle;
            }
            set
            {
                mAngle = value;
            }
        }

        public float Amplitude
        {
            get
            {
                return mAmplitude;
            }
            set
            {
                mAmplitude = value;
            }
        }






        public float XF
        {
            get
            {
                return (float)(Amplitude * System.Math.Cos(Angle.Radians));
            }
        }

        public float YF
        {
            get
            {
                return (float)(Amplitude * System.Math.Sin(Angle.Radians));
            }
        }

        public PointF CartesianCoordinatesF
        {
            get
            {
                return new PointF(XF, YF);
            }
        }

        /// <summary>
        /// The int casts truncate toward zero, so an XF of 2.9 gives 2 and -2.9 gives -2 rather
        /// than rounding.
        /// </summary>
        public int X
        {
            get
            {
                return (int)XF;
            }
        }

        public int Y
        {
            get
            {
                return (int)YF;
            }
        }

        public Point CartesianCoordinates
        {
            get
            {
                return new Point(X, Y);
            }
        }






        public static PolarCoordinates FromCartesianCoordinates(PointF location)
        {
            return FromCartesianCoordinates(location.X, location.Y);
        }

        public static PolarCoordinates FromCartesianCoordinates(float X, float Y)
        {
            PolarCoordinates result;
            // Amplitude is always zero or more. The point (0, 0) gives 0; Y / amplitude is then
            // taken as 0, and the quadrant switch below gives 180°.
            float amplitude = (float)System.Math.Sqrt(System.Math.Pow(X, 2) + System.Math.Pow(Y, 2));
            // Arcsine alone only yields angles from -90° to 90°. Both (3, 4) and (-3, 4) give
            // amplitude 5 and an arcsine of 0.8 (about 0.927 rad, 53.13°), so only the switch
            // below tells them apart.
            Angle angle = new Angle((float)System.Math.Asin(amplitude == 0 ? 0 : Y / amplitude), ObroTo.Math.Angle.AngleSystems.Radian);

            // A GetCadran result of 1 or 2 mirrors the angle to OneEighty minus the arcsine. A
            // result of 3 adds ThreeSixty, so a negative arcsine becomes its positive equivalent.
            // Any other result keeps the arcsine unchanged.
            switch (Cartesian.GetCadran(X, Y))
            {
                case 1:
                case 2:
                    angle = ObroTo.Math.Angle.OneEighty - angle;
                    break;
                case 3:
                    angle = ObroTo.Math.Angle.ThreeSixty + angle;
                    break;
            }
            result = new PolarCoordinates(angle, amplitude);
            return result;
        }





        /// <summary>
        /// Rotate around the polar origin
        /// </summary>
        /// <param name="rotationOffset">Offset by which we wish to rotate this point, can be negative</param>
        /// <returns>A PolarCoordinates rotated by the offset given</returns>
        public PolarCoordinates Rotate(Angle rotationOffset)
        {
            // Only the angle changes; the amplitude and the polar origin stay the same.
            return new PolarCoordinates(Angle + rotationOffset, Amplitude);
        }

        /// <summary>
        /// Rotate around the origin of the given polar system
        /// </summary>
        public PolarCoordinates Rotate(Angle rotationOffset, IPolarSystem polarSystem)
        {
            return Rotate(rotationOffset, polarSystem.OriginX, polarSystem.OriginY);
        }

        /// <summary>
        /// Rotate a dot around an origin
        /// </summary>
        public PolarCoordinates Rotate(Angle rotationOffset, float rotationOriginX, float rotationOriginY)
        {
            float locationX = XF;
            float locationY = YF;
            
            float calcX = locationX - rotationOriginX;
            float calcY = locationY - rotationOriginY;

            // The shifted point is converted to polar so that rotating it turns it around the
            // rotation origin rather than around (0, 0).
            PolarCoordinates shiftedPos = PolarCoordinates.FromCartesianCoordinates(calcX, calcY);
            PolarCoordinates rotatedPos = shiftedPos.Rotate(rotationOffset);

            // Adding the origin back and converting again expresses the result relative to (0, 0),
            // not to the rotation origin.
            return PolarCoordinates.FromCartesianCoordinates(rotatedPos.XF + rotationOriginX, rotatedPos.YF + rotationOriginY);
        }

        public PolarCoordinates Rotate(Angle rotationOffset, PointF rotationOrigin)
        {
            return Rotate(rotationOffset, rotationOrigin.X, rotationOrigin.Y);
        }






        /// <summary>
        /// Amplify the current amplitude by some ratio
        /// </summary>
        public PolarCoordinates Amplify(float ratio)
        {
            // A negative ratio gives a negative amplitude, which XF and YF place on the opposite
            // side of the origin.
            return new PolarCoordinates(this.Angle, Amplitude * ratio);
        }
    }
}
