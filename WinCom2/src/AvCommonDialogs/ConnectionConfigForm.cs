/*
 * Fills the fields from the selected device and writes each field change straight into that device
 * or its channel. The name is taken only by ValidateDevice, which runs before the selection moves,
 * before a new device is added and on OK. mLoading keeps the handlers from acting while ShowDevice
 * fills the fields. Throughout, list item i shows the name of mConnections[i], and IndexOf and
 * ShowDevice both rely on that pairing.
 */
using System;
using System.Windows.Forms;
using ObroTo.Xml;

namespace AvCommonDialogs
{
	/// <summary>
	/// Edits the device list: add, remove and change devices (name, model, channel with its
	/// TCP/IP or serial settings, identifiers, retries). Changes are made on the devices
	/// themselves; OK saves the list, Cancel reloads it from its file.
	/// </summary>
	public class ConnectionConfigForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The order here matches the combo's items, so a combo index and an array index are the
		/// same.
		/// </summary>
		private static readonly AvDevice.DeviceModels[] mModels = new AvDevice.DeviceModels[] {
			AvDevice.DeviceModels.AT2500, AvDevice.DeviceModels.AT2500LX,
			AvDevice.DeviceModels.AT4500, AvDevice.DeviceModels.AV900, AvDevice.DeviceModels.WinCom2000 };
		/// <summary>
		/// Same order as the channel combo, where TCPIP is shown as "TCP/IP".
		/// </summary>
		private static readonly AvCommunicationChannel.ChannelTypes[] mChannels = new AvCommunicationChannel.ChannelTypes[] {
			AvCommunicationChannel.ChannelTypes.TCPIP, AvCommunicationChannel.ChannelTypes.COM1,
			AvCommunicationChannel.ChannelTypes.COM2, AvCommunicationChannel.ChannelTypes.COM3,
			AvCommunicationChannel.ChannelTypes.COM4 };
		private static readonly uint[] mBaudRates = new uint[] { 9600, 19200, 38400, 57600, 115200 };

		private AvDeviceConfigurations	mConnections;
		private AvDevice				mDevice = null;
		/// <summary>
		/// True while the code itself sets fields or the selection, so change handlers ignore those
		/// changes.
		/// </summary>
		private bool					mLoading = false;

		private ListBox listDevices;
		private Button buttonNew;
		private Button buttonDelete;
		private Label labelName;
		private TextBox textName;
		private Label labelModel;
		private ComboBox comboModel;
		private Label labelChannel;
		private ComboBox comboChannel;
		private Label labelAddress;
		private TextBox textAddress;
		private Label labelPort;
		private NumericUpDown numPort;
		private Label labelBaudRate;
		private ComboBox comboBaudRate;
		private Label labelLocalID;
		private NumericUpDown numLocalID;
		private Label labelRemoteID;
		private NumericUpDown numRemoteID;
		private Label labelRetryCount;
		private NumericUpDown numRetryCount;
		private Label labelRetryDelay;
		private NumericUpDown numRetryDelay;
		private Button buttonOK;
		private Button buttonCancel;

		public ConnectionConfigForm(AvDeviceConfigurations connections)
		{
			mConnections = connections;
			InitializeComponent();
			foreach (AvDevice.DeviceModels model in mModels)
				comboModel.Items.Add(model);
			foreach (AvCommunicationChannel.ChannelTypes channel in mChannels)
				comboChannel.Items.Add(channel == AvCommunicationChannel.ChannelTypes.TCPIP ? "TCP/IP" : channel.ToString());
			foreach (uint baudRate in mBaudRates)
				comboBaudRate.Items.Add(baudRate);
			foreach (AvDevice device in mConnections)
				listDevices.Items.Add(device.Name);
		}

		/// <summary>
		/// The device selected when the dialog opens, and the one selected when it closed with OK
		/// (null when the list is empty).
		/// </summary>
		public string LastSelectionName
		{
			get { return (mDevice != null) ? mDevice.Name : null; }
			set
			{
				// A name not in the list leaves the selection as it is. A selection set here is
				// shown when the dialog loads.
				AvDevice device = (value != null) ? mConnections[value] : null;
				if (device != null)
					listDevices.SelectedIndex = IndexOf(device);
			}
		}

		/// <summary>
		/// Finds the device by reference and returns -1 when it is not in the list.
		/// </summary>
		private int IndexOf(AvDevice device)
		{
			for (int i = 0; i < mConnections.Count; i++)
				if (mConnections[i] == device)
					return i;
			return -1;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// With nothing chosen beforehand, the first device is shown; an empty list shows no
			// device and disables every field.
			if (listDevices.SelectedIndex < 0 && listDevices.Items.Count > 0)
				listDevices.SelectedIndex = 0;
			ShowDevice();
		}

