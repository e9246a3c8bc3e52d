/*
 * Describes a polar frame by its origin point and a radius, and converts between plain X/Y points
 * and PolarCoordinates measured from that origin. ToPolar subtracts the origin before converting
 * and ToCartesian adds it afterwards, so the two undo each other apart from floating-point error.
 * The instance methods pass the struct itself to the static forms, which accept any IPolarSystem.
 */
using System;
using System.Drawing;

namespace ObroTo.Math
{
    /// <summary>
    /// A rotating Vector value that contains origin/orientation data for Degree 0.
    /// Useful for protractors, trackballs, etc...
    /// </summary>
    public struct PolarSystem : IPolarSystem
    {
        private float mOrgX;
        private float mOrgY;
        private float mRadius;

        public PolarSystem(PointF origin, float radius)
        {
            mOrgX = origin.X;
            mOrgY = origin.Y;
            mRadius = radius;
        }

        public PolarSystem(float orgX, float orgY, float radius)
        {
            mOrgX = orgX;
            mOrgY = orgY;
            mRadius = radius;
        }

        public PolarCoordinates ToPolar(PointF pt)
        {
            return this.ToPolar(pt.X, pt.Y);
        }

        public PolarCoordinates ToPolar(float x, float y)
        {
            return ToPolar(x, y, this);
        }

        public PointF ToCartesian(PolarCoordinates polar)
        {
            return ToCartesian(polar, this);
        }

        public static PointF ToCartesian(PolarCoordinates polar, IPolarSystem ps)
        {
            PointF tmp = polar.CartesianCoordinatesF;
            // The polar point is first turned into X/Y around (0, 0), then moved by the frame's
            // origin.
            PointF retVal = new PointF(tmp.X + ps.OriginX, tmp.Y + ps.OriginY);
            return retVal;
        }

        public static PolarCoordinates ToPolar(PointF pt, IPolarSystem ps)
        {
            return ToPolar(pt.X, pt.Y, ps);
        }

        public static PolarCoordinates ToPolar(float x, float y, IPolarSystem ps)
        {
            // With origin (10, 10), the point (13, 14) becomes (3, 4), which gives amplitude 5.
            return PolarCoordinates.FromCartesianCoordinates(x - ps.OriginX, y - ps.OriginY);
        }






        public PointF Origin
        {
            get
            {
                return new PointF(OriginX, OriginY);
            }
        }

        public float OriginX
        {
            get
            {
                return mOrgX;
            }
        }

        public float OriginY
        {
            get
            {
                return mOrgY;
            }
        }

        public float Radius
        {
            get
            {
                return mRadius;
            }
        }
    }
}
