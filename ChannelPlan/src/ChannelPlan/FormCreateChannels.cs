/*
 * Creates a run of consecutive channels in the channel plan of the owning FormChannelPlan. On load
 * it fills the type combo, preselects type and modulation from the given defaults, and fills start
 * and step frequencies from the selected channel definition in XML; any later change of type or
 * modulation refills them. Validating events only set error marks, while OK checks the input
 * again, checks the count and looks for duplicates through the owner. It then converts the MHz
 * text to Hz and calls CreateNewChannel once per number. A checkbox can lock type and modulation
 * to the owner's active channel and pass that channel as a template.
 */
using System;
using System.Resources;
using System.Xml;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ObroTo.UI;
using QuareLix;
using QuareLix.Validation;
using AvChannelPlan;

namespace ChannelPlan {
	/// <summary>
	/// Summary of dialog for doing the creation of multiple channels.
	/// </summary>
	public class FormCreateChannels : Form {
		/// <summary>
		/// The owning main form, cast from Owner in the Load handler; it supplies the active
		/// channel, the channel definitions, the duplicate check and channel creation. It is null
		/// until Load runs.
		/// </summary>
		private FormChannelPlan mfrmMain;
		private ResourceManager mResMgr;
		/// <summary>
		/// Namespace manager passed to every GetNodeRef and SelectSingleNode call in this form.
		/// </summary>
		private XmlNamespaceManager mnsmgrCPlans;
		/// <summary>
		/// Load reads the number, type and modulation from these defaults, and OnModulationChanged
		/// writes frequency and width into them before OnRefreshFrequencies copies them to the text
		/// boxes.
		/// </summary>
		private NewChannelDefaults mchannelDefaults;

		private AvValidation mFormValidator;

		/// <summary>
		/// Positions of the three entries in cbChType, taken from the return values of Items.Add in
		/// Load; until then all three are 0.
		/// </summary>
		private int CBINDEX_CHTYPE_ANALOG;
		private int CBINDEX_CHTYPE_DIGITAL;
		private int CBINDEX_CHTYPE_OTHER;

		private Label label2;
		private Label label1;
		private TextBox tbChannelLow;
		private TextBox tbChannelHigh;
		private TextBox tbFreqStart;
		private Label label3;
		private Label label4;
		private TextBox tbFreqStep;
		private Label label5;
		private Label label6;
		private GroupBox groupBox2;
		private Label label7;
		private GroupBox groupBox3;
		private GroupBox groupFreq;
		private Button btnOK;
		private Button btnCancel;
		/// <summary>
		/// Divisor that turns the Hz values of a channel definition into the MHz shown in the
		/// frequency boxes.
		/// </summary>
		private const decimal MHZ_CONSTANT = 1000000;
		private Label label8;
		private ComboBox cbChType;
		/// <summary>
		/// One modulation combo per channel type; btnOk_Click and OnModulationChanged read the
		/// modulation from the one matching cbChType.
		/// </summary>
		private AvChannelPlanControls.AvModulationTypesComboBox cbAnalogModType;
		private AvChannelPlanControls.AvDigitalModulationTypesComboBox cbDigitalModType;
		private AvChannelPlanControls.AvOtherModulationTypesComboBox cbOtherModType;
		private Label label9;
		/// <summary>
		/// When checked, type and modulation are locked to the active channel, and that channel
		/// becomes the template for every new channel.
		/// </summary>
		private CheckBox chkUseCurrentChannel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The owner is not known at construction, so everything that needs the main form waits
		/// until Load.
		/// </summary>
		public FormCreateChannels(
			ResourceManager resMgr,
			XmlNamespaceManager nsmgrCPlans,
			NewChannelDefaults channelDefaults) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mResMgr = resMgr;
			mnsmgrCPlans = nsmgrCPlans;
			mchannelDefaults = channelDefaults;

