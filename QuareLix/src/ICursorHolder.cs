using System.Windows.Forms;

namespace QuareLix
{
	/// <summary>
	/// Summary description for ICursorHolder.
	/// </summary>
	public interface ICursorHolder
	{
		/// <summary>
		/// Lets an object report and change the mouse cursor it shows.
		/// </summary>
		Cursor Cursor
		{
			get;
			set;
		}
	}
}
