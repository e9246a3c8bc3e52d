namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Summary description for DockStyle.
	/// </summary>
	public enum DockStyle
	{
		/// <summary>
		///	The control is not docked.
		/// </summary>
		None		= 0x0,
		/// <summary>
		///	Docked to the left edge
		/// </summary>
		Left		= 0x1,
		/// <summary>
		///	Docked to the right edge
		/// </summary>
		Right		= 0x2,
		/// <summary>
		///	Docked to the top edge
		/// </summary>
		Top			= 0x3,
		/// <summary>
		///	Docked to the bottom edge
		/// </summary>
		Bottom		= 0x4,
		/// <summary>
		///	Docked to fill all available space
		/// </summary>
		Fill		= 0x5
	}
}
