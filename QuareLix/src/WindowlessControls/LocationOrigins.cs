namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Defines a set of points used to anchor a windowless control position.
	/// </summary>
	public enum LocationOrigins : int
	{
		/// <summary>
		/// Top left of the windowless control.
		/// </summary>
		TopLeft,
		/// <summary>
		/// Top center of the windowless control.
		/// </summary>
		TopCenter,
		/// <summary>
		/// Top right of the windowless control.
		/// </summary>
		TopRight,
		/// <summary>
		/// Center left of the windowless control.
		/// </summary>
		CenterLeft,
		/// <summary>
		/// center of the windowless control.
		/// </summary>
		Center,
		/// <summary>
		/// Center right of the windowless control.
		/// </summary>
		CenterRight,
		/// <summary>
		/// Bottom left of the windowless control.
		/// </summary>
		BottomLeft,
		/// <summary>
		/// Bottom center of the windowless control.
		/// </summary>
		BottomCenter,
		/// <summary>
		/// Bottom right of the windowless control.
		/// </summary>
		BottomRight
	}
}
