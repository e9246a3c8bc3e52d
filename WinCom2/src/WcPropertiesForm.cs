/*
 * Wraps each text box's Text in a string property, so the caller sets all five before showing the
 * form and reads them back afterwards. OK and Cancel return their DialogResult directly, and no
 * field is validated.
 */
using System;
using System.Windows.Forms;

namespace WinCom2
{
	/// <summary>
	/// Shows a trace's file name, date and mode, and lets the comment and site id be edited; the
	/// caller reads those two back after OK.
	/// </summary>
	public class WcPropertiesForm : System.Windows.Forms.Form
	{
		private TextBox textFileName;
		private TextBox textDate;
		private TextBox textMode;
		private TextBox textSiteId;
		private TextBox textComment;
		private Button buttonOK;
		private Button buttonCancel;

		public WcPropertiesForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The setters can be used right after construction, because the constructor has already
		/// created the boxes.
		/// </summary>
		public string FileName
		{
			get { return textFileName.Text; }
			set { textFileName.Text = value; }
		}

		public string Date
		{
			get { return textDate.Text; }
			set { textDate.Text = value; }
		}

		public string Mode
		{
			get { return textMode.Text; }
			set { textMode.Text = value; }
		}

		public string SiteId
		{
			get { return textSiteId.Text; }
			set { textSiteId.Text = value; }
		}

		public string Comment
		{
			get { return textComment.Text; }
			set { textComment.Text = value; }
		}

		/// <summary>
		/// The caption is shifted 3 pixels down to line up with the box's text. Rows start 28
		/// apart: 12, 40, 68, 96, 124.
		/// </summary>
		private TextBox AddField(string label, int top, bool readOnly)
		{
			Label caption = new Label();
			caption.Text = label;
			caption.Location = new System.Drawing.Point(12, top + 3);
			caption.Size = new System.Drawing.Size(70, 16);
			TextBox field = new TextBox();
			// ReadOnly only blocks typing; the FileName, Date and Mode setters still change these
			// boxes.
			field.ReadOnly = readOnly;
			field.Location = new System.Drawing.Point(86, top);
			field.Size = new System.Drawing.Size(296, 20);
			Controls.Add(caption);
			Controls.Add(field);
			return field;
		}

		/// <summary>
		/// The comment box is resized to 60 high, so it ends at y=184, above the buttons at 196.
		/// Focus starts on the site id, the first editable field.
		/// </summary>
		private void InitializeComponent()
		{
			this.textFileName = AddField("File:", 12, true);
			this.textDate = AddField("Date:", 40, true);
			this.textMode = AddField("Mode:", 68, true);
			this.textSiteId = AddField("Site id:", 96, false);
			this.textComment = AddField("Comment:", 124, false);
			this.textComment.Multiline = true;
			this.textComment.Size = new System.Drawing.Size(296, 60);
			this.buttonOK = new Button();
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(226, 196);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.Controls.Add(this.buttonOK);
			this.buttonCancel = new Button();
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(307, 196);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.Controls.Add(this.buttonCancel);
			this.ActiveControl = this.textSiteId;
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(394, 231);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Trace properties";
		}
	}
}