		/// <summary>
		/// A device needs a name of its own: an empty or already used name is refused, and the
		/// name field gets the focus back.
		/// </summary>
		private bool ValidateDevice()
		{
			string message = null;
			// With no device shown there is nothing to check.
			if (mDevice == null)
				return true;
			if (textName.Text.Trim().Length == 0)
				message = "Enter a name for the device.";
			else
			{
				foreach (AvDevice other in mConnections)
					if (other != mDevice && other.Name == textName.Text.Trim())
						message = "Another device is already named \"" + other.Name + "\".";
			}
			if (message != null)
			{
				MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				textName.Focus();
				return false;
			}
			// Only here does the name field reach the device, and the list row is renamed to
			// match.
			mDevice.Name = textName.Text.Trim();
			listDevices.Items[IndexOf(mDevice)] = mDevice.Name;
			return true;
		}

		private void ShowDevice()
		{
			mLoading = true;
			// mLoading stays true to the end, so filling the fields does not write back into the
			// device.
			mDevice = (listDevices.SelectedIndex >= 0) ? mConnections[listDevices.SelectedIndex] : null;
			bool selected = (mDevice != null);
			foreach (Control control in new Control[] { textName, comboModel, comboChannel, textAddress, numPort,
				comboBaudRate, numLocalID, numRemoteID, numRetryCount, numRetryDelay, buttonDelete })
				control.Enabled = selected;
			if (selected)
			{
				AvCommunicationChannel channel = mDevice.Channel;
				textName.Text = mDevice.Name;
				// A value missing from the arrays gives -1, which leaves that combo with no
				// choice.
				comboModel.SelectedIndex = Array.IndexOf(mModels, mDevice.Model);
				comboChannel.SelectedIndex = Array.IndexOf(mChannels, channel.ChannelType);
				textAddress.Text = channel.TCPIP.Address;
				numPort.Value = channel.TCPIP.Port;
				comboBaudRate.SelectedIndex = Array.IndexOf(mBaudRates, channel.Serial.BaudRate);
				numLocalID.Value = channel.LocalID;
				numRemoteID.Value = channel.RemoteID;
				numRetryCount.Value = channel.RetryCount;
				numRetryDelay.Value = channel.RetryDelay;
				// After the loop has enabled all fields, this narrows address and port to Ethernet
				// channels and baud rate to serial ones.
				ShowChannelFields();
			}
			mLoading = false;
		}

		private void ShowChannelFields()
		{
			bool ethernet = mDevice != null && mDevice.Channel.IsEthernet;
			textAddress.Enabled = numPort.Enabled = ethernet;
			comboBaudRate.Enabled = mDevice != null && mDevice.Channel.IsSerial;
		}

