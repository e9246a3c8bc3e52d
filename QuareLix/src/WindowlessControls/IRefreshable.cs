namespace QuareLix.WindowlessControls
{
	using System.Drawing;

	/// <summary>
	/// Description résumée de IRefreshable.
	/// </summary>
	public interface IRefreshable
	{
		/// <summary>
		/// The area the control covers; Refresh redraws the given part of it.
		/// </summary>
		Region Region
		{
			get;
		}

		void Refresh(Region toRefreshRegion);
	}
}
