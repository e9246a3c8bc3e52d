/*
 * Holds the state and setup for a Windows Forms editor that works on channel plans kept as XML,
 * with a definition document, a plan-file document, the selected plan node and the selected
 * channel node. The constructor builds the controls and then loads preferences into mCPlanPrefs.
 * SetStartupFiles only stores the plan file, plan name and edit-only flag for later use. Dirty
 * tracking runs through the IsDirty and IsChannelDirty setters, which can be frozen by
 * IsDirtyFrozen and which refresh the UI after each accepted change. InitializeResources must run
 * before LoadConstants, because LoadConstants reads every string through mResMgr and that field
 * stays null until InitializeResources sets it.
 */
using System.IO; 
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.Text;
using AvChannelPlan;
using AvChannelPlanControls; 
using QuareLix;
using QuareLix.Validation; 

namespace ChannelPlan
{
	public partial class FormChannelPlan : System.Windows.Forms.Form, QuareLix.IAllowChanges
	{
		private const string PLANDEFN_DFTNAME = "channelplan.defn";
		/// <summary>
		/// 0x0010 is the standard Win32 message id for a window close request, so it can be matched
		/// against incoming window messages by number.
		/// </summary>
		private const int WM_CLOSE = 0x0010;

		/// <summary>
		/// These symbol rates are kept as strings rather than numbers. For Annex A and Annex C the
		/// Q64 and Q256 constants hold equal values, and only the Annex B pair differs (5056941
		/// versus 5360537).
		/// </summary>
		private const string DIGITAL_SYMBRATE_Q64_ANNX_A = "6952000";
		private const string DIGITAL_SYMBRATE_Q64_ANNX_B = "5056941";
		private const string DIGITAL_SYMBRATE_Q64_ANNX_C = "5217000";
		private const string DIGITAL_SYMBRATE_Q256_ANNX_A = "6952000";
		private const string DIGITAL_SYMBRATE_Q256_ANNX_B = "5360537";
		private const string DIGITAL_SYMBRATE_Q256_ANNX_C = "5217000";
	    /// <summary>
	    /// This is a decimal literal, so scaling by it keeps exact digits: for example, 55250000 /
	    /// MHZ_CONSTANT gives exactly 55.25, with no binary rounding.
	    /// </summary>
	    private const decimal MHZ_CONSTANT = 1000000m;
        //Constants used in populating strings
        private const string UI_LINE_SEPARATOR = "\r\n";

        //Literals for CCN/CSO/CTB/ICR Fields (NOT ACCESSIBLE OUTSIDE THIS PROGRAM)
        private const string LITERAL_FIELD1 = "Field1";
        private const string LITERAL_FIELD2 = "Field2";
        private const string LITERAL_FIELDBOTH = "Both";

	///<summary>
	///Class access to region supplied in initial file open
	///</summary>
		private string mActiveCPlanFile;

	///<summary>
	///Reading and formatting strings used in UI controls
	///</summary>
		private System.Resources.ResourceManager mResMgr;

		//Persistent Preferences
		private const string sCPPrefRoot = "ChannelPlanPreferences";
		///<summary>
		///Default culture
		///</summary>
		private const string sCPlanCULTURE_DFT = default(string); 
		///<summary>
		///File containing the plan
		///</summary>
		private const string sCPlanCPLANFILE_DFT = default(string); 
		///<summary>
		///Path in that file to objects describing the plan
		///</summary>
		private const string sCPlanCPLANPATH_DFT = default(string);

		/// <summary>
		/// Zero is also the value a new CPLAN_PREFS long field holds on its own, so these defaults
		/// match a freshly constructed preferences object.
		/// </summary>
		private const long lCPlanCPED_WSIZE_DFT = 0; 

		private const long lCPlanCPED_SPLIT_DFT = 0; 
		/// <summary>
		/// One field per _DFT constant above: the culture name, last plan file and folder as
		/// strings; the window bounds and splitter position as longs.
		/// </summary>
		[System.Serializable]
		class CPLAN_PREFS
		{
			public string Culture; 
			public string LastCPlanFile; 
			public string LastCPlanPath;

			public long LastCPEdWinX; 
			public long LastCPEdWinY; 
			public long LastCPEdWinW; 
			public long LastCPEdWinH; 

