using System.Drawing;
using System.Windows.Forms;

namespace QuareLix
{
	/// <summary>
	/// The drop-down dialog of PropertyEditor: a property grid over the edited value.
	/// </summary>
	public class PropertyEditorForm : Form
	{
		public PropertyGrid propertyGrid;

		public PropertyEditorForm()
		{
			this.propertyGrid = new PropertyGrid();
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.propertyGrid);
			this.ClientSize = new Size(300, 400);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
