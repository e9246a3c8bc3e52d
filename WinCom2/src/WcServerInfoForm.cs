/*
 * Fills a headerless two-column list with a bold row for each section and indented name/value
 * rows, then shows the form as a dialog. The parsed firmware and hardware replies are passed in,
 * and either may be null.
 */
using System;
using System.Windows.Forms;
using TaldeTro.RenvaVex.GeneralCommandParsers;

namespace WinCom2
{
	/// <summary>
	/// Shows the instrument's firmware version and hardware configuration as the instrument
	/// reported them; a reply that did not come is shown as not available.
	/// </summary>
	public class WcServerInfoForm : System.Windows.Forms.Form
	{
		private ListView	listInfo;
		private Button		buttonOK;

		public WcServerInfoForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The list is cleared first, so reusing one form for several calls never leaves stale
		/// rows.
		/// </summary>
		public DialogResult ShowDialog(FirmwareVersionMessageParser version, HardwareConfigMessageParser hardware)
		{
			listInfo.Items.Clear();
			AddGroup("Firmware");
			if (version != null)
			{
				AddRow("Version", version.VersionName);
				// Numeric and enum values are converted with ToString. The hardware values below
				// are passed as already-formed strings.
				AddRow("Monitoring version", version.MonitoringVersion.ToString());
				AddRow("Protocol version", version.ProtocolVersion.ToString());
				AddRow("Operating system", version.OsType.ToString());
			}
			else
				AddRow("", "Not available");
			AddGroup("Hardware");
			if (hardware != null)
			{
				AddRow("System type", hardware.SystemType);
				AddRow("Serial number", hardware.SystemSerialNumber);
				AddRow("Calibration date", hardware.SystemCalibrationDate);
				AddRow("Maximum frequency", hardware.GetMaximumFrequency());
				AddRow("QAM module", hardware.GetQamModuleName());
			}
			else
				AddRow("", "Not available");
			// Escape triggers the OK button, so it returns OK. Closing from the title bar returns
			// Cancel.
			return ShowDialog();
		}

		private void AddGroup(string title)
		{
			// Adding a string fills only the first column. The bold font is derived from the
			// list's own font, so it keeps the same size.
			ListViewItem item = listInfo.Items.Add(title);
			item.Font = new System.Drawing.Font(listInfo.Font, System.Drawing.FontStyle.Bold);
		}

		private void AddRow(string name, string value)
		{
			// Four leading spaces indent the name under its group row, and the value goes in the
			// second column.
			listInfo.Items.Add(new ListViewItem(new string[] { "    " + name, value }));
		}

		private void InitializeComponent()
		{
			this.listInfo = new ListView();
			this.listInfo.Columns.Add("Item", 140, HorizontalAlignment.Left);
			this.listInfo.Columns.Add("Value", 200, HorizontalAlignment.Left);
			this.listInfo.FullRowSelect = true;
			this.listInfo.HeaderStyle = ColumnHeaderStyle.None;
			this.listInfo.Location = new System.Drawing.Point(12, 12);
			this.listInfo.Size = new System.Drawing.Size(350, 220);
			this.listInfo.View = View.Details;
			this.Controls.Add(this.listInfo);
			this.buttonOK = new Button();
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(287, 242);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.Controls.Add(this.buttonOK);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(374, 277);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Device information";
		}
	}
}