			public long LastCPEdSplit;   
		}
		/// <summary>
		/// The object is created by a field initializer, which runs before the constructor body, so
		/// LoadPreferences always finds a non-null object. Until values are assigned, its strings
		/// are null and its longs are 0, the same as the _DFT constants.
		/// </summary>
		private CPLAN_PREFS mCPlanPrefs = new CPLAN_PREFS();

	///<summary>
	///Extension to XML for match values in combos to saved values
	///</summary>
		private System.Xml.XmlNamespaceManager nsmgrCPlans;

	///<summary>
	///Active physical document corresponding to file
	///</summary>
		private System.Xml.XmlDocument xmlCPDefnFile;
		/// <summary>
		/// This is the plan-file document, separate from xmlCPDefnFile above. ActiveChannelPlan and
		/// ActiveChannel point at nodes inside this document.
		/// </summary>
		private System.Xml.XmlDocument xmlCPFile;

	///<summary>
	///Active nodes in xmlCPFile: Model node
	///</summary>
		private System.Xml.XmlNode xmlnodeCP;

	///<summary>
	///Active node in xmlCPFile: Channel node
	///</summary>
		private System.Xml.XmlNode xmlnodeCh;

	///<summary>
	///Accessors for the active documents and nodes
	///</summary>
		private System.Xml.XmlDocument PlanDefinition
		{
			get
			{
				return(xmlCPDefnFile); 
			}
			set
			{
				xmlCPDefnFile = value;
			}
		}
		/// <summary>
		/// This is a plain wrapper over xmlCPFile. Assigning a new document does not reset
		/// ActiveChannelPlan or ActiveChannel, so a caller who swaps documents must replace those
		/// nodes too, or they keep pointing into the old document.
		/// </summary>
		private System.Xml.XmlDocument ActiveDocument
		{
			get
			{
				return(xmlCPFile); 
			}
			set
			{
				xmlCPFile = value;
			}
		}
		/// <summary>
		/// Setting the plan node leaves ActiveChannel unchanged, so a channel from the previously
		/// selected plan stays active until ActiveChannel is assigned again.
		/// </summary>
		private System.Xml.XmlNode ActiveChannelPlan
		{
			get
			{
				return(xmlnodeCP); 
			}
			set
			{
				xmlnodeCP = value;
			}
		}

		/// <summary>
		/// This is the only node accessor with a side effect. Assigning it also recomputes
		/// mCurrentChannelType, while writing xmlnodeCh directly would leave the cached type out of
		/// date.
		/// </summary>
		public System.Xml.XmlNode ActiveChannel
		{
			get
			{
				return(xmlnodeCh); 
			}
			set
			{
				xmlnodeCh = value;
				// The type is derived through nsmgrCPlans, so that namespace manager must already
				// be set up before a channel is assigned. The combo indices and tabs that depend
				// on channel type read mCurrentChannelType instead of querying the node again.
				mCurrentChannelType = ChannelPlanDefs.GetChannelType(xmlnodeCh, nsmgrCPlans);
			}
		}

		private bool mFreezeDirty; 
		/// <summary>
		/// While this is true, every assignment to IsDirty and IsChannelDirty is discarded, not
		/// deferred. Clearing the freeze does not restore the discarded changes and does not call
		/// UpdateUIDirty, so the flags keep the values they had before the freeze.
		/// </summary>
		private bool IsDirtyFrozen
		{
			get
			{
				return(mFreezeDirty); 
			}

			set
			{
				mFreezeDirty = value; 
			}
		}

