/*
 * Lets a property source attach to a control, report visibility and refresh.
 */
using System.Windows.Forms;

namespace ModesBLL
{
	public interface IPropertiesBLL
	{
		void HookToControl(Control parent);
		bool ShouldBeShown { get; }
		void Refresh();
	}
}
