namespace QuareLix.WindowlessControls.Markers
{
	/// <summary>
	/// Description résumée de OnMarkerChangeProperties.
	/// </summary>
	public delegate void OnMarkerChangeProperties();
}
