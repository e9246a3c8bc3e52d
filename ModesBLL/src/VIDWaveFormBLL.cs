/*
 * Builds the on-screen layout for the video waveform mode and supplies the base ModesBaseBLL with
 * this mode's identifier, report file name and fixed report image size. InitializeSettings creates
 * the settings, marker and measures objects that the Get*BLL overrides return; those overrides
 * return null until it has run. InitializeComponents then assembles a tree of windowless controls.
 * The container holds a left-docked IRE scale and a padded right frame, and the frame's trace
 * background holds the markers, one trace chosen by the raw measurement type, a border and a
 * dashed grid. Because it calls mMarkers.CreateMarkers, InitializeSettings must already have run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using UnitsConversion;

using BrariLin;
using ObroTo.Exceptions;
using ObroTo.Attributes;
using ObroTo.Units;
using QuareLix.WindowlessControls;
using QuareLix.WindowlessControls.Markers;
using QuareLix.WindowlessControls.Trace;
using MelneVel;
using ObroTo.DataStructures;
using DockStyle = QuareLix.WindowlessControls.DockStyle;

namespace ModesBLL
{
	public class VIDWaveFormBLL : ModesBaseBLL
	{
		private VIDWaveFormSettings mSettingsClass = null;
		private VIDWaveFormMarkers mMarkers = null;
		private VIDWaveFormMeasures mMeasures = null;

		/// <summary>
		/// Scale labels drawn to the left of the plot, tied to mTraceGrid through ReferenceGrid.
		/// </summary>
		private VerticalScaleLabels mVScale = null;
		private Font mScaleFont = null; 

		private WindowlessControl mRightFrame = null;
		private Background mTraceBackground = null;
		private Border mTraceBorders = null;
		private Grid mTraceGrid = null;
		/// <summary>
		/// Both traces are created, but InitializeComponents attaches only the one matching the raw
		/// measurement type.
		/// </summary>
		private HighLowTrace mTrace = null;
		private SpectralTrace mZoomTrace = null;

		public VIDWaveFormBLL(IBaseSettings s, Rectangle InitialWindowRectangle):base(s, InitialWindowRectangle)
		{
		}

		/// <summary>
		/// Runs on the finalizer thread; mScaleFont is only created in InitializeComponents, so
		/// it may still be null here if that never ran.
		/// </summary>
		~VIDWaveFormBLL()
		{
			if (mScaleFont != null) mScaleFont.Dispose();
		}

		protected override Size ReportGraphicSize
		{
			get{ return new Size(1024, 727);}
		}

		protected override ModeIdentifiers Mode
		{
			get { return ModeIdentifiers.VideoWaveForm;}
		}

		protected override string ReportFileName
		{
			get {return "VideoWaveform.rpt";}
		}

		protected override  IPropertiesBLL GetSettingsBLL()
		{
			return mSettingsClass;
		}

		protected override  IPropertiesBLL GetMarkerValueBLL()
		{
			return mMarkers;
		}

		protected override  IPropertiesBLL GetMeasuresBLL()
		{
			return mMeasures;
		}

		protected override void InitializeSettings()
		{
			mSettingsClass = new VIDWaveFormSettings(this);
			mMarkers = new VIDWaveFormMarkers(this);
			mMeasures = new VIDWaveFormMeasures(this);
		}

		protected override  void InitializeComponents()
		{
			
			mContainer = new Background();
			mVScale = new VerticalScaleLabels();
			// Kept in a field so the finalizer can dispose it.
			mScaleFont = new Font("Monotype.com", 10);
			mRightFrame = new WindowlessControl();
			mTraceBackground = new Background();
			mTraceBorders = new Border();
			mTraceGrid = new Grid();
            mTrace = new HighLowTrace();
			mZoomTrace = new SpectralTrace();

            mContainer.Bounds = DisplayRectangle;
            mContainer.BackColor = ObroTo.RalroroColors.BackgroundColor;
            mContainer.ChildControls.Clear();

			mRightFrame.Dock = DockStyle.Fill;
			// Leaves 16 px above and below the plot and 20 px to its right; the left side has no
			// padding because the 30 px wide scale is docked there.
			mRightFrame.DockPadding.Bottom = 16;
			mRightFrame.DockPadding.Top = 16;
			mRightFrame.DockPadding.Right = 20;
            mTraceBackground.BackColor = ObroTo.RalroroColors.GraphBackgroundColor;
			mTraceBackground.Dock = DockStyle.Fill;
			mTraceBorders.Dock = DockStyle.Fill;
			mTraceGrid.Transparent = true;
			mTraceGrid.Dock = DockStyle.Fill;
			mTraceGrid.LineType = System.Drawing.Drawing2D.DashStyle.Dash;
			mTraceGrid.HorizontalDivisions = (byte)10;
			mTraceGrid.VerticalDivisions = (byte)9;
			// Uses the same count of 9 as the grid's vertical divisions set just above.
			mVScale.DivisionCount = 9;
			// The scale's range comes from the trace limits rectangle, which is fetched once for
			// the top and again for the bottom.
			mVScale.TopValue = Settings.GetTraceLimitsRectangle().Top;
			mVScale.BottomValue = Settings.GetTraceLimitsRectangle().Bottom;
			mVScale.Font = mScaleFont;
			mVScale.Dock = DockStyle.Left;
			mVScale.Size = new Size(30, 0);
			mVScale.ReferenceGrid = mTraceGrid;
			mVScale.Transparent = true;
			mVScale.LabelFormat = new FormatAttribute("0");
			mVScale.Units = new UnitsAttribute("IRE", "IRE");

			if(Settings.GetRawMeasurementsType() == AT2500RawMeasurementsType.VideoWaveForm)
			{
				mTrace.Dock = DockStyle.Fill;
				mTrace.Converter = UnitsConverter;
				// The array cast must match the raw measurement type, HiLoPoint[] for
				// VideoWaveForm and PointF[] otherwise, or it throws InvalidCastException.
				mTrace.Data = (HiLoPoint[])Settings.GetRawMeasurements();
				mTrace.Transparent = true;
			}
			else
			{
				mZoomTrace.Dock = DockStyle.Fill;
				mZoomTrace.Converter = UnitsConverter;
				mZoomTrace.Data = (PointF[])Settings.GetRawMeasurements();
				mZoomTrace.Transparent = true;
			}
			
			// Markers join mTraceBackground before the trace, border and grid, so they come first
			// in its child list.
			mMarkers.CreateMarkers(mTraceBackground);
			
			// Repeats the type test above so that the trace configured there is the one added.
			if(Settings.GetRawMeasurementsType()==AT2500RawMeasurementsType.VideoWaveForm)
			{
			    mTraceBackground.ChildControls.Add(mTrace);
			}
			else
			{
				mTraceBackground.ChildControls.Add(mZoomTrace);
			}
			mTraceBackground.ChildControls.Add(mTraceBorders);
			mTraceBackground.ChildControls.Add(mTraceGrid);
			mRightFrame.ChildControls.Add(mTraceBackground);

			
			mContainer.ChildControls.Add(mVScale);
			mContainer.ChildControls.Add(mRightFrame);
		}	
	}
}
