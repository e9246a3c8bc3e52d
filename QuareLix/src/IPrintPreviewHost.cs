using System.Windows.Forms;

namespace QuareLix
{
	/// <summary>
	/// Summary description for IPrintPreviewHost.
	/// </summary>
	public interface IPrintPreviewHost
	{
		/// <summary>
		/// Displays the given preview control in the host; Close dismisses it.
		/// </summary>
		void Show(Control printPreviewControl);

		void Close();
	}
}
