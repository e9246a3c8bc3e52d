using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ObroTo.Math;

namespace QuareLix.WindowlessControls
{
    /// <summary>
    /// Marker drawn on a separate IPolarSystem. It shows an angle and amplitude window as corner
    /// brackets, plus a tick and arc for the measured point.
    /// </summary>
    public class VectorScopeTarget : WindowlessControl
    {
        public enum BoxAmplitudeMode 
        {
            PolarCentered,
            StartStop
        }

        // cache
        private IPolarSystem mPolarSystem;
        /// <summary>
        /// This converter is optional. When it is null, amplitudes are used as pixel radii.
        /// </summary>
        private PolarCoordinatesConverter mConverter;

        // member
        private bool mMustFitScope;     // Used only to force display on scope
        private bool mBoxVisible = true;
        /// <summary>
        /// Both polar fields are replaced as whole references by their setters, and
        /// AdjustRegion/OnPaint only read them.
        /// </summary>
        private PolarCoordinates mCenter = new PolarCoordinates();      // Center (polar) of the box.
        private PolarCoordinates mBoxSize = new PolarCoordinates();     // Box Size (polar) of the box.
        private float mBoxStartAmplitude = 0;   // Used only if BoxAmplitudeMode == StartStop
        private float mBoxStopAmplitude = 0;     // Used only if BoxAmplitudeMode == StartStop
        private BoxAmplitudeMode mBoxAmpMode = BoxAmplitudeMode.PolarCentered;  // Controls how to pass in/in the amplitude (Start/Stop or Centered)

        public VectorScopeTarget()
        {
            InitializeComponents();
        }

        private void InitializeComponents()
        {
            // VectorScopeTarget
        }

        /// <summary>
        /// The target will be displayed on this polar system.
        /// The target position will be translated using PolarSystem.Origin.
        /// It will be cropped by the PolarSystem boundaries.
        /// </summary>
        public IPolarSystem PolarSystem
        {
            get { return mPolarSystem; }
            set { mPolarSystem = value; }
        }

        /// <summary>
        /// Center of the target transposed in the PolarSystem referential.
        /// </summary>
        public PolarCoordinates TargetCoordinates
        {
            get { return mCenter; }
            set { mCenter = value; }
        }

        /// <summary>
        /// Size of the target in the PolarSystem, scaled to the current radius.
        /// </summary>
        public PolarCoordinates TargetBoxSize
        {
            get { return mBoxSize; }
            set { mBoxSize = value; }
        }