		private bool mDirty = false;
		/// <summary>
		/// Example: with both flags false, setting IsChannelDirty = true makes both true. Then
		/// setting IsDirty = false clears both. Setting IsDirty = true on its own leaves the
		/// channel flag untouched.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return(mDirty);
			}
			set
			{
				//IsDirtyFrozen => Caller cannot change dirty bit - temporarily cannot save
				if (!IsDirtyFrozen)
				{
					mDirty = value;
					// Clearing the file-level flag also clears the channel flag. Together with the
					// IsChannelDirty setter, this keeps the rule that a dirty channel always
					// implies a dirty file, as long as changes go through these setters.
					if (!mDirty)
					{
						mChannelDirty = false;
					}
					//Changes enabled status of controls Save/SaveAs
					UpdateUIDirty();
				}
			}
		}

		private bool mChannelDirty = false;
		/// <summary>
		/// This flag marks unapplied edits to the selected channel, as opposed to the plan file as
		/// a whole. Setting it to false only clears the channel flag.
		/// </summary>
		public bool IsChannelDirty
		{
			get
			{
				return(mChannelDirty);
			}
			set
			{
				//IsDirtyFrozen => Caller cannot change dirty bit - temporarily cannot save
				if (!IsDirtyFrozen)
				{
					mChannelDirty = value;
					// Setting the channel flag to false leaves mDirty as it was, so the file still
					// counts as unsaved after a channel's edits are applied.
					if (mChannelDirty)
					{
						// The setter writes the field rather than the IsDirty property, so
						// UpdateUIDirty runs only once per assignment.
						mDirty = true; 
					}
					//Changes enabled status of controls Save/SaveAs
					UpdateUIDirty();
				}
			}
		}


		//Literals for UI display (Yes/No logicals)
		private string LITERAL_YES = "Yes";
		/// <summary>
		/// Unlike the const literals above, these two are plain fields because LoadConstants
		/// replaces them with resource strings. Until then they hold the English defaults.
		/// </summary>
		private string LITERAL_NO = "No";

		///<summary>
		///Validation framework
		///</summary>
		private AvValidation mFormValidator;

		private System.Windows.Forms.TabPage mFirstErrorTab; 

	///<summary>
	///Indices into comboboxes that enable/disable other controls
	///</summary>
		//Channel type to enable/disable whole channel portions
		public ChannelPlanDefs.ENUM_CHANNEL_TYPE mCurrentChannelType = ChannelPlanDefs.ENUM_CHANNEL_TYPE.unknown;

		/// <summary>
		/// Each CBINDEX field is an int that stays 0 until it is assigned. Before that, every one
		/// of them compares equal to the first item of its combo box.
		/// </summary>
		private int CBINDEX_CHTYPE_ANALOG;
		private int CBINDEX_CHTYPE_DIGITAL;
		private int CBINDEX_CHTYPE_OTHER;

        //Audio2 type to disable other "additional audio" control
        private int CBINDEX_A2TYPE_NONE;
        /// <summary>
        /// Choosing the NONE index is the case that disables the other additional-audio controls.
        /// The FM and DIGITAL indices separate the two kinds of second audio carrier.
        /// </summary>
        private int CBINDEX_A2TYPE_FM;
        private int CBINDEX_A2TYPE_DIGITAL;

        //Hum type to differentiate video from Continuous Wave hum
        private int CBINDEX_HUMTYPE_VIDEO;
        private int CBINDEX_HUMTYPE_CW;

        //Hum type to select 50/60 Hz
        private int CBINDEX_HUMFREQ_50;
        private int CBINDEX_HUMFREQ_60;

        //Conditional field values for CCN/CSO/CTB/ICR/DOM/VIDEO
        private int CBINDEX_CCNGFLD_F1;
        /// <summary>
        /// The CCN, CSO and CTB gated fields each have three choices (Field1, Field2 and Both).
        /// ICR, DOM, VDGP and the two video fields below have only Field1 and Field2, so they have
        /// no FBOTH index.
        /// </summary>
        private int CBINDEX_CCNGFLD_F2;
        private int CBINDEX_CCNGFLD_FBOTH;
        private int CBINDEX_CSOGFLD_F1;
        private int CBINDEX_CSOGFLD_F2;
        private int CBINDEX_CSOGFLD_FBOTH;
        private int CBINDEX_CTBGFLD_F1;
        private int CBINDEX_CTBGFLD_F2;
        private int CBINDEX_CTBGFLD_FBOTH;

        private int CBINDEX_ICRFLD_F1;
        private int CBINDEX_ICRFLD_F2;
        private int CBINDEX_DOMFLD_F1;
        private int CBINDEX_DOMFLD_F2;
        private int CBINDEX_VDGPFLD_F1;
        private int CBINDEX_VDGPFLD_F2;
        private int CBINDEX_VIDEOYCFLD_F1;
        private int CBINDEX_VIDEOYCFLD_F2;
        private int CBINDEX_VIDEOSNFLD_F1;
        private int CBINDEX_VIDEOSNFLD_F2;

        //Conditional signal types for ICR/DOM/VDGP/VIDEOYC/VIDEOSN
        private int CBINDEX_ICRSIGT_MULTIBURST;
        /// <summary>
        /// Each signal-type group has its own set of indices because each combo box lists its own
        /// items. For example, NTC7 appears under DOM, VDPG, VIDEOYC and VIDEOSN, and it can sit at
        /// a different position in each list.
        /// </summary>
        private int CBINDEX_ICRSIGT_GCR;
        private int CBINDEX_ICRSIGT_CABLESWEEP;
        private int CBINDEX_DOMSIGT_MULTIBURST;
        private int CBINDEX_DOMSIGT_NTC7;
        private int CBINDEX_DOMSIGT_COMPOSITETX;
        private int CBINDEX_VDPGSIGT_NTC7;
        private int CBINDEX_VDPGSIGT_COMPTX;
        private int CBINDEX_VDPGSIGT_FLINE5ST;
        private int CBINDEX_VDPGSIGT_FLINE10ST;
        private int CBINDEX_VDPGSIGT_FLINERAMP;
        private int CBINDEX_VIDEOYCSIGT_NTC7;
        private int CBINDEX_VIDEOYCSIGT_COMPTX;
        private int CBINDEX_VIDEOYCSIGT_SINXXPBAR;
        private int CBINDEX_VIDEOSNSIGT_NTC7;
        private int CBINDEX_VIDEOSNSIGT_COMPTX;
        private int CBINDEX_VIDEOSNSIGT_SINXXPBAR;

        //Conditional burst value for OTHER burst/burst continuous
        private int CBINDEX_OTHER_BURST_BURST;
        /// <summary>
        /// These are the two choices of the OTHER burst combo box, burst and burst continuous.
        /// </summary>
        private int CBINDEX_OTHER_BURST_CONTINUOUS;

        ///<summary>
        ///Fields that depend on the modulation type
        ///</summary>
        static string[] mModulationDependentAnalogFields = { ("VideoPicLev"),
                                                             ("VideoSynchroPicLev"),
                                                             ("VideoSynchroBlkLev"),
                                                             ("VideoSynchroVsyncLev"),
                                                             ("VideoSynchroPedLev"),
                                                             ("AudioLev"),
                                                             ("Audio2Lev"),
                                                             ("VideoCarrier"),
                                                             ("AudioCarrier"),
                                                             ("Audio2Carrier") };
        /// <summary>
        /// This array lists the same ten field names, in the same order, as the analog array above.
        /// Both arrays are static, so every form instance shares them.
        /// </summary>
        static string[] mModulationDependentDigitalFields = { ("VideoPicLev"),
                                                              ("VideoSynchroPicLev"),
                                                              ("VideoSynchroBlkLev"),
                                                              ("VideoSynchroVsyncLev"),
                                                              ("VideoSynchroPedLev"),
                                                              ("AudioLev"),
                                                              ("Audio2Lev"),
                                                              ("VideoCarrier"),
                                                              ("AudioCarrier"),
                                                              ("Audio2Carrier") };

		///<summary>
		///Numbers for each channel (maps channel number to node). Not persistent
		///</summary>
		private bool mChannelNumberListPopulated;
		/// <summary>
		/// The list is an untyped ArrayList, so every entry comes back as object and must be cast.
		/// mChannelNumberListPopulated records whether the list has been filled yet, so it can be
		/// rebuilt only when needed.
		/// </summary>
		private System.Collections.ArrayList mChannelNumberList;

