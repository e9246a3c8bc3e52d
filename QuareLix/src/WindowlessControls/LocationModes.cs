namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Summary description for LocationModes.
	/// </summary>
	public enum LocationModes
	{
		/// <summary>
		/// Tells whether a position is taken as relative or absolute.
		/// </summary>
		Relative,
		Absolute
	}
}