        /// <summary>
        /// Draw the box or just the blue dot.
        /// </summary>
        public bool BoxVisible
        {
            get { return mBoxVisible; }
            set 
            {
                if (mBoxVisible != value)
                {
                    mBoxVisible = value;
                    // Only this property repaints on change. The other setters leave the repaint
                    // to the caller.
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Define the way to compute amplitude data
        /// </summary>
        /// <remarks>
        /// Centered : use Target.Amplitude and TargetBox.Amplitude to compute start/stop amplitude (start = amp - boxamp/2, stop = amp + boxamp/2).
        /// StartStop : do not use amplitude and boxamplitude (see StartAmplitude/StopAmplitude).
        /// </remarks>
        public BoxAmplitudeMode AmplitudeMode
        {
            get { return mBoxAmpMode; }
            set { mBoxAmpMode = value; }
        }

        /// <summary>
        /// Start amplitude of the box in the current scope.
        /// </summary>
        /// <remarks>
        /// Depending on AmplitudeMode, user must feed values will be ignored and the getter will try to recompute proper value.
        /// If you don't use PolarCoordinatesConverter, you have to force the setter yourself to take in acount the current radius scale factor.
        /// </remarks>
        public float BoxStartAmplitude
        {
            get
            {
                float amp = 0;

                switch (AmplitudeMode)
                {
                    case BoxAmplitudeMode.PolarCentered:
                        // In PolarCentered mode the window is centred on the target. Amplitude 50
                        // with box 20 gives a start of 40 and a stop of 60.
                        amp = TargetCoordinates.Amplitude - TargetBoxSize.Amplitude / 2;
                        break;

                    case BoxAmplitudeMode.StartStop:
                        // In StartStop mode the stored value is returned as given, and the box
                        // amplitude is ignored.
                        amp = mBoxStartAmplitude;
                        break;
                }

                 // Any mode not listed in the switch yields 0.
                 return amp;
            }
            set { mBoxStartAmplitude = value; }
        }
        
        /// <summary>
        /// Stop amplitude of the box in the current scope.
        /// </summary>
        /// <remarks>
        /// Depending on AmplitudeMode, user must feed values will be ignored and the getter will try to recompute proper value.
        /// If you don't use PolarCoordinatesConverter, you have to force the setter yourself to take in acount the current radius scale factor.
        /// </remarks>
        public float BoxStopAmplitude
        {
            get
            {
                float amp = 0;

                switch (AmplitudeMode)
                {
                    case BoxAmplitudeMode.PolarCentered:
                        amp = TargetCoordinates.Amplitude + TargetBoxSize.Amplitude / 2;
                        break;

                    case BoxAmplitudeMode.StartStop:
                        amp = mBoxStopAmplitude;
                        break;
                }

                return amp;
            }
            set { mBoxStopAmplitude = value; }
        }

        public PolarCoordinatesConverter Converter
        {
            set { mConverter = value; }
        }

        /// <summary>
        /// If set to true, force to display the target within the scope.
        /// </summary>
        public bool MustFitScope
        {
            get { return mMustFitScope; }
            set { mMustFitScope = value; }
        }

        /// <summary>
        /// Limits the redraw region to an annular sector around the box. If any step throws (for
        /// example when PolarSystem is null), the base region is used instead.
        /// </summary>
        protected override void AdjustRegion(ref Region reg)
        {
            try
            {
                reg.MakeEmpty();

                using (GraphicsPath rpath = new GraphicsPath(FillMode.Winding))
                {
                    // The region is built in the polar system's coordinates, not from this
                    // control's own bounds.
                    PointF orig = new PointF(PolarSystem.OriginX, PolarSystem.OriginY);
                    float radius = PolarSystem.Radius;

                    PolarCoordinates tgt = new PolarCoordinates();
                    tgt.Angle = TargetCoordinates.Angle;
                    tgt.Amplitude = TargetCoordinates.Amplitude;

                    // This reference is read-only here. The box is never converted, so its angle
                    // stays in raw degrees.
                    PolarCoordinates box = TargetBoxSize;

                    float barStart = BoxStartAmplitude;
                    float barStop = BoxStopAmplitude;

                    // Convert according to scope scaling.
                    if (mConverter != null)
                    {
                        barStart = mConverter.GetConvertedAmplitude(barStart, radius);
                        barStop = mConverter.GetConvertedAmplitude(barStop, radius);
                        tgt = mConverter.GetConvertedCoordinates(tgt, radius);
                    }

                    // Force to display within the scope.
                    if (MustFitScope)
                    {
                        tgt.Amplitude = Math.Min(radius, tgt.Amplitude);
                        barStart = Math.Min(radius, barStart);
                        barStop = Math.Min(radius, barStop);
                    }

                    // Control region drawing to minimize flickering.
                    barStart -= 2;
                    barStop += 2;

                    // Tacho inner rectangle
                    Angle ai = new Angle(tgt.Angle.Degrees - box.Angle.Degrees / 2 - 1);

                    // Tacho inner rectangle
                    rpath.AddPie(orig.X - barStop, orig.Y - barStop, barStop * 2, barStop * 2, -ai.Degrees, -(box.Angle.Degrees + 2));

                    // The outer pie is added first and the inner pie is then excluded, which
                    // leaves an annular sector. Resetting the path lets it be reused for the inner
                    // pie.
                    reg.Union(rpath);
                    rpath.Reset();

                    rpath.AddPie(orig.X - barStart, orig.Y - barStart, barStart * 2, barStart * 2, -ai.Degrees, -(box.Angle.Degrees + 2));

                    reg.Exclude(rpath);
                }
            }
            catch (Exception)
            {
                base.AdjustRegion(ref reg);
            }
        }

        protected override bool HitTest(Point cursorCoordinates)
        {
            bool res = false;

            if (mPolarSystem != null && base.HitTest(cursorCoordinates))
            {
                // The Y difference is flipped because screen y grows downward while polar y grows
                // upward.
                PolarCoordinates tmppolar = PolarCoordinates.FromCartesianCoordinates(cursorCoordinates.X - mPolarSystem.OriginX, mPolarSystem.OriginY - cursorCoordinates.Y);

                float max = BoxStopAmplitude;
                float min = BoxStartAmplitude;
                // Only the amplitudes are converted. The angle comparison below uses raw
                // TargetCoordinates and ignores MustFitScope.
                if (mConverter != null)
                {
                    max = mConverter.GetConvertedAmplitude(max, mPolarSystem.Radius);
                    min = mConverter.GetConvertedAmplitude(min, mPolarSystem.Radius);
                }

                // Angles are compared as plain degrees with no wraparound, so a box that straddles
                // 0/360 only matches on one side.
                res =
                    tmppolar.Amplitude <= max &&
                    tmppolar.Amplitude >= min &&
                    tmppolar.Angle.Degrees <= TargetCoordinates.Angle.Degrees + TargetBoxSize.Angle.Degrees / 2 &&
                    tmppolar.Angle.Degrees >= TargetCoordinates.Angle.Degrees - TargetBoxSize.Angle.Degrees / 2;
            }

            return res;
        }

        /// <summary>
        /// Overridden.
        /// </summary>
        protected override void OnPaint(WLCPaintEventArgs e)
        {
            // Without a PolarSystem, nothing of the target is drawn.
            if (PolarSystem != null)
            {
                using (Pen p = new Pen(GetDrawingColor(ForeColor, false), 2f))
                {
                    PointF orig = new PointF(PolarSystem.OriginX, PolarSystem.OriginY);
                    float radius = PolarSystem.Radius;

                    // A copy is made so that conversion and clamping never change
                    // TargetCoordinates itself.
                    PolarCoordinates tgt = new PolarCoordinates();
                    tgt.Angle = TargetCoordinates.Angle;
                    tgt.Amplitude = TargetCoordinates.Amplitude;

                    PolarCoordinates box = TargetBoxSize;

                    float barStart = BoxStartAmplitude;
                    float barStop = BoxStopAmplitude;

                    // Convert according to scope scaling.
                    if (mConverter != null)
                    {
                        barStart = mConverter.GetConvertedAmplitude(barStart, radius);
                        barStop = mConverter.GetConvertedAmplitude(barStop, radius);
                        tgt = mConverter.GetConvertedCoordinates(tgt, radius);
                    }

                    // Force to display within the scope.
                    if (MustFitScope)
                    {
                        tgt.Amplitude = Math.Min(radius, tgt.Amplitude);
                        barStart = Math.Min(radius, barStart);
                        barStop = Math.Min(radius, barStop);
                    }

                    // Draw target bars.
                    if (BoxVisible)
                    {
                        float lstart;
                        float lstop;
                        PointF zstart;
                        PointF zstop;
                        
                        // Tacho inner rectangle
                        Angle ai = new Angle(tgt.Angle.Degrees - box.Angle.Degrees / 2);
                        Angle af = new Angle(tgt.Angle.Degrees + box.Angle.Degrees / 2);

                        #region Angle start
                        lstart = barStart;
                        // The 7 px ticks point inward into the band from both edges, forming
                        // corner brackets rather than full sides.
                        lstop = lstart + 7;
                        zstart = Trigo.GetPolarCartesianPosition(ai, lstart);
                        zstop = Trigo.GetPolarCartesianPosition(ai, lstop);
                        e.Graphics.DrawLine(p, Cartesian.GetOffsetedGraphicalPosition(zstart, orig), Cartesian.GetOffsetedGraphicalPosition(zstop, orig));

                        lstart = barStop;
                        lstop = lstart - 7;
                        zstart = Trigo.GetPolarCartesianPosition(ai, lstart);
                        zstop = Trigo.GetPolarCartesianPosition(ai, lstop);
                        e.Graphics.DrawLine(p, Cartesian.GetOffsetedGraphicalPosition(zstart, orig), Cartesian.GetOffsetedGraphicalPosition(zstop, orig));
                        #endregion

                        #region Angle stop
                        lstart = barStart;
                        lstop = lstart + 7;
                        zstart = Trigo.GetPolarCartesianPosition(af, lstart);
                        zstop = Trigo.GetPolarCartesianPosition(af, lstop);
                        e.Graphics.DrawLine(p, Cartesian.GetOffsetedGraphicalPosition(zstart, orig), Cartesian.GetOffsetedGraphicalPosition(zstop, orig));

                        lstart = barStop;
                        lstop = lstart - 7;
                        zstart = Trigo.GetPolarCartesianPosition(af, lstart);
                        zstop = Trigo.GetPolarCartesianPosition(af, lstop);
                        e.Graphics.DrawLine(p, Cartesian.GetOffsetedGraphicalPosition(zstart, orig), Cartesian.GetOffsetedGraphicalPosition(zstop, orig));
                        #endregion

                        // Rendu en arcs d'ellipse.
                        e.Graphics.DrawArc(p, (float)(orig.X - barStop), (float)(orig.Y - barStop), (float)Math.Max(barStop * 2, 1), (float)Math.Max(barStop * 2, 1), -ai.Degrees, -4);
                        e.Graphics.DrawArc(p, (float)(orig.X - barStop), (float)(orig.Y - barStop), (float)Math.Max(barStop * 2, 1), (float)Math.Max(barStop * 2, 1), -af.Degrees, 4);
                        e.Graphics.DrawArc(p, (float)(orig.X - barStart), (float)(orig.Y - barStart), (float)Math.Max(barStart * 2, 1), (float)Math.Max(barStart * 2, 1), -ai.Degrees, -4);
                        e.Graphics.DrawArc(p, (float)(orig.X - barStart), (float)(orig.Y - barStart), (float)Math.Max(barStart * 2, 1), (float)Math.Max(barStart * 2, 1), -af.Degrees, 4);
                    }

                    float ZIP = 7;

                    // The target tick is ZIP = 7 px long and centred on the target amplitude. An
                    // amplitude of 40 gives a tick from 43.5 to 36.5.
                    float llstart = tgt.Amplitude + (ZIP / 2);
                    float llstop = llstart - ZIP;
                    PointF zzstart = Trigo.GetPolarCartesianPosition(tgt.Angle, llstart);
                    PointF zzstop = Trigo.GetPolarCartesianPosition(tgt.Angle, llstop);
                    e.Graphics.DrawLine(p, Cartesian.GetOffsetedGraphicalPosition(zzstart, orig), Cartesian.GetOffsetedGraphicalPosition(zzstop, orig));

                    float alstart = 4;

                    // A 4-degree arc is centred on the target angle at the target amplitude, so
                    // together with the tick it marks the measured point.
                    e.Graphics.DrawArc(p, (float)(orig.X - tgt.Amplitude), (float)(orig.Y - tgt.Amplitude), (float)Math.Max(tgt.Amplitude * 2, 1), (float)Math.Max(tgt.Amplitude * 2, 1), -(tgt.Angle.Degrees - alstart / 2), -alstart);
                }
            }

            // Base painting runs even when PolarSystem is null.
            base.OnPaint(e);
        }
    }
}
