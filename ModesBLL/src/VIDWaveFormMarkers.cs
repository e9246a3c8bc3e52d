/*
 * Manages the four waveform markers and exposes their visibility, positions and deltas as
 * property-grid items. Two vertical markers hold time positions in microseconds and two horizontal
 * markers hold IRE levels. CreateMarkers attaches them to a parent control and seeds their
 * positions and visibility from VIDSettings. After that, positions live in the settings while
 * visibility lives on the marker objects. Position setters check the value against the converter's
 * units rectangle, store it, show the marker and move it, and dragging a marker routes back
 * through the same setters. Marker repaint events are forwarded to the control given through
 * HookToControl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using UnitsConversion;

using ObroTo.Attributes;
using ObroTo.Exceptions;
using ObroTo.Units;
using QuareLix.WindowlessControls;
using QuareLix.WindowlessControls.Markers;
using BrariLin;
using MelneVel;
using DockStyle = QuareLix.WindowlessControls.DockStyle;

namespace ModesBLL
{
	internal class VIDWaveFormMarkers:IPropertiesBLL
	{
		private VIDWaveFormBLL mBll;
		private VIDSettings settings
		{
			get{return (VIDSettings)mBll.Settings;}
		}
		public VerticalMarker mV1 = new VerticalMarker();
		public VerticalMarker mV2 = new VerticalMarker();
		public HorizontalMarker mH1 = new HorizontalMarker();
		public HorizontalMarker mH2 = new HorizontalMarker();
		private Control mParent = null;

		public VIDWaveFormMarkers(VIDWaveFormBLL bll)
		{
			mBll = bll;
		}

		public void CreateMarkers(WindowlessControl Parent)
		{
			AddMarker(mV1, Parent);
			mV1.MarkerChangedPosition += new EventHandler(mV1_MarkerChangedPosition);
			AddMarker(mV2, Parent);
			mV2.MarkerChangedPosition += new EventHandler(mV2_MarkerChangedPosition);
			AddMarker(mH1, Parent);
			mH1.MarkerChangedPosition += new EventHandler(mH1_MarkerChangedPosition);
			AddMarker(mH2, Parent);
			mH2.MarkerChangedPosition += new EventHandler(mH2_MarkerChangedPosition);

			// Positions are set in units from the settings, replacing the centre point that
			// AddMarker gave each marker.
			mV1.UnitsX = settings.VMarkers[0].Position;
			mV1.Visible = settings.VMarkers[0].Present;
			mV2.UnitsX = settings.VMarkers[1].Position;
			mV2.Visible = settings.VMarkers[1].Present;
			mH1.UnitsY = settings.HMarkers[0].Position;
			mH1.Visible = settings.HMarkers[0].Present;
			mH2.UnitsY = settings.HMarkers[1].Position;
			mH2.Visible = settings.HMarkers[1].Present;
		}

		protected void AddMarker(Marker m, WindowlessControl Parent)
		{
			// A marker already under this parent is skipped, including its Invalidated and
			// UpdateNow subscriptions.
			if(!Parent.ChildControls.Contains(m))
			{
				m.Dock = DockStyle.Fill;
				Parent.ChildControls.Add(m);
				m.Converter=mBll.UnitsConverter;
				// Starts at the parent's centre in pixels until CreateMarkers assigns the saved
				// position; bounds at (0,0) sized 200 by 100 give (100, 50).
				m.MarkerPosition = new Point(Parent.Bounds.Left+Parent.Bounds.Width/2, Parent.Bounds.Top+Parent.Bounds.Height/2);
				m.Invalidated += new InvalidateRegionEventHandler(m_Invalidated);
				m.UpdateNow +=new EventHandler(m_UpdateNow);
			}
		}

		[Caption("H1 Visible")]
		[CategoryOrder(0)]
		[Category("H1")]
		[Order(0)]
		[BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.OnOff)]
		[Description("If H1 Marker is shown or not")]
		public bool H1Visible
		{
			get{return mH1.Visible;}
			// Only the marker's flag changes; settings.HMarkers[0].Present is read in
			// CreateMarkers and is not written here.
			set{mH1.Visible = value;}
		}

		[Caption("H1 Level")]
		[CategoryOrder(0)]
		[Category("H1")]
		[Order(1)]
		[Units("IRE")]
		[Format("##0")]
		[Description("Level of the H1 Marker")]
		public float H1Level
		{
			get{return settings.HMarkers[0].Position;}
			set
			{
				// The setter also runs for an unchanged value while the marker is hidden, so
				// reassigning the current level shows the marker again.
				if((H1Level!=value)||(!mH1.Visible))
				{
					// Only Bottom <= value <= Top passes. Anything else is ignored without error,
					// leaving both the settings and the marker as they were; with Bottom 0 and Top
					// 100, a value of 120 is dropped.
					if (value >= mH1.Converter.UnitsRectangle.Bottom)
					{
						if (value <= mH1.Converter.UnitsRectangle.Top)
						{
							settings.HMarkers[0].Position=value;
							mH1.Visible = true;
							// When the call comes from mH1_MarkerChangedPosition, the marker
							// already sits at this value, so it is not moved again.
							if(mH1.MarkerUnitsPosition.Y != value)
							{
								mH1.MarkerUnitsPosition = new PointF(mH1.MarkerUnitsPosition.X, value);
							}
						}
					}
				}
			}
		}

		[Caption("H2 Visible")]
		[CategoryOrder(1)]
		[Category("H2")]
		[Order(0)]
		[BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.OnOff)]
		[Description("If H2 Marker is shown or not")]
		public bool H2Visible
		{
			get{return mH2.Visible;}
			set{mH2.Visible = value;}
		}

		[Caption("H2 Level")]
		[CategoryOrder(1)]
		[Category("H2")]
		[Order(1)]
		[Units("IRE")]
		[Format("##0")]
		[Description("Level of the H2 Marker")]
		public float H2Level
		{
			get{return settings.HMarkers[1].Position;}
			set
			{
				// Same rules as H1Level, applied to the second HMarkers entry and to mH2.
				if((H2Level!=value)||(!mH2.Visible))
				{
					if (value >= mH2.Converter.UnitsRectangle.Bottom)
					{
						if (value <= mH2.Converter.UnitsRectangle.Top)
						{
							settings.HMarkers[1].Position=value;
							mH2.Visible = true;
							if (mH2.MarkerUnitsPosition.Y != value)
							{
								mH2.MarkerUnitsPosition = new PointF(mH2.MarkerUnitsPosition.X, value);
							}
						}
					}
				}
			}
		}

		[Caption("H. Delta")]
		[CategoryOrder(5)]
		[Category("Delta")]
		[Order(0)]
		[Units("IRE")]
		[Format("##0")]
		[Description("H. Marker Delta")]
		public float HMarkerDelta
		{
			get
			{
				// Computed from the positions stored in settings as H1 minus H2, so H1 at 70 and
				// H2 at 20 give 50, and the reverse gives -50. If either marker is hidden, the
				// getter throws NotAvailableException instead.
				if(mH1.Visible&&mH2.Visible)
				{
					return settings.HMarkers[0].Position-settings.HMarkers[1].Position;
				}
				else
					throw new NotAvailableException();
			}
		}

		[Caption("V1 Visible")]
		[CategoryOrder(2)]
		[Category("V1")]
		[Order(0)]
		[BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.OnOff)]
		[Description("If V1 Marker is shown or not")]
		public bool V1Visible
		{
			get{return mV1.Visible;}
			set{mV1.Visible = value;}
		}

		[Caption("V1 Position")]
		[CategoryOrder(2)]
		[Category("V1")]
		[Order(1)]
		[Units(DefaultUnits.us)]
		[Format("0.000")]
		[Description("Level of the V1 Marker")]
		public float V1Position
		{
			get{return settings.VMarkers[0].Position;}
			set
			{
				// As in H1Level, an unchanged value still proceeds while the marker is hidden, and
				// out-of-range values are ignored.
				if((V1Position!=value)||(!mV1.Visible))
				{
					// The time position is checked against the horizontal range of the units
					// rectangle.
					if (value >= mV1.Converter.UnitsRectangle.Left)
					{
						if (value <=mV1.Converter.UnitsRectangle.Right)
						{
							settings.VMarkers[0].Position=value;
							mV1.Visible = true;
							if (mV1.MarkerUnitsPosition.X != value)
							{
								mV1.MarkerUnitsPosition = new PointF(value, mV1.MarkerUnitsPosition.Y);
							}
						}
					}
				}
			}
		}

		[Caption("V2 Visible")]
		[CategoryOrder(3)]
		[Category("V2")]
		[Order(0)]
		[BooleanCustomFormat(BooleanCustomFormatAttribute.DefaultBooleanFormats.OnOff)]
		[Description("If V2 Marker is shown or not")]
		public bool V2Visible
		{
			get{return mV2.Visible;}
			set{mV2.Visible = value;}
		}
		
		[Caption("V2 Position")]
		[CategoryOrder(3)]
		[Category("V2")]
		[Order(1)]
		[Units(DefaultUnits.us)]
		[Format("0.000")]
		[Description("Level of the V2 Marker")]
		public float V2Position
		{
			get{return settings.VMarkers[1].Position;}
			set
			{
				// Same rules as V1Position, applied to the second VMarkers entry and to mV2.
				if((V2Position!=value)||(!mV2.Visible))
				{
					if (value >= mV2.Converter.UnitsRectangle.Left)
					{
						if (value <= mV2.Converter.UnitsRectangle.Right)
						{
							settings.VMarkers[1].Position=value;
							mV2.Visible = true;
							if (mV2.MarkerUnitsPosition.X != value)
							{
								mV2.MarkerUnitsPosition = new PointF(value, mV2.MarkerUnitsPosition.Y);
							}
						}
					}
				}
			}
		}

		[Caption("V. Delta")]
		[CategoryOrder(5)]
		[Category("Delta")]
		[Order(1)]
		[Units(DefaultUnits.us)]
		[Format("0.000")]
		[Description("V. Marker Delta")]
		public float VMarkerDelta
		{
			get
			{
				if(mV1.Visible&&mV2.Visible)
				{
					// V1 minus V2 from the settings, so 12.5 and 52.5 give -40.000 in the 0.000
					// format.
					return settings.VMarkers[0].Position-settings.VMarkers[1].Position;
				}
				else
					throw new NotAvailableException();
			}
		}

		#region IPropertiesBLL Members

		void IPropertiesBLL.HookToControl(Control parent)
		{
			mParent = parent;
		}

		bool IPropertiesBLL.ShouldBeShown
		{
			get
			{
                // The marker panel is hidden whenever the settings' WindowsStartX10Flag is set.
                return !settings.WindowsStartX10Flag;
			}
		}

        /// <summary>
        /// Left empty because every value here is read live from the settings or the markers.
        /// </summary>
        void IPropertiesBLL.Refresh()
        {
        }
		#endregion

		/// <summary>
		/// Repaint requests reach the parent only after HookToControl has supplied one; before that
		/// they are dropped.
		/// </summary>
		private void m_Invalidated(object sender, InvalidateRegionEventArgs e)
		{
			if(mParent!=null)
			{
                mParent.Invalidate();
			}
		}

		private void m_UpdateNow(object sender, EventArgs e)
		{
			if(mParent!=null)
			{
				mParent.Update();
			}
		}

		private void mV1_MarkerChangedPosition(object sender, EventArgs e)
		{
			// Sends the dragged position through V1Position so the range check and the settings
			// write apply, then redraws the parent.
			V1Position = mV1.MarkerUnitsPosition.X;
			if(mParent!=null)
			{
				mParent.Refresh();
			}
		}

		private void mV2_MarkerChangedPosition(object sender, EventArgs e)
		{
			V2Position = mV2.MarkerUnitsPosition.X;
			if(mParent!=null)
			{
				mParent.Refresh();
			}
		}
		private void mH1_MarkerChangedPosition(object sender, EventArgs e)
		{
			H1Level = mH1.MarkerUnitsPosition.Y;
			if(mParent!=null)
			{
				mParent.Refresh();
			}
		}

		private void mH2_MarkerChangedPosition(object sender, EventArgs e)
		{
			H2Level = mH2.MarkerUnitsPosition.Y;
			if(mParent!=null)
			{
				mParent.Refresh();
			}
		}
	}
}
