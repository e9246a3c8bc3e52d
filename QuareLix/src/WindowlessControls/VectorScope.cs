/*
 * Draws a circular scope: a 2-pixel circle in the fore colour around a centre point, with optional
 * tick marks on the rim at a fixed angular step and an optional cross through the centre. Radius
 * and origin are derived from the control bounds on every read until a value is assigned. OnPaint
 * reads them through the same properties, so the drawing and any code that queries the scope's
 * geometry see the same values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using ObroTo.Math;

namespace QuareLix.WindowlessControls
{
    public class VectorScope : WindowlessControl, IPolarSystem
    {
        private bool mShowScales;
        private Angle mScaleInterval;
        private Angle mScaleStart;
        private bool mShowCross;
        /// <summary>
        /// NegativeInfinity marks "not set", so the getter derives the radius from the bounds; the
        /// setter raises values below 5 up to 5, so once a radius is set it can't return to the
        /// derived mode.
        /// </summary>
        private float mRadius = float.NegativeInfinity;
        /// <summary>
        /// An empty point (0,0) means "not set"; explicitly assigning (0,0) also falls back to the
        /// bounds centre.
        /// </summary>
        private PointF mOrigin = PointF.Empty;

        [Browsable(false)]
        public float Radius 
        { 
            get
            {
                float r = mRadius;
                if (r == float.NegativeInfinity)
                {
                    // Keeps a 35-pixel margin inside the half of the shorter side. For example,
                    // 200x150 bounds give 75 - 35 = 40, while 70x70 bounds give 0, which is raised
                    // to the minimum of 5.
                    r = Math.Min(Bounds.Width, Bounds.Height) / 2f - 35;
                    r = Math.Max(r, 5);
                }

                return r;
            }
            set 
            {
                float r = Math.Max(value, 5);
                if (mRadius != r)
                {
                    mRadius = r;
                }
            } 
        }

        [Browsable(false)]
        public PointF Origin 
        {
            get
            {
                PointF p = mOrigin;
                if (p.IsEmpty)
                {
                    // Centre of the bounds in parent coordinates. For example, bounds at (10,20)
                    // sized 200x100 give (110,70).
                    p = new PointF(Bounds.Left + Bounds.Width / 2f, Bounds.Top + Bounds.Height / 2f);
                }

                return p;
            }
            set
            {
                mOrigin = value;
            }
        }

        [Browsable(false)]
        public float OriginX
        {
            get { return Origin.X; }
        }
        
        [Browsable(false)]
        public float OriginY
        {
            get { return Origin.Y; }
        }

        public bool ShowRadialScales
        {
            get { return mShowScales; }
            set { mShowScales = value; }
        }

        public bool ShowQuarterCross
        {
            get { return mShowCross; }
            set { mShowCross = value; }
        }
        
        public Angle RadialScaleInterval
        {
            get { return mScaleInterval; }
            set { mScaleInterval = value; }
        }

        public Angle RadialScaleStart
        {
            get { return mScaleStart; }
            set { mScaleStart = value; }
        }


        protected override void OnPaint(WLCPaintEventArgs e)
        {
            using (Pen p = new Pen(GetDrawingColor(ForeColor, false), 2f))
            {
                float r = Radius;
                PointF o = Origin;
                
                // The ellipse's bounding square has side 2r and is centred on o, so the result is
                // a circle of radius r.
                e.Graphics.DrawEllipse(p, o.X - r, o.Y - r, r * 2, r * 2);

                // Ticks begin at RadialScaleStart and step by RadialScaleInterval while below 360
                // degrees. For example, a start of 0 and an interval of 30 give 12 ticks.
                if (ShowRadialScales)
                {
                    // Middle line dimensions
                    int tickLength = 6;

                    // Draw scale lines
                    for (Angle angle = RadialScaleStart; angle.Degrees < Angle.ThreeSixty.Degrees; angle += RadialScaleInterval)
                    {
                        // Each tick is centred on the circle and straddles it by tickLength/2 on each side.
                        // With r = 65, a tick runs from 62 to 68.
                        float start = r - (tickLength / 2f);
                        float stop = r + (tickLength / 2f);

                        // Tick end points are computed as polar positions and then placed relative
                        // to the origin o before drawing.
                        PointF startPoint = Trigo.GetPolarCartesianPosition(angle, start);
                        PointF stopPoint = Trigo.GetPolarCartesianPosition(angle, stop);

                        e.Graphics.DrawLine(p, Cartesian.GetOffsetedGraphicalPosition(startPoint, o), Cartesian.GetOffsetedGraphicalPosition(stopPoint, o));
                    }
                }

                // Each of the four arms is a short stub from the centre to 0.083r, then a gap,
                // then a line from 0.277r to 1.055r, which runs past the circle. With r = 100,
                // that is 0 to 8.3 and 27.7 to 105.5.
                if (ShowQuarterCross)
                {
                    // Projecting center point
                    float center_x = o.X;
                    float center_y = o.Y;

                    // Drawing horizontal scales
                    e.Graphics.DrawLine(p, center_x, center_y, center_x + 0.083f * r, center_y);

                    e.Graphics.DrawLine(p, center_x + 0.277f * r, center_y, center_x + 1.055f * r, center_y);

                    // Drawing vertical scales
                    e.Graphics.DrawLine(p, center_x, center_y, center_x, center_y + 0.083f * r);

                    e.Graphics.DrawLine(p, center_x, center_y + 0.277f * r, center_x, center_y + 1.055f * r);

                    e.Graphics.DrawLine(p, center_x, center_y, center_x - 0.083f * r, center_y);

                    e.Graphics.DrawLine(p, center_x - 0.277f * r, center_y, center_x - 1.055f * r, center_y);

                    e.Graphics.DrawLine(p, center_x, center_y, center_x, center_y - 0.083f * r);

                    e.Graphics.DrawLine(p, center_x, center_y - 0.277f * r, center_x, center_y - 1.055f * r);
                }
            }

            // The base painting runs after the scope is drawn.
            base.OnPaint(e);
        }
    }
}
