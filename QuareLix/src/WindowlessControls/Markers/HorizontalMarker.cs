namespace QuareLix.WindowlessControls.Markers
{
	using System.Drawing;
	using System.Windows.Forms;
	using ObroTo;

	/// <summary>
	/// A marker across the full width at a Y position; the twin of VerticalMarker.
	/// </summary>
	public class HorizontalMarker : Marker
	{
		public HorizontalMarker()
		{
			this.ForeColor = RalroroColors.MarkerColor;
			this.HitOffset = 5;
			this.Cursor = Cursors.HSplit;
		}

		protected override bool HitTest(Point cursorCoordinates)
		{
			bool hit = false;

			if(base.HitTest(cursorCoordinates))
			{
				hit = cursorCoordinates.Y < this.MarkerPosition.Y + this.HitOffset &&
					  cursorCoordinates.Y > this.MarkerPosition.Y - this.HitOffset;
			}

			return hit;
		}

		protected override void GetStartStopPoints(Point MarkerValue, out Point Org, out Point End)
		{
			Org = new Point(0, MarkerValue.Y);
			End = new Point(this.Width, MarkerValue.Y);
		}

		protected override Rectangle GetMarkerRectangle(Point MarkerValue)
		{
			// A 7 pixel high strip centred on the marker, covering the full width.
			return new Rectangle(0, MarkerValue.Y - 3, this.Width, 7);
		}
	}
}
