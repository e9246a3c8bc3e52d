/*
 * Builds a fixed-size About dialog in code and fills its labels from the application's product,
 * version and company attributes. On OK it checks the service key field, then closes.
 */
using System;
using System.Windows.Forms;
using AvTimedKeyGen;

namespace WinCom2
{
	/// <summary>
	/// About box: product, version and company. A service key of the day entered here toggles the
	/// private features of the main window; any other key changes nothing.
	/// </summary>
	public class WcAbout : System.Windows.Forms.Form
	{
		private WinCom2Form	mMainForm;
		private Label		labelProduct;
		private Label		labelVersion;
		private Label		labelCompany;
		private Label		labelKey;
		private TextBox		textKey;
		private Button		buttonOK;

		public WcAbout(WinCom2Form mainForm)
		{
			mMainForm = mainForm;
			InitializeComponent();
			labelProduct.Text = Application.ProductName;
			labelVersion.Text = "Version " + Application.ProductVersion;
			labelCompany.Text = Application.CompanyName;
		}

		/// <summary>
		/// Both Enter and Escape reach this handler, because the OK button is both the AcceptButton
		/// and the CancelButton.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Trimming and upper-casing let padded or lower-case input match. The expected key is
			// generated from today's local date, so it changes from day to day.
			if (textKey.Text.Trim().ToUpper() == AvTkg.GenerateKey(DateTime.Today))
				mMainForm.OnUnlockPrivateFeatures();
			// The box closes whether or not the key matched.
			Close();
		}

		/// <summary>
		/// Places a 270×18 label at x=12 and adds it to Controls; callers only adjust its text,
		/// font or size afterwards.
		/// </summary>
		private Label AddLabel(int top)
		{
			Label label = new Label();
			label.Location = new System.Drawing.Point(12, top);
			label.Size = new System.Drawing.Size(270, 18);
			Controls.Add(label);
			return label;
		}

		private void InitializeComponent()
		{
			this.labelProduct = AddLabel(12);
			this.labelProduct.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.labelVersion = AddLabel(34);
			this.labelCompany = AddLabel(56);
			this.labelKey = AddLabel(91);
			this.labelKey.Text = "Service key:";
			this.labelKey.Size = new System.Drawing.Size(80, 18);
			this.textKey = new TextBox();
			this.textKey.Location = new System.Drawing.Point(96, 88);
			this.textKey.Size = new System.Drawing.Size(100, 20);
			this.Controls.Add(this.textKey);
			this.buttonOK = new Button();
			this.buttonOK.Location = new System.Drawing.Point(207, 120);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.Controls.Add(this.buttonOK);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(294, 155);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
		}
	}
}
