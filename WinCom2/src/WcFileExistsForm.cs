/*
 * Builds a prompt that names the existing file and shows four buttons in a row. Each button
 * carries its OVERWRITE_TYPE in Tag, and one shared click handler copies that tag into the result
 * and closes the form.
 */
using System;
using System.Windows.Forms;

namespace WinCom2
{
	/// <summary>
	/// Asks what to do with a file that already exists where a copy or transfer would write it.
	/// OverwriteType holds the answer; closing the box without one counts as Cancel.
	/// </summary>
	public class WcFileExistsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// This form never assigns Unknown: the field starts at Cancel, and only button tags
		/// replace it.
		/// </summary>
		public enum OVERWRITE_TYPE
		{
			Unknown = 0,
			Overwrite,
			OverwriteAll,
			Skip,
			Cancel
		}

		private OVERWRITE_TYPE	mOverwriteType = OVERWRITE_TYPE.Cancel;
		private Label			labelMessage;
		private Button			buttonOverwrite;
		private Button			buttonOverwriteAll;
		private Button			buttonSkip;
		private Button			buttonCancel;

		public WcFileExistsForm(string fileName)
		{
			InitializeComponent();
			labelMessage.Text = String.Format("The file \"{0}\" already exists.\n\nDo you want to replace it?", fileName);
		}

		public OVERWRITE_TYPE OverwriteType
		{
			get { return mOverwriteType; }
		}

		private void OnAnswer(object sender, EventArgs e)
		{
			// The unboxing cast works only for buttons made by NewButton. Any other sender wired
			// here would throw InvalidCastException.
			mOverwriteType = (OVERWRITE_TYPE)((Button)sender).Tag;
			Close();
		}

		/// <summary>
		/// Buttons are 88 wide and placed 94 apart at lefts 12, 106, 200 and 294, leaving 6-pixel
		/// gaps. Escape clicks Cancel, so the result is set explicitly.
		/// </summary>
		private Button NewButton(string text, OVERWRITE_TYPE answer, int left)
		{
			Button button = new Button();
			button.Text = text;
			button.Tag = answer;
			button.Location = new System.Drawing.Point(left, 84);
			button.Size = new System.Drawing.Size(88, 23);
			button.Click += new EventHandler(OnAnswer);
			Controls.Add(button);
			return button;
		}

		private void InitializeComponent()
		{
			this.labelMessage = new Label();
			this.labelMessage.Location = new System.Drawing.Point(12, 12);
			this.labelMessage.Size = new System.Drawing.Size(370, 64);
			this.Controls.Add(this.labelMessage);
			this.buttonOverwrite = NewButton("&Overwrite", OVERWRITE_TYPE.Overwrite, 12);
			this.buttonOverwriteAll = NewButton("Overwrite &all", OVERWRITE_TYPE.OverwriteAll, 106);
			this.buttonSkip = NewButton("&Skip", OVERWRITE_TYPE.Skip, 200);
			this.buttonCancel = NewButton("Cancel", OVERWRITE_TYPE.Cancel, 294);
			this.AcceptButton = this.buttonOverwrite;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(394, 119);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "File exists";
		}
	}
}
