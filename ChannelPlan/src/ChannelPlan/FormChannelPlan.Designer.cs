namespace ChannelPlan
{
	public partial class FormChannelPlan
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose = new System.Windows.Forms.Button();
			this.menuChannelPlan = new System.Windows.Forms.MainMenu();
			this.tabDetail = new System.Windows.Forms.TabControl();
			this.tabAnalog = new System.Windows.Forms.TabPage();
			this.tabDigital = new System.Windows.Forms.TabPage();
			this.tabOther = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.tbChName = new System.Windows.Forms.TextBox();
			this.tbChNumber = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.chkChTest = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cbChType = new System.Windows.Forms.ComboBox();
			this.btnNewChannel = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.tbVideoFreq = new System.Windows.Forms.TextBox();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuNew = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuSaveAs = new System.Windows.Forms.MenuItem();
			this.tabChannel = new System.Windows.Forms.TabPage();
			this.tabPlan = new System.Windows.Forms.TabPage();
			this.tbPlanName = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.cbCountryCode = new System.Windows.Forms.ComboBox();
			this.tbPlanDesc = new System.Windows.Forms.TextBox();
			this.tbPlanAuthor = new System.Windows.Forms.TextBox();
			this.radioForward = new System.Windows.Forms.RadioButton();
			this.radioReverse = new System.Windows.Forms.RadioButton();
			this.panelRight = new System.Windows.Forms.Panel();
			this.tbCenterFreq = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.cbOrder = new AvChannelPlanControls.AvDigitalModulationTypesComboBox();
			this.tbSymbRate = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.radioPolAuto = new System.Windows.Forms.RadioButton();
			this.radioPolReverse = new System.Windows.Forms.RadioButton();
			this.radioPolNormal = new System.Windows.Forms.RadioButton();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.tbChannelWidth = new System.Windows.Forms.TextBox();
			this.radioAnnexB = new System.Windows.Forms.RadioButton();
			this.radioAnnexA = new System.Windows.Forms.RadioButton();
			this.radioAnnexNone = new System.Windows.Forms.RadioButton();
			this.radioAnnexC = new System.Windows.Forms.RadioButton();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuExportAT2000 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.tabVideo = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label46 = new System.Windows.Forms.Label();
			this.label47 = new System.Windows.Forms.Label();
			this.label48 = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label49 = new System.Windows.Forms.Label();
			this.label50 = new System.Windows.Forms.Label();
			this.label51 = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.label52 = new System.Windows.Forms.Label();
			this.label53 = new System.Windows.Forms.Label();
			this.label54 = new System.Windows.Forms.Label();
			this.tbAudioFreq = new System.Windows.Forms.TextBox();
			this.tbAudio2Freq = new System.Windows.Forms.TextBox();
			this.tbAudio2BW = new System.Windows.Forms.TextBox();
			this.cbAudio2Type = new System.Windows.Forms.ComboBox();
			this.tbChWidthL = new System.Windows.Forms.TextBox();
			this.tbChWidthH = new System.Windows.Forms.TextBox();
			this.cbVideoDgpSignalType = new System.Windows.Forms.ComboBox();
			this.cbVideoDgpField = new System.Windows.Forms.ComboBox();
			this.tbVideoDgpLine = new System.Windows.Forms.TextBox();
			this.cbVideoYcSignalType = new System.Windows.Forms.ComboBox();
			this.cbVideoYcField = new System.Windows.Forms.ComboBox();
			this.tbVideoYcLine = new System.Windows.Forms.TextBox();
			this.cbVideoSnSignalType = new System.Windows.Forms.ComboBox();
			this.cbVideoSnField = new System.Windows.Forms.ComboBox();
			this.tbVideoSnLine = new System.Windows.Forms.TextBox();
			this.label55 = new System.Windows.Forms.Label();
			this.label56 = new System.Windows.Forms.Label();
			this.label57 = new System.Windows.Forms.Label();
			this.label58 = new System.Windows.Forms.Label();
			this.label59 = new System.Windows.Forms.Label();
			this.label60 = new System.Windows.Forms.Label();
			this.label61 = new System.Windows.Forms.Label();
			this.label62 = new System.Windows.Forms.Label();
			this.label63 = new System.Windows.Forms.Label();
			this.btnChannelDelete = new System.Windows.Forms.Button();
			this.groupPolarity = new System.Windows.Forms.GroupBox();
			this.groupAnnex = new System.Windows.Forms.GroupBox();
			this.tabMisc = new System.Windows.Forms.TabPage();
			this.cbDomSignalType = new System.Windows.Forms.ComboBox();
			this.label43 = new System.Windows.Forms.Label();
			this.cbDomField = new System.Windows.Forms.ComboBox();
			this.label44 = new System.Windows.Forms.Label();
			this.tbDomLine = new System.Windows.Forms.TextBox();
			this.label45 = new System.Windows.Forms.Label();
			this.label77 = new System.Windows.Forms.Label();
			this.label76 = new System.Windows.Forms.Label();
			this.label75 = new System.Windows.Forms.Label();
			this.label74 = new System.Windows.Forms.Label();
			this.label73 = new System.Windows.Forms.Label();
			this.tbIcrFreq5 = new System.Windows.Forms.TextBox();
			this.label42 = new System.Windows.Forms.Label();
			this.tbIcrFreq4 = new System.Windows.Forms.TextBox();
			this.label41 = new System.Windows.Forms.Label();
			this.tbIcrFreq3 = new System.Windows.Forms.TextBox();
			this.label40 = new System.Windows.Forms.Label();
			this.tbIcrFreq2 = new System.Windows.Forms.TextBox();
			this.label39 = new System.Windows.Forms.Label();
			this.tbIcrFreq1 = new System.Windows.Forms.TextBox();
			this.label38 = new System.Windows.Forms.Label();
			this.cbIcrSignalType = new System.Windows.Forms.ComboBox();
			this.label37 = new System.Windows.Forms.Label();
			this.cbIcrField = new System.Windows.Forms.ComboBox();
			this.label35 = new System.Windows.Forms.Label();
			this.tbIcrLine = new System.Windows.Forms.TextBox();
			this.label36 = new System.Windows.Forms.Label();
			this.label72 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.cbHum = new System.Windows.Forms.ComboBox();
			this.label24 = new System.Windows.Forms.Label();
			this.tabDistortion = new System.Windows.Forms.TabPage();
			this.label71 = new System.Windows.Forms.Label();
			this.label70 = new System.Windows.Forms.Label();
			this.label69 = new System.Windows.Forms.Label();
			this.label68 = new System.Windows.Forms.Label();
			this.label67 = new System.Windows.Forms.Label();
			this.label66 = new System.Windows.Forms.Label();
			this.tbCsoFreqOffH2 = new System.Windows.Forms.TextBox();
			this.chkCsoFreqOffH2 = new System.Windows.Forms.CheckBox();
			this.tbCsoFreqOffL2 = new System.Windows.Forms.TextBox();
			this.chkCsoFreqOffL2 = new System.Windows.Forms.CheckBox();
			this.tbCsoFreqOffH1 = new System.Windows.Forms.TextBox();
			this.chkCsoFreqOffH1 = new System.Windows.Forms.CheckBox();
			this.tbCsoFreqOffL1 = new System.Windows.Forms.TextBox();
			this.chkCsoFreqOffL1 = new System.Windows.Forms.CheckBox();
			this.cbCsoGatedField = new System.Windows.Forms.ComboBox();
			this.label33 = new System.Windows.Forms.Label();
			this.tbCsoGatedLine = new System.Windows.Forms.TextBox();
			this.label34 = new System.Windows.Forms.Label();
			this.tbCtbFreqOff = new System.Windows.Forms.TextBox();
			this.label30 = new System.Windows.Forms.Label();
			this.cbCtbGatedField = new System.Windows.Forms.ComboBox();
			this.label31 = new System.Windows.Forms.Label();
			this.tbCtbGatedLine = new System.Windows.Forms.TextBox();
			this.label32 = new System.Windows.Forms.Label();
			this.tbVideoNoiseBW = new System.Windows.Forms.TextBox();
			this.label29 = new System.Windows.Forms.Label();
			this.radioScramblingV = new System.Windows.Forms.RadioButton();
			this.radioScramblingH = new System.Windows.Forms.RadioButton();
			this.label65 = new System.Windows.Forms.Label();
			this.label64 = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.tbCcnFreqOffH = new System.Windows.Forms.TextBox();
			this.tbCcnFreqOffL = new System.Windows.Forms.TextBox();
			this.label28 = new System.Windows.Forms.Label();
			this.cbCcnGatedField = new System.Windows.Forms.ComboBox();
			this.label26 = new System.Windows.Forms.Label();
			this.tbCcnGatedLine = new System.Windows.Forms.TextBox();
			this.label25 = new System.Windows.Forms.Label();
			this.label78 = new System.Windows.Forms.Label();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelListChannel = new System.Windows.Forms.Panel();
			this.splitterListDetail = new System.Windows.Forms.Splitter();
			this.listChannels = new QuareLix.AvListView();
			this.ChannelNumber = new System.Windows.Forms.ColumnHeader();
			this.ChannelName = new System.Windows.Forms.ColumnHeader();
			this.ChannelFrequency = new System.Windows.Forms.ColumnHeader();
			this.ChannelTest = new System.Windows.Forms.ColumnHeader();
			this.ChannelType = new System.Windows.Forms.ColumnHeader();
			this.tabChannelPlans = new System.Windows.Forms.TabControl();
			this.btnNewPlan = new System.Windows.Forms.Button();
			this.btnDeletePlan = new System.Windows.Forms.Button();
			this.radioScramblingNone = new System.Windows.Forms.RadioButton();
			this.menuExport = new System.Windows.Forms.MenuItem();
			this.groupScrambling = new System.Windows.Forms.GroupBox();
			this.groupFwdRev = new System.Windows.Forms.GroupBox();
			this.cbHumFreq = new System.Windows.Forms.ComboBox();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuNewChannel = new System.Windows.Forms.MenuItem();
			this.menuDeleteChannel = new System.Windows.Forms.MenuItem();
			this.menuNewPlan = new System.Windows.Forms.MenuItem();
			this.menuDeletePlan = new System.Windows.Forms.MenuItem();
			this.menuCreateMultiChannels = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.btnCopyPlan = new System.Windows.Forms.Button();
			this.label22 = new System.Windows.Forms.Label();
			this.cbAModType = new AvChannelPlanControls.AvModulationTypesComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label79 = new System.Windows.Forms.Label();
			this.label80 = new System.Windows.Forms.Label();
			this.tbOtherChWidth = new System.Windows.Forms.TextBox();
			this.label81 = new System.Windows.Forms.Label();
			this.tbOtherSymbRate = new System.Windows.Forms.TextBox();
			this.label82 = new System.Windows.Forms.Label();
			this.cbOtherType = new AvChannelPlanControls.AvOtherModulationTypesComboBox();
			this.label83 = new System.Windows.Forms.Label();
			this.tbOtherFreq = new System.Windows.Forms.TextBox();
			this.label84 = new System.Windows.Forms.Label();
			this.cbOtherBurst = new System.Windows.Forms.ComboBox();
			this.label85 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label86 = new System.Windows.Forms.Label();
			this.tbOtherTdmaLength = new System.Windows.Forms.TextBox();
			this.label87 = new System.Windows.Forms.Label();
			this.label88 = new System.Windows.Forms.Label();
			this.tbOtherTdmaRepeat = new System.Windows.Forms.TextBox();
			this.label89 = new System.Windows.Forms.Label();
			this.label90 = new System.Windows.Forms.Label();
			this.btnApply = new System.Windows.Forms.Button();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuHelpAbout = new System.Windows.Forms.MenuItem();
			this.menuItemImportAT2000 = new System.Windows.Forms.MenuItem();
			this.groupDOM = new System.Windows.Forms.GroupBox();
			this.groupHUM = new System.Windows.Forms.GroupBox();
			this.groupCCN = new System.Windows.Forms.GroupBox();
			this.cbEnableHUM = new System.Windows.Forms.CheckBox();
			this.cbEnableDOM = new System.Windows.Forms.CheckBox();
			this.cbEnableCCN = new System.Windows.Forms.CheckBox();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.tabDetail.SuspendLayout();
			this.tabAnalog.SuspendLayout();
			this.tabDigital.SuspendLayout();
			this.tabOther.SuspendLayout();
			this.tabChannel.SuspendLayout();
			this.tabPlan.SuspendLayout();
			this.panelRight.SuspendLayout();
			this.tabVideo.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupPolarity.SuspendLayout();
			this.groupAnnex.SuspendLayout();
			this.tabMisc.SuspendLayout();
			this.tabDistortion.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.panelListChannel.SuspendLayout();
			this.groupScrambling.SuspendLayout();
			this.groupFwdRev.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupDOM.SuspendLayout();
			this.groupHUM.SuspendLayout();
			this.groupCCN.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(771, 8);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(84, 24);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// menuChannelPlan
			// 
			this.menuChannelPlan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuFile,
				this.menuExport,
				this.menuItem2,
				this.menuItem3});
			// 
			// tabDetail
			// 
			this.tabDetail.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.tabPlan,
				this.tabChannel,
				this.tabAnalog,
				this.tabVideo,
				this.tabDistortion,
				this.tabMisc,
				this.tabDigital,
				this.tabOther});
			this.tabDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabDetail.Location = new System.Drawing.Point(0, 0);
			this.tabDetail.Name = "tabDetail";
			this.tabDetail.SelectedIndex = 0;
			this.tabDetail.Size = new System.Drawing.Size(500, 500);
			this.tabDetail.TabIndex = 0;
			// 
			// tabAnalog
			// 
			this.tabAnalog.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label4,
				this.tbVideoFreq,
				this.label55,
				this.label22,
				this.cbAModType,
				this.label16,
				this.tbAudioFreq,
				this.label56,
				this.label17,
				this.cbAudio2Type,
				this.label18,
				this.tbAudio2Freq,
				this.label57,
				this.label19,
				this.tbAudio2BW,
				this.label58,
				this.label20,
				this.tbChWidthL,
				this.label59,
				this.label21,
				this.tbChWidthH,
				this.label60,
				this.groupScrambling});
			this.tabAnalog.Location = new System.Drawing.Point(4, 22);
			this.tabAnalog.Name = "tabAnalog";
			this.tabAnalog.Size = new System.Drawing.Size(492, 474);
			this.tabAnalog.TabIndex = 2;
			this.tabAnalog.Text = "Analog";
			// 
			// tabDigital
			// 
			this.tabDigital.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label10,
				this.tbCenterFreq,
				this.label11,
				this.label12,
				this.cbOrder,
				this.label13,
				this.tbSymbRate,
				this.label14,
				this.label15,
				this.tbChannelWidth,
				this.label61,
				this.groupPolarity,
				this.groupAnnex});
			this.tabDigital.Location = new System.Drawing.Point(4, 22);
			this.tabDigital.Name = "tabDigital";
			this.tabDigital.Size = new System.Drawing.Size(492, 474);
			this.tabDigital.TabIndex = 6;
			this.tabDigital.Text = "Digital";
			// 
			// tabOther
			// 
			this.tabOther.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label83,
				this.tbOtherFreq,
				this.label84,
				this.label79,
				this.tbOtherChWidth,
				this.label80,
				this.label82,
				this.cbOtherType,
				this.label81,
				this.tbOtherSymbRate,
				this.label62,
				this.label85,
				this.cbOtherBurst,
				this.groupBox1,
				this.label90});
			this.tabOther.Location = new System.Drawing.Point(4, 22);
			this.tabOther.Name = "tabOther";
			this.tabOther.Size = new System.Drawing.Size(492, 474);
			this.tabOther.TabIndex = 7;
			this.tabOther.Text = "Other";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 47);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(150, 20);
			this.label1.TabIndex = 2;
			this.label1.Text = "Channel name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbChName
			// 
			this.tbChName.Location = new System.Drawing.Point(168, 44);
			this.tbChName.Name = "tbChName";
			this.tbChName.Size = new System.Drawing.Size(200, 21);
			this.tbChName.TabIndex = 3;
			this.tbChName.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbChNumber
			// 
			this.tbChNumber.MaxLength = 4;
			this.tbChNumber.Location = new System.Drawing.Point(168, 16);
			this.tbChNumber.Name = "tbChNumber";
			this.tbChNumber.Size = new System.Drawing.Size(60, 21);
			this.tbChNumber.TabIndex = 1;
			this.tbChNumber.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(150, 20);
			this.label2.TabIndex = 0;
			this.label2.Text = "Channel number:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkChTest
			// 
			this.chkChTest.Location = new System.Drawing.Point(168, 100);
			this.chkChTest.Name = "chkChTest";
			this.chkChTest.Size = new System.Drawing.Size(250, 24);
			this.chkChTest.TabIndex = 6;
			this.chkChTest.Text = "Include this channel in tests";
			this.chkChTest.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 75);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(150, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "Channel type:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbChType
			// 
			this.cbChType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbChType.Location = new System.Drawing.Point(168, 72);
			this.cbChType.Name = "cbChType";
			this.cbChType.Size = new System.Drawing.Size(120, 21);
			this.cbChType.TabIndex = 5;
			this.cbChType.SelectedIndexChanged += new System.EventHandler(this.cbChType_SelectedIndexChanged);
			// 
			// btnNewChannel
			// 
			this.btnNewChannel.Location = new System.Drawing.Point(8, 8);
			this.btnNewChannel.Name = "btnNewChannel";
			this.btnNewChannel.Size = new System.Drawing.Size(110, 24);
			this.btnNewChannel.TabIndex = 0;
			this.btnNewChannel.Text = "New Channel";
			this.btnNewChannel.Click += new System.EventHandler(this.evtNewChannel);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 19);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(150, 20);
			this.label4.TabIndex = 0;
			this.label4.Text = "Video carrier:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbVideoFreq
			// 
			this.tbVideoFreq.Location = new System.Drawing.Point(168, 16);
			this.tbVideoFreq.Name = "tbVideoFreq";
			this.tbVideoFreq.Size = new System.Drawing.Size(80, 21);
			this.tbVideoFreq.TabIndex = 1;
			this.tbVideoFreq.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuNew,
				this.menuOpen,
				this.menuSave,
				this.menuSaveAs,
				this.menuItem1,
				this.menuItemImportAT2000,
				this.menuItem4,
				this.menuExit});
			this.menuFile.Text = "&File";
			// 
			// menuNew
			// 
			this.menuNew.Index = 0;
			this.menuNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menuNew.Text = "&New";
			this.menuNew.Click += new System.EventHandler(this.menuNew_Click);
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 1;
			this.menuOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuOpen.Text = "&Open...";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// menuSave
			// 
			this.menuSave.Index = 2;
			this.menuSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuSave.Text = "&Save";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// menuSaveAs
			// 
			this.menuSaveAs.Index = 3;
			this.menuSaveAs.Text = "Save &As...";
			this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// tabChannel
			// 
			this.tabChannel.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label2,
				this.tbChNumber,
				this.label1,
				this.tbChName,
				this.label3,
				this.cbChType,
				this.chkChTest,
				this.groupFwdRev,
				this.label8});
			this.tabChannel.Location = new System.Drawing.Point(4, 22);
			this.tabChannel.Name = "tabChannel";
			this.tabChannel.Size = new System.Drawing.Size(492, 474);
			this.tabChannel.TabIndex = 1;
			this.tabChannel.Text = "Channel";
			// 
			// tabPlan
			// 
			this.tabPlan.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label5,
				this.tbPlanName,
				this.label6,
				this.tbPlanDesc,
				this.label7,
				this.tbPlanAuthor,
				this.label9,
				this.cbCountryCode});
			this.tabPlan.Location = new System.Drawing.Point(4, 22);
			this.tabPlan.Name = "tabPlan";
			this.tabPlan.Size = new System.Drawing.Size(492, 474);
			this.tabPlan.TabIndex = 0;
			this.tabPlan.Text = "Plan";
			// 
			// tbPlanName
			// 
			this.tbPlanName.Location = new System.Drawing.Point(168, 16);
			this.tbPlanName.Name = "tbPlanName";
			this.tbPlanName.Size = new System.Drawing.Size(200, 21);
			this.tbPlanName.TabIndex = 1;
			this.tbPlanName.TextChanged += new System.EventHandler(this.evtPlanDataChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 19);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(150, 20);
			this.label5.TabIndex = 0;
			this.label5.Text = "Plan name:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(12, 47);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(150, 20);
			this.label6.TabIndex = 2;
			this.label6.Text = "Description:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(12, 119);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(150, 20);
			this.label7.TabIndex = 4;
			this.label7.Text = "Author:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(12, 147);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(150, 20);
			this.label9.TabIndex = 6;
			this.label9.Text = "Country code:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbCountryCode
			// 
			this.cbCountryCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cbCountryCode.Location = new System.Drawing.Point(168, 144);
			this.cbCountryCode.Name = "cbCountryCode";
			this.cbCountryCode.Size = new System.Drawing.Size(80, 21);
			this.cbCountryCode.TabIndex = 7;
			this.cbCountryCode.TextChanged += new System.EventHandler(this.evtPlanDataChanged);
			// 
			// tbPlanDesc
			// 
			this.tbPlanDesc.Multiline = true;
			this.tbPlanDesc.Location = new System.Drawing.Point(168, 44);
			this.tbPlanDesc.Name = "tbPlanDesc";
			this.tbPlanDesc.Size = new System.Drawing.Size(300, 60);
			this.tbPlanDesc.TabIndex = 3;
			this.tbPlanDesc.TextChanged += new System.EventHandler(this.evtPlanDataChanged);
			// 
			// tbPlanAuthor
			// 
			this.tbPlanAuthor.Location = new System.Drawing.Point(168, 116);
			this.tbPlanAuthor.Name = "tbPlanAuthor";
			this.tbPlanAuthor.Size = new System.Drawing.Size(200, 21);
			this.tbPlanAuthor.TabIndex = 5;
			this.tbPlanAuthor.TextChanged += new System.EventHandler(this.evtPlanDataChanged);
			// 
			// radioForward
			// 
			this.radioForward.Location = new System.Drawing.Point(16, 20);
			this.radioForward.Name = "radioForward";
			this.radioForward.Size = new System.Drawing.Size(100, 24);
			this.radioForward.TabIndex = 0;
			this.radioForward.Text = "Forward";
			this.radioForward.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// radioReverse
			// 
			this.radioReverse.Location = new System.Drawing.Point(156, 20);
			this.radioReverse.Name = "radioReverse";
			this.radioReverse.Size = new System.Drawing.Size(100, 24);
			this.radioReverse.TabIndex = 1;
			this.radioReverse.Text = "Reverse";
			this.radioReverse.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// panelRight
			// 
			this.panelRight.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.tabDetail});
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRight.Location = new System.Drawing.Point(363, 30);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new System.Drawing.Size(500, 500);
			this.panelRight.TabIndex = 2;
			// 
			// tbCenterFreq
			// 
			this.tbCenterFreq.Location = new System.Drawing.Point(168, 16);
			this.tbCenterFreq.Name = "tbCenterFreq";
			this.tbCenterFreq.Size = new System.Drawing.Size(80, 21);
			this.tbCenterFreq.TabIndex = 1;
			this.tbCenterFreq.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(12, 19);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(150, 20);
			this.label10.TabIndex = 0;
			this.label10.Text = "Center frequency:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(254, 19);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(44, 20);
			this.label11.TabIndex = 2;
			this.label11.Text = "MHz";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbOrder
			// 
			this.cbOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrder.Location = new System.Drawing.Point(168, 44);
			this.cbOrder.Name = "cbOrder";
			this.cbOrder.Size = new System.Drawing.Size(120, 21);
			this.cbOrder.TabIndex = 4;
			this.cbOrder.SelectedIndexChanged += new System.EventHandler(this.evtDigitalOrderAnnexChanged);
			// 
			// tbSymbRate
			// 
			this.tbSymbRate.Location = new System.Drawing.Point(168, 72);
			this.tbSymbRate.Name = "tbSymbRate";
			this.tbSymbRate.Size = new System.Drawing.Size(80, 21);
			this.tbSymbRate.TabIndex = 6;
			this.tbSymbRate.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(12, 47);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(150, 20);
			this.label12.TabIndex = 3;
			this.label12.Text = "QAM order:";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(12, 75);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(150, 20);
			this.label13.TabIndex = 5;
			this.label13.Text = "Symbol rate:";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioPolAuto
			// 
			this.radioPolAuto.Location = new System.Drawing.Point(256, 20);
			this.radioPolAuto.Name = "radioPolAuto";
			this.radioPolAuto.Size = new System.Drawing.Size(110, 24);
			this.radioPolAuto.TabIndex = 2;
			this.radioPolAuto.Text = "Automatic";
			this.radioPolAuto.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// radioPolReverse
			// 
			this.radioPolReverse.Location = new System.Drawing.Point(136, 20);
			this.radioPolReverse.Name = "radioPolReverse";
			this.radioPolReverse.Size = new System.Drawing.Size(110, 24);
			this.radioPolReverse.TabIndex = 1;
			this.radioPolReverse.Text = "Inverted";
			this.radioPolReverse.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// radioPolNormal
			// 
			this.radioPolNormal.Location = new System.Drawing.Point(16, 20);
			this.radioPolNormal.Name = "radioPolNormal";
			this.radioPolNormal.Size = new System.Drawing.Size(110, 24);
			this.radioPolNormal.TabIndex = 0;
			this.radioPolNormal.Text = "Normal";
			this.radioPolNormal.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(254, 75);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(44, 20);
			this.label14.TabIndex = 7;
			this.label14.Text = "MSym/s";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(12, 103);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(150, 20);
			this.label15.TabIndex = 8;
			this.label15.Text = "Channel width:";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbChannelWidth
			// 
			this.tbChannelWidth.Location = new System.Drawing.Point(168, 100);
			this.tbChannelWidth.Name = "tbChannelWidth";
			this.tbChannelWidth.Size = new System.Drawing.Size(80, 21);
			this.tbChannelWidth.TabIndex = 9;
			this.tbChannelWidth.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// radioAnnexB
			// 
			this.radioAnnexB.Location = new System.Drawing.Point(196, 20);
			this.radioAnnexB.Name = "radioAnnexB";
			this.radioAnnexB.Size = new System.Drawing.Size(80, 24);
			this.radioAnnexB.TabIndex = 2;
			this.radioAnnexB.Text = "B";
			this.radioAnnexB.CheckedChanged += new System.EventHandler(this.evtDigitalOrderAnnexChanged);
			// 
			// radioAnnexA
			// 
			this.radioAnnexA.Location = new System.Drawing.Point(106, 20);
			this.radioAnnexA.Name = "radioAnnexA";
			this.radioAnnexA.Size = new System.Drawing.Size(80, 24);
			this.radioAnnexA.TabIndex = 1;
			this.radioAnnexA.Text = "A";
			this.radioAnnexA.CheckedChanged += new System.EventHandler(this.evtDigitalOrderAnnexChanged);
			// 
			// radioAnnexNone
			// 
			this.radioAnnexNone.Location = new System.Drawing.Point(16, 20);
			this.radioAnnexNone.Name = "radioAnnexNone";
			this.radioAnnexNone.Size = new System.Drawing.Size(80, 24);
			this.radioAnnexNone.TabIndex = 0;
			this.radioAnnexNone.Text = "None";
			this.radioAnnexNone.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// radioAnnexC
			// 
			this.radioAnnexC.Location = new System.Drawing.Point(286, 20);
			this.radioAnnexC.Name = "radioAnnexC";
			this.radioAnnexC.Size = new System.Drawing.Size(80, 24);
			this.radioAnnexC.TabIndex = 3;
			this.radioAnnexC.Text = "C";
			this.radioAnnexC.CheckedChanged += new System.EventHandler(this.evtDigitalOrderAnnexChanged);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			// 
			// menuExportAT2000
			// 
			this.menuExportAT2000.Index = 0;
			this.menuExportAT2000.Text = "&AT2000 Channel Plan...";
			this.menuExportAT2000.Click += new System.EventHandler(this.menuExportAT2000_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 6;
			this.menuItem4.Text = "-";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(12, 75);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(150, 20);
			this.label16.TabIndex = 5;
			this.label16.Text = "Audio carrier offset:";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(12, 103);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(150, 20);
			this.label17.TabIndex = 8;
			this.label17.Text = "Second audio:";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(12, 131);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(150, 20);
			this.label18.TabIndex = 10;
			this.label18.Text = "Second audio offset:";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(12, 159);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(150, 20);
			this.label19.TabIndex = 13;
			this.label19.Text = "Second audio bandwidth:";
			this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(12, 187);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(150, 20);
			this.label20.TabIndex = 16;
			this.label20.Text = "Lower channel edge:";
			this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(12, 215);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(150, 20);
			this.label21.TabIndex = 19;
			this.label21.Text = "Upper channel edge:";
			this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabVideo
			// 
			this.tabVideo.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.groupBox4,
				this.groupBox5,
				this.groupBox6});
			this.tabVideo.Location = new System.Drawing.Point(4, 22);
			this.tabVideo.Name = "tabVideo";
			this.tabVideo.Size = new System.Drawing.Size(492, 474);
			this.tabVideo.TabIndex = 3;
			this.tabVideo.Text = "Video";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label46,
				this.tbVideoDgpLine,
				this.label47,
				this.cbVideoDgpField,
				this.label48,
				this.cbVideoDgpSignalType});
			this.groupBox4.Location = new System.Drawing.Point(12, 12);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(420, 108);
			this.groupBox4.TabIndex = 0;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Differential gain and phase";
			// 
			// label46
			// 
			this.label46.Location = new System.Drawing.Point(12, 23);
			this.label46.Name = "label46";
			this.label46.Size = new System.Drawing.Size(100, 20);
			this.label46.TabIndex = 0;
			this.label46.Text = "Line:";
			this.label46.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label47
			// 
			this.label47.Location = new System.Drawing.Point(12, 51);
			this.label47.Name = "label47";
			this.label47.Size = new System.Drawing.Size(100, 20);
			this.label47.TabIndex = 2;
			this.label47.Text = "Field:";
			this.label47.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label48
			// 
			this.label48.Location = new System.Drawing.Point(12, 79);
			this.label48.Name = "label48";
			this.label48.Size = new System.Drawing.Size(100, 20);
			this.label48.TabIndex = 4;
			this.label48.Text = "Test signal:";
			this.label48.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label49,
				this.tbVideoYcLine,
				this.label50,
				this.cbVideoYcField,
				this.label51,
				this.cbVideoYcSignalType});
			this.groupBox5.Location = new System.Drawing.Point(12, 132);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(420, 108);
			this.groupBox5.TabIndex = 1;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Luminance and chrominance (Y/C)";
			// 
			// label49
			// 
			this.label49.Location = new System.Drawing.Point(12, 23);
			this.label49.Name = "label49";
			this.label49.Size = new System.Drawing.Size(100, 20);
			this.label49.TabIndex = 0;
			this.label49.Text = "Line:";
			this.label49.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label50
			// 
			this.label50.Location = new System.Drawing.Point(12, 51);
			this.label50.Name = "label50";
			this.label50.Size = new System.Drawing.Size(100, 20);
			this.label50.TabIndex = 2;
			this.label50.Text = "Field:";
			this.label50.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label51
			// 
			this.label51.Location = new System.Drawing.Point(12, 79);
			this.label51.Name = "label51";
			this.label51.Size = new System.Drawing.Size(100, 20);
			this.label51.TabIndex = 4;
			this.label51.Text = "Test signal:";
			this.label51.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label52,
				this.tbVideoSnLine,
				this.label53,
				this.cbVideoSnField,
				this.label54,
				this.cbVideoSnSignalType});
			this.groupBox6.Location = new System.Drawing.Point(12, 252);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(420, 108);
			this.groupBox6.TabIndex = 2;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Signal to noise";
			// 
			// label52
			// 
			this.label52.Location = new System.Drawing.Point(12, 23);
			this.label52.Name = "label52";
			this.label52.Size = new System.Drawing.Size(100, 20);
			this.label52.TabIndex = 0;
			this.label52.Text = "Line:";
			this.label52.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label53
			// 
			this.label53.Location = new System.Drawing.Point(12, 51);
			this.label53.Name = "label53";
			this.label53.Size = new System.Drawing.Size(100, 20);
			this.label53.TabIndex = 2;
			this.label53.Text = "Field:";
			this.label53.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label54
			// 
			this.label54.Location = new System.Drawing.Point(12, 79);
			this.label54.Name = "label54";
			this.label54.Size = new System.Drawing.Size(100, 20);
			this.label54.TabIndex = 4;
			this.label54.Text = "Test signal:";
			this.label54.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbAudioFreq
			// 
			this.tbAudioFreq.Location = new System.Drawing.Point(168, 72);
			this.tbAudioFreq.Name = "tbAudioFreq";
			this.tbAudioFreq.Size = new System.Drawing.Size(80, 21);
			this.tbAudioFreq.TabIndex = 6;
			this.tbAudioFreq.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbAudio2Freq
			// 
			this.tbAudio2Freq.Location = new System.Drawing.Point(168, 128);
			this.tbAudio2Freq.Name = "tbAudio2Freq";
			this.tbAudio2Freq.Size = new System.Drawing.Size(80, 21);
			this.tbAudio2Freq.TabIndex = 11;
			this.tbAudio2Freq.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbAudio2BW
			// 
			this.tbAudio2BW.Location = new System.Drawing.Point(168, 156);
			this.tbAudio2BW.Name = "tbAudio2BW";
			this.tbAudio2BW.Size = new System.Drawing.Size(80, 21);
			this.tbAudio2BW.TabIndex = 14;
			this.tbAudio2BW.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbAudio2Type
			// 
			this.cbAudio2Type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAudio2Type.Location = new System.Drawing.Point(168, 100);
			this.cbAudio2Type.Name = "cbAudio2Type";
			this.cbAudio2Type.Size = new System.Drawing.Size(120, 21);
			this.cbAudio2Type.TabIndex = 9;
			this.cbAudio2Type.SelectedIndexChanged += new System.EventHandler(this.cbAudio2Type_SelectedIndexChanged);
			// 
			// tbChWidthL
			// 
			this.tbChWidthL.Location = new System.Drawing.Point(168, 184);
			this.tbChWidthL.Name = "tbChWidthL";
			this.tbChWidthL.Size = new System.Drawing.Size(80, 21);
			this.tbChWidthL.TabIndex = 17;
			this.tbChWidthL.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbChWidthH
			// 
			this.tbChWidthH.Location = new System.Drawing.Point(168, 212);
			this.tbChWidthH.Name = "tbChWidthH";
			this.tbChWidthH.Size = new System.Drawing.Size(80, 21);
			this.tbChWidthH.TabIndex = 20;
			this.tbChWidthH.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbVideoDgpSignalType
			// 
			this.cbVideoDgpSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVideoDgpSignalType.Location = new System.Drawing.Point(120, 76);
			this.cbVideoDgpSignalType.Name = "cbVideoDgpSignalType";
			this.cbVideoDgpSignalType.Size = new System.Drawing.Size(200, 21);
			this.cbVideoDgpSignalType.TabIndex = 5;
			this.cbVideoDgpSignalType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbVideoDgpField
			// 
			this.cbVideoDgpField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVideoDgpField.Location = new System.Drawing.Point(120, 48);
			this.cbVideoDgpField.Name = "cbVideoDgpField";
			this.cbVideoDgpField.Size = new System.Drawing.Size(120, 21);
			this.cbVideoDgpField.TabIndex = 3;
			this.cbVideoDgpField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbVideoDgpLine
			// 
			this.tbVideoDgpLine.Location = new System.Drawing.Point(120, 20);
			this.tbVideoDgpLine.Name = "tbVideoDgpLine";
			this.tbVideoDgpLine.Size = new System.Drawing.Size(40, 21);
			this.tbVideoDgpLine.TabIndex = 1;
			this.tbVideoDgpLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbVideoYcSignalType
			// 
			this.cbVideoYcSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVideoYcSignalType.Location = new System.Drawing.Point(120, 76);
			this.cbVideoYcSignalType.Name = "cbVideoYcSignalType";
			this.cbVideoYcSignalType.Size = new System.Drawing.Size(200, 21);
			this.cbVideoYcSignalType.TabIndex = 5;
			this.cbVideoYcSignalType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbVideoYcField
			// 
			this.cbVideoYcField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVideoYcField.Location = new System.Drawing.Point(120, 48);
			this.cbVideoYcField.Name = "cbVideoYcField";
			this.cbVideoYcField.Size = new System.Drawing.Size(120, 21);
			this.cbVideoYcField.TabIndex = 3;
			this.cbVideoYcField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbVideoYcLine
			// 
			this.tbVideoYcLine.Location = new System.Drawing.Point(120, 20);
			this.tbVideoYcLine.Name = "tbVideoYcLine";
			this.tbVideoYcLine.Size = new System.Drawing.Size(40, 21);
			this.tbVideoYcLine.TabIndex = 1;
			this.tbVideoYcLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbVideoSnSignalType
			// 
			this.cbVideoSnSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVideoSnSignalType.Location = new System.Drawing.Point(120, 76);
			this.cbVideoSnSignalType.Name = "cbVideoSnSignalType";
			this.cbVideoSnSignalType.Size = new System.Drawing.Size(200, 21);
			this.cbVideoSnSignalType.TabIndex = 5;
			this.cbVideoSnSignalType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbVideoSnField
			// 
			this.cbVideoSnField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVideoSnField.Location = new System.Drawing.Point(120, 48);
			this.cbVideoSnField.Name = "cbVideoSnField";
			this.cbVideoSnField.Size = new System.Drawing.Size(120, 21);
			this.cbVideoSnField.TabIndex = 3;
			this.cbVideoSnField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbVideoSnLine
			// 
			this.tbVideoSnLine.Location = new System.Drawing.Point(120, 20);
			this.tbVideoSnLine.Name = "tbVideoSnLine";
			this.tbVideoSnLine.Size = new System.Drawing.Size(40, 21);
			this.tbVideoSnLine.TabIndex = 1;
			this.tbVideoSnLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label55
			// 
			this.label55.Location = new System.Drawing.Point(254, 19);
			this.label55.Name = "label55";
			this.label55.Size = new System.Drawing.Size(44, 20);
			this.label55.TabIndex = 2;
			this.label55.Text = "MHz";
			this.label55.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label56
			// 
			this.label56.Location = new System.Drawing.Point(254, 75);
			this.label56.Name = "label56";
			this.label56.Size = new System.Drawing.Size(44, 20);
			this.label56.TabIndex = 7;
			this.label56.Text = "MHz";
			this.label56.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label57
			// 
			this.label57.Location = new System.Drawing.Point(254, 131);
			this.label57.Name = "label57";
			this.label57.Size = new System.Drawing.Size(44, 20);
			this.label57.TabIndex = 12;
			this.label57.Text = "MHz";
			this.label57.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label58
			// 
			this.label58.Location = new System.Drawing.Point(254, 159);
			this.label58.Name = "label58";
			this.label58.Size = new System.Drawing.Size(44, 20);
			this.label58.TabIndex = 15;
			this.label58.Text = "MHz";
			this.label58.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label59
			// 
			this.label59.Location = new System.Drawing.Point(254, 187);
			this.label59.Name = "label59";
			this.label59.Size = new System.Drawing.Size(44, 20);
			this.label59.TabIndex = 18;
			this.label59.Text = "MHz";
			this.label59.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label60
			// 
			this.label60.Location = new System.Drawing.Point(254, 215);
			this.label60.Name = "label60";
			this.label60.Size = new System.Drawing.Size(44, 20);
			this.label60.TabIndex = 21;
			this.label60.Text = "MHz";
			this.label60.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label61
			// 
			this.label61.Location = new System.Drawing.Point(254, 103);
			this.label61.Name = "label61";
			this.label61.Size = new System.Drawing.Size(44, 20);
			this.label61.TabIndex = 10;
			this.label61.Text = "MHz";
			this.label61.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label62
			// 
			this.label62.Location = new System.Drawing.Point(254, 103);
			this.label62.Name = "label62";
			this.label62.Size = new System.Drawing.Size(44, 20);
			this.label62.TabIndex = 10;
			this.label62.Text = "Sym/s";
			this.label62.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label63
			// 
			this.label63.Location = new System.Drawing.Point(12, 304);
			this.label63.Name = "label63";
			this.label63.Size = new System.Drawing.Size(440, 20);
			this.label63.TabIndex = 25;
			this.label63.Text = "Offsets are relative to the video carrier.";
			this.label63.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnChannelDelete
			// 
			this.btnChannelDelete.Enabled = false;
			this.btnChannelDelete.Location = new System.Drawing.Point(124, 8);
			this.btnChannelDelete.Name = "btnChannelDelete";
			this.btnChannelDelete.Size = new System.Drawing.Size(110, 24);
			this.btnChannelDelete.TabIndex = 1;
			this.btnChannelDelete.Text = "Delete Channel";
			this.btnChannelDelete.Click += new System.EventHandler(this.evtChannelDelete);
			// 
			// groupPolarity
			// 
			this.groupPolarity.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.radioPolNormal,
				this.radioPolReverse,
				this.radioPolAuto});
			this.groupPolarity.Location = new System.Drawing.Point(12, 132);
			this.groupPolarity.Name = "groupPolarity";
			this.groupPolarity.Size = new System.Drawing.Size(400, 52);
			this.groupPolarity.TabIndex = 11;
			this.groupPolarity.TabStop = false;
			this.groupPolarity.Text = "Spectrum polarity";
			// 
			// groupAnnex
			// 
			this.groupAnnex.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.radioAnnexNone,
				this.radioAnnexA,
				this.radioAnnexB,
				this.radioAnnexC});
			this.groupAnnex.Location = new System.Drawing.Point(12, 192);
			this.groupAnnex.Name = "groupAnnex";
			this.groupAnnex.Size = new System.Drawing.Size(400, 52);
			this.groupAnnex.TabIndex = 12;
			this.groupAnnex.TabStop = false;
			this.groupAnnex.Text = "J.83 annex";
			// 
			// tabMisc
			// 
			this.tabMisc.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label36,
				this.tbIcrLine,
				this.label35,
				this.cbIcrField,
				this.label37,
				this.cbIcrSignalType,
				this.label38,
				this.tbIcrFreq1,
				this.label73,
				this.label39,
				this.tbIcrFreq2,
				this.label74,
				this.label40,
				this.tbIcrFreq3,
				this.label75,
				this.label41,
				this.tbIcrFreq4,
				this.label76,
				this.label42,
				this.tbIcrFreq5,
				this.label77,
				this.groupHUM,
				this.groupDOM});
			this.tabMisc.Location = new System.Drawing.Point(4, 22);
			this.tabMisc.Name = "tabMisc";
			this.tabMisc.Size = new System.Drawing.Size(492, 474);
			this.tabMisc.TabIndex = 5;
			this.tabMisc.Text = "Misc";
			// 
			// cbDomSignalType
			// 
			this.cbDomSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDomSignalType.Location = new System.Drawing.Point(90, 102);
			this.cbDomSignalType.Name = "cbDomSignalType";
			this.cbDomSignalType.Size = new System.Drawing.Size(120, 21);
			this.cbDomSignalType.TabIndex = 6;
			this.cbDomSignalType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label43
			// 
			this.label43.Location = new System.Drawing.Point(12, 105);
			this.label43.Name = "label43";
			this.label43.Size = new System.Drawing.Size(70, 20);
			this.label43.TabIndex = 5;
			this.label43.Text = "Signal:";
			this.label43.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbDomField
			// 
			this.cbDomField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDomField.Location = new System.Drawing.Point(90, 74);
			this.cbDomField.Name = "cbDomField";
			this.cbDomField.Size = new System.Drawing.Size(90, 21);
			this.cbDomField.TabIndex = 4;
			this.cbDomField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label44
			// 
			this.label44.Location = new System.Drawing.Point(12, 77);
			this.label44.Name = "label44";
			this.label44.Size = new System.Drawing.Size(70, 20);
			this.label44.TabIndex = 3;
			this.label44.Text = "Field:";
			this.label44.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbDomLine
			// 
			this.tbDomLine.Location = new System.Drawing.Point(90, 46);
			this.tbDomLine.Name = "tbDomLine";
			this.tbDomLine.Size = new System.Drawing.Size(40, 21);
			this.tbDomLine.TabIndex = 2;
			this.tbDomLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label45
			// 
			this.label45.Location = new System.Drawing.Point(12, 49);
			this.label45.Name = "label45";
			this.label45.Size = new System.Drawing.Size(70, 20);
			this.label45.TabIndex = 1;
			this.label45.Text = "Line:";
			this.label45.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label77
			// 
			this.label77.Location = new System.Drawing.Point(198, 179);
			this.label77.Name = "label77";
			this.label77.Size = new System.Drawing.Size(44, 20);
			this.label77.TabIndex = 20;
			this.label77.Text = "MHz";
			this.label77.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label76
			// 
			this.label76.Location = new System.Drawing.Point(198, 151);
			this.label76.Name = "label76";
			this.label76.Size = new System.Drawing.Size(44, 20);
			this.label76.TabIndex = 17;
			this.label76.Text = "MHz";
			this.label76.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label75
			// 
			this.label75.Location = new System.Drawing.Point(198, 123);
			this.label75.Name = "label75";
			this.label75.Size = new System.Drawing.Size(44, 20);
			this.label75.TabIndex = 14;
			this.label75.Text = "MHz";
			this.label75.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label74
			// 
			this.label74.Location = new System.Drawing.Point(198, 95);
			this.label74.Name = "label74";
			this.label74.Size = new System.Drawing.Size(44, 20);
			this.label74.TabIndex = 11;
			this.label74.Text = "MHz";
			this.label74.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label73
			// 
			this.label73.Location = new System.Drawing.Point(198, 67);
			this.label73.Name = "label73";
			this.label73.Size = new System.Drawing.Size(44, 20);
			this.label73.TabIndex = 8;
			this.label73.Text = "MHz";
			this.label73.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbIcrFreq5
			// 
			this.tbIcrFreq5.Location = new System.Drawing.Point(132, 176);
			this.tbIcrFreq5.Name = "tbIcrFreq5";
			this.tbIcrFreq5.Size = new System.Drawing.Size(60, 21);
			this.tbIcrFreq5.TabIndex = 19;
			this.tbIcrFreq5.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label42
			// 
			this.label42.Location = new System.Drawing.Point(12, 179);
			this.label42.Name = "label42";
			this.label42.Size = new System.Drawing.Size(110, 20);
			this.label42.TabIndex = 18;
			this.label42.Text = "ICR frequency 5:";
			this.label42.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbIcrFreq4
			// 
			this.tbIcrFreq4.Location = new System.Drawing.Point(132, 148);
			this.tbIcrFreq4.Name = "tbIcrFreq4";
			this.tbIcrFreq4.Size = new System.Drawing.Size(60, 21);
			this.tbIcrFreq4.TabIndex = 16;
			this.tbIcrFreq4.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label41
			// 
			this.label41.Location = new System.Drawing.Point(12, 151);
			this.label41.Name = "label41";
			this.label41.Size = new System.Drawing.Size(110, 20);
			this.label41.TabIndex = 15;
			this.label41.Text = "ICR frequency 4:";
			this.label41.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbIcrFreq3
			// 
			this.tbIcrFreq3.Location = new System.Drawing.Point(132, 120);
			this.tbIcrFreq3.Name = "tbIcrFreq3";
			this.tbIcrFreq3.Size = new System.Drawing.Size(60, 21);
			this.tbIcrFreq3.TabIndex = 13;
			this.tbIcrFreq3.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label40
			// 
			this.label40.Location = new System.Drawing.Point(12, 123);
			this.label40.Name = "label40";
			this.label40.Size = new System.Drawing.Size(110, 20);
			this.label40.TabIndex = 12;
			this.label40.Text = "ICR frequency 3:";
			this.label40.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbIcrFreq2
			// 
			this.tbIcrFreq2.Location = new System.Drawing.Point(132, 92);
			this.tbIcrFreq2.Name = "tbIcrFreq2";
			this.tbIcrFreq2.Size = new System.Drawing.Size(60, 21);
			this.tbIcrFreq2.TabIndex = 10;
			this.tbIcrFreq2.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label39
			// 
			this.label39.Location = new System.Drawing.Point(12, 95);
			this.label39.Name = "label39";
			this.label39.Size = new System.Drawing.Size(110, 20);
			this.label39.TabIndex = 9;
			this.label39.Text = "ICR frequency 2:";
			this.label39.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbIcrFreq1
			// 
			this.tbIcrFreq1.Location = new System.Drawing.Point(132, 64);
			this.tbIcrFreq1.Name = "tbIcrFreq1";
			this.tbIcrFreq1.Size = new System.Drawing.Size(60, 21);
			this.tbIcrFreq1.TabIndex = 7;
			this.tbIcrFreq1.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label38
			// 
			this.label38.Location = new System.Drawing.Point(12, 67);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(110, 20);
			this.label38.TabIndex = 6;
			this.label38.Text = "ICR frequency 1:";
			this.label38.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbIcrSignalType
			// 
			this.cbIcrSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbIcrSignalType.Location = new System.Drawing.Point(132, 36);
			this.cbIcrSignalType.Name = "cbIcrSignalType";
			this.cbIcrSignalType.Size = new System.Drawing.Size(160, 21);
			this.cbIcrSignalType.TabIndex = 5;
			this.cbIcrSignalType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label37
			// 
			this.label37.Location = new System.Drawing.Point(12, 39);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(110, 20);
			this.label37.TabIndex = 4;
			this.label37.Text = "ICR signal:";
			this.label37.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbIcrField
			// 
			this.cbIcrField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbIcrField.Location = new System.Drawing.Point(262, 8);
			this.cbIcrField.Name = "cbIcrField";
			this.cbIcrField.Size = new System.Drawing.Size(100, 21);
			this.cbIcrField.TabIndex = 3;
			this.cbIcrField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label35
			// 
			this.label35.Location = new System.Drawing.Point(202, 11);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(56, 20);
			this.label35.TabIndex = 2;
			this.label35.Text = "Field:";
			this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbIcrLine
			// 
			this.tbIcrLine.Location = new System.Drawing.Point(132, 8);
			this.tbIcrLine.Name = "tbIcrLine";
			this.tbIcrLine.Size = new System.Drawing.Size(40, 21);
			this.tbIcrLine.TabIndex = 1;
			this.tbIcrLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label36
			// 
			this.label36.Location = new System.Drawing.Point(12, 11);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(110, 20);
			this.label36.TabIndex = 0;
			this.label36.Text = "ICR line:";
			this.label36.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label72
			// 
			this.label72.Location = new System.Drawing.Point(156, 77);
			this.label72.Name = "label72";
			this.label72.Size = new System.Drawing.Size(44, 20);
			this.label72.TabIndex = 5;
			this.label72.Text = "Hz";
			this.label72.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label23
			// 
			this.label23.Location = new System.Drawing.Point(12, 49);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(80, 20);
			this.label23.TabIndex = 1;
			this.label23.Text = "Type:";
			this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbHum
			// 
			this.cbHum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbHum.Location = new System.Drawing.Point(100, 46);
			this.cbHum.Name = "cbHum";
			this.cbHum.Size = new System.Drawing.Size(90, 21);
			this.cbHum.TabIndex = 2;
			this.cbHum.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label24
			// 
			this.label24.Location = new System.Drawing.Point(12, 77);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(80, 20);
			this.label24.TabIndex = 3;
			this.label24.Text = "Mains:";
			this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabDistortion
			// 
			this.tabDistortion.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.groupCCN,
				this.label32,
				this.tbCtbGatedLine,
				this.label31,
				this.cbCtbGatedField,
				this.label30,
				this.tbCtbFreqOff,
				this.label66,
				this.label34,
				this.tbCsoGatedLine,
				this.label33,
				this.cbCsoGatedField,
				this.label71,
				this.chkCsoFreqOffL1,
				this.tbCsoFreqOffL1,
				this.label67,
				this.chkCsoFreqOffH1,
				this.tbCsoFreqOffH1,
				this.label68,
				this.chkCsoFreqOffL2,
				this.tbCsoFreqOffL2,
				this.label69,
				this.chkCsoFreqOffH2,
				this.tbCsoFreqOffH2,
				this.label70,
				this.label63});
			this.tabDistortion.Location = new System.Drawing.Point(4, 22);
			this.tabDistortion.Name = "tabDistortion";
			this.tabDistortion.Size = new System.Drawing.Size(492, 474);
			this.tabDistortion.TabIndex = 4;
			this.tabDistortion.Text = "Distortion";
			// 
			// label71
			// 
			this.label71.Location = new System.Drawing.Point(12, 245);
			this.label71.Name = "label71";
			this.label71.Size = new System.Drawing.Size(110, 20);
			this.label71.TabIndex = 12;
			this.label71.Text = "CSO offsets:";
			this.label71.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label70
			// 
			this.label70.Location = new System.Drawing.Point(442, 273);
			this.label70.Name = "label70";
			this.label70.Size = new System.Drawing.Size(36, 20);
			this.label70.TabIndex = 24;
			this.label70.Text = "MHz";
			this.label70.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label69
			// 
			this.label69.Location = new System.Drawing.Point(266, 273);
			this.label69.Name = "label69";
			this.label69.Size = new System.Drawing.Size(36, 20);
			this.label69.TabIndex = 21;
			this.label69.Text = "MHz";
			this.label69.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label68
			// 
			this.label68.Location = new System.Drawing.Point(442, 245);
			this.label68.Name = "label68";
			this.label68.Size = new System.Drawing.Size(36, 20);
			this.label68.TabIndex = 18;
			this.label68.Text = "MHz";
			this.label68.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label67
			// 
			this.label67.Location = new System.Drawing.Point(266, 245);
			this.label67.Name = "label67";
			this.label67.Size = new System.Drawing.Size(36, 20);
			this.label67.TabIndex = 15;
			this.label67.Text = "MHz";
			this.label67.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label66
			// 
			this.label66.Location = new System.Drawing.Point(198, 183);
			this.label66.Name = "label66";
			this.label66.Size = new System.Drawing.Size(44, 20);
			this.label66.TabIndex = 7;
			this.label66.Text = "MHz";
			this.label66.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCsoFreqOffH2
			// 
			this.tbCsoFreqOffH2.Location = new System.Drawing.Point(382, 270);
			this.tbCsoFreqOffH2.Name = "tbCsoFreqOffH2";
			this.tbCsoFreqOffH2.Size = new System.Drawing.Size(56, 21);
			this.tbCsoFreqOffH2.TabIndex = 23;
			this.tbCsoFreqOffH2.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// chkCsoFreqOffH2
			// 
			this.chkCsoFreqOffH2.Location = new System.Drawing.Point(308, 270);
			this.chkCsoFreqOffH2.Name = "chkCsoFreqOffH2";
			this.chkCsoFreqOffH2.Size = new System.Drawing.Size(72, 24);
			this.chkCsoFreqOffH2.TabIndex = 22;
			this.chkCsoFreqOffH2.Text = "Upper 2";
			this.chkCsoFreqOffH2.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbCsoFreqOffL2
			// 
			this.tbCsoFreqOffL2.Location = new System.Drawing.Point(206, 270);
			this.tbCsoFreqOffL2.Name = "tbCsoFreqOffL2";
			this.tbCsoFreqOffL2.Size = new System.Drawing.Size(56, 21);
			this.tbCsoFreqOffL2.TabIndex = 20;
			this.tbCsoFreqOffL2.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// chkCsoFreqOffL2
			// 
			this.chkCsoFreqOffL2.Location = new System.Drawing.Point(132, 270);
			this.chkCsoFreqOffL2.Name = "chkCsoFreqOffL2";
			this.chkCsoFreqOffL2.Size = new System.Drawing.Size(72, 24);
			this.chkCsoFreqOffL2.TabIndex = 19;
			this.chkCsoFreqOffL2.Text = "Lower 2";
			this.chkCsoFreqOffL2.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbCsoFreqOffH1
			// 
			this.tbCsoFreqOffH1.Location = new System.Drawing.Point(382, 242);
			this.tbCsoFreqOffH1.Name = "tbCsoFreqOffH1";
			this.tbCsoFreqOffH1.Size = new System.Drawing.Size(56, 21);
			this.tbCsoFreqOffH1.TabIndex = 17;
			this.tbCsoFreqOffH1.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// chkCsoFreqOffH1
			// 
			this.chkCsoFreqOffH1.Location = new System.Drawing.Point(308, 242);
			this.chkCsoFreqOffH1.Name = "chkCsoFreqOffH1";
			this.chkCsoFreqOffH1.Size = new System.Drawing.Size(72, 24);
			this.chkCsoFreqOffH1.TabIndex = 16;
			this.chkCsoFreqOffH1.Text = "Upper 1";
			this.chkCsoFreqOffH1.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbCsoFreqOffL1
			// 
			this.tbCsoFreqOffL1.Location = new System.Drawing.Point(206, 242);
			this.tbCsoFreqOffL1.Name = "tbCsoFreqOffL1";
			this.tbCsoFreqOffL1.Size = new System.Drawing.Size(56, 21);
			this.tbCsoFreqOffL1.TabIndex = 14;
			this.tbCsoFreqOffL1.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// chkCsoFreqOffL1
			// 
			this.chkCsoFreqOffL1.Location = new System.Drawing.Point(132, 242);
			this.chkCsoFreqOffL1.Name = "chkCsoFreqOffL1";
			this.chkCsoFreqOffL1.Size = new System.Drawing.Size(72, 24);
			this.chkCsoFreqOffL1.TabIndex = 13;
			this.chkCsoFreqOffL1.Text = "Lower 1";
			this.chkCsoFreqOffL1.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// cbCsoGatedField
			// 
			this.cbCsoGatedField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCsoGatedField.Location = new System.Drawing.Point(262, 214);
			this.cbCsoGatedField.Name = "cbCsoGatedField";
			this.cbCsoGatedField.Size = new System.Drawing.Size(100, 21);
			this.cbCsoGatedField.TabIndex = 11;
			this.cbCsoGatedField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label33
			// 
			this.label33.Location = new System.Drawing.Point(202, 217);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(56, 20);
			this.label33.TabIndex = 10;
			this.label33.Text = "Field:";
			this.label33.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCsoGatedLine
			// 
			this.tbCsoGatedLine.Location = new System.Drawing.Point(132, 214);
			this.tbCsoGatedLine.Name = "tbCsoGatedLine";
			this.tbCsoGatedLine.Size = new System.Drawing.Size(40, 21);
			this.tbCsoGatedLine.TabIndex = 9;
			this.tbCsoGatedLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label34
			// 
			this.label34.Location = new System.Drawing.Point(12, 217);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(110, 20);
			this.label34.TabIndex = 8;
			this.label34.Text = "CSO line:";
			this.label34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCtbFreqOff
			// 
			this.tbCtbFreqOff.Location = new System.Drawing.Point(132, 180);
			this.tbCtbFreqOff.Name = "tbCtbFreqOff";
			this.tbCtbFreqOff.Size = new System.Drawing.Size(60, 21);
			this.tbCtbFreqOff.TabIndex = 6;
			this.tbCtbFreqOff.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label30
			// 
			this.label30.Location = new System.Drawing.Point(12, 183);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(110, 20);
			this.label30.TabIndex = 5;
			this.label30.Text = "CTB offset:";
			this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbCtbGatedField
			// 
			this.cbCtbGatedField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCtbGatedField.Location = new System.Drawing.Point(262, 152);
			this.cbCtbGatedField.Name = "cbCtbGatedField";
			this.cbCtbGatedField.Size = new System.Drawing.Size(100, 21);
			this.cbCtbGatedField.TabIndex = 4;
			this.cbCtbGatedField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label31
			// 
			this.label31.Location = new System.Drawing.Point(202, 155);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(56, 20);
			this.label31.TabIndex = 3;
			this.label31.Text = "Field:";
			this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCtbGatedLine
			// 
			this.tbCtbGatedLine.Location = new System.Drawing.Point(132, 152);
			this.tbCtbGatedLine.Name = "tbCtbGatedLine";
			this.tbCtbGatedLine.Size = new System.Drawing.Size(40, 21);
			this.tbCtbGatedLine.TabIndex = 2;
			this.tbCtbGatedLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label32
			// 
			this.label32.Location = new System.Drawing.Point(12, 155);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(110, 20);
			this.label32.TabIndex = 1;
			this.label32.Text = "CTB line:";
			this.label32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbVideoNoiseBW
			// 
			this.tbVideoNoiseBW.Location = new System.Drawing.Point(120, 102);
			this.tbVideoNoiseBW.Name = "tbVideoNoiseBW";
			this.tbVideoNoiseBW.Size = new System.Drawing.Size(60, 21);
			this.tbVideoNoiseBW.TabIndex = 12;
			this.tbVideoNoiseBW.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label29
			// 
			this.label29.Location = new System.Drawing.Point(12, 105);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(100, 20);
			this.label29.TabIndex = 11;
			this.label29.Text = "Noise bandwidth:";
			this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioScramblingV
			// 
			this.radioScramblingV.Location = new System.Drawing.Point(256, 20);
			this.radioScramblingV.Name = "radioScramblingV";
			this.radioScramblingV.Size = new System.Drawing.Size(110, 24);
			this.radioScramblingV.TabIndex = 2;
			this.radioScramblingV.Text = "Vertical";
			this.radioScramblingV.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// radioScramblingH
			// 
			this.radioScramblingH.Location = new System.Drawing.Point(136, 20);
			this.radioScramblingH.Name = "radioScramblingH";
			this.radioScramblingH.Size = new System.Drawing.Size(110, 24);
			this.radioScramblingH.TabIndex = 1;
			this.radioScramblingH.Text = "Horizontal";
			this.radioScramblingH.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label65
			// 
			this.label65.Location = new System.Drawing.Point(386, 77);
			this.label65.Name = "label65";
			this.label65.Size = new System.Drawing.Size(44, 20);
			this.label65.TabIndex = 10;
			this.label65.Text = "MHz";
			this.label65.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label64
			// 
			this.label64.Location = new System.Drawing.Point(186, 77);
			this.label64.Name = "label64";
			this.label64.Size = new System.Drawing.Size(44, 20);
			this.label64.TabIndex = 7;
			this.label64.Text = "MHz";
			this.label64.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label27
			// 
			this.label27.Location = new System.Drawing.Point(12, 77);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(100, 20);
			this.label27.TabIndex = 5;
			this.label27.Text = "Lower offset:";
			this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCcnFreqOffH
			// 
			this.tbCcnFreqOffH.Location = new System.Drawing.Point(320, 74);
			this.tbCcnFreqOffH.Name = "tbCcnFreqOffH";
			this.tbCcnFreqOffH.Size = new System.Drawing.Size(60, 21);
			this.tbCcnFreqOffH.TabIndex = 9;
			this.tbCcnFreqOffH.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// tbCcnFreqOffL
			// 
			this.tbCcnFreqOffL.Location = new System.Drawing.Point(120, 74);
			this.tbCcnFreqOffL.Name = "tbCcnFreqOffL";
			this.tbCcnFreqOffL.Size = new System.Drawing.Size(60, 21);
			this.tbCcnFreqOffL.TabIndex = 6;
			this.tbCcnFreqOffL.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label28
			// 
			this.label28.Location = new System.Drawing.Point(236, 77);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(82, 20);
			this.label28.TabIndex = 8;
			this.label28.Text = "Upper offset:";
			this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbCcnGatedField
			// 
			this.cbCcnGatedField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCcnGatedField.Location = new System.Drawing.Point(250, 46);
			this.cbCcnGatedField.Name = "cbCcnGatedField";
			this.cbCcnGatedField.Size = new System.Drawing.Size(100, 21);
			this.cbCcnGatedField.TabIndex = 4;
			this.cbCcnGatedField.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label26
			// 
			this.label26.Location = new System.Drawing.Point(190, 49);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(56, 20);
			this.label26.TabIndex = 3;
			this.label26.Text = "Field:";
			this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbCcnGatedLine
			// 
			this.tbCcnGatedLine.Location = new System.Drawing.Point(120, 46);
			this.tbCcnGatedLine.Name = "tbCcnGatedLine";
			this.tbCcnGatedLine.Size = new System.Drawing.Size(40, 21);
			this.tbCcnGatedLine.TabIndex = 2;
			this.tbCcnGatedLine.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label25
			// 
			this.label25.Location = new System.Drawing.Point(12, 49);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(100, 20);
			this.label25.TabIndex = 1;
			this.label25.Text = "Line:";
			this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label78
			// 
			this.label78.Location = new System.Drawing.Point(186, 105);
			this.label78.Name = "label78";
			this.label78.Size = new System.Drawing.Size(44, 20);
			this.label78.TabIndex = 13;
			this.label78.Text = "MHz";
			this.label78.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.btnNewChannel,
				this.btnChannelDelete,
				this.btnApply,
				this.btnClose});
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 530);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(863, 40);
			this.panelBottom.TabIndex = 4;
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.panelListChannel});
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 30);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(360, 500);
			this.panelLeft.TabIndex = 0;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.btnNewPlan,
				this.btnCopyPlan,
				this.btnDeletePlan});
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelButtons.Location = new System.Drawing.Point(593, 0);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(270, 30);
			this.panelButtons.TabIndex = 1;
			// 
			// panelTop
			// 
			this.panelTop.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.tabChannelPlans,
				this.panelButtons});
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(863, 30);
			this.panelTop.TabIndex = 3;
			// 
			// panelListChannel
			// 
			this.panelListChannel.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.listChannels});
			this.panelListChannel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelListChannel.Location = new System.Drawing.Point(0, 0);
			this.panelListChannel.Name = "panelListChannel";
			this.panelListChannel.Size = new System.Drawing.Size(360, 500);
			this.panelListChannel.TabIndex = 0;
			// 
			// splitterListDetail
			// 
			this.splitterListDetail.Location = new System.Drawing.Point(360, 30);
			this.splitterListDetail.Name = "splitterListDetail";
			this.splitterListDetail.Size = new System.Drawing.Size(3, 500);
			this.splitterListDetail.TabIndex = 1;
			this.splitterListDetail.TabStop = false;
			// 
			// listChannels
			// 
			this.listChannels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.ChannelNumber,
				this.ChannelName,
				this.ChannelFrequency,
				this.ChannelTest,
				this.ChannelType});
			this.listChannels.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listChannels.FullRowSelect = true;
			this.listChannels.HideSelection = false;
			this.listChannels.Location = new System.Drawing.Point(0, 0);
			this.listChannels.MultiSelect = false;
			this.listChannels.Name = "listChannels";
			this.listChannels.Size = new System.Drawing.Size(360, 500);
			this.listChannels.TabIndex = 0;
			this.listChannels.View = System.Windows.Forms.View.Details;
			this.listChannels.SelectedIndexChanged += new System.EventHandler(this.listChannels_SelectedIndexChanged);
			// 
			// ChannelNumber
			// 
			this.ChannelNumber.Text = "No.";
			this.ChannelNumber.Width = 48;
			// 
			// ChannelName
			// 
			this.ChannelName.Text = "Name";
			this.ChannelName.Width = 110;
			// 
			// ChannelFrequency
			// 
			this.ChannelFrequency.Text = "MHz";
			this.ChannelFrequency.Width = 72;
			// 
			// ChannelTest
			// 
			this.ChannelTest.Text = "Test";
			this.ChannelTest.Width = 44;
			// 
			// ChannelType
			// 
			this.ChannelType.Text = "Type";
			this.ChannelType.Width = 62;
			// 
			// tabChannelPlans
			// 
			this.tabChannelPlans.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabChannelPlans.Location = new System.Drawing.Point(0, 0);
			this.tabChannelPlans.Name = "tabChannelPlans";
			this.tabChannelPlans.SelectedIndex = 0;
			this.tabChannelPlans.Size = new System.Drawing.Size(593, 30);
			this.tabChannelPlans.TabIndex = 0;
			this.tabChannelPlans.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabChannelPlans_Deselecting);
			this.tabChannelPlans.SelectedIndexChanged += new System.EventHandler(this.tabChannelPlans_SelectedIndexChanged);
			// 
			// btnNewPlan
			// 
			this.btnNewPlan.Location = new System.Drawing.Point(4, 3);
			this.btnNewPlan.Name = "btnNewPlan";
			this.btnNewPlan.Size = new System.Drawing.Size(84, 24);
			this.btnNewPlan.TabIndex = 0;
			this.btnNewPlan.Text = "New Plan";
			this.btnNewPlan.Click += new System.EventHandler(this.evtNewPlan);
			// 
			// btnDeletePlan
			// 
			this.btnDeletePlan.Location = new System.Drawing.Point(180, 3);
			this.btnDeletePlan.Name = "btnDeletePlan";
			this.btnDeletePlan.Size = new System.Drawing.Size(84, 24);
			this.btnDeletePlan.TabIndex = 2;
			this.btnDeletePlan.Text = "Delete Plan";
			this.btnDeletePlan.Click += new System.EventHandler(this.evtDeletePlan);
			// 
			// radioScramblingNone
			// 
			this.radioScramblingNone.Location = new System.Drawing.Point(16, 20);
			this.radioScramblingNone.Name = "radioScramblingNone";
			this.radioScramblingNone.Size = new System.Drawing.Size(110, 24);
			this.radioScramblingNone.TabIndex = 0;
			this.radioScramblingNone.Text = "None";
			this.radioScramblingNone.CheckedChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// menuExport
			// 
			this.menuExport.Index = 1;
			this.menuExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuExportAT2000});
			this.menuExport.Text = "&Export";
			// 
			// groupScrambling
			// 
			this.groupScrambling.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.radioScramblingNone,
				this.radioScramblingH,
				this.radioScramblingV});
			this.groupScrambling.Location = new System.Drawing.Point(12, 244);
			this.groupScrambling.Name = "groupScrambling";
			this.groupScrambling.Size = new System.Drawing.Size(380, 52);
			this.groupScrambling.TabIndex = 22;
			this.groupScrambling.TabStop = false;
			this.groupScrambling.Text = "Scrambling";
			// 
			// groupFwdRev
			// 
			this.groupFwdRev.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.radioForward,
				this.radioReverse});
			this.groupFwdRev.Location = new System.Drawing.Point(12, 132);
			this.groupFwdRev.Name = "groupFwdRev";
			this.groupFwdRev.Size = new System.Drawing.Size(320, 52);
			this.groupFwdRev.TabIndex = 7;
			this.groupFwdRev.TabStop = false;
			this.groupFwdRev.Text = "Direction";
			// 
			// cbHumFreq
			// 
			this.cbHumFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbHumFreq.Location = new System.Drawing.Point(100, 74);
			this.cbHumFreq.Name = "cbHumFreq";
			this.cbHumFreq.Size = new System.Drawing.Size(50, 21);
			this.cbHumFreq.TabIndex = 4;
			this.cbHumFreq.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuNewPlan,
				this.menuDeletePlan,
				this.menuItem6,
				this.menuNewChannel,
				this.menuDeleteChannel,
				this.menuCreateMultiChannels});
			this.menuItem2.Text = "&Plan";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			this.menuItem6.Text = "-";
			// 
			// menuNewChannel
			// 
			this.menuNewChannel.Index = 3;
			this.menuNewChannel.Text = "New &Channel";
			this.menuNewChannel.Click += new System.EventHandler(this.evtNewChannel);
			// 
			// menuDeleteChannel
			// 
			this.menuDeleteChannel.Index = 4;
			this.menuDeleteChannel.Text = "Delete C&hannel";
			this.menuDeleteChannel.Click += new System.EventHandler(this.evtChannelDelete);
			// 
			// menuNewPlan
			// 
			this.menuNewPlan.Index = 0;
			this.menuNewPlan.Text = "&New Plan";
			this.menuNewPlan.Click += new System.EventHandler(this.evtNewPlan);
			// 
			// menuDeletePlan
			// 
			this.menuDeletePlan.Index = 1;
			this.menuDeletePlan.Text = "&Delete Plan";
			this.menuDeletePlan.Click += new System.EventHandler(this.evtDeletePlan);
			// 
			// menuCreateMultiChannels
			// 
			this.menuCreateMultiChannels.Index = 5;
			this.menuCreateMultiChannels.Text = "Create &Multiple Channels...";
			this.menuCreateMultiChannels.Click += new System.EventHandler(this.menuCreateMultiChannels_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 570);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(863, 22);
			this.statusBar.TabIndex = 5;
			// 
			// btnCopyPlan
			// 
			this.btnCopyPlan.Location = new System.Drawing.Point(92, 3);
			this.btnCopyPlan.Name = "btnCopyPlan";
			this.btnCopyPlan.Size = new System.Drawing.Size(84, 24);
			this.btnCopyPlan.TabIndex = 1;
			this.btnCopyPlan.Text = "Copy Plan";
			this.btnCopyPlan.Click += new System.EventHandler(this.evtCopyPlan);
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point(12, 47);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(150, 20);
			this.label22.TabIndex = 3;
			this.label22.Text = "Video standard:";
			this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbAModType
			// 
			this.cbAModType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAModType.Location = new System.Drawing.Point(168, 44);
			this.cbAModType.Name = "cbAModType";
			this.cbAModType.Size = new System.Drawing.Size(120, 21);
			this.cbAModType.TabIndex = 4;
			this.cbAModType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(12, 196);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(320, 20);
			this.label8.TabIndex = 8;
			this.label8.Text = "Frequencies are entered in MHz.";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label79
			// 
			this.label79.Location = new System.Drawing.Point(12, 47);
			this.label79.Name = "label79";
			this.label79.Size = new System.Drawing.Size(150, 20);
			this.label79.TabIndex = 3;
			this.label79.Text = "Channel width:";
			this.label79.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label80
			// 
			this.label80.Location = new System.Drawing.Point(254, 47);
			this.label80.Name = "label80";
			this.label80.Size = new System.Drawing.Size(44, 20);
			this.label80.TabIndex = 5;
			this.label80.Text = "MHz";
			this.label80.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbOtherChWidth
			// 
			this.tbOtherChWidth.Location = new System.Drawing.Point(168, 44);
			this.tbOtherChWidth.Name = "tbOtherChWidth";
			this.tbOtherChWidth.Size = new System.Drawing.Size(80, 21);
			this.tbOtherChWidth.TabIndex = 4;
			this.tbOtherChWidth.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label81
			// 
			this.label81.Location = new System.Drawing.Point(12, 103);
			this.label81.Name = "label81";
			this.label81.Size = new System.Drawing.Size(150, 20);
			this.label81.TabIndex = 8;
			this.label81.Text = "Symbol rate:";
			this.label81.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbOtherSymbRate
			// 
			this.tbOtherSymbRate.Location = new System.Drawing.Point(168, 100);
			this.tbOtherSymbRate.Name = "tbOtherSymbRate";
			this.tbOtherSymbRate.Size = new System.Drawing.Size(80, 21);
			this.tbOtherSymbRate.TabIndex = 9;
			this.tbOtherSymbRate.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label82
			// 
			this.label82.Location = new System.Drawing.Point(12, 75);
			this.label82.Name = "label82";
			this.label82.Size = new System.Drawing.Size(150, 20);
			this.label82.TabIndex = 6;
			this.label82.Text = "Modulation:";
			this.label82.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbOtherType
			// 
			this.cbOtherType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOtherType.Location = new System.Drawing.Point(168, 72);
			this.cbOtherType.Name = "cbOtherType";
			this.cbOtherType.Size = new System.Drawing.Size(120, 21);
			this.cbOtherType.TabIndex = 7;
			this.cbOtherType.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label83
			// 
			this.label83.Location = new System.Drawing.Point(12, 19);
			this.label83.Name = "label83";
			this.label83.Size = new System.Drawing.Size(150, 20);
			this.label83.TabIndex = 0;
			this.label83.Text = "Center frequency:";
			this.label83.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbOtherFreq
			// 
			this.tbOtherFreq.Location = new System.Drawing.Point(168, 16);
			this.tbOtherFreq.Name = "tbOtherFreq";
			this.tbOtherFreq.Size = new System.Drawing.Size(80, 21);
			this.tbOtherFreq.TabIndex = 1;
			this.tbOtherFreq.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label84
			// 
			this.label84.Location = new System.Drawing.Point(254, 19);
			this.label84.Name = "label84";
			this.label84.Size = new System.Drawing.Size(44, 20);
			this.label84.TabIndex = 2;
			this.label84.Text = "MHz";
			this.label84.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbOtherBurst
			// 
			this.cbOtherBurst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOtherBurst.Location = new System.Drawing.Point(168, 128);
			this.cbOtherBurst.Name = "cbOtherBurst";
			this.cbOtherBurst.Size = new System.Drawing.Size(120, 21);
			this.cbOtherBurst.TabIndex = 12;
			this.cbOtherBurst.SelectedIndexChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label85
			// 
			this.label85.Location = new System.Drawing.Point(12, 131);
			this.label85.Name = "label85";
			this.label85.Size = new System.Drawing.Size(150, 20);
			this.label85.TabIndex = 11;
			this.label85.Text = "Transmission:";
			this.label85.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label86,
				this.tbOtherTdmaLength,
				this.label87,
				this.label88,
				this.tbOtherTdmaRepeat,
				this.label89});
			this.groupBox1.Location = new System.Drawing.Point(12, 160);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(400, 80);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "TDMA";
			// 
			// label86
			// 
			this.label86.Location = new System.Drawing.Point(12, 23);
			this.label86.Name = "label86";
			this.label86.Size = new System.Drawing.Size(140, 20);
			this.label86.TabIndex = 0;
			this.label86.Text = "Burst length:";
			this.label86.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbOtherTdmaLength
			// 
			this.tbOtherTdmaLength.Location = new System.Drawing.Point(156, 20);
			this.tbOtherTdmaLength.Name = "tbOtherTdmaLength";
			this.tbOtherTdmaLength.Size = new System.Drawing.Size(60, 21);
			this.tbOtherTdmaLength.TabIndex = 1;
			this.tbOtherTdmaLength.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label87
			// 
			this.label87.Location = new System.Drawing.Point(222, 23);
			this.label87.Name = "label87";
			this.label87.Size = new System.Drawing.Size(44, 20);
			this.label87.TabIndex = 2;
			this.label87.Text = "ms";
			this.label87.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label88
			// 
			this.label88.Location = new System.Drawing.Point(12, 51);
			this.label88.Name = "label88";
			this.label88.Size = new System.Drawing.Size(140, 20);
			this.label88.TabIndex = 3;
			this.label88.Text = "Repeat rate:";
			this.label88.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbOtherTdmaRepeat
			// 
			this.tbOtherTdmaRepeat.Location = new System.Drawing.Point(156, 48);
			this.tbOtherTdmaRepeat.Name = "tbOtherTdmaRepeat";
			this.tbOtherTdmaRepeat.Size = new System.Drawing.Size(60, 21);
			this.tbOtherTdmaRepeat.TabIndex = 4;
			this.tbOtherTdmaRepeat.TextChanged += new System.EventHandler(this.evtChannelDataChanged);
			// 
			// label89
			// 
			this.label89.Location = new System.Drawing.Point(222, 51);
			this.label89.Name = "label89";
			this.label89.Size = new System.Drawing.Size(44, 20);
			this.label89.TabIndex = 5;
			this.label89.Text = "ms";
			this.label89.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label90
			// 
			this.label90.Location = new System.Drawing.Point(12, 252);
			this.label90.Name = "label90";
			this.label90.Size = new System.Drawing.Size(440, 20);
			this.label90.TabIndex = 14;
			this.label90.Text = "The symbol rate applies to QPSK, QAM, FSK, BPSK and CDMA.";
			this.label90.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(683, 8);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(84, 24);
			this.btnApply.TabIndex = 2;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuHelpAbout});
			this.menuItem3.Text = "&Help";
			// 
			// menuHelpAbout
			// 
			this.menuHelpAbout.Index = 0;
			this.menuHelpAbout.Text = "&About...";
			this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
			// 
			// menuItemImportAT2000
			// 
			this.menuItemImportAT2000.Index = 5;
			this.menuItemImportAT2000.Text = "&Import AT2000 Channel Plan...";
			this.menuItemImportAT2000.Click += new System.EventHandler(this.menuItemImportAT2000_Click);
			// 
			// groupDOM
			// 
			this.groupDOM.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cbEnableDOM,
				this.label45,
				this.tbDomLine,
				this.label44,
				this.cbDomField,
				this.label43,
				this.cbDomSignalType});
			this.groupDOM.Location = new System.Drawing.Point(232, 208);
			this.groupDOM.Name = "groupDOM";
			this.groupDOM.Size = new System.Drawing.Size(230, 134);
			this.groupDOM.TabIndex = 22;
			this.groupDOM.TabStop = false;
			this.groupDOM.Text = "Depth of modulation";
			// 
			// groupHUM
			// 
			this.groupHUM.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cbEnableHUM,
				this.label23,
				this.cbHum,
				this.label24,
				this.cbHumFreq,
				this.label72});
			this.groupHUM.Location = new System.Drawing.Point(12, 208);
			this.groupHUM.Name = "groupHUM";
			this.groupHUM.Size = new System.Drawing.Size(210, 108);
			this.groupHUM.TabIndex = 21;
			this.groupHUM.TabStop = false;
			this.groupHUM.Text = "Hum";
			// 
			// groupCCN
			// 
			this.groupCCN.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cbEnableCCN,
				this.label25,
				this.tbCcnGatedLine,
				this.label26,
				this.cbCcnGatedField,
				this.label27,
				this.tbCcnFreqOffL,
				this.label64,
				this.label28,
				this.tbCcnFreqOffH,
				this.label65,
				this.label29,
				this.tbVideoNoiseBW,
				this.label78});
			this.groupCCN.Location = new System.Drawing.Point(12, 8);
			this.groupCCN.Name = "groupCCN";
			this.groupCCN.Size = new System.Drawing.Size(440, 136);
			this.groupCCN.TabIndex = 0;
			this.groupCCN.TabStop = false;
			this.groupCCN.Text = "Carrier to noise";
			// 
			// cbEnableHUM
			// 
			this.cbEnableHUM.Location = new System.Drawing.Point(12, 18);
			this.cbEnableHUM.Name = "cbEnableHUM";
			this.cbEnableHUM.Size = new System.Drawing.Size(180, 24);
			this.cbEnableHUM.TabIndex = 0;
			this.cbEnableHUM.Text = "Test hum";
			this.cbEnableHUM.CheckedChanged += new System.EventHandler(this.cbEnableHUM_CheckedChanged);
			// 
			// cbEnableDOM
			// 
			this.cbEnableDOM.Location = new System.Drawing.Point(12, 18);
			this.cbEnableDOM.Name = "cbEnableDOM";
			this.cbEnableDOM.Size = new System.Drawing.Size(200, 24);
			this.cbEnableDOM.TabIndex = 0;
			this.cbEnableDOM.Text = "Test depth of modulation";
			this.cbEnableDOM.CheckedChanged += new System.EventHandler(this.cbEnableDOM_CheckedChanged);
			// 
			// cbEnableCCN
			// 
			this.cbEnableCCN.Location = new System.Drawing.Point(12, 18);
			this.cbEnableCCN.Name = "cbEnableCCN";
			this.cbEnableCCN.Size = new System.Drawing.Size(200, 24);
			this.cbEnableCCN.TabIndex = 0;
			this.cbEnableCCN.Text = "Gated measurement";
			this.cbEnableCCN.CheckedChanged += new System.EventHandler(this.cbEnableCCN_CheckedChanged);
			// 
			// menuExit
			// 
			this.menuExit.Index = 7;
			this.menuExit.Text = "E&xit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// FormChannelPlan
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(863, 592);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.panelRight,
				this.splitterListDetail,
				this.panelLeft,
				this.panelTop,
				this.panelBottom,
				this.statusBar});
			this.Menu = this.menuChannelPlan;
			this.MinimumSize = new System.Drawing.Size(760, 560);
			this.Name = "FormChannelPlan";
			this.Text = "Channel Plan Editor";
			this.Load += new System.EventHandler(this.FormChannelPlan_Load);
			this.tabDetail.ResumeLayout(false);
			this.tabAnalog.ResumeLayout(false);
			this.tabDigital.ResumeLayout(false);
			this.tabOther.ResumeLayout(false);
			this.tabChannel.ResumeLayout(false);
			this.tabPlan.ResumeLayout(false);
			this.panelRight.ResumeLayout(false);
			this.tabVideo.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupPolarity.ResumeLayout(false);
			this.groupAnnex.ResumeLayout(false);
			this.tabMisc.ResumeLayout(false);
			this.tabDistortion.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panelListChannel.ResumeLayout(false);
			this.groupScrambling.ResumeLayout(false);
			this.groupFwdRev.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupDOM.ResumeLayout(false);
			this.groupHUM.ResumeLayout(false);
			this.groupCCN.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
