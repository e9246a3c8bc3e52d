namespace QuareLix
{
	using System.Drawing;

	/// <summary>
	/// Summary description for ILocationConverter.
	/// </summary>
	public interface ILocationConverter
	{
		/// <summary>
		/// Maps a point from one coordinate space to another, in integer and float forms.
		/// </summary>
		Point ConvertLocation(Point source);
		PointF ConvertLocation(PointF source);
	}
}
