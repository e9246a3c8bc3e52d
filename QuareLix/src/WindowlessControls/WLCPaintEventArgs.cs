using System;
using System.Drawing;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Paint arguments of a windowless control: the shared drawing surface and where the
	/// control's client origin lies on it.
	/// </summary>
	public class WLCPaintEventArgs : EventArgs
	{
		private Graphics mGraphics;
		private Point mDrawingOrigin;

		public WLCPaintEventArgs(Graphics graphics, Point drawingOrigin)
		{
			mGraphics = graphics;
			mDrawingOrigin = drawingOrigin;
		}

		public Graphics Graphics
		{
			get { return mGraphics; }
		}

		public Point DrawingOrigin
		{
			get { return mDrawingOrigin; }
		}
	}
}
