namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Summary description for AnchorStyles.
	/// </summary>
	public enum AnchorStyles
	{
		/// <summary>
		///	No Anchoring
		/// </summary>
		None	= 0x0,
		/// <summary>
		///	Anchored to the top line
		/// </summary>
		Top		= 0x1,
		/// <summary>
		///	Anchored to the bottom line
		/// </summary>
		Bottom	= 0x2,
		/// <summary>
		///	Anchored to the left line
		/// </summary>
		Left	= 0x4,
		/// <summary>
		///	Anchored to the right line
		/// </summary>
		Right	= 0x8,
		/// <summary>
		///	All anchored
		/// </summary>
		All		= Top | Bottom | Left | Right
	}
}