#region Controls Hoo-Ha
		///<summary>
		///Required designer variables.
		///</summary>
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.MainMenu menuChannelPlan;
		private System.Windows.Forms.TabControl tabDetail;
		private System.Windows.Forms.TabPage tabAnalog;
		private System.Windows.Forms.TabPage tabDigital;
		private System.Windows.Forms.TabPage tabOther;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbChName;
		private System.Windows.Forms.TextBox tbChNumber;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkChTest;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbChType;
		private System.Windows.Forms.Button btnNewChannel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbVideoFreq;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuNew;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem menuSaveAs;
		private System.Windows.Forms.TabPage tabChannel;
		private System.Windows.Forms.TabPage tabPlan;
		private System.Windows.Forms.TextBox tbPlanName;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox cbCountryCode;
		private System.Windows.Forms.TextBox tbPlanDesc;
		private System.Windows.Forms.TextBox tbPlanAuthor;
		private System.Windows.Forms.RadioButton radioForward;
		private System.Windows.Forms.RadioButton radioReverse;
		private System.Windows.Forms.Panel panelRight;
		private System.Windows.Forms.TextBox tbCenterFreq;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private AvChannelPlanControls.AvDigitalModulationTypesComboBox cbOrder;
		private System.Windows.Forms.TextBox tbSymbRate;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.RadioButton radioPolAuto;
		private System.Windows.Forms.RadioButton radioPolReverse;
		private System.Windows.Forms.RadioButton radioPolNormal;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TextBox tbChannelWidth;
		private System.Windows.Forms.RadioButton radioAnnexB;
		private System.Windows.Forms.RadioButton radioAnnexA;
		private System.Windows.Forms.RadioButton radioAnnexNone;
		private System.Windows.Forms.RadioButton radioAnnexC;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuExportAT2000;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.TabPage tabVideo;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label label46;
		private System.Windows.Forms.Label label47;
		private System.Windows.Forms.Label label48;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label49;
		private System.Windows.Forms.Label label50;
		private System.Windows.Forms.Label label51;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label label52;
		private System.Windows.Forms.Label label53;
		private System.Windows.Forms.Label label54;
		private System.Windows.Forms.TextBox tbAudioFreq;
		private System.Windows.Forms.TextBox tbAudio2Freq;
		private System.Windows.Forms.TextBox tbAudio2BW;
		private System.Windows.Forms.ComboBox cbAudio2Type;
		private System.Windows.Forms.TextBox tbChWidthL;
		private System.Windows.Forms.TextBox tbChWidthH;
		private System.Windows.Forms.ComboBox cbVideoDgpSignalType;
		private System.Windows.Forms.ComboBox cbVideoDgpField;
		private System.Windows.Forms.TextBox tbVideoDgpLine;
		private System.Windows.Forms.ComboBox cbVideoYcSignalType;
		private System.Windows.Forms.ComboBox cbVideoYcField;
		private System.Windows.Forms.TextBox tbVideoYcLine;
		private System.Windows.Forms.ComboBox cbVideoSnSignalType;
		private System.Windows.Forms.ComboBox cbVideoSnField;
		private System.Windows.Forms.TextBox tbVideoSnLine;
		private System.Windows.Forms.Label label55;
		private System.Windows.Forms.Label label56;
		private System.Windows.Forms.Label label57;
		private System.Windows.Forms.Label label58;
		private System.Windows.Forms.Label label59;
		private System.Windows.Forms.Label label60;
		private System.Windows.Forms.Label label61;
		private System.Windows.Forms.Label label62;
		private System.Windows.Forms.Label label63;
		private System.Windows.Forms.Button btnChannelDelete;
		private System.Windows.Forms.GroupBox groupPolarity;
		private System.Windows.Forms.GroupBox groupAnnex;
		private System.Windows.Forms.TabPage tabMisc;
		private System.Windows.Forms.ComboBox cbDomSignalType;
		private System.Windows.Forms.Label label43;
		private System.Windows.Forms.ComboBox cbDomField;
		private System.Windows.Forms.Label label44;
		private System.Windows.Forms.TextBox tbDomLine;
		private System.Windows.Forms.Label label45;
		private System.Windows.Forms.Label label77;
		private System.Windows.Forms.Label label76;
		private System.Windows.Forms.Label label75;
		private System.Windows.Forms.Label label74;
		private System.Windows.Forms.Label label73;
		private System.Windows.Forms.TextBox tbIcrFreq5;
		private System.Windows.Forms.Label label42;
		private System.Windows.Forms.TextBox tbIcrFreq4;
		private System.Windows.Forms.Label label41;
		private System.Windows.Forms.TextBox tbIcrFreq3;
		private System.Windows.Forms.Label label40;
		private System.Windows.Forms.TextBox tbIcrFreq2;
		private System.Windows.Forms.Label label39;
		private System.Windows.Forms.TextBox tbIcrFreq1;
		private System.Windows.Forms.Label label38;
		private System.Windows.Forms.ComboBox cbIcrSignalType;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.ComboBox cbIcrField;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.TextBox tbIcrLine;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label72;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.ComboBox cbHum;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.TabPage tabDistortion;
		private System.Windows.Forms.Label label71;
		private System.Windows.Forms.Label label70;
		private System.Windows.Forms.Label label69;
		private System.Windows.Forms.Label label68;
		private System.Windows.Forms.Label label67;
		private System.Windows.Forms.Label label66;
		private System.Windows.Forms.TextBox tbCsoFreqOffH2;
		private System.Windows.Forms.CheckBox chkCsoFreqOffH2;
		private System.Windows.Forms.TextBox tbCsoFreqOffL2;
		private System.Windows.Forms.CheckBox chkCsoFreqOffL2;
		private System.Windows.Forms.TextBox tbCsoFreqOffH1;
		private System.Windows.Forms.CheckBox chkCsoFreqOffH1;
		private System.Windows.Forms.TextBox tbCsoFreqOffL1;
		private System.Windows.Forms.CheckBox chkCsoFreqOffL1;
		private System.Windows.Forms.ComboBox cbCsoGatedField;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.TextBox tbCsoGatedLine;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.TextBox tbCtbFreqOff;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.ComboBox cbCtbGatedField;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.TextBox tbCtbGatedLine;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.TextBox tbVideoNoiseBW;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.RadioButton radioScramblingV;
		private System.Windows.Forms.RadioButton radioScramblingH;
		private System.Windows.Forms.Label label65;
		private System.Windows.Forms.Label label64;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.TextBox tbCcnFreqOffH;
		private System.Windows.Forms.TextBox tbCcnFreqOffL;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.ComboBox cbCcnGatedField;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.TextBox tbCcnGatedLine;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label78;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelListChannel;
		private System.Windows.Forms.Splitter splitterListDetail;
		private QuareLix.AvListView listChannels;
		private System.Windows.Forms.ColumnHeader ChannelNumber;
		private System.Windows.Forms.ColumnHeader ChannelName;
		private System.Windows.Forms.ColumnHeader ChannelFrequency;
		private System.Windows.Forms.ColumnHeader ChannelTest;
		private System.Windows.Forms.ColumnHeader ChannelType;
		private System.Windows.Forms.TabControl tabChannelPlans;
		private System.Windows.Forms.Button btnNewPlan;
		private System.Windows.Forms.Button btnDeletePlan;
		private System.Windows.Forms.RadioButton radioScramblingNone;
		private System.Windows.Forms.MenuItem menuExport;
		private System.Windows.Forms.GroupBox groupScrambling;
		private System.Windows.Forms.GroupBox groupFwdRev;
		private System.Windows.Forms.ComboBox cbHumFreq;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuNewChannel;
		private System.Windows.Forms.MenuItem menuDeleteChannel;
		private System.Windows.Forms.MenuItem menuNewPlan;
		private System.Windows.Forms.MenuItem menuDeletePlan;
		private System.Windows.Forms.MenuItem menuCreateMultiChannels;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.Button btnCopyPlan;
		private System.Windows.Forms.Label label22;
		private AvChannelPlanControls.AvModulationTypesComboBox cbAModType;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label79;
		private System.Windows.Forms.Label label80;
		private System.Windows.Forms.TextBox tbOtherChWidth;
		private System.Windows.Forms.Label label81;
		private System.Windows.Forms.TextBox tbOtherSymbRate;
		private System.Windows.Forms.Label label82;
		private AvChannelPlanControls.AvOtherModulationTypesComboBox cbOtherType;
		private System.Windows.Forms.Label label83;
		private System.Windows.Forms.TextBox tbOtherFreq;
		private System.Windows.Forms.Label label84;
		private System.Windows.Forms.ComboBox cbOtherBurst;
		private System.Windows.Forms.Label label85;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label86;
		private System.Windows.Forms.TextBox tbOtherTdmaLength;
		private System.Windows.Forms.Label label87;
		private System.Windows.Forms.Label label88;
		private System.Windows.Forms.TextBox tbOtherTdmaRepeat;
		private System.Windows.Forms.Label label89;
		private System.Windows.Forms.Label label90;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuHelpAbout;
		private System.Windows.Forms.MenuItem menuItemImportAT2000;
		private System.Windows.Forms.GroupBox groupDOM;
		private System.Windows.Forms.GroupBox groupHUM;
		private System.Windows.Forms.GroupBox groupCCN;
		private System.Windows.Forms.CheckBox cbEnableHUM;
		private System.Windows.Forms.CheckBox cbEnableDOM;
		private System.Windows.Forms.CheckBox cbEnableCCN;
		private System.Windows.Forms.MenuItem menuExit;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
