using System;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Delegate used for windowless control paint events
	/// </summary>
	public delegate void WLCPaintEventHandler(object sender, WLCPaintEventArgs e);
}
