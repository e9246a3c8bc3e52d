/*
 * A marker set by a start point (MarkerPosition) and an end point held as an offset from it. Mouse
 * moves and presses choose the active handle, which sets the cursor and decides whether assigning
 * MarkerPosition moves the start or the end. GetStartStopPoints extends the line through both
 * points to the control's edges, left to right or top to bottom depending on the slope.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace QuareLix.WindowlessControls.Markers
{
	public class TiltMarker : Marker
	{
		protected enum MarkerOrientation {Horizontal, Vertical};
		/// <summary>
		/// An offset from MarkerPosition, not an absolute point, so moving the start carries the
		/// end along with it.
		/// </summary>
		Size mEndPoint;
		TiltPoints CurrentPoint;

		public virtual Size MarkerSize
		{
			get
			{
				return mEndPoint;
			}
			set
			{
				// Only a (0,0) size is refused, which stops start and end from coinciding; (0,5)
				// is accepted.
				if (value.Height != 0 || value.Width != 0)
				{
					mEndPoint = value;
					Refresh();
				}
			}
		}

		protected override Rectangle GetMarkerRectangle(Point MarkerPosition)
		{
			return this.Bounds;
		}
		public virtual Point EndMarkerPosition
		{
			get
			{
				return new Point(this.MarkerPosition.X + MarkerSize.Width, this.MarkerPosition.Y + MarkerSize.Height);
			}
			set
			{
				// Example: start (10,10) and value (40,30) give size (30,20); a value equal to the
				// start is refused by MarkerSize.
				MarkerSize = new Size(value.X - this.MarkerPosition.X, value.Y - this.MarkerPosition.Y);
			}
		}

		private TiltPoints GetTiltPoint(MouseEventArgs e)
		{
			// A point strictly within HitOffset of the end on both axes selects the end handle;
			// any other point, however far, selects the start.
			if (e.Y < EndMarkerPosition.Y + HitOffset)
			{
				if (e.Y > EndMarkerPosition.Y - HitOffset)
				{
					if (e.X < EndMarkerPosition.X + HitOffset)
					{
						if (e.X > EndMarkerPosition.X - HitOffset)
						{
							return TiltPoints.EndPoint;
						}
					}
				}
			}
			return TiltPoints.StartPoint;
		}
		protected override bool HitTest(Point cursorCoordinates)
		{
			bool Result = false;

			if (base.HitTest(cursorCoordinates))
			{
				if (cursorCoordinates.Y < MarkerPosition.Y + HitOffset)
				{
					if (cursorCoordinates.Y > MarkerPosition.Y - HitOffset)
					{
						if (cursorCoordinates.X < MarkerPosition.X + HitOffset)
						{	
							if (cursorCoordinates.X > MarkerPosition.X - HitOffset)
							{
								return true;
							}
						}
					}
				}
				if (cursorCoordinates.Y < EndMarkerPosition.Y + HitOffset)
				{
					if (cursorCoordinates.Y > EndMarkerPosition.Y - HitOffset)
					{
						if (cursorCoordinates.X < EndMarkerPosition.X + HitOffset)
						{	
							if (cursorCoordinates.X > EndMarkerPosition.X - HitOffset)
							{
								return true;
							}
						}
					}
				}
			}
			return Result;
		}

		public override Cursor Cursor
		{
			get
			{
				Cursor tempCursor = null;
				// The cursor follows the active handle; the setter passes its value to the base,
				// but this getter ignores it.
				switch (CurrentPoint)
				{
					case TiltPoints.StartPoint:
						tempCursor = Cursors.Cross;
						break;
					case TiltPoints.EndPoint:
						tempCursor = Cursors.Hand;
						break;
				}
				return tempCursor;
			}
			set
			{
				base.Cursor = value;
			}

		}
		/// <summary>
		/// Width is tested first, so a (0,0) size counts as vertical. Otherwise the line through
		/// the leftmost point is extended to the left edge; if it crosses above the top or below
		/// Height, it is vertical. Example: start (50,50) and size (10,40) give slope 4 and Y -150,
		/// so Vertical; size (40,10) gives Y 37, so Horizontal.
		/// </summary>
		protected MarkerOrientation GetMarkerOrientation(Point StartPoint, Size SizeOfMarker)
		{
			if (SizeOfMarker.Width == 0)
				return MarkerOrientation.Vertical;
			if (SizeOfMarker.Height == 0)
				return MarkerOrientation.Horizontal;

			Point EndPT = new Point(StartPoint.X + SizeOfMarker.Width, StartPoint.Y + SizeOfMarker.Height);

			Point XPT, LeftPointTemp;

			if (SizeOfMarker.Width > 0)
				XPT = StartPoint;
			else
				XPT = EndPT;

			double Slope = (double)SizeOfMarker.Height / (double)SizeOfMarker.Width;

			LeftPointTemp = new Point();
			if (XPT.X > ClientRectangle.Left)
			{
				LeftPointTemp.X = ClientRectangle.Left;
				LeftPointTemp.Y = (int)(XPT.Y - (XPT.X - ClientRectangle.Left) * Slope);
			}
			// When the leftmost point is at or left of the left edge, LeftPointTemp stays (0,0).
			if (LeftPointTemp.Y < ClientRectangle.Top || LeftPointTemp.Y > Height)
				return MarkerOrientation.Vertical;

			return MarkerOrientation.Horizontal;
		}
		protected void GetStartStopPoints(Point StartPoint, Size SizeOfMarker, out Point Org, out Point End)
		{
			Point EndPT = new Point(StartPoint.X + SizeOfMarker.Width, StartPoint.Y + SizeOfMarker.Height);

			if (GetMarkerOrientation(StartPoint, SizeOfMarker) == MarkerOrientation.Horizontal)
			{
				// The points are ordered by X and extended to x 0 and x Width. Example: start
				// (50,50), size (40,10) and Width 200 give Org (0,37) and End (200,87).
				Point XPT, YPT;
				if (SizeOfMarker.Width > 0)
				{
					XPT = StartPoint;
					YPT = EndPT;
				}
				else
				{
					XPT = EndPT;
					YPT = StartPoint;
				}
				Org = XPT;
				End = YPT;

				double Slope = (double)SizeOfMarker.Height / (double)SizeOfMarker.Width;
				if (XPT.X > 0)
				{
					Org.X = 0;
					Org.Y = (int)(XPT.Y - XPT.X * Slope);
				}
				if (YPT.X < Width)
				{
					End.X = Width;
					End.Y = (int)(YPT.Y + (Width - YPT.X) * Slope);
				}
			}
			else
			{
				// The points are ordered by Y and extended to y 0 and Height using dx/dy. Example:
				// start (50,50), size (10,40) and Height 100 give Org (37,0) and End (62,100).
				Point XPT, YPT;
				if (SizeOfMarker.Height > 0)
				{
					XPT = StartPoint;
					YPT = EndPT;
				}
				else
				{
					XPT = EndPT;
					YPT = StartPoint;
				}
				Org = XPT;
				End = YPT;
				// Height is zero here only together with Width, and a slope of 0 keeps the line
				// straight through the point.
				double Slope = SizeOfMarker.Height == 0 ? 0 : (double)SizeOfMarker.Width / (double)SizeOfMarker.Height;
				if (XPT.Y > 0)
				{
					Org.X = (int)(XPT.X - XPT.Y * Slope);
					Org.Y = 0;
				}
				if (YPT.Y < this.Height)
				{
					End.X = (int)(YPT.X + (Height - YPT.Y) * Slope);
					End.Y = Height;
				}
			}
		}
		protected override void GetStartStopPoints(Point MarkerValue, out Point Org, out Point End)
		{
			GetStartStopPoints(MarkerValue, this.MarkerSize, out Org, out End);
		}
		protected void GetStartStopPoints(Size LocalMarkerSize, out Point Org, out Point End)
		{
			GetStartStopPoints(base.MarkerPosition, LocalMarkerSize, out Org, out End);
		}

		#region Add Markers Overrides
		protected override void OnPaint(WLCPaintEventArgs e)
		{
			// Nothing is drawn, base included, while the start lies outside the window; otherwise
			// a 6-pixel square marks the start and a circle marks the end.
			if (PointInWindow(MarkerPosition))
			{
				int offset = 3;

				e.Graphics.DrawRectangle(	Pens.Red,
					MarkerPosition.X - offset,
					MarkerPosition.Y - offset,
					offset * 2,
					offset * 2);
				e.Graphics.DrawEllipse(		Pens.Red,
					EndMarkerPosition.X - offset,
					EndMarkerPosition.Y - offset,
					offset * 2,
					offset * 2);
				
				base.OnPaint(e);
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// During a drag the active handle is kept, so the drag cannot switch handles.
			if (!IsDragging)
			{
				CurrentPoint = GetTiltPoint(e);
			}
			base.OnMouseMove (e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			CurrentPoint = GetTiltPoint(e);
			base.OnMouseDown (e);
		}
		#endregion

		public override Point MarkerPosition
		{
			get
			{
				return base.MarkerPosition;
			}
			set
			{
				// Moving the start moves the end by the same amount, and the old start is restored
				// if the end would leave Bounds. Setting the end changes only MarkerSize.
				if (CurrentPoint == TiltPoints.StartPoint)
				{
					Point TmpP = base.MarkerPosition;
					base.MarkerPosition = value;
					if (!Bounds.Contains(EndMarkerPosition))
					{
						base.MarkerPosition = TmpP;
					}
				}
				else
					EndMarkerPosition = value;
			}

		}
		private enum TiltPoints {StartPoint = 0, EndPoint = 1};
	}
}
