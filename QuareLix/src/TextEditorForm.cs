/*
 * Shows a text in a resizable dialog and returns it, edited or not, through EditedText. The caller
 * sets AllowEdition and EditedText before showing the dialog and reads EditedText after it closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuareLix
{
	/// <summary>
	/// The dialog of TextEditor: a multi-line text box, read-only unless AllowEdition is set,
	/// and an OK button.
	/// </summary>
	public class TextEditorForm : Form
	{
		private TextBox textBox;
		private Button buttonOK;

		public TextEditorForm()
		{
			this.textBox = new TextBox();
			this.textBox.Multiline = true;
			this.textBox.ScrollBars = ScrollBars.Both;
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonOK = new Button();
			this.buttonOK.Text = "OK";
			// This DialogResult closes a modal dialog with OK without any click handler.
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Dock = System.Windows.Forms.DockStyle.Bottom;
			// Adding the Fill text box before the Bottom button lets the button take the bottom
			// strip and the text box the rest.
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.buttonOK);
			this.ClientSize = new Size(400, 300);
			this.StartPosition = FormStartPosition.CenterParent;
		}

		public bool AllowEdition
		{
			get { return !this.textBox.ReadOnly; }
			set { this.textBox.ReadOnly = !value; }
		}

		public string EditedText
		{
			get { return this.textBox.Text; }
			set { this.textBox.Text = value; }
		}
	}
}