#endregion //Controls Hoo-Ha
		private bool mCreateNewChannelPlanFile = false;
		private bool mIgnoreUINotifications = false;
        private bool mbSpecificFile = false;	//Flag allows only opening of specific plan file
		private bool mbExiting = false;			//Set once the user's exit request is granted
		private System.Windows.Forms.ListViewItem mListChannels_CurrentChannel = null;
		/// <summary>
		/// This is the Windows Forms Timer, so its Tick events run on the UI thread and can touch
		/// the controls directly. It is created with the form but does not tick until it is
		/// enabled.
		/// </summary>
		private System.Windows.Forms.Timer mRefreshTabTimer = new Timer();
		//Strings cache
		private string cacheErrBadChannel;
		/// <summary>
		/// Both cached error messages stay null until LoadConstants reads them from the resources.
		/// </summary>
		private string cacheErrBadName;
		//Startup buffered data for forced plan (file/name)
		private string mStartupChannelPlanFile;
		/// <summary>
		/// These two fields are only set by SetStartupFiles and stay null otherwise.
		/// </summary>
		private string mStartupChannelPlanName;

		/// <summary>
		/// Field initializers such as mCPlanPrefs and mRefreshTabTimer have already run when this
		/// body starts. The controls are created first, and only then are preferences loaded. The
		/// constructor does not set mResMgr or the localized literals.
		/// </summary>
		public FormChannelPlan()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			LoadPreferences();
		}
		///<summary>
		///Allow parent form to control what plan should be selected at startup
		///</summary>
		public void SetStartupFiles(string channelPlanFile, string channelPlanName, bool bEditOnly)
		{
			// Nothing is opened or selected here. The values are only buffered in fields for later
			// use.
			mStartupChannelPlanFile = channelPlanFile;
			mStartupChannelPlanName = channelPlanName;
            // When true, mbSpecificFile limits opening to the plan file passed in here.
            mbSpecificFile = bEditOnly; 
		}
		///<summary>
		///Dispose of memory used by the form
		///</summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is true, the form is being disposed from code and releases the
			// designer's components container. When it is false, it comes from finalization and
			// only the base class runs, since other managed objects may already be gone.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base call runs on both paths so the Form can release its window handle and its
			// child controls.
			base.Dispose( disposing );
		}
		#region Resources
		///<summary>
		///Load defaults into variables that control appearance
		///</summary>
		private void InitializeResources()
		{
			//First parameter is the "root" name for the resource strings
			//Second parameter is the assembly holding the resources
			mResMgr = new System.Resources.ResourceManager("ChannelPlan.ChannelPlan", GetType().Assembly);
		}

		///<summary>
		///Strings whose value are used only for appearance
		///</summary>
		private void LoadConstants()
		{

			// This replaces the English Yes and No defaults with the localized strings from
			// mResMgr. It throws a NullReferenceException if InitializeResources has not already
			// set mResMgr.
			LITERAL_YES = mResMgr.GetString("LitYES");
			LITERAL_NO = mResMgr.GetString("LitNO");
			// These messages are read once here, so later lookups use the cached strings instead
			// of going back to the resource manager.
			cacheErrBadChannel = mResMgr.GetString("ErrBadChannel");
			cacheErrBadName = mResMgr.GetString("ErrBadName");
		}
		#endregion //Resources
	}
}
