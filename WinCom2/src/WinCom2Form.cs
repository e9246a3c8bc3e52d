/*
 * Main window of a Windows Forms tool that shows local and remote file lists side by side, with
 * menus, a toolbar and a status bar. It also takes communication events and progress and
 * completion reports through the interfaces it implements. The constructor sets up its delegates
 * and notes its own thread. It then loads preferences and connection settings, builds the designer
 * controls, and finally adds a progress bar to the status bar. Assigning CommunicationInProgress
 * is what keeps the menu and toolbar state in step with transfers. Main creates the form and runs
 * the message loop until the window closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.IO;
using System.Threading;
using System.Timers;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ObroTo;
using ObroTo.Xml;
using ProgressAndStatus = ObroTo.ProgressAndStatus;

using AvCommonDialogs;
using AvCommunicationLogicLayer;
using WinCom2BLL;

namespace WinCom2
{
	/// <summary>
	/// Main window of the file transfer tool.
	/// </summary>
	public partial class WinCom2Form : System.Windows.Forms.Form, AvCommunicationLogicLayer.ICLLEvent, ProgressAndStatus.IProgressHandler, ProgressAndStatus.ICompletionHandler, ProgressAndStatus.IProgresProvider
	{
		#region Private fields
		private const String knownTraceTypesSection = "KnownTraceTypes";
		private const String knownOtherFileTypesSection = "OtherFileTypes";

		Color	FILEVIEW_BKCOLOR_ACTIVE = System.Drawing.Color.LightYellow;
		Color	FILEVIEW_BKCOLOR_INACTIVE = System.Drawing.Color.White;

		private MenuItem menuItemExportRalroroPoP;
		private MenuItem menuItem2;
		private MenuItem menuItemLaunchWinCom;
        private MenuItem menuItemExportToCSV;
        private MenuItem menuItem5;
        private MenuItem menuItemRefresh;
        private MenuItem menuItemVersionInfo;
        private MenuItem menuItem_ChPlEdit;

        private Panel paneToolsLocal2;
        private ComboBox comboLocal;
        private Button buttonUpLocal;
        private ComboBox comboRemote;
        private Button buttonUpRemote;
        private Panel panelToolsRemote2;
        private Label labelLocal;
        private Label labelRemote;
        private ToolBar mainTB;

        bool					mCoordinatesReloaded = false;
		/// <summary>
		/// Set in the constructor to the thread that built the form, which is the STA thread
		/// started in Main, so later code can tell whether it is running on the UI thread.
		/// </summary>
		Thread					mCreatingThread = null;
		WCom2Options			pgmOptions = new WCom2Options();
		AvDeviceConfigurations	mConnections = new AvDeviceConfigurations();
		string					mstrCurrentConnectionName = null;
		string					mDateTimeShortFormat;
		DirectoryInfo			mLocalFolder;
		IDictionary				mTraceTypes;
		IDictionary				mOtherFileTypes;
		int						miLastFormWidth;
        /// <summary>
        /// This initializer runs once, before the constructor body. It holds the drive root when
        /// that directory exists, and an empty string otherwise.
        /// </summary>
        string mPreviousFolder = Directory.Exists(@"c:\") ? @"c:\" : "";
		ArrayList				mProgressHandlerList = new ArrayList();
		public ResourceManager	mResMgr;
		private System.Timers.Timer mForcedExit = null;
		EventHandler			mTraceViewerClosedEventHandler = null;
		delegateOnCompleted		mOnCompletedCallback = null;
		internal WinCom2BLLClass mRLBLL;
		bool					mCommunicationInProgress = false;
		bool					mLogonInProgress = false;
		ITargetTypes			mTargetTypes = null;
        /// <summary>
        /// Starts at -1, which is outside every valid zero-based index.
        /// </summary>
        int                     mCurrentTypeIndex = -1;
        IFolder                 mRemoteFolder = null;
		/// <summary>
		/// Column positions in the local list view: name 0, size 1, type 2, date 3. NUMCOLUMNS must
		/// equal the count, which is 4. The remote set below uses the same layout.
		/// </summary>
		int							filesLocalNameIndex = 0;
		int							filesLocalSizeIndex = 1;
		int							filesLocalTypeIndex = 2;
		int							filesLocalDateIndex = 3;
		int							filesLocalNUMCOLUMNS = 4;
		int							filesRemoteNameIndex = 0;
		int							filesRemoteSizeIndex = 1;
		int							filesRemoteTypeIndex = 2;
		int							filesRemoteDateIndex = 3;
		int							filesRemoteNUMCOLUMNS = 4;

		System.Windows.Forms.MainMenu mainMenu;
        private MenuItem menuItem13;
        private MenuItem menuItem12;
        private MenuItem menuItem21;
		private StatusBar statusBar;
		private StatusBarPanel sbPanelMessage;
		private StatusBarPanel sbPanelConnection;
		private StatusBarPanel sbPanelStatus;
		private QuareLix.AvProgress mStatusProgressCtrl;
		private ImageList mainTBImageList;
		private Panel panelLocal;
		private Panel panelRemote;
		private MenuItem menuItemFile;
		private MenuItem menuItemEdit;
		private MenuItem menuItemView;
		private MenuItem menuItemComm;
		private MenuItem menuItemHelp;
		private MenuItem menuItemOptions;
		private MenuItem menuItemSelectFolder;
		private MenuItem menuItemExit;
		private MenuItem menuItemCopy;
		private MenuItem menuItemPaste;
		private MenuItem menuItemDelete;
		private MenuItem menuItemSelectAll;
		private MenuItem menuItemExport;
		private MenuItem menuItemProperties;
		private MenuItem menuItemTraceview;
		private MenuItem menuItemLogon;
		private MenuItem menuItemLogonUsing;
		private MenuItem menuItemLogOff;
		private MenuItem menuItemUpgFirmware;
		private MenuItem menuItemCommSettings;
		private MenuItem menuItemAbout;
		private Panel panelFileViews;
		private Panel panelStatus;
		private ListView filesLocal;
		private ListView filesRemote;
		private Splitter splitterFileViews;
		private ToolBarButton tbSelectFolder;
		private ToolBarButton tbDownload;
		private ToolBarButton tbUpload;
		private ToolBarButton tbDownloadAll;
		private ContextMenu contextMenuFileTypes;
		private ToolBarButton tbSep2;
		private ToolBarButton tbSep3;
		private ColumnHeader locFileName;
		private ColumnHeader locFileType;
		private ColumnHeader locFileDate;
		private ColumnHeader remFileType;
		private ColumnHeader remFileName;
		private ColumnHeader remDate;
		private MenuItem menuItem4;
		private ToolBarButton tbDelete;
		private ToolBarButton tbSep4;
		private ToolBarButton tbProperties;
		private ToolBarButton tbView;
		private ToolBarButton tbFolderUp;
		private ToolBarButton tbFolderNew;
		private ImageList fileViewsImages;
		private MenuItem menuItemDownload;
		private MenuItem menuItemUpload;
		private MenuItem menuItemDownloadAll;
		private MenuItem menuItem1;
		private MenuItem menuItemFolderUp;
		private MenuItem menuItemFolderNew;
		private Panel panelToolsLocal;
		private Panel panelToolsRemote;
		/// <summary>
		/// Indexes into the file-view image list, 2 for folders and 3 for files. They must match
		/// the order of the images loaded into that list.
		/// </summary>
		int							fileViewsILFolder = 2;
		int							fileViewsILFile = 3;

		System.Windows.Forms.DragDropEffects	mCurrentDropEffects;
		bool							mDragDropInProgress = false;
		System.Drawing.Rectangle		mDragMouseDownRect = System.Drawing.Rectangle.Empty;

		ACTIVEFILEVIEWTYPE				mActiveFileView = ACTIVEFILEVIEWTYPE.None;
		bool							mFileListEditInProgress = false;

		/// <summary>
		/// Drag state is read from whether the mouse-down rectangle is empty, not from
		/// mDragDropInProgress. Resetting the rectangle to Rectangle.Empty ends the drag as far as
		/// this property is concerned.
		/// </summary>
		bool							IsDragDropInProgress{get{return !this.mDragMouseDownRect.IsEmpty;}}
		bool							mPrivateFeaturesUnlocked = true;
		private ColumnHeader			locSize;
		private ColumnHeader remFileSize;
		private MenuItem menuItemDefault;
		private ImageList imageListBrowser;
        private MenuItem menuItemExportTSD;
        private MenuItem menuItemSetupRemTCPIP;
        private MenuItem menuItemReboot;
        private System.ComponentModel.IContainer components;
        #endregion

        public string ConnectionName
        {
            get
            {
                return mstrCurrentConnectionName;
            }
        }
        /// <summary>
        /// The setter refreshes the menus and toolbar on every assignment, even when the value does
        /// not change. Writing the backing field directly would leave the UI enable state stale.
        /// </summary>
        private bool CommunicationInProgress
        {
            get
            {
                return mCommunicationInProgress;
            }
            set
            {
                mCommunicationInProgress = value;
                OnRefreshUIMenuState();
                OnRefreshUIToolbarState();
            }
        }
        /// <summary>
        /// Native export taking two file paths, both marshalled as BSTR. The DLL is resolved on the
        /// first call, so a missing DLL shows up then as DllNotFoundException, not at startup.
        /// </summary>
        [DllImport("AT2000TraceExporter.dll")]
        static public extern void AvExportAT2000TraceToCSV
            ([MarshalAs(UnmanagedType.BStr)] String BinFilePath,
             [MarshalAs(UnmanagedType.BStr)] String CSVFilePath
            );

        /// <summary>
        /// The path is marshalled as an ANSI string. The result is the drive type code that Win32
        /// returns for a root path.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern uint GetDriveType([MarshalAs(UnmanagedType.LPStr)] string strValue);

        #region Construction
        public WinCom2Form()
		{
			// The completion and trace-viewer-closed delegates are created once and kept in
			// fields, so the same instances can be passed around and later detached.
			mOnCompletedCallback = new delegateOnCompleted(OnCompleted);
			mPrivateFeaturesUnlocked = true;
			mTraceViewerClosedEventHandler = new EventHandler(traceViewer_Closed);
			mCreatingThread = Thread.CurrentThread;

			// Load user preferences and connection settings
			pgmOptions.LoadPreferences();
			// Settings are loaded before InitializeComponent, so they are in place before any
			// designer-created control exists.
			UnitsDisplayGlobalSettings.LoadUnitsDisplayPreferences();
			AvDeviceConfigurations.AvCommSetupUpdateXmlFromWinIni();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Create controls not done by InitializeComponent
			mStatusProgressCtrl = new QuareLix.AvProgress();
			// statusBar has no initializer among the fields, so this step must come after
			// InitializeComponent. Any earlier and statusBar would still be null.
			statusBar.Controls.Add(mStatusProgressCtrl);
			mStatusProgressCtrl.Location = new System.Drawing.Point(0, 0);
			// Range 0–100 with Value 0 makes the bar start empty and read as a percentage. For
			// example, 50 fills half of it.
			mStatusProgressCtrl.Maximum = 100;
			mStatusProgressCtrl.Minimum = 0;
			mStatusProgressCtrl.Name = "mStatusProgressCtrl";
			mStatusProgressCtrl.TabIndex = 0;
			mStatusProgressCtrl.Value = 0;
		}
		#endregion
		#region Destruction
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is false the call comes from finalization, so the managed components
			// container is released only on an explicit Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Initialization
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Run blocks until this form closes. The STAThread attribute puts the UI thread in a
			// single-threaded apartment, as Windows Forms requires for clipboard and
			// drag-and-drop.
			Application.Run(new WinCom2Form());
		}
		#endregion
	}
}
