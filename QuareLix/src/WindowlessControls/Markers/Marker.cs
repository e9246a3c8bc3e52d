using System;
using System.Drawing;
using System.Windows.Forms;
using UnitsConversion;

namespace QuareLix.WindowlessControls.Markers
{
	/// <summary>
	/// A marker line the user can drag with the left button. With a converter, the position is
	/// kept in units, so the line follows the display when it is resized; without one, units
	/// and pixels are the same. Pixel positions are client coordinates.
	/// </summary>
	public abstract class Marker : WindowlessControl, IGraphicMarker
	{
		private UnitsPixelConverter mConverter;
		private PointF mUnitsPosition = PointF.Empty;
		private bool mIsDragging;

		/// <summary>
		/// Raised when the user moves the marker.
		/// </summary>
		public event EventHandler MarkerChangedPosition;
		public event OnMarkerChangeProperties MarkerChangePropertiesEvent;

		protected Marker()
		{
			Selectible = true;
		}

		public UnitsPixelConverter Converter
		{
			get { return mConverter; }
			set
			{
				mConverter = value;
				Refresh();
			}
		}

		public virtual Point MarkerPosition
		{
			get
			{
				if (mConverter == null)
					return Point.Truncate(mUnitsPosition);
				return new Point((int)mConverter.FromXUnits(mUnitsPosition.X, ClientRectangle),
								 (int)mConverter.FromYUnits(mUnitsPosition.Y, ClientRectangle));
			}
			set
			{
				if (mConverter == null)
					MarkerUnitsPosition = value;
				else
					MarkerUnitsPosition = new PointF(mConverter.ToXUnits((float)value.X, ClientRectangle),
													 mConverter.ToYUnits((float)value.Y, ClientRectangle));
			}
		}

		public PointF MarkerUnitsPosition
		{
			get { return mUnitsPosition; }
			set
			{
				Point oldPosition = MarkerPosition;
				mUnitsPosition = value;
				Refresh(GetMarkerRectangle(oldPosition));
				Refresh(GetMarkerRectangle(MarkerPosition));
				if (MarkerChangePropertiesEvent != null)
					MarkerChangePropertiesEvent();
			}
		}

		public float UnitsX
		{
			set { MarkerUnitsPosition = new PointF(value, mUnitsPosition.Y); }
		}

		public float UnitsY
		{
			set { MarkerUnitsPosition = new PointF(mUnitsPosition.X, value); }
		}

		protected bool IsDragging
		{
			get { return mIsDragging; }
		}

		protected bool PointInWindow(Point point)
		{
			return ClientRectangle.Contains(point);
		}

		/// <summary>
		/// The two ends of the marker line for a marker at the given position.
		/// </summary>
		protected abstract void GetStartStopPoints(Point MarkerValue, out Point Org, out Point End);

		/// <summary>
		/// The client area the marker covers at the given position; it is repainted when the
		/// marker moves.
		/// </summary>
		protected abstract Rectangle GetMarkerRectangle(Point MarkerValue);

		protected virtual void OnMarkerChangedPosition(EventArgs e)
		{
			if (MarkerChangedPosition != null)
				MarkerChangedPosition(this, e);
		}

		protected override void OnPaint(WLCPaintEventArgs e)
		{
			Point position = MarkerPosition;
			if (ClientRectangle.IntersectsWith(GetMarkerRectangle(position)))
			{
				Point org, end;
				GetStartStopPoints(position, out org, out end);
				using (Pen p = new Pen(GetDrawingColor(ForeColor, false)))
				{
					e.Graphics.DrawLine(p, ClientToDrawingX(e.DrawingOrigin, org.X), ClientToDrawingY(e.DrawingOrigin, org.Y),
										ClientToDrawingX(e.DrawingOrigin, end.X), ClientToDrawingY(e.DrawingOrigin, end.Y));
				}
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				mIsDragging = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (mIsDragging && PointInWindow(e.Location))
			{
				MarkerPosition = e.Location;
				OnMarkerChangedPosition(EventArgs.Empty);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			mIsDragging = false;
		}
	}
}
