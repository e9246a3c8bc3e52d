/*
 * Builds the rectangle from a corner point and a size given as four floats.
 */
namespace ObroTo
{
    public partial struct AvRectangleF
    {
        public AvRectangleF(float x, float y, float width, float height)
        {
            Location = new System.Drawing.PointF(x, y);
            Size = new System.Drawing.SizeF(width, height);
        }
    }
}
