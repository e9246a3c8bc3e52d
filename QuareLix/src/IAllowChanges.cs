namespace QuareLix
{
	/// <summary>
	/// Description résumée de IAllowChanges.
	/// </summary>
	public interface IAllowChanges
	{
		/// <summary>
		/// Returns whether the given list view may change its selection.
		/// </summary>
		bool AllowSelectionChange(AvListView listView);

	}
}
