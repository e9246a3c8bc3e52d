namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Defines the color filter that can be applied to an image.
	/// </summary>
	public enum ColorFilters
	{
		/// <summary>
		/// No filtering applied.
		/// </summary>
		None,
		/// <summary>
		/// All darker of a defined threshold are set to black.
		/// </summary>
		BlackOnWhite,
		/// <summary>
		/// All lighter of a defined threshold are set to white.
		/// </summary>
		WhiteOnBlack,
		/// <summary>
		/// Gray scale color applied.
		/// </summary>
		Monochrome,
		/// <summary>
		/// Inverse colors 
		/// </summary>
		Inverted
	}
}
