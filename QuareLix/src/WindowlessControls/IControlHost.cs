namespace QuareLix.WindowlessControls
{
	using System.Windows.Forms;

	/// <summary>
	/// Description résumée de IControlHost.
	/// </summary>
	public interface IControlHost
	{
		/// <summary>
		/// Called when a mouse handler takes or gives up mouse capture.
		/// </summary>
		void OnCaptureMouse(IMouseEventHandler e);
		void OnReleaseMouse(IMouseEventHandler e);
	}
}
