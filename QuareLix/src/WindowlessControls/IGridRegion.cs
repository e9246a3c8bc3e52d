namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Description résumée de IGridRegion.
	/// </summary>
	public interface IGridRegion
	{
		/// <summary>
		/// Returns an integer identifying the region at the given point.
		/// </summary>
		int			InRegion(int x, int y);
	}
}
