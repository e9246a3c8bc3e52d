/*
 * Draws points as a polyline, mapping each X and Y through an IDisplayCoordinatesConverter into
 * client coordinates and then into drawing coordinates. Assigning a new array raises DataChanged,
 * updates the region and repaints. Nothing is drawn until a converter and at least two points are
 * present.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using ObroTo;
using ObroTo.Math;

using UnitsConversion;

namespace QuareLix.WindowlessControls.Trace
{
	/// <summary>
	/// Trace de moyenne volumique
	/// </summary>
	public class SpectralTrace : BaseTrace
	{
		private PointF[] mData = null;
		private IDisplayCoordinatesConverter mConverter = null;

		public SpectralTrace() : base()
		{
		}
		public event EventHandler DataChanged;
		public PointF[] Data
		{
			set
			{
				// The test compares references, so changing elements of the current array and
				// assigning it again raises nothing and does not repaint.
				if (mData != value)
				{
					mData = value;
					OnDataChanged(EventArgs.Empty);
					UpdateRegion();
					Refresh();
				}
			}
			get
			{
				return mData;
			}
		}

		/// <summary>
		/// Convertisseur de coordonnées écran utilisé.
		/// </summary>
		public IDisplayCoordinatesConverter Converter
		{
			set
			{
				// Nothing is repainted here; the new converter is used from the next paint on.
				mConverter = value;
			}
			get
			{
				return mConverter;
			}
		}
		protected int GetXValue(int amplitudeIndex)
		{
			int val = 0;

			// An index past the end gives 0; values are truncated toward zero, and mData must not
			// be null.
			if (amplitudeIndex < mData.Length)
				val = ((int)mData[amplitudeIndex].X);

			return val;
		}
		protected int GetYValue(int amplitudeIndex)
		{
			int val = 0;

			if (amplitudeIndex < mData.Length)
				val = ((int)mData[amplitudeIndex].Y);

			return val;
		}

		/// <summary>
		/// Draws the points as a line joining them in order, placed through the converter.
		/// </summary>
		protected override void OnPaint(WLCPaintEventArgs e)
		{
			// DrawLines needs at least two points, hence the length test.
			if (mData != null && mData.Length > 1 && mConverter != null)
			{
				Point[] points = new Point[mData.Length];
				for (int i = 0; i < mData.Length; i++)
				{
					points[i] = new Point(ClientToDrawingX(e.DrawingOrigin, (int)mConverter.FromXUnits(mData[i].X, ClientRectangle)),
										  ClientToDrawingY(e.DrawingOrigin, (int)mConverter.FromYUnits(mData[i].Y, ClientRectangle)));
				}
				using (Pen tracePen = new Pen(GetDrawingColor(CurrentTraceColor, false)))
				{
					e.Graphics.DrawLines(tracePen, points);
				}
			}

			base.OnPaint(e);
		}

		#region DataChanged
		protected virtual void OnDataChanged(EventArgs e)
		{
			if (this.DataChanged != null)
				DataChanged(this, e);
		}

		#endregion
	}
}
