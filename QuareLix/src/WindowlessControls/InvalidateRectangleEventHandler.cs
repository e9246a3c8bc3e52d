namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Event that triggers when a part of a control is marked as invalid and requires refreshing.
	/// </summary>
	public delegate void InvalidateRectangleEventHandler(object sender, InvalidateRectangleEventArgs e);
}
