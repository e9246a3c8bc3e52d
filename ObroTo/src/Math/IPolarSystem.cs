using System.Drawing;

namespace ObroTo.Math
{
    /// <summary>
    /// A polar frame drawn on screen: its origin and the radius of its unit circle.
    /// </summary>
    public interface IPolarSystem
    {
        PointF Origin { get; }

        float OriginX { get; }

        float OriginY { get; }

        float Radius { get; }
    }
}
