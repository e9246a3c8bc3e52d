/*
 * Drives a video vectorscope display. InitializeSettings creates the settings object, and
 * InitializeComponents then builds a polar scope holding colour-bar target boxes, labels and a
 * measurement trace. The trace is mapped through its own converter: its gain and rotation start
 * from the settings, and whenever the converter reports a change they are written back to the
 * settings, which are then refreshed. Targets and labels share a second converter fixed at unity
 * gain and zero rotation. A settings change reloads the trace samples, and a theme change
 * recolours the targets and colour labels. The order is InitializeSettings, then
 * InitializeComponents, then the constructor body, since each uses objects the earlier step
 * created.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ObroTo;
using ObroTo.Math;
using BrariLin;
using QuareLix;
using QuareLix.WindowlessControls;
using QuareLix.WindowlessControls.Trace;
using Label = QuareLix.WindowlessControls.Label;
using DockStyle = QuareLix.WindowlessControls.DockStyle;

namespace ModesBLL
{
    /// <summary>
    /// Supplies the vectorscope mode's identifier, report file name, report size and settings
    /// object to the base class, and owns every windowless control drawn in the scope.
    /// </summary>
    public class VIDVectorScopeBLL : ModesBaseBLL
    {
        /// <summary>
        /// Full-scale amplitude of the trace data, used as the trace converter's source radius;
        /// InitializeComponents is the only place it is read, so changing it afterwards does not
        /// reach the converter.
        /// </summary>
        private float mMaxAmplitude = 142.86F;
        /// <summary>
        /// Created by InitializeSettings and must exist before InitializeComponents runs, because
        /// Gain and Rotation are read from it there.
        /// </summary>
        private VIDVectorScopeSettings mVideoSettings = null;

        public float MaximumAmplitude
        {
            get { return (mMaxAmplitude); }
            set { mMaxAmplitude = value; }
        }

        /// <summary>
        /// Read-only view of the settings object; it is null until InitializeSettings has run.
        /// </summary>
        public VIDVectorScopeSettings VectorScopeSettings
        {
            get { return mVideoSettings; }
        }

        // Windowless controls
        private VectorScope mVectorScope;
        private VectorScopeTarget mVectorScopeTargetYellow;
        private VectorScopeTarget mVectorScopeTargetCyan;
        private VectorScopeTarget mVectorScopeTargetGreen;
        private VectorScopeTarget mVectorScopeTargetMagenta;
        private VectorScopeTarget mVectorScopeTargetRed;
        private VectorScopeTarget mVectorScopeTargetBlue;
        /// <summary>
        /// White box at 180 degrees that spans amplitudes 80 to 100 around the point at 90.
        /// </summary>
        private VectorScopeTarget mVectorScopeTargetBurstMaxGain;
        /// <summary>
        /// Point-only marker at 180 degrees, amplitude 46, drawn without a box.
        /// </summary>
        private VectorScopeTarget mVectorScopeTargetBurst;
        private Label mLabelYellow;
        private Label mLabelCyan;
        private Label mLabelGreen;
        private Label mLabelMagenta;
        private Label mLabelRed;
        private Label mLabelBlue;
        private Label mLabelVertical;
        private Label mLabelHorizontal;
        /// <summary>
        /// Maps trace samples onto the scope using the user-adjustable gain and rotation; its
        /// SomethingChanged event is what writes those values back to the settings.
        /// </summary>
        internal PolarCoordinatesConverter mTraceConverter;
        /// <summary>
        /// Shared by every target and label with unity gain and zero rotation, so they keep their
        /// positions when the trace gain or rotation changes.
        /// </summary>
        private PolarCoordinatesConverter mTargetConverter;
        internal VideoVectorScopeTrace mTrace;

        // Other members
        private Font mLabelFont;

        /// <summary>
        /// Holds the one delegate instance that is both subscribed in the constructor and
        /// unsubscribed in Dispose.
        /// </summary>
        private EventHandler mRalroroColorChangedHandler;

        // Constructor
        public VIDVectorScopeBLL(IBaseSettings s, Rectangle InitialWindowRectangle) : base(s, InitialWindowRectangle)
        {
            // mTraceConverter is dereferenced here, so InitializeComponents must already have
            // created it by the time the constructor body runs.
            mTraceConverter.SomethingChanged += new EventHandler(mTraceConverter_SomethingChanged);

            mRalroroColorChangedHandler = new EventHandler(RalroroColor_Changed);
            RalroroColors.RalroroSystemColorChanged += mRalroroColorChangedHandler;
            // Applies the current theme right away, overwriting the ForeColor values set in
            // InitializeComponents. Example: under "BlackOnWhite", the yellow target set to
            // Color.Yellow becomes Color.Black before the first draw.
            RalroroColor_Changed(null, EventArgs.Empty);
        }

        protected override Size ReportGraphicSize
        {
            get
            {
                // Reports render at 900 by 900 so the round scope is not stretched.
                return new Size(900, 900); // Square aspect
            }
        }

        // Constructor tool
        protected override void InitializeComponents()
        {
            // Shared by the two axis labels and disposed in Dispose.
            mLabelFont = new Font(Control.DefaultFont.FontFamily, 12, FontStyle.Bold);

            // Contruct windowless controls
            mTrace = new VideoVectorScopeTrace();
            mTraceConverter = new PolarCoordinatesConverter();
            mTargetConverter = new PolarCoordinatesConverter();
            mVectorScope = new VectorScope();
            mVectorScopeTargetYellow = new VectorScopeTarget();
            mVectorScopeTargetCyan = new VectorScopeTarget();
            mVectorScopeTargetGreen = new VectorScopeTarget();
            mVectorScopeTargetMagenta = new VectorScopeTarget();
            mVectorScopeTargetRed = new VectorScopeTarget();
            mVectorScopeTargetBlue = new VectorScopeTarget();
            mVectorScopeTargetBurstMaxGain = new VectorScopeTarget();
            mVectorScopeTargetBurst = new VectorScopeTarget();
            mLabelYellow = new Label();
            mLabelCyan = new Label();
            mLabelGreen = new Label();
            mLabelMagenta = new Label();
            mLabelRed = new Label();
            mLabelBlue = new Label();
            mLabelVertical = new Label();
            mLabelHorizontal = new Label();

            // Trace converter gain bounds are 0.5 and 3.0, and its rotation offset bound is 50.
            mTraceConverter.MaximumAmplificationRatio = 3.0F;
            mTraceConverter.MinimumAmplificationRatio = 0.5F;
            mTraceConverter.MaximumRotationOffset = new Angle(50F);
            mTraceConverter.PolarSystem = mVectorScope;
            // Seeds the converter from the stored settings; this is the only settings-to-converter
            // copy, because OnSettingsChanged reloads only the trace data.
            mTraceConverter.Amplification = (float)mVideoSettings.Gain;
            mTraceConverter.RotationOffset = new Angle((float)mVideoSettings.Rotation);
            // The trace scales against MaximumAmplitude (142.86 by default) while targets scale
            // against 100, so the two converters take their input against different full-scale
            // values.
            mTraceConverter.SourceRadius = MaximumAmplitude;

            // Minimum and maximum gain ratios are both 1, which pins the target converter at unity
            // gain.
            mTargetConverter.MaximumAmplificationRatio = 1F;
            mTargetConverter.MinimumAmplificationRatio = 1F;
            mTargetConverter.PolarSystem = mVectorScope;
            mTargetConverter.Amplification = 1;
            mTargetConverter.RotationOffset = new Angle(0);
            mTargetConverter.SourceRadius = 100;

            // Every target fills the whole scope area and positions itself through the polar
            // system and the target converter.
            mVectorScopeTargetYellow.Dock = DockStyle.Fill;
            mVectorScopeTargetYellow.PolarSystem = mVectorScope;
            mVectorScopeTargetYellow.Converter = mTargetConverter;
            mVectorScopeTargetYellow.ForeColor = Color.Yellow;
            // StartStop mode uses the explicit start and stop amplitudes instead of deriving them;
            // here the box spans 50 to 75, the same span as the box size radius of 25.
            mVectorScopeTargetYellow.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetYellow.BoxStartAmplitude = 50;
            mVectorScopeTargetYellow.BoxStopAmplitude = 75;
            // Each complementary pair sits 180 degrees apart: yellow 168 and blue 348, red 104 and
            // cyan 284, magenta 61 and green 241.
            mVectorScopeTargetYellow.TargetCoordinates = new PolarCoordinates(new Angle(168), 62);
            mVectorScopeTargetYellow.TargetBoxSize = new PolarCoordinates(new Angle(20), 25);
            mVectorScopeTargetYellow.MustFitScope = true;

            // Relative mode places the label through the target converter, so Location below is in
            // the same 0 to 100 polar frame as the targets, converted to Cartesian form.
            mLabelYellow.RelativeLocationConverter = mTargetConverter;
            mLabelYellow.LocationMode = LocationModes.Relative;
            mLabelYellow.Text = "Yl";
            mLabelYellow.ForeColor = Color.Yellow;
            mLabelYellow.Transparent = false;
            mLabelYellow.SizeToContent = true;
            // The yellow label sits 3 degrees off its target at 168 and further out, at amplitude
            // 82 against the target's 62.
            mLabelYellow.Location = (new PolarCoordinates(new Angle(165), 82)).CartesianCoordinates;

            mVectorScopeTargetCyan.Dock = DockStyle.Fill;
            mVectorScopeTargetCyan.PolarSystem = mVectorScope;
            mVectorScopeTargetCyan.Converter = mTargetConverter;
            mVectorScopeTargetCyan.ForeColor = Color.Cyan;
            mVectorScopeTargetCyan.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetCyan.BoxStartAmplitude = 66;
            mVectorScopeTargetCyan.BoxStopAmplitude = 100;
            // Cyan and red use a wider 44 box radius around points at amplitude 88, while green
            // and magenta use 32 around points at 82; all four boxes span amplitudes 66 to 100.
            mVectorScopeTargetCyan.TargetCoordinates = new PolarCoordinates(new Angle(284), 88);
            mVectorScopeTargetCyan.TargetBoxSize = new PolarCoordinates(new Angle(20), 44);
            mVectorScopeTargetCyan.MustFitScope = true;

            mLabelCyan.RelativeLocationConverter = mTargetConverter;
            mLabelCyan.LocationMode = LocationModes.Relative;
            mLabelCyan.Text = "Cy";
            mLabelCyan.ForeColor = Color.Cyan;
            mLabelCyan.Transparent = false;
            mLabelCyan.SizeToContent = true;
            // The label is offset 15 degrees from the cyan target at 284; green, magenta and red
            // labels are offset by 15 degrees in the same way.
            mLabelCyan.Location = (new PolarCoordinates(new Angle(299), 88)).CartesianCoordinates;

            mVectorScopeTargetGreen.Dock = DockStyle.Fill;
            mVectorScopeTargetGreen.PolarSystem = mVectorScope;
            mVectorScopeTargetGreen.Converter = mTargetConverter;
            mVectorScopeTargetGreen.ForeColor = Color.Green;
            mVectorScopeTargetGreen.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetGreen.BoxStartAmplitude = 66;
            mVectorScopeTargetGreen.BoxStopAmplitude = 100;
            mVectorScopeTargetGreen.TargetCoordinates = new PolarCoordinates(new Angle(241), 82);
            mVectorScopeTargetGreen.TargetBoxSize = new PolarCoordinates(new Angle(20), 32);
            mVectorScopeTargetGreen.MustFitScope = true;

            mLabelGreen.RelativeLocationConverter = mTargetConverter;
            mLabelGreen.LocationMode = LocationModes.Relative;
            mLabelGreen.Text = "G";
            mLabelGreen.ForeColor = Color.Green;
            mLabelGreen.Transparent = false;
            mLabelGreen.SizeToContent = true;
            mLabelGreen.Location = (new PolarCoordinates(new Angle(226), 82)).CartesianCoordinates;

            mVectorScopeTargetMagenta.Dock = DockStyle.Fill;
            mVectorScopeTargetMagenta.PolarSystem = mVectorScope;
            mVectorScopeTargetMagenta.Converter = mTargetConverter;
            mVectorScopeTargetMagenta.ForeColor = Color.Magenta;
            mVectorScopeTargetMagenta.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetMagenta.BoxStartAmplitude = 66;
            mVectorScopeTargetMagenta.BoxStopAmplitude = 100;
            mVectorScopeTargetMagenta.TargetCoordinates = new PolarCoordinates(new Angle(61), 82);
            mVectorScopeTargetMagenta.TargetBoxSize = new PolarCoordinates(new Angle(20), 32);
            mVectorScopeTargetMagenta.MustFitScope = true;

            mLabelMagenta.RelativeLocationConverter = mTargetConverter;
            mLabelMagenta.LocationMode = LocationModes.Relative;
            mLabelMagenta.Text = "Mg";
            mLabelMagenta.ForeColor = Color.Magenta;
            mLabelMagenta.Transparent = false;
            mLabelMagenta.SizeToContent = true;
            mLabelMagenta.Location = (new PolarCoordinates(new Angle(46), 82)).CartesianCoordinates;

            mVectorScopeTargetRed.Dock = DockStyle.Fill;
            mVectorScopeTargetRed.PolarSystem = mVectorScope;
            mVectorScopeTargetRed.Converter = mTargetConverter;
            mVectorScopeTargetRed.ForeColor = Color.Red;
            mVectorScopeTargetRed.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetRed.BoxStartAmplitude = 66;
            mVectorScopeTargetRed.BoxStopAmplitude = 100;
            mVectorScopeTargetRed.TargetCoordinates = new PolarCoordinates(new Angle(104), 88);
            mVectorScopeTargetRed.TargetBoxSize = new PolarCoordinates(new Angle(20), 44);
            mVectorScopeTargetRed.MustFitScope = true;

            mLabelRed.RelativeLocationConverter = mTargetConverter;
            mLabelRed.LocationMode = LocationModes.Relative;
            mLabelRed.Text = "R";
            mLabelRed.ForeColor = Color.Red;
            mLabelRed.Transparent = false;
            mLabelRed.SizeToContent = true;
            mLabelRed.Location = (new PolarCoordinates(new Angle(119), 88)).CartesianCoordinates;

            mVectorScopeTargetBlue.Dock = DockStyle.Fill;
            mVectorScopeTargetBlue.PolarSystem = mVectorScope;
            mVectorScopeTargetBlue.Converter = mTargetConverter;
            mVectorScopeTargetBlue.ForeColor = Color.Blue;
            mVectorScopeTargetBlue.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetBlue.BoxStartAmplitude = 50;
            mVectorScopeTargetBlue.BoxStopAmplitude = 75;
            // The blue target mirrors yellow, with the same box span of 50 to 75 and the same
            // amplitude of 62, at 180 degrees further round.
            mVectorScopeTargetBlue.TargetCoordinates = new PolarCoordinates(new Angle(348), 62);
            mVectorScopeTargetBlue.TargetBoxSize = new PolarCoordinates(new Angle(20), 25);
            mVectorScopeTargetBlue.MustFitScope = true;

            mLabelBlue.RelativeLocationConverter = mTargetConverter;
            mLabelBlue.LocationMode = LocationModes.Relative;
            mLabelBlue.Text = "B";
            mLabelBlue.ForeColor = Color.Blue;
            mLabelBlue.Transparent = false;
            mLabelBlue.SizeToContent = true;
            // The blue label keeps the target's angle of 348 and uses amplitude 75 instead of an
            // angular offset.
            mLabelBlue.Location = (new PolarCoordinates(new Angle(348), 75)).CartesianCoordinates;

            mVectorScopeTargetBurstMaxGain.Dock = DockStyle.Fill;
            mVectorScopeTargetBurstMaxGain.PolarSystem = mVectorScope;
            mVectorScopeTargetBurstMaxGain.Converter = mTargetConverter;
            mVectorScopeTargetBurstMaxGain.ForeColor = Color.White;
            mVectorScopeTargetBurstMaxGain.AmplitudeMode = VectorScopeTarget.BoxAmplitudeMode.StartStop;
            mVectorScopeTargetBurstMaxGain.BoxStartAmplitude = 80;
            mVectorScopeTargetBurstMaxGain.BoxStopAmplitude = 100;
            // Same angle as the burst point below but nearly twice its amplitude, 90 against 46.
            mVectorScopeTargetBurstMaxGain.TargetCoordinates = new PolarCoordinates(new Angle(180), 90);
            mVectorScopeTargetBurstMaxGain.TargetBoxSize = new PolarCoordinates(new Angle(20), 20);
            mVectorScopeTargetBurstMaxGain.MustFitScope = true;

            mVectorScopeTargetBurst.Dock = DockStyle.Fill;
            mVectorScopeTargetBurst.PolarSystem = mVectorScope;
            mVectorScopeTargetBurst.Converter = mTargetConverter;
            mVectorScopeTargetBurst.ForeColor = RalroroColors.GridLineColor;
            // Only the target point is drawn for the burst marker; it takes the grid line colour,
            // and RalroroColor_Changed never alters it.
            mVectorScopeTargetBurst.BoxVisible = false;
            mVectorScopeTargetBurst.TargetCoordinates = new PolarCoordinates(Angle.OneEighty, 46);
            mVectorScopeTargetBurst.MustFitScope = true;

            mLabelHorizontal.RelativeLocationConverter = mTargetConverter;
            mLabelHorizontal.LocationMode = LocationModes.Relative;
            mLabelHorizontal.Text = "B-Y";
            // Axis label colours, like the scope grid and background colours below, are read once
            // here; RalroroColor_Changed does not update them.
            mLabelHorizontal.ForeColor = RalroroColors.ScaleTextColor;
            mLabelHorizontal.Transparent = false;
            mLabelHorizontal.SizeToContent = true;
            // CenterLeft anchors the text's left middle at the 0 degree rim point, so "B-Y" sits
            // just right of the scope edge.
            mLabelHorizontal.LocationOrigin = LocationOrigins.CenterLeft;
            mLabelHorizontal.Location = (new PolarCoordinates(new Angle(0), 100)).CartesianCoordinates;
            mLabelHorizontal.Font = mLabelFont;

            mLabelVertical.RelativeLocationConverter = mTargetConverter;
            mLabelVertical.LocationMode = LocationModes.Relative;
            mLabelVertical.Text = "R-Y";
            mLabelVertical.ForeColor = RalroroColors.ScaleTextColor;
            mLabelVertical.Transparent = false;
            mLabelVertical.SizeToContent = true;
            // TopCenter anchors the text's top middle at the 90 degree rim point.
            mLabelVertical.LocationOrigin = LocationOrigins.TopCenter;
            mLabelVertical.Location = (new PolarCoordinates(new Angle(90), 100)).CartesianCoordinates;
            mLabelVertical.Font = mLabelFont;

            // The trace uses the adjustable trace converter, not the fixed target converter used
            // by the targets and labels.
            mTrace.Dock = DockStyle.Fill;
            mTrace.Converter = mTraceConverter;
            mTrace.ParentPolarSystem = mVectorScope;
            // The cast requires GetRawMeasurements to return a PolarCoordinates array; any other
            // object type throws InvalidCastException, and null passes through as null.
            mTrace.Data = (PolarCoordinates[])Settings.GetRawMeasurements();

            mVectorScope.Dock = DockStyle.Fill;
            mVectorScope.ForeColor = RalroroColors.GridLineColor;
            mVectorScope.BackColor = RalroroColors.GraphBackgroundColor;
            mVectorScope.Transparent = false;
            mVectorScope.ShowRadialScales = true;
            mVectorScope.RadialScaleStart = new Angle(0);
            mVectorScope.RadialScaleInterval = new Angle(10);
            // The scope owns the trace, all eight targets and all eight labels as children, and
            // only the scope itself goes into the base container.
            mVectorScope.ChildControls.Add(mTrace);
            mVectorScope.ChildControls.Add(mVectorScopeTargetYellow);
            mVectorScope.ChildControls.Add(mVectorScopeTargetCyan);
            mVectorScope.ChildControls.Add(mVectorScopeTargetGreen);
            mVectorScope.ChildControls.Add(mVectorScopeTargetMagenta);
            mVectorScope.ChildControls.Add(mVectorScopeTargetRed);
            mVectorScope.ChildControls.Add(mVectorScopeTargetBlue);
            mVectorScope.ChildControls.Add(mVectorScopeTargetBurstMaxGain);
            mVectorScope.ChildControls.Add(mVectorScopeTargetBurst);
            mVectorScope.ChildControls.Add(mLabelYellow);
            mVectorScope.ChildControls.Add(mLabelCyan);
            mVectorScope.ChildControls.Add(mLabelGreen);
            mVectorScope.ChildControls.Add(mLabelMagenta);
            mVectorScope.ChildControls.Add(mLabelRed);
            mVectorScope.ChildControls.Add(mLabelBlue);
            mVectorScope.ChildControls.Add(mLabelVertical);
            mVectorScope.ChildControls.Add(mLabelHorizontal);

            mContainer.ChildControls.Add(mVectorScope);
        }

        protected override void OnSettingsChanged(EventArgs e)
        {
            // Refresh display
            if (mTrace != null)
            {
                // Only the trace samples are reloaded here; gain and rotation stay as the
                // converter holds them. The null check covers a call before InitializeComponents
                // has created the trace.
                mTrace.Data = (PolarCoordinates[])Settings.GetRawMeasurements();
            }
        }

        protected override void InitializeSettings()
        {
            // Must run before InitializeComponents, which reads Gain and Rotation from this
            // object.
            mVideoSettings = new VIDVectorScopeSettings(this);
        }

        protected override ModeIdentifiers Mode
        {
            get { return ModeIdentifiers.VideoVectorScope; }
        }

        protected override string ReportFileName
        {
            get { return "Vectorscope.rpt"; }
        }

        protected override IPropertiesBLL GetSettingsBLL()
        {
            // The same object exposed by VectorScopeSettings.
            return mVideoSettings;
        }

        public override void Dispose()
        {
            mLabelFont.Dispose();

            // Unhooking stops theme changes from calling RalroroColor_Changed on this disposed
            // object and its controls.
            RalroroColors.RalroroSystemColorChanged -= mRalroroColorChangedHandler;

            base.Dispose();
        }

        private void RalroroColor_Changed(object sender, System.EventArgs e)
        {
            // The two named themes are monochrome. Any other Theme value, including null, takes
            // the last branch and restores the per-colour scheme.
            if (RalroroColors.Theme == "BlackOnWhite")
            {
                mVectorScopeTargetYellow.ForeColor = Color.Black;
                mVectorScopeTargetCyan.ForeColor = Color.Black;
                mVectorScopeTargetGreen.ForeColor = Color.Black;
                mVectorScopeTargetMagenta.ForeColor = Color.Black;
                mVectorScopeTargetRed.ForeColor = Color.Black;
                mVectorScopeTargetBlue.ForeColor = Color.Black;
                mVectorScopeTargetBurstMaxGain.ForeColor = Color.Black;

                mLabelYellow.ForeColor = Color.Black;
                mLabelCyan.ForeColor = Color.Black;
                mLabelGreen.ForeColor = Color.Black;
                mLabelMagenta.ForeColor = Color.Black;
                mLabelRed.ForeColor = Color.Black;
                mLabelBlue.ForeColor = Color.Black;
            }
            else if (RalroroColors.Theme == "WhiteOnBlack")
            {
                mVectorScopeTargetYellow.ForeColor = Color.White;
                mVectorScopeTargetCyan.ForeColor = Color.White;
                mVectorScopeTargetGreen.ForeColor = Color.White;
                mVectorScopeTargetMagenta.ForeColor = Color.White;
                mVectorScopeTargetRed.ForeColor = Color.White;
                mVectorScopeTargetBlue.ForeColor = Color.White;
                mVectorScopeTargetBurstMaxGain.ForeColor = Color.White;

                mLabelYellow.ForeColor = Color.White;
                mLabelCyan.ForeColor = Color.White;
                mLabelGreen.ForeColor = Color.White;
                mLabelMagenta.ForeColor = Color.White;
                mLabelRed.ForeColor = Color.White;
                mLabelBlue.ForeColor = Color.White;
            }
            else
            {
                // These values match the ones InitializeComponents sets, so switching back from a
                // monochrome theme restores the original look.
                mVectorScopeTargetYellow.ForeColor = Color.Yellow;
                mVectorScopeTargetCyan.ForeColor = Color.Cyan;
                mVectorScopeTargetGreen.ForeColor = Color.Green;
                mVectorScopeTargetMagenta.ForeColor = Color.Magenta;
                mVectorScopeTargetRed.ForeColor = Color.Red;
                mVectorScopeTargetBlue.ForeColor = Color.Blue;
                // The burst max-gain box stays white in every theme except "BlackOnWhite".
                mVectorScopeTargetBurstMaxGain.ForeColor = Color.White;

                mLabelYellow.ForeColor = Color.Yellow;
                mLabelCyan.ForeColor = Color.Cyan;
                mLabelGreen.ForeColor = Color.Green;
                mLabelMagenta.ForeColor = Color.Magenta;
                mLabelRed.ForeColor = Color.Red;
                mLabelBlue.ForeColor = Color.Blue;
            }
        } // RalroroColor_Changed()

        private void mTraceConverter_SomethingChanged(object sender, EventArgs e)
        {
            // The null check covers a change raised before InitializeSettings has created the
            // settings object.
            if (mVideoSettings != null)
            {
                // Copies the converter's current gain and rotation, in degrees, into the settings;
                // this is the converter-to-settings half of the sync whose other half runs in
                // InitializeComponents.
                mVideoSettings.Gain = mTraceConverter.Amplification;
                mVideoSettings.Rotation = mTraceConverter.RotationOffset.Degrees;
                ((IPropertiesBLL)mVideoSettings).Refresh();
            }
        } // mTraceConverter_SomethingChanged()
    }	// class VIDVectorScopeBLL
}   // namespace ModesBLL
