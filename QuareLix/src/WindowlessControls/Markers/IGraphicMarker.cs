/*
 * Declares a graphic marker with settable bounds and position, and an event for property changes.
 */
namespace QuareLix.WindowlessControls.Markers
{
	using System.Drawing;

	/// <summary>
	/// Description résumée de IGraphicMarker.
	/// </summary>
	public interface IGraphicMarker
	{
		event OnMarkerChangeProperties MarkerChangePropertiesEvent;

		Rectangle Bounds
		{
			get;
			set;
		}

		Point MarkerPosition
		{
			get;
			set;
		}
	}
}
