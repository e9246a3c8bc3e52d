using System;
using System.Drawing;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// The part of the drawing surface, in surface coordinates, that must be repainted.
	/// </summary>
	public class InvalidateRegionEventArgs : EventArgs
	{
		private Region mRegion;

		public InvalidateRegionEventArgs(Region region)
		{
			mRegion = region;
		}

		public Region Region
		{
			get { return mRegion; }
		}
	}
}
