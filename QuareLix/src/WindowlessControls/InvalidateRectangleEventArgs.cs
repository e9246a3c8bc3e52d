using System;
using System.Drawing;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// The rectangle of the drawing surface that must be repainted.
	/// </summary>
	public class InvalidateRectangleEventArgs : EventArgs
	{
		private Rectangle mRectangle;

		public InvalidateRectangleEventArgs(Rectangle rectangle)
		{
			mRectangle = rectangle;
		}

		public Rectangle Rectangle
		{
			get { return mRectangle; }
		}
	}
}
