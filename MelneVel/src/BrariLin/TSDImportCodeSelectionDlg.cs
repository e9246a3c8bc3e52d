using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrariLin
{
	/// <summary>
	/// Asks for the site code of a record whose identifier is not a valid PoP site code ("HEAD" or
	/// "TPnn"). It shows the record's current identifier, comment, mode, date and file name; OK,
	/// enabled only for a valid code, hands back the code typed in NewSiteId.
	/// </summary>
	public class TSDImportCodeSelectionDlg : Form
	{
		private Label mInfo = new Label();
		private TextBox mNewSiteId = new TextBox();
		private Button mOk = new Button();
		private Button mCancel = new Button();

		private string mOldSiteId = "";
		private string mComment = "";
		private string mModeName = "";
		private string mDate = "";
		private string mFileName = "";

		public TSDImportCodeSelectionDlg()
		{
			Text = "Site code";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(380, 190);

			mInfo.SetBounds(12, 12, 356, 100);
			mNewSiteId.SetBounds(12, 120, 120, 20);
			mNewSiteId.MaxLength = 4;
			mNewSiteId.CharacterCasing = CharacterCasing.Upper;
			mNewSiteId.TextChanged += delegate { mOk.Enabled = IsSiteCode(mNewSiteId.Text); };
			mOk.Text = "OK";
			mOk.DialogResult = DialogResult.OK;
			mOk.Enabled = false;
			mOk.SetBounds(212, 155, 75, 23);
			mCancel.Text = "Cancel";
			mCancel.DialogResult = DialogResult.Cancel;
			mCancel.SetBounds(293, 155, 75, 23);
			AcceptButton = mOk;
			CancelButton = mCancel;
			Controls.AddRange(new Control[] { mInfo, mNewSiteId, mOk, mCancel });
		}

		public string OldSiteId
		{
			get { return mOldSiteId; }
			set { mOldSiteId = value; mNewSiteId.Text = value; ShowInfo(); }
		}

		public string Comment
		{
			get { return mComment; }
			set { mComment = value; ShowInfo(); }
		}

		public string ModeName
		{
			get { return mModeName; }
			set { mModeName = value; ShowInfo(); }
		}

		public string Date
		{
			get { return mDate; }
			set { mDate = value; ShowInfo(); }
		}

		public string FileName
		{
			get { return mFileName; }
			set { mFileName = value; ShowInfo(); }
		}

		/// <summary>
		/// The site code typed by the user: "HEAD" or "TP" and two digits.
		/// </summary>
		public string NewSiteId
		{
			get { return mNewSiteId.Text; }
		}

		private static bool IsSiteCode(string code)
		{
			return code == "HEAD" || (code.Length == 4 && code.StartsWith("TP") && Char.IsDigit(code[2]) && Char.IsDigit(code[3]));
		}

		private void ShowInfo()
		{
			mInfo.Text = string.Format(
				"The site code \"{0}\" of this record is not valid. Enter HEAD or TPnn.\n\nFile: {1}\nMode: {2}\nDate: {3}\nComment: {4}",
				mOldSiteId, mFileName, mModeName, mDate, mComment);
		}
	}
}