		private void listDevices_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores changes made by the code and reselections of the device already shown.
			if (mLoading || (mDevice != null && listDevices.SelectedIndex == IndexOf(mDevice)))
				return;
			if (mDevice != null && !ValidateDevice())
			{
				// When the shown device fails validation, its row is selected again without
				// showing another device.
				mLoading = true;
				listDevices.SelectedIndex = IndexOf(mDevice);
				mLoading = false;
				return;
			}
			ShowDevice();
		}

		private void buttonNew_Click(object sender, EventArgs e)
		{
			if (!ValidateDevice())
				return;
			string name = "New device";
			// Tries "New device", then "New device (2)", "New device (3)" and so on until a name
			// is free.
			for (int i = 2; mConnections.IsNameAlreadyUsed(name); i++)
				name = "New device (" + i + ")";
			AvDevice device = mConnections.CreateNewHardware(name);
			device.Model = AvDevice.DeviceModels.AT2500;
			listDevices.Items.Add(device.Name);
			// The current device has just been validated, so clearing it keeps the selection
			// handler from validating it again.
			mDevice = null;
			listDevices.SelectedIndex = IndexOf(device);
			ShowDevice();
			textName.Focus();
			textName.SelectAll();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			// The delete button is enabled only while a device is shown, so a device is always
			// selected here.
			int index = IndexOf(mDevice);
			mConnections.Remove(mDevice);
			// Cleared before the row is removed, so the selection change shows the next device
			// without validating the deleted one.
			mDevice = null;
			listDevices.Items.RemoveAt(index);
			if (listDevices.Items.Count > 0)
				listDevices.SelectedIndex = Math.Min(index, listDevices.Items.Count - 1);
			ShowDevice();
		}

		private void OnFieldChanged(object sender, EventArgs e)
		{
			if (mLoading || mDevice == null)
				return;
			AvCommunicationChannel channel = mDevice.Channel;
			if (sender == comboModel && comboModel.SelectedIndex >= 0)
				mDevice.Model = mModels[comboModel.SelectedIndex];
			else if (sender == comboChannel && comboChannel.SelectedIndex >= 0)
			{
				channel.ChannelType = mChannels[comboChannel.SelectedIndex];
				if (channel.IsSerial)
					channel.Serial.ComPortNumber = (byte)(channel.ChannelType - AvCommunicationChannel.ChannelTypes.COM1 + 1);
				ShowChannelFields();
			}
			else if (sender == textAddress)
				channel.TCPIP.Address = textAddress.Text.Trim();
			else if (sender == numPort)
				channel.TCPIP.Port = (ushort)numPort.Value;
			else if (sender == comboBaudRate && comboBaudRate.SelectedIndex >= 0)
				channel.Serial.BaudRate = mBaudRates[comboBaudRate.SelectedIndex];
			else if (sender == numLocalID)
				channel.LocalID = (byte)numLocalID.Value;
			else if (sender == numRemoteID)
				channel.RemoteID = (byte)numRemoteID.Value;
			else if (sender == numRetryCount)
				channel.RetryCount = (byte)numRetryCount.Value;
			else if (sender == numRetryDelay)
				channel.RetryDelay = (byte)numRetryDelay.Value;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (!ValidateDevice())
				return;
			mConnections.Save();
			DialogResult = DialogResult.OK;
		}

		protected override void OnClosed(EventArgs e)
		{
			// Changes were made on the devices themselves: anything but OK drops them.
			if (DialogResult != DialogResult.OK && mConnections.FileName != null)
				mConnections.Load(mConnections.FileName);
			base.OnClosed(e);
		}

		private void AddField(Label label, string text, Control field, int top)
		{
			label.Text = text;
			label.Location = new System.Drawing.Point(184, top + 3);
			label.Size = new System.Drawing.Size(96, 16);
			field.Location = new System.Drawing.Point(284, top);
			field.Size = new System.Drawing.Size(160, 20);
			Controls.Add(label);
			Controls.Add(field);
		}

		private NumericUpDown NewNumber(int maximum)
		{
			NumericUpDown number = new NumericUpDown();
			number.Maximum = maximum;
			// Every number field reports its changes to OnFieldChanged.
			number.ValueChanged += new EventHandler(OnFieldChanged);
			return number;
		}

		/// <summary>
		/// The name field has no change handler, since the name is taken only when the device is
		/// validated.
		/// </summary>
		private void InitializeComponent()
		{
			this.listDevices = new ListBox();
			this.buttonNew = new Button();
			this.buttonDelete = new Button();
			this.labelName = new Label();
			this.textName = new TextBox();
			this.labelModel = new Label();
			this.comboModel = new ComboBox();
			this.labelChannel = new Label();
			this.comboChannel = new ComboBox();
			this.labelAddress = new Label();
			this.textAddress = new TextBox();
			this.labelPort = new Label();
			this.numPort = NewNumber(65535);
			this.labelBaudRate = new Label();
			this.comboBaudRate = new ComboBox();
			this.labelLocalID = new Label();
			this.numLocalID = NewNumber(255);
			this.labelRemoteID = new Label();
			this.numRemoteID = NewNumber(255);
			this.labelRetryCount = new Label();
			this.numRetryCount = NewNumber(255);
			this.labelRetryDelay = new Label();
			this.numRetryDelay = NewNumber(255);
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			// 
			// listDevices
			// 
			this.listDevices.Location = new System.Drawing.Point(8, 8);
			this.listDevices.Size = new System.Drawing.Size(164, 238);
			this.listDevices.SelectedIndexChanged += new EventHandler(this.listDevices_SelectedIndexChanged);
			this.Controls.Add(this.listDevices);
			// 
			// buttonNew, buttonDelete
			// 
			this.buttonNew.Location = new System.Drawing.Point(8, 252);
			this.buttonNew.Size = new System.Drawing.Size(80, 23);
			this.buttonNew.Text = "&New";
			this.buttonNew.Click += new EventHandler(this.buttonNew_Click);
			this.Controls.Add(this.buttonNew);
			this.buttonDelete.Location = new System.Drawing.Point(92, 252);
			this.buttonDelete.Size = new System.Drawing.Size(80, 23);
			this.buttonDelete.Text = "&Delete";
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			this.Controls.Add(this.buttonDelete);
			// 
			// device fields
			// 
			this.comboModel.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboModel.SelectedIndexChanged += new EventHandler(this.OnFieldChanged);
			this.comboChannel.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboChannel.SelectedIndexChanged += new EventHandler(this.OnFieldChanged);
			this.textAddress.TextChanged += new EventHandler(this.OnFieldChanged);
			this.comboBaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBaudRate.SelectedIndexChanged += new EventHandler(this.OnFieldChanged);
			AddField(this.labelName, "Name:", this.textName, 8);
			AddField(this.labelModel, "Model:", this.comboModel, 36);
			AddField(this.labelChannel, "Channel:", this.comboChannel, 64);
			AddField(this.labelAddress, "IP address:", this.textAddress, 92);
			AddField(this.labelPort, "Port:", this.numPort, 120);
			AddField(this.labelBaudRate, "Baud rate:", this.comboBaudRate, 148);
			AddField(this.labelLocalID, "Local ID:", this.numLocalID, 176);
			AddField(this.labelRemoteID, "Remote ID:", this.numRemoteID, 204);
			AddField(this.labelRetryCount, "Retries:", this.numRetryCount, 232);
			AddField(this.labelRetryDelay, "Retry delay (s):", this.numRetryDelay, 260);
			// 
			// buttonOK, buttonCancel
			// 
			this.buttonOK.Location = new System.Drawing.Point(288, 296);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.Controls.Add(this.buttonOK);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(369, 296);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.Controls.Add(this.buttonCancel);
			// 
			// ConnectionConfigForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(452, 328);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Communication settings";
			this.ResumeLayout(false);
		}
	}
}
