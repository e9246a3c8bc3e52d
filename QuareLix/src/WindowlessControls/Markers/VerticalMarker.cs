/*
 * Draws a marker as a vertical line at the marker's X, running from 0 to the control's height,
 * with a 7-pixel-wide rectangle around it and a hit band of HitOffset pixels on either side.
 */
namespace QuareLix.WindowlessControls.Markers
{
	using System.Drawing;
	using System.Windows.Forms;
	using ObroTo;

	/// <summary>
	/// Description résumée de VerticalMarker.
	/// </summary>
	public class VerticalMarker : Marker
	{
		public VerticalMarker()
		{
			this.ForeColor = RalroroColors.MarkerColor;
			this.HitOffset = 5;
			this.Cursor = Cursors.VSplit;
		}

		protected override bool HitTest(System.Drawing.Point cursorCoordinates)
		{
			bool hit = false;

			if(base.HitTest(cursorCoordinates))
			{
				// The comparisons are strict and apply only after the base test passes: with
				// HitOffset 5 and marker X 100, only X 96 to 104 hit.
				hit = cursorCoordinates.X < this.MarkerPosition.X + this.HitOffset &&
					  cursorCoordinates.X > this.MarkerPosition.X - this.HitOffset;
			}

			return hit;
		}

		protected override void GetStartStopPoints(Point MarkerValue, out Point Org, out Point End)
		{
			Org = new Point();
			End = new Point();

			Org.X = MarkerValue.X;
			Org.Y = 0;
			End.X = MarkerValue.X;
			End.Y = this.Height;
		}

		protected override System.Drawing.Rectangle GetMarkerRectangle(Point MarkerValue)
		{
			// The rectangle is centred on X and runs from X-3 to X+3, which is 7 pixels.
			return new Rectangle(MarkerValue.X - 3, 0, 7, this.Height);
		}
	}
}