			mFormValidator = new AvValidation(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.groupFreq = new System.Windows.Forms.GroupBox();
			this.tbChannelLow = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tbChannelHigh = new System.Windows.Forms.TextBox();
			this.tbFreqStart = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tbFreqStep = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbAnalogModType = new AvChannelPlanControls.AvModulationTypesComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.cbOtherModType = new AvChannelPlanControls.AvOtherModulationTypesComboBox();
			this.cbDigitalModType = new AvChannelPlanControls.AvDigitalModulationTypesComboBox();
			this.cbChType = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.chkUseCurrentChannel = new System.Windows.Forms.CheckBox();
			this.groupFreq.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupFreq
			// 
			this.groupFreq.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.tbChannelLow,
																					this.label2,
																					this.label1,
																					this.tbChannelHigh});
			this.groupFreq.Location = new System.Drawing.Point(22, 24);
			this.groupFreq.Name = "groupFreq";
			this.groupFreq.Size = new System.Drawing.Size(480, 72);
			this.groupFreq.TabIndex = 2;
			this.groupFreq.TabStop = false;
			this.groupFreq.Text = "Channel Range:";
			// 
			// tbChannelLow
			// 
			this.tbChannelLow.Location = new System.Drawing.Point(78, 31);
			this.tbChannelLow.MaxLength = 4;
			this.tbChannelLow.Name = "tbChannelLow";
			this.tbChannelLow.Size = new System.Drawing.Size(61, 22);
			this.tbChannelLow.TabIndex = 1;
			this.tbChannelLow.Text = "";
			this.tbChannelLow.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(160, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(49, 19);
			this.label2.TabIndex = 3;
			this.label2.Text = "To:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 33);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(49, 19);
			this.label1.TabIndex = 2;
			this.label1.Text = "From:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbChannelHigh
			// 
			this.tbChannelHigh.Location = new System.Drawing.Point(226, 31);
			this.tbChannelHigh.MaxLength = 4;
			this.tbChannelHigh.Name = "tbChannelHigh";
			this.tbChannelHigh.Size = new System.Drawing.Size(61, 22);
			this.tbChannelHigh.TabIndex = 5;
			this.tbChannelHigh.Text = "";
			this.tbChannelHigh.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			// 
			// tbFreqStart
			// 
			this.tbFreqStart.Location = new System.Drawing.Point(77, 31);
			this.tbFreqStart.Name = "tbFreqStart";
			this.tbFreqStart.Size = new System.Drawing.Size(70, 22);
			this.tbFreqStart.TabIndex = 10;
			this.tbFreqStart.Text = "";
			this.tbFreqStart.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 34);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(47, 19);
			this.label3.TabIndex = 2;
			this.label3.Text = "Start:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(147, 34);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(44, 19);
			this.label4.TabIndex = 5;
			this.label4.Text = "MHz";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbFreqStep
			// 
			this.tbFreqStep.Location = new System.Drawing.Point(256, 31);
			this.tbFreqStep.Name = "tbFreqStep";
			this.tbFreqStep.Size = new System.Drawing.Size(70, 22);
			this.tbFreqStep.TabIndex = 15;
			this.tbFreqStep.Text = "";
			this.tbFreqStep.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(199, 34);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(47, 19);
			this.label5.TabIndex = 6;
			this.label5.Text = "Step:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(332, 34);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(44, 19);
			this.label6.TabIndex = 8;
			this.label6.Text = "MHz";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label4,
																					this.label3,
																					this.tbFreqStart,
																					this.label6,
																					this.label5,
																					this.tbFreqStep});
			this.groupBox2.Location = new System.Drawing.Point(22, 109);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(480, 72);
			this.groupBox2.TabIndex = 9;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Frequency Range:";
			// 
			// cbAnalogModType
			// 
			this.cbAnalogModType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAnalogModType.Items.AddRange(new object[] {
																 "NTSC-M",
																 "PAL-B",
																 "PAL-G/H",
																 "PAL-I",
																 "PAL-M",
																 "PAL-N",
																 "SECAM-B",
																 "SECAM-G/H",
																 "SECAM-K/L",
																 "NTSC-M",
																 "PAL-B",
																 "PAL-G/H",
																 "PAL-I",
																 "PAL-M",
																 "PAL-N",
																 "SECAM-B",
																 "SECAM-G/H",
																 "SECAM-K/L"});
			this.cbAnalogModType.Location = new System.Drawing.Point(342, 64);
			this.cbAnalogModType.MaxDropDownItems = 10;
			this.cbAnalogModType.Name = "cbAnalogModType";
			this.cbAnalogModType.Size = new System.Drawing.Size(121, 24);
			this.cbAnalogModType.TabIndex = 26;
			this.cbAnalogModType.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			this.cbAnalogModType.SelectedIndexChanged += new System.EventHandler(this.OnUIModulationChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(219, 69);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(118, 19);
			this.label7.TabIndex = 2;
			this.label7.Text = "Modulation Type:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkUseCurrentChannel,
																					this.cbOtherModType,
																					this.cbDigitalModType,
																					this.cbChType,
																					this.label8,
																					this.cbAnalogModType,
																					this.label7});
			this.groupBox3.Location = new System.Drawing.Point(22, 193);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(480, 108);
			this.groupBox3.TabIndex = 11;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Channel:";
			// 
			// cbOtherModType
			// 
			this.cbOtherModType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOtherModType.Items.AddRange(new object[] {
																"NTSC-M",
																"PAL-B",
																"PAL-G/H",
																"PAL-I",
																"PAL-M",
																"PAL-N",
																"SECAM-B",
																"SECAM-G/H",
																"SECAM-K/L",
																"NTSC-M",
																"PAL-B",
																"PAL-G/H",
																"PAL-I",
																"PAL-M",
																"PAL-N",
																"SECAM-B",
																"SECAM-G/H",
																"SECAM-K/L"});
			this.cbOtherModType.Location = new System.Drawing.Point(342, 88);
			this.cbOtherModType.MaxDropDownItems = 10;
			this.cbOtherModType.Name = "cbOtherModType";
			this.cbOtherModType.Size = new System.Drawing.Size(121, 24);
			this.cbOtherModType.TabIndex = 27;
			this.cbOtherModType.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			this.cbOtherModType.SelectedIndexChanged += new System.EventHandler(this.OnUIModulationChanged);
			// 
			// cbDigitalModType
			// 
			this.cbDigitalModType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDigitalModType.Items.AddRange(new object[] {
																  "NTSC-M",
																  "PAL-B",
																  "PAL-G/H",
																  "PAL-I",
																  "PAL-M",
																  "PAL-N",
																  "SECAM-B",
																  "SECAM-G/H",
																  "SECAM-K/L",
																  "NTSC-M",
																  "PAL-B",
																  "PAL-G/H",
																  "PAL-I",
																  "PAL-M",
																  "PAL-N",
																  "SECAM-B",
																  "SECAM-G/H",
																  "SECAM-K/L"});
			this.cbDigitalModType.Location = new System.Drawing.Point(342, 40);
			this.cbDigitalModType.MaxDropDownItems = 10;
			this.cbDigitalModType.Name = "cbDigitalModType";
			this.cbDigitalModType.Size = new System.Drawing.Size(121, 24);
			this.cbDigitalModType.TabIndex = 25;
			this.cbDigitalModType.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			this.cbDigitalModType.SelectedIndexChanged += new System.EventHandler(this.OnUIModulationChanged);
			// 
			// cbChType
			// 
			this.cbChType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbChType.Location = new System.Drawing.Point(78, 64);
			this.cbChType.Name = "cbChType";
			this.cbChType.Size = new System.Drawing.Size(121, 24);
			this.cbChType.TabIndex = 20;
			this.cbChType.Validating += new System.ComponentModel.CancelEventHandler(this.OnFormValidate);
			this.cbChType.SelectedIndexChanged += new System.EventHandler(this.cbChType_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(14, 69);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(50, 19);
			this.label8.TabIndex = 11;
			this.label8.Text = "Type:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(301, 333);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(93, 25);
			this.btnOK.TabIndex = 30;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(408, 333);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(93, 25);
			this.btnCancel.TabIndex = 35;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// label9
			// 
			this.label9.ForeColor = System.Drawing.Color.Red;
			this.label9.Location = new System.Drawing.Point(11, 324);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(282, 46);
			this.label9.TabIndex = 14;
			this.label9.Text = "Only 1 of the 3 modulation types combo will be visible at run time. The " +
				"central one (analog) represents the true position.";
			this.label9.Visible = false;
			// 
			// chkUseCurrentChannel
			// 
			this.chkUseCurrentChannel.Location = new System.Drawing.Point(27, 29);
			this.chkUseCurrentChannel.Name = "chkUseCurrentChannel";
			this.chkUseCurrentChannel.Size = new System.Drawing.Size(427, 24);
			this.chkUseCurrentChannel.TabIndex = 28;
			this.chkUseCurrentChannel.Text = "Use current channel defaults";
			this.chkUseCurrentChannel.CheckedChanged += new System.EventHandler(this.chkUseCurrentChannel_CheckedChanged);
			// 
			// FormCreateChannels
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(522, 384);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label9,
																		  this.btnCancel,
																		  this.btnOK,
																		  this.groupBox3,
																		  this.groupBox2,
																		  this.groupFreq});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormCreateChannels";
			this.ShowInTaskbar = false;
			this.Text = "Create Multiple Channels";
			this.Load += new System.EventHandler(this.FormCreateChannels_Load);
			this.groupFreq.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormCreateChannels_Load(object sender, System.EventArgs e) {
			// This must come before the SelectedIndex assignments below. They raise
			// SelectedIndexChanged, which reaches OnModulationChanged and uses mfrmMain.
			mfrmMain = (FormChannelPlan)Owner;

			// While cbChType is still empty, each of these index changes reaches
			// OnModulationChanged through the analog branch, because SelectedIndex is -1 and
			// matches neither the digital nor the other index.
			cbAnalogModType.Initialize();
			cbDigitalModType.Initialize();
			cbOtherModType.Initialize();
			cbAnalogModType.SelectedIndex = 0;
			cbDigitalModType.SelectedIndex = 0;
			cbOtherModType.SelectedIndex = 0;

			cbAnalogModType.Visible = false;
			cbDigitalModType.Visible = false;
			cbOtherModType.Visible = false;

			// All three combos share one spot. OnChannelTypeChanged makes at most one of them
			// visible.
			cbDigitalModType.Location = cbAnalogModType.Location;
			cbOtherModType.Location = cbAnalogModType.Location;

			// The index fields come from the order of these Add calls, and FormValidate,
			// btnOk_Click and the switch compare against them.
			CBINDEX_CHTYPE_ANALOG = cbChType.Items.Add(mResMgr.GetString("CHTYPE_ANALOG"));
			CBINDEX_CHTYPE_DIGITAL = cbChType.Items.Add(mResMgr.GetString("CHTYPE_DIGITAL"));
			CBINDEX_CHTYPE_OTHER = cbChType.Items.Add(mResMgr.GetString("CHTYPE_OTHER"));

			// With no default number, channel 2 is used. Low and high start equal, so the default
			// range is one channel.
			string strChannelNumber = mchannelDefaults.channelNumber != null ? mchannelDefaults.channelNumber : "2";
			tbChannelLow.Text = strChannelNumber;
			tbChannelHigh.Text = strChannelNumber;

			// cbChType has no selection yet, so all three modulation combos stay hidden and the
			// analog branch fills the frequencies. The switch below then sets a real index, which
			// runs this again through cbChType_SelectedIndexChanged.
			OnChannelTypeChanged();

			// An unknown type falls through to analog. Setting SelectedIndex runs
			// OnChannelTypeChanged; if the modulation chosen after it changes the combo's
			// selection, its SelectedIndexChanged refreshes the frequencies again for that
			// modulation.
			switch (mchannelDefaults.channelType) {
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
					cbChType.SelectedIndex = CBINDEX_CHTYPE_DIGITAL;
					cbDigitalModType.SetCurrentModulationXmlName(mchannelDefaults.channelModulationXmlName);
					break;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
					cbChType.SelectedIndex = CBINDEX_CHTYPE_OTHER;
					cbOtherModType.SetCurrentModulationXmlName(mchannelDefaults.channelModulationXmlName);
					break;
				case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
				default:
					cbChType.SelectedIndex = CBINDEX_CHTYPE_ANALOG;
					cbAnalogModType.SetCurrentModulationXmlName(mchannelDefaults.channelModulationXmlName);
					break;
			}

			// Called with false only to set the error marks for the starting values; the result is
			// not used.
			FormValidate(false);

			// An unknown type means there is no active channel to copy, so the checkbox is turned off.
			// Otherwise its text shows the active channel's number.
			if (mfrmMain.mCurrentChannelType==ChannelPlanDefs.ENUM_CHANNEL_TYPE.unknown) {
				chkUseCurrentChannel.Checked = false;
				chkUseCurrentChannel.Enabled = false;
			} else {
				XmlNode node = mfrmMain.GetNodeRef(mfrmMain.ActiveChannel, "channelheader/number", mnsmgrCPlans);
				string strChannel = node.InnerText;
				chkUseCurrentChannel.Text = String.Format(mResMgr.GetString("UseCurrentChannelFmt"), strChannel);
			}
		}

		// Form validation
		private bool FormValidate(bool bTrueState) {
			// Every check runs even after one fails, because &= on bool always evaluates its right
			// side, so each bad field gets its own error mark.
			bool bValid = true;
			// Old marks are cleared first so that a corrected field loses its mark.
			mFormValidator.ResetError(tbChannelLow);
			mFormValidator.ResetError(tbChannelHigh);
			mFormValidator.ResetError(tbFreqStart);
			mFormValidator.ResetError(tbFreqStep);
			mFormValidator.ResetError(cbAnalogModType);
			mFormValidator.ResetError(cbChType);
			// Channel numbers are limited to 0 to 9999, matching the four-character limit of both
			// channel boxes.
			bValid &= mFormValidator.ValidateUInt32Range(tbChannelLow,0,9999);
			bValid &= mFormValidator.ValidateUInt32Range(tbChannelHigh,0,9999);
			if (cbChType.SelectedIndex==CBINDEX_CHTYPE_ANALOG) {
				// The lowest start frequency depends on the channel type: 45, 50 or 5 MHz. The top
				// is 1500 in each case.
				bValid &= mFormValidator.ValidateDecimalRange(tbFreqStart,45,1500);
			} else if (cbChType.SelectedIndex==CBINDEX_CHTYPE_DIGITAL) {
				bValid &= mFormValidator.ValidateDecimalRange(tbFreqStart,50,1500);
			} else if (cbChType.SelectedIndex==CBINDEX_CHTYPE_OTHER) {
				bValid &= mFormValidator.ValidateDecimalRange(tbFreqStart,5,1500);
			}
			// The step range is 0 to 1500 for every channel type.
			bValid &= mFormValidator.ValidateDecimalRange(tbFreqStep,0,1500);
			bValid &= mFormValidator.ValidateComboSelection(cbAnalogModType);
			bValid &= mFormValidator.ValidateComboSelection(cbChType);
			// Validating handlers pass false, so focus is never held on a bad field and only the
			// error marks show. Only OK passes true, so only OK is blocked by bad input.
			if (!bTrueState) {
				return true;
			}
			return bValid;
		}

		// Handle UI events for form validation
		private void OnFormValidate(object sender, System.ComponentModel.CancelEventArgs e) {
			e.Cancel = !FormValidate(false);
		}

		private void btnOk_Click(object sender, System.EventArgs e) {
			// Passing validation means both channel boxes hold whole numbers from 0 to 9999, so
			// the two Parse calls below accept them.
			if (FormValidate(true)) {
				uint uiChannelLow = UInt32.Parse(tbChannelLow.Text);
				uint uiChannelHigh = UInt32.Parse(tbChannelHigh.Text);
				uint uiFreqStart;
				uint uiFreqStep;

				bool bValidationError = false;
				// The count is unsigned, so a reversed range wraps around and fails here before
				// the range check below. For example, 10 to 5 gives (5 - 10) + 1 = 4294967292,
				// which is more than 250.
				uint uiChannelCount = (uiChannelHigh-uiChannelLow)+1;
				// The lower bound catches the one reversed case that wraps to 0: low 5 and high 4
				// give (4 - 5) + 1 = 0.
				if (uiChannelCount<1 || uiChannelCount>250) {
					AvPgmException.Show(this,String.Format(mResMgr.GetString("MultiTooManyChannels"), new object[0]));
					bValidationError = true;
				}

				// Validate channel range
				if (!bValidationError) {
					if (uiChannelLow>uiChannelHigh) {
						AvPgmException.Show(this,String.Format(mResMgr.GetString("MultiChRangeErr"), new object[0]));
						bValidationError = true;
					}
				}

				// Validate channel values
				if (!bValidationError) {
					// Every number in the range is checked before any channel is made, so one
					// duplicate means no channels are added.
					for (uint z=uiChannelLow; z<=uiChannelHigh; z++) {
						// The number is checked in the same z.ToString() form that is later stored
						// as channelNumber.
						bool foundChannel = mfrmMain.ChannelNumberExists(z.ToString());
						if (foundChannel) {
							string strErr = mResMgr.GetString("MultiNewDupChannel");
							AvPgmException.Show(this,String.Format(strErr,z));
							bValidationError = true;
							break;
						}
					}
				}

				// Create channels
				if (!bValidationError) {
					// UInt32.Parse requires the Hz value to fit in a uint.
					uiFreqStart = UInt32.Parse(mfrmMain.GetHzValue(tbFreqStart.Text)); // Convert MHz, KHz or Hz to Hz
					uiFreqStep = UInt32.Parse(mfrmMain.GetHzValue(tbFreqStep.Text));   // Convert MHz, KHz or Hz to Hz

					// A fresh defaults object carries the choices to CreateNewChannel and leaves
					// mchannelDefaults unchanged.
					NewChannelDefaults temp = new NewChannelDefaults();

					// Type and modulation come from the combo that matches cbChType; while the
					// checkbox is checked, these are the active channel's, as set by
					// chkUseCurrentChannel_CheckedChanged.
					if (cbChType.SelectedIndex==CBINDEX_CHTYPE_DIGITAL) {
						temp.channelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital;
						temp.channelModulationXmlName = cbDigitalModType.GetCurrentModulationXmlName();
					} else if (cbChType.SelectedIndex==CBINDEX_CHTYPE_OTHER) {
						temp.channelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.other;
						temp.channelModulationXmlName = cbOtherModType.GetCurrentModulationXmlName();
					} else {
						temp.channelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog;
						temp.channelModulationXmlName = cbAnalogModType.GetCurrentModulationXmlName();
					}

					if (chkUseCurrentChannel.Checked) {
						// The active channel is used as the template only while the box is
						// checked.
						temp.channelTemplate = mfrmMain.ActiveChannel;
					}

					// Enter new channel into channel plan
					for (uint z=uiChannelLow; z<=uiChannelHigh; z++) {
						// The same temp instance is reused on every pass. Only the number and
						// frequency change between calls.
						temp.channelNumber = z.ToString();
						temp.channelFrequency = uiFreqStart;
						mfrmMain.CreateNewChannel(temp);
						// Each channel gets the previous frequency plus the step. For example,
						// start 55250000 Hz and step 6000000 Hz give channels 2 to 4 the
						// frequencies 55250000, 61250000 and 67250000. A step of 0 puts every
						// channel on the start frequency.
						uiFreqStart += uiFreqStep;
					}
				}

				// If there was an error, the dialog stays open so the input can be corrected.
				if (!bValidationError) {
					Close();
				}
			}
		}

		/// <summary>
		/// Visibility follows the type index; with no selection (-1), none of the three combos is
		/// shown. The frequencies are then reloaded for the new type.
		/// </summary>
		private void OnChannelTypeChanged() {
			cbAnalogModType.Visible = cbChType.SelectedIndex==CBINDEX_CHTYPE_ANALOG;
			cbDigitalModType.Visible = cbChType.SelectedIndex==CBINDEX_CHTYPE_DIGITAL;
			cbOtherModType.Visible = cbChType.SelectedIndex==CBINDEX_CHTYPE_OTHER;

			OnModulationChanged();
		}

		private void cbChType_SelectedIndexChanged(object sender, System.EventArgs e) {
			OnChannelTypeChanged();
		}

		/// <summary>
		/// Looks up the selected definition through the main form. For digital and other types it
		/// takes the center frequency and channel width; for analog it takes the video frequency
		/// and the two width edges.
		/// </summary>
		private void OnModulationChanged() {
			XmlNode node;
			XmlNode nodeValue;
			decimal frequency;
			decimal chanWidth;

			// Any change of type or modulation overwrites the start and step the user typed with
			// values from the channel definition.
			if (cbChType.SelectedIndex==CBINDEX_CHTYPE_DIGITAL) {
				node = mfrmMain.SelectChannelDefn(ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital,cbDigitalModType.GetCurrentModulationXmlName());
				XmlNode nodeDigital = node.SelectSingleNode("digital",mnsmgrCPlans);
				nodeValue = nodeDigital.SelectSingleNode("centerfreq",mnsmgrCPlans);
				// Definition values are divided by MHZ_CONSTANT so the boxes show MHz. For
				// example, 6000000 becomes 6.
				frequency = mfrmMain.GetDecimalValue(nodeValue.InnerText) / MHZ_CONSTANT;
				nodeValue = nodeDigital.SelectSingleNode("channelwidth",mnsmgrCPlans);
				chanWidth = mfrmMain.GetDecimalValue(nodeValue.InnerText) / MHZ_CONSTANT;
			} else if (cbChType.SelectedIndex==CBINDEX_CHTYPE_OTHER) {
				node = mfrmMain.SelectChannelDefn(ChannelPlanDefs.ENUM_CHANNEL_TYPE.other,cbOtherModType.GetCurrentModulationXmlName());
				XmlNode nodeOther = node.SelectSingleNode("other",mnsmgrCPlans);
				nodeValue = nodeOther.SelectSingleNode("centerfreq",mnsmgrCPlans);
				frequency = mfrmMain.GetDecimalValue(nodeValue.InnerText) / MHZ_CONSTANT;
				nodeValue = nodeOther.SelectSingleNode("channelwidth",mnsmgrCPlans);
				chanWidth = mfrmMain.GetDecimalValue(nodeValue.InnerText) / MHZ_CONSTANT;
			} else {  // Default is ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:				
				node = mfrmMain.SelectChannelDefn(ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog,cbAnalogModType.GetCurrentModulationXmlName());
				XmlNode nodeAnalog = node.SelectSingleNode("analog",mnsmgrCPlans);
				nodeValue = nodeAnalog.SelectSingleNode("videofreq",mnsmgrCPlans);
				frequency = mfrmMain.GetDecimalValue(nodeValue.InnerText) / MHZ_CONSTANT;
				XmlNode nodeUpper = nodeAnalog.SelectSingleNode("channelwidth/upper",mnsmgrCPlans);
				decimal upperWidth = mfrmMain.GetDecimalValue(nodeUpper.InnerText) / MHZ_CONSTANT;
				XmlNode nodeLower = nodeAnalog.SelectSingleNode("channelwidth/lower",mnsmgrCPlans);
				decimal lowerWidth = mfrmMain.GetDecimalValue(nodeLower.InnerText) / MHZ_CONSTANT;
				// The analog width is the upper edge minus the lower edge. For example, upper 5
				// and lower -1 give 6.
				chanWidth = upperWidth - lowerWidth;
			}

			// Stored in the defaults first and then shown through OnRefreshFrequencies, so the
			// boxes and the defaults stay equal until the user edits a box.
			mchannelDefaults.channelFrequency = frequency;
			mchannelDefaults.channelWidth = chanWidth;

			OnRefreshFrequencies();
		}

		private void OnRefreshFrequencies() {
			// decimal.ToString uses the current culture, so the boxes show that culture's decimal
			// separator.
			tbFreqStart.Text = mchannelDefaults.channelFrequency.ToString();
			tbFreqStep.Text = mchannelDefaults.channelWidth.ToString();
		}

		// Handle UI events for UI modulation changes
		private void OnUIModulationChanged(object sender, System.EventArgs e) {
			OnModulationChanged();
		}

		/// <summary>
		/// Runs on both checking and unchecking; the four combos are enabled exactly when the box
		/// is unchecked.
		/// </summary>
		private void chkUseCurrentChannel_CheckedChanged(object sender, System.EventArgs e) {
			bool bEnabled = !chkUseCurrentChannel.Checked;

			cbChType.Enabled = bEnabled;
			cbDigitalModType.Enabled = bEnabled;
			cbAnalogModType.Enabled = bEnabled;
			cbOtherModType.Enabled = bEnabled;

			// Checking the box locks type and modulation to the active channel's. Unchecking only
			// unlocks them and keeps the current selections.
			if (!bEnabled) {
				// An unknown type matches no case and leaves the selections as they were; Load
				// disables the box in that case, so it cannot be checked then.
				switch (mfrmMain.mCurrentChannelType) {
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.analog:
						cbChType.SelectedIndex = CBINDEX_CHTYPE_ANALOG;
						cbAnalogModType.SetCurrentModulationXmlName(mfrmMain.GetChannelModulationXmlType(null));
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.digital:
						cbChType.SelectedIndex = CBINDEX_CHTYPE_DIGITAL;
						cbDigitalModType.SetCurrentModulationXmlName(mfrmMain.GetChannelModulationXmlType(null));
						break;
					case ChannelPlanDefs.ENUM_CHANNEL_TYPE.other:
						cbChType.SelectedIndex = CBINDEX_CHTYPE_OTHER;
						cbOtherModType.SetCurrentModulationXmlName(mfrmMain.GetChannelModulationXmlType(null));
						break;
				}
			}
		}
	}
}
