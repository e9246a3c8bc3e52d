/*
 * Windowless control that outlines its client area, keeping the border colour in ForeColor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Summary description for Border.
	/// </summary>
	public class Border : WindowlessControl
	{
		private int mPenWidth = 2;

		public Border()
		{
			BorderColor = ObroTo.RalroroColors.Border;
		}

		public int Thickness
		{
			get{return mPenWidth;}
			set{mPenWidth = value;}
		}

		public Color BorderColor
		{
			get {return ForeColor;}
			set {ForeColor = value;}
		}

		protected override void OnPaint(WLCPaintEventArgs e)
		{
			// Draw our control
			using(Pen p = new Pen(GetDrawingColor(BorderColor, false), Thickness))
			{
				Rectangle rect = ClientRectangle;
				// The pen is Thickness wide, and the client rectangle is mapped to drawing
				// coordinates before the base paint runs.
				e.Graphics.DrawRectangle(p, ClientToDrawing(e.DrawingOrigin, rect));
			}

			base.OnPaint (e);
		}
	}
}
