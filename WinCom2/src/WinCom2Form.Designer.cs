using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using AvChannelPlan;
using WinCom2BLL;
using ObroTo;
using ProgressAndStatus = ObroTo.ProgressAndStatus;
 
using AvCommunicationLogicLayer;
using System.Security.Cryptography.X509Certificates;
using WinCom2Auto;

namespace WinCom2
{
	public partial class WinCom2Form : System.Windows.Forms.Form, ICLLEvent,ProgressAndStatus.IProgressHandler, ProgressAndStatus.ICompletionHandler, ProgressAndStatus.IProgresProvider 
	{
        #region windows-form stuff
        /// <summary>
        /// Designer-built layout: the docked controls are added with the fill panels first and the
        /// toolbar last, because WinForms docks in reverse z-order, so the toolbar and status bar
        /// claim their edges before the file panels fill the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WinCom2Form));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemSelectFolder = new System.Windows.Forms.MenuItem();
            this.menuItemFolderUp = new System.Windows.Forms.MenuItem();
            this.menuItemFolderNew = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemDownload = new System.Windows.Forms.MenuItem();
            this.menuItemDownloadAll = new System.Windows.Forms.MenuItem();
            this.menuItemUpload = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuItemExport = new System.Windows.Forms.MenuItem();
            this.menuItemExportToCSV = new System.Windows.Forms.MenuItem();
            this.menuItemExportTSD = new System.Windows.Forms.MenuItem();
            this.menuItemExportRalroroPoP = new System.Windows.Forms.MenuItem();
            this.menuItemProperties = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemCopy = new System.Windows.Forms.MenuItem();
            this.menuItemPaste = new System.Windows.Forms.MenuItem();
            this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.menuItemTraceview = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemRefresh = new System.Windows.Forms.MenuItem();
            this.menuItemComm = new System.Windows.Forms.MenuItem();
            this.menuItemLogon = new System.Windows.Forms.MenuItem();
            this.menuItemLogonUsing = new System.Windows.Forms.MenuItem();
            this.menuItemDefault = new System.Windows.Forms.MenuItem();
            this.menuItemLogOff = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.menuItemUpgFirmware = new System.Windows.Forms.MenuItem();
            this.menuItemSetupRemTCPIP = new System.Windows.Forms.MenuItem();
            this.menuItemVersionInfo = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemLaunchWinCom = new System.Windows.Forms.MenuItem();
            this.menuItem_ChPlEdit = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemCommSettings = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemReboot = new System.Windows.Forms.MenuItem();
            this.panelFileViews = new System.Windows.Forms.Panel();
            this.mainTB = new System.Windows.Forms.ToolBar();
            this.tbSelectFolder = new System.Windows.Forms.ToolBarButton();
            this.tbFolderUp = new System.Windows.Forms.ToolBarButton();
            this.tbFolderNew = new System.Windows.Forms.ToolBarButton();
            this.tbSep3 = new System.Windows.Forms.ToolBarButton();
            this.tbDownloadAll = new System.Windows.Forms.ToolBarButton();
            this.tbDownload = new System.Windows.Forms.ToolBarButton();
            this.tbUpload = new System.Windows.Forms.ToolBarButton();
            this.tbSep2 = new System.Windows.Forms.ToolBarButton();
            this.tbView = new System.Windows.Forms.ToolBarButton();
            this.tbProperties = new System.Windows.Forms.ToolBarButton();
            this.tbSep4 = new System.Windows.Forms.ToolBarButton();
            this.tbDelete = new System.Windows.Forms.ToolBarButton();
            this.mainTBImageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuFileTypes = new System.Windows.Forms.ContextMenu();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.sbPanelMessage = new System.Windows.Forms.StatusBarPanel();
            this.sbPanelStatus = new System.Windows.Forms.StatusBarPanel();
            this.sbPanelConnection = new System.Windows.Forms.StatusBarPanel();
            this.panelLocal = new System.Windows.Forms.Panel();
            this.filesLocal = new System.Windows.Forms.ListView();
            this.locFileName = new System.Windows.Forms.ColumnHeader();
            this.locSize = new System.Windows.Forms.ColumnHeader();
            this.locFileType = new System.Windows.Forms.ColumnHeader();
            this.locFileDate = new System.Windows.Forms.ColumnHeader();
            this.fileViewsImages = new System.Windows.Forms.ImageList(this.components);
            this.panelToolsLocal = new System.Windows.Forms.Panel();
            this.paneToolsLocal2 = new System.Windows.Forms.Panel();
            this.comboLocal = new System.Windows.Forms.ComboBox();
            this.buttonUpLocal = new System.Windows.Forms.Button();
            this.labelLocal = new System.Windows.Forms.Label();
            this.panelRemote = new System.Windows.Forms.Panel();
            this.filesRemote = new System.Windows.Forms.ListView();
            this.remFileName = new System.Windows.Forms.ColumnHeader();
            this.remFileSize = new System.Windows.Forms.ColumnHeader();
            this.remFileType = new System.Windows.Forms.ColumnHeader();
            this.remDate = new System.Windows.Forms.ColumnHeader();
            this.panelToolsRemote = new System.Windows.Forms.Panel();
            this.panelToolsRemote2 = new System.Windows.Forms.Panel();
            this.comboRemote = new System.Windows.Forms.ComboBox();
            this.buttonUpRemote = new System.Windows.Forms.Button();
            this.labelRemote = new System.Windows.Forms.Label();
            this.splitterFileViews = new System.Windows.Forms.Splitter();
            this.imageListBrowser = new System.Windows.Forms.ImageList(this.components);
            this.panelStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sbPanelMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbPanelStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbPanelConnection)).BeginInit();
            this.panelLocal.SuspendLayout();
            this.panelToolsLocal.SuspendLayout();
            this.paneToolsLocal2.SuspendLayout();
            this.panelRemote.SuspendLayout();
            this.panelToolsRemote.SuspendLayout();
            this.panelToolsRemote2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemEdit,
            this.menuItemView,
            this.menuItemComm,
            this.menuItem2,
            this.menuItemOptions,
            this.menuItemHelp});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSelectFolder,
            this.menuItemFolderUp,
            this.menuItemFolderNew,
            this.menuItem1,
            this.menuItemDownload,
            this.menuItemDownloadAll,
            this.menuItemUpload,
            this.menuItem13,
            this.menuItemDelete,
            this.menuItem12,
            this.menuItemExport,
            this.menuItemProperties,
            this.menuItem4,
            this.menuItemExit});
            this.menuItemFile.Text = "&File";
            // 
            // menuItemSelectFolder
            // 
            this.menuItemSelectFolder.Index = 0;
            this.menuItemSelectFolder.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.menuItemSelectFolder.Text = "&Select Folder...";
            this.menuItemSelectFolder.Click += new System.EventHandler(this.OnSelectLocalFolder);
            // 
            // menuItemFolderUp
            // 
            this.menuItemFolderUp.Index = 1;
            this.menuItemFolderUp.Text = "Parent Folder";
            this.menuItemFolderUp.Click += new System.EventHandler(this.menuItemFolderUp_Click);
            // 
            // menuItemFolderNew
            // 
            this.menuItemFolderNew.Index = 2;
            this.menuItemFolderNew.Text = "New Folder";
            this.menuItemFolderNew.Click += new System.EventHandler(this.menuItemFolderNew_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 3;
            this.menuItem1.Text = "-";
            // 
            // menuItemDownload
            // 
            this.menuItemDownload.Index = 4;
            this.menuItemDownload.Text = "Receive";
            this.menuItemDownload.Click += new System.EventHandler(this.menuItemDownload_Click);
            // 
            // menuItemDownloadAll
            // 
            this.menuItemDownloadAll.Index = 5;
            this.menuItemDownloadAll.Text = "Receive All";
            this.menuItemDownloadAll.Click += new System.EventHandler(this.menuItemDownloadAll_Click);
            // 
            // menuItemUpload
            // 
            this.menuItemUpload.Index = 6;
            this.menuItemUpload.Text = "Send";
            this.menuItemUpload.Click += new System.EventHandler(this.menuItemUpload_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 7;
            this.menuItem13.Text = "-";
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 8;
            this.menuItemDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.menuItemDelete.Text = "&Delete";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 9;
            this.menuItem12.Text = "-";
            // 
            // menuItemExport
            // 
            this.menuItemExport.Index = 10;
            this.menuItemExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemExportToCSV,
            this.menuItemExportTSD,
            this.menuItemExportRalroroPoP});
            this.menuItemExport.Text = "Expor&t";
            // 
            // menuItemExportToCSV
            // 
            this.menuItemExportToCSV.Index = 0;
            this.menuItemExportToCSV.Text = "CS&V";
            this.menuItemExportToCSV.Click += new System.EventHandler(this.menuItemExportToCSV_Click);
            // 
            // menuItemExportTSD
            // 
            this.menuItemExportTSD.Index = 1;
            this.menuItemExportTSD.Text = "&TSD";
            this.menuItemExportTSD.Click += new System.EventHandler(this.menuItemExportTSD_Click);
            // 
            // menuItemExportRalroroPoP
            // 
            this.menuItemExportRalroroPoP.Index = 2;
            this.menuItemExportRalroroPoP.Text = "BrasaTor &Pop Macros";
            this.menuItemExportRalroroPoP.Click += new System.EventHandler(this.menuItemExport_Click);
            // 
            // menuItemProperties
            // 
            this.menuItemProperties.Index = 11;
            this.menuItemProperties.Shortcut = System.Windows.Forms.Shortcut.F10;
            this.menuItemProperties.Text = "&Properties";
            this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 12;
            this.menuItem4.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Index = 13;
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Index = 1;
            this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCopy,
            this.menuItemPaste,
            this.menuItemSelectAll});
            this.menuItemEdit.Text = "&Edit";
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.Index = 0;
            this.menuItemCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.menuItemCopy.Text = "&Copy";
            this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            // 
            // menuItemPaste
            // 
            this.menuItemPaste.Index = 1;
            this.menuItemPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            this.menuItemPaste.Text = "&Paste";
            this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            // 
            // menuItemSelectAll
            // 
            this.menuItemSelectAll.Index = 2;
            this.menuItemSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.menuItemSelectAll.Text = "Select &All";
            this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
            // 
            // menuItemView
            // 
            this.menuItemView.Index = 2;
            this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTraceview,
            this.menuItem5,
            this.menuItemRefresh});
            this.menuItemView.Text = "&View";
            // 
            // menuItemTraceview
            // 
            this.menuItemTraceview.Index = 0;
            this.menuItemTraceview.Shortcut = System.Windows.Forms.Shortcut.F7;
            this.menuItemTraceview.Text = "&Trace";
            this.menuItemTraceview.Click += new System.EventHandler(this.menuItemTraceview_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // menuItemRefresh
            // 
            this.menuItemRefresh.Index = 2;
            this.menuItemRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.menuItemRefresh.Text = "&Refresh";
            this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
            // 
            // menuItemComm
            // 
            this.menuItemComm.Index = 3;
            this.menuItemComm.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLogon,
            this.menuItemLogonUsing,
            this.menuItemLogOff,
            this.menuItem21,
            this.menuItemUpgFirmware,
            this.menuItemSetupRemTCPIP,
            this.menuItemVersionInfo,
            this.menuItemReboot});
            this.menuItemComm.Text = "&Communication";
            this.menuItemComm.Popup += new System.EventHandler(this.menuItemComm_Popup);
            // 
            // menuItemLogon
            // 
            this.menuItemLogon.Index = 0;
            this.menuItemLogon.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.menuItemLogon.Text = "&Logon";
            this.menuItemLogon.Click += new System.EventHandler(this.menuItemLogon_Click);
            // 
            // menuItemLogonUsing
            // 
            this.menuItemLogonUsing.Index = 1;
            this.menuItemLogonUsing.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemDefault});
            this.menuItemLogonUsing.Text = "Logon &Using";
            // 
            // menuItemDefault
            // 
            this.menuItemDefault.Index = 0;
            this.menuItemDefault.Text = "default";
            this.menuItemDefault.Visible = false;
            // 
            // menuItemLogOff
            // 
            this.menuItemLogOff.Index = 2;
            this.menuItemLogOff.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.menuItemLogOff.Text = "LogOf&f";
            this.menuItemLogOff.Click += new System.EventHandler(this.menuItemLogOff_Click);
            // 
            // menuItem21
            // 
            this.menuItem21.Index = 3;
            this.menuItem21.Text = "-";
            // 
            // menuItemUpgFirmware
            // 
            this.menuItemUpgFirmware.Index = 4;
            this.menuItemUpgFirmware.Text = "&Upgrade firmware...";
            this.menuItemUpgFirmware.Click += new System.EventHandler(this.menuItemUpgFirmware_Click);
            // 
            // menuItemSetupRemTCPIP
            // 
            this.menuItemSetupRemTCPIP.Index = 5;
            this.menuItemSetupRemTCPIP.Text = "&Setup Remote TCP/IP...";
            this.menuItemSetupRemTCPIP.Click += new System.EventHandler(this.menuItemSetupRemTCPIP_Click);
            // 
            // menuItemVersionInfo
            // 
            this.menuItemVersionInfo.Index = 6;
            this.menuItemVersionInfo.Text = "Device &Information";
            this.menuItemVersionInfo.Click += new System.EventHandler(this.menuItemVersionInfo_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLaunchWinCom,
            this.menuItem_ChPlEdit});
            this.menuItem2.Text = "&Tools";
            // 
            // menuItemLaunchWinCom
            // 
            this.menuItemLaunchWinCom.Index = 0;
            this.menuItemLaunchWinCom.Text = "&Launch WinCom 2000";
            this.menuItemLaunchWinCom.Click += new System.EventHandler(this.menuItemLaunchWinCom_Click);
            // 
            // menuItem_ChPlEdit
            // 
            this.menuItem_ChPlEdit.Index = 1;
            this.menuItem_ChPlEdit.Text = "Launch &Channel Plan Editor";
            this.menuItem_ChPlEdit.Click += new System.EventHandler(this.menuItem_ChPlEdit_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.Index = 5;
            this.menuItemOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCommSettings});
            this.menuItemOptions.Text = "&Options";
            // 
            // menuItemCommSettings
            // 
            this.menuItemCommSettings.Index = 0;
            this.menuItemCommSettings.Shortcut = System.Windows.Forms.Shortcut.F9;
            this.menuItemCommSettings.Text = "&Communication settings";
            this.menuItemCommSettings.Click += new System.EventHandler(this.menuItemCommSettings_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 6;
            this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAbout});
            this.menuItemHelp.Text = "&Help";
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Index = 0;
            this.menuItemAbout.Text = "&About...";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // menuItemReboot
            // 
            this.menuItemReboot.Index = 7;
            this.menuItemReboot.Text = "&Reboot";
            this.menuItemReboot.Click += new System.EventHandler(this.menuItemReboot_Click);
            // 
            // panelFileViews
            // 
            this.panelFileViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFileViews.Location = new System.Drawing.Point(0, 43);
            this.panelFileViews.Name = "panelFileViews";
            this.panelFileViews.Size = new System.Drawing.Size(792, 486);
            this.panelFileViews.TabIndex = 1;
            // 
            // mainTB
            // 
            this.mainTB.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.mainTB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mainTB.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbSelectFolder,
            this.tbFolderUp,
            this.tbFolderNew,
            this.tbSep3,
            this.tbDownloadAll,
            this.tbDownload,
            this.tbUpload,
            this.tbSep2,
            this.tbView,
            this.tbProperties,
            this.tbSep4,
            this.tbDelete});
            this.mainTB.DropDownArrows = true;
            this.mainTB.ImageList = this.mainTBImageList;
            this.mainTB.Location = new System.Drawing.Point(0, 0);
            this.mainTB.Name = "mainTB";
            this.mainTB.ShowToolTips = true;
            this.mainTB.Size = new System.Drawing.Size(792, 43);
            this.mainTB.TabIndex = 1;
            this.mainTB.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainTB_OnButtonClick);
            // 
            // tbSelectFolder
            // 
            this.tbSelectFolder.ImageIndex = 0;
            this.tbSelectFolder.Tag = "selfolder";
            this.tbSelectFolder.Text = "Local folder";
            this.tbSelectFolder.ToolTipText = "Select local folder";
            this.tbSelectFolder.Visible = false;
            // 
            // tbFolderUp
            // 
            this.tbFolderUp.ImageIndex = 10;
            this.tbFolderUp.Tag = "folderup";
            this.tbFolderUp.Text = "Up";
            this.tbFolderUp.ToolTipText = "Goes back to the parent folder";
            this.tbFolderUp.Visible = false;
            // 
            // tbFolderNew
            // 
            this.tbFolderNew.ImageIndex = 11;
            this.tbFolderNew.Tag = "foldernew";
            this.tbFolderNew.Text = "New";
            this.tbFolderNew.ToolTipText = "Creates a new folder";
            // 
            // tbSep3
            // 
            this.tbSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbDownloadAll
            // 
            this.tbDownloadAll.ImageIndex = 4;
            this.tbDownloadAll.Tag = "downloadall";
            this.tbDownloadAll.Text = "Receive all";
            this.tbDownloadAll.ToolTipText = "Retrieve all from instrument";
            // 
            // tbDownload
            // 
            this.tbDownload.ImageIndex = 3;
            this.tbDownload.Tag = "download";
            this.tbDownload.Text = "Receive";
            this.tbDownload.ToolTipText = "Retrieve from instrument";
            // 
            // tbUpload
            // 
            this.tbUpload.ImageIndex = 5;
            this.tbUpload.Tag = "upload";
            this.tbUpload.Text = "Send";
            this.tbUpload.ToolTipText = "Send to instrument";
            // 
            // tbSep2
            // 
            this.tbSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbView
            // 
            this.tbView.ImageIndex = 13;
            this.tbView.Tag = "view";
            this.tbView.Text = "View";
            // 
            // tbProperties
            // 
            this.tbProperties.ImageIndex = 9;
            this.tbProperties.Tag = "properties";
            this.tbProperties.Text = "Properties";
            // 
            // tbSep4
            // 
            this.tbSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbDelete
            // 
            this.tbDelete.ImageIndex = 2;
            this.tbDelete.Tag = "delete";
            this.tbDelete.Text = "Delete";
            // 
            // mainTBImageList
            // 
            this.mainTBImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.mainTBImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mainTBImageList.ImageStream")));
            this.mainTBImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelStatus
            // 
            this.panelStatus.Controls.Add(this.statusBar);
            this.panelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelStatus.Location = new System.Drawing.Point(0, 529);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Size = new System.Drawing.Size(792, 24);
            this.panelStatus.TabIndex = 3;
            // 
            // statusBar
            // 
            this.statusBar.CausesValidation = false;
            this.statusBar.Location = new System.Drawing.Point(0, 4);
            this.statusBar.Name = "statusBar";
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbPanelMessage,
            this.sbPanelStatus,
            this.sbPanelConnection});
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(792, 20);
            this.statusBar.SizingGrip = false;
            this.statusBar.TabIndex = 1;
            this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
            // 
            // sbPanelMessage
            // 
            this.sbPanelMessage.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.sbPanelMessage.MinWidth = 300;
            this.sbPanelMessage.Width = 480;
            // 
            // sbPanelStatus
            // 
            this.sbPanelStatus.MinWidth = 100;
            this.sbPanelStatus.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
            this.sbPanelStatus.Width = 200;
            // 
            // sbPanelConnection
            // 
            this.sbPanelConnection.MinWidth = 100;
            this.sbPanelConnection.Width = 200;
            // 
            // panelLocal
            // 
            this.panelLocal.Controls.Add(this.filesLocal);
            this.panelLocal.Controls.Add(this.panelToolsLocal);
            this.panelLocal.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLocal.Location = new System.Drawing.Point(0, 43);
            this.panelLocal.Name = "panelLocal";
            this.panelLocal.Size = new System.Drawing.Size(353, 486);
            this.panelLocal.TabIndex = 4;
            // 
            // filesLocal
            // 
            this.filesLocal.AllowDrop = true;
            this.filesLocal.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.locFileName,
            this.locSize,
            this.locFileType,
            this.locFileDate});
            this.filesLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filesLocal.FullRowSelect = true;
            this.filesLocal.LabelEdit = true;
            this.filesLocal.Location = new System.Drawing.Point(0, 37);
            this.filesLocal.Name = "filesLocal";
            this.filesLocal.Size = new System.Drawing.Size(353, 449);
            this.filesLocal.SmallImageList = this.fileViewsImages;
            this.filesLocal.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.filesLocal.TabIndex = 4;
            this.filesLocal.View = System.Windows.Forms.View.Details;
            this.filesLocal.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filesLocal_KeyDown);
            this.filesLocal.MouseDown += new System.Windows.Forms.MouseEventHandler(this.filesLocal_MouseDown);
            this.filesLocal.DoubleClick += new System.EventHandler(this.filesLocal_DoubleClick);
            this.filesLocal.MouseUp += new System.Windows.Forms.MouseEventHandler(this.filesLocal_MouseUp);
            this.filesLocal.DragOver += new System.Windows.Forms.DragEventHandler(this.filesLocal_DragOver);
            this.filesLocal.DragDrop += new System.Windows.Forms.DragEventHandler(this.filesLocal_DragDrop);
            this.filesLocal.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.filesLocal_AfterLabelEdit);
            this.filesLocal.DragEnter += new System.Windows.Forms.DragEventHandler(this.filesLocal_DragEnter);
            this.filesLocal.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.filesLocal_ColumnClick);
            this.filesLocal.MouseMove += new System.Windows.Forms.MouseEventHandler(this.filesLocal_MouseMove);
            this.filesLocal.MouseLeave += new System.EventHandler(this.filesLocal_MouseLeave);
            this.filesLocal.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.filesLocal_BeforeLabelEdit);
            this.filesLocal.DragLeave += new System.EventHandler(this.filesLocal_DragLeave);
            this.filesLocal.Enter += new System.EventHandler(this.filesLocal_Enter);
            this.filesLocal.SelectedIndexChanged += new System.EventHandler(this.filesLocal_SelectedIndexChanged);
            // 
            // locFileName
            // 
            this.locFileName.Text = "Name";
            this.locFileName.Width = 83;
            // 
            // locSize
            // 
            this.locSize.Text = "Size";
            this.locSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // locFileType
            // 
            this.locFileType.Text = "Type";
            this.locFileType.Width = 100;
            // 
            // locFileDate
            // 
            this.locFileDate.Text = "Date";
            this.locFileDate.Width = 100;
            // 
            // fileViewsImages
            // 
            this.fileViewsImages.ImageSize = new System.Drawing.Size(16, 16);
            this.fileViewsImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("fileViewsImages.ImageStream")));
            this.fileViewsImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelToolsLocal
            // 
            this.panelToolsLocal.Controls.Add(this.paneToolsLocal2);
            this.panelToolsLocal.Controls.Add(this.labelLocal);
            this.panelToolsLocal.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelToolsLocal.Location = new System.Drawing.Point(0, 0);
            this.panelToolsLocal.Name = "panelToolsLocal";
            this.panelToolsLocal.Size = new System.Drawing.Size(353, 37);
            this.panelToolsLocal.TabIndex = 4;
            // 
            // paneToolsLocal2
            // 
            this.paneToolsLocal2.Controls.Add(this.comboLocal);
            this.paneToolsLocal2.Controls.Add(this.buttonUpLocal);
            this.paneToolsLocal2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paneToolsLocal2.Location = new System.Drawing.Point(0, 16);
            this.paneToolsLocal2.Name = "paneToolsLocal2";
            this.paneToolsLocal2.Size = new System.Drawing.Size(353, 21);
            this.paneToolsLocal2.TabIndex = 5;
            // 
            // comboLocal
            // 
            this.comboLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboLocal.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboLocal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLocal.DropDownWidth = 442;
            this.comboLocal.Location = new System.Drawing.Point(21, 0);
            this.comboLocal.MaxDropDownItems = 16;
            this.comboLocal.Name = "comboLocal";
            this.comboLocal.Size = new System.Drawing.Size(332, 21);
            this.comboLocal.TabIndex = 3;
            this.comboLocal.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboLocal_DrawItem);
            this.comboLocal.DropDown += new EventHandler(comboLocal_DropDown);
            this.comboLocal.SelectionChangeCommitted += new System.EventHandler(this.comboLocal_SelectionChangeCommitted);
            // 
            // buttonUpLocal
            // 
            this.buttonUpLocal.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonUpLocal.ImageIndex = 10;
            this.buttonUpLocal.ImageList = this.mainTBImageList;
            this.buttonUpLocal.Location = new System.Drawing.Point(0, 0);
            this.buttonUpLocal.Name = "buttonUpLocal";
            this.buttonUpLocal.Size = new System.Drawing.Size(21, 21);
            this.buttonUpLocal.TabIndex = 3;
            this.buttonUpLocal.Click += new System.EventHandler(this.buttonUpLocal_Click);
            // 
            // labelLocal
            // 
            this.labelLocal.BackColor = System.Drawing.SystemColors.Control;
            this.labelLocal.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelLocal.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLocal.Location = new System.Drawing.Point(0, 0);
            this.labelLocal.Name = "labelLocal";
            this.labelLocal.Size = new System.Drawing.Size(353, 16);
            this.labelLocal.TabIndex = 2;
            this.labelLocal.Text = "LOCAL FILES";
            this.labelLocal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelRemote
            // 
            this.panelRemote.Controls.Add(this.filesRemote);
            this.panelRemote.Controls.Add(this.panelToolsRemote);
            this.panelRemote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRemote.Location = new System.Drawing.Point(356, 43);
            this.panelRemote.Name = "panelRemote";
            this.panelRemote.Size = new System.Drawing.Size(436, 486);
            this.panelRemote.TabIndex = 5;
            // 
            // filesRemote
            // 
            this.filesRemote.AllowDrop = true;
            this.filesRemote.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.remFileName,
            this.remFileSize,
            this.remFileType,
            this.remDate});
            this.filesRemote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filesRemote.FullRowSelect = true;
            this.filesRemote.Location = new System.Drawing.Point(0, 37);
            this.filesRemote.Name = "filesRemote";
            this.filesRemote.Size = new System.Drawing.Size(436, 449);
            this.filesRemote.SmallImageList = this.fileViewsImages;
            this.filesRemote.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.filesRemote.TabIndex = 8;
            this.filesRemote.View = System.Windows.Forms.View.Details;
            this.filesRemote.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filesRemote_KeyDown);
            this.filesRemote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.filesRemote_MouseDown);
            this.filesRemote.DoubleClick += new System.EventHandler(this.filesRemote_DoubleClick);
            this.filesRemote.MouseUp += new System.Windows.Forms.MouseEventHandler(this.filesRemote_MouseUp);
            this.filesRemote.DragDrop += new System.Windows.Forms.DragEventHandler(this.filesRemote_DragDrop);
            this.filesRemote.DragEnter += new System.Windows.Forms.DragEventHandler(this.filesRemote_DragEnter);
            this.filesRemote.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.filesRemote_ColumnClick);
            this.filesRemote.MouseMove += new System.Windows.Forms.MouseEventHandler(this.filesRemote_MouseMove);
            this.filesRemote.MouseLeave += new System.EventHandler(this.filesRemote_MouseLeave);
            this.filesRemote.Enter += new System.EventHandler(this.filesRemote_Enter);
            this.filesRemote.SelectedIndexChanged += new System.EventHandler(this.filesRemote_SelectedIndexChanged);
            // 
            // remFileName
            // 
            this.remFileName.Text = "Name";
            this.remFileName.Width = 102;
            // 
            // remFileSize
            // 
            this.remFileSize.Text = "Size";
            this.remFileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // remFileType
            // 
            this.remFileType.Text = "Type";
            this.remFileType.Width = 100;
            // 
            // remDate
            // 
            this.remDate.Text = "Date";
            this.remDate.Width = 100;
            // 
            // panelToolsRemote
            // 
            this.panelToolsRemote.Controls.Add(this.panelToolsRemote2);
            this.panelToolsRemote.Controls.Add(this.labelRemote);
            this.panelToolsRemote.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelToolsRemote.Location = new System.Drawing.Point(0, 0);
            this.panelToolsRemote.Name = "panelToolsRemote";
            this.panelToolsRemote.Size = new System.Drawing.Size(436, 37);
            this.panelToolsRemote.TabIndex = 5;
            // 
            // panelToolsRemote2
            // 
            this.panelToolsRemote2.Controls.Add(this.comboRemote);
            this.panelToolsRemote2.Controls.Add(this.buttonUpRemote);
            this.panelToolsRemote2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelToolsRemote2.Location = new System.Drawing.Point(0, 16);
            this.panelToolsRemote2.Name = "panelToolsRemote2";
            this.panelToolsRemote2.Size = new System.Drawing.Size(436, 21);
            this.panelToolsRemote2.TabIndex = 7;
            // 
            // comboRemote
            // 
            this.comboRemote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboRemote.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboRemote.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRemote.Location = new System.Drawing.Point(21, 0);
            this.comboRemote.MaxDropDownItems = 16;
            this.comboRemote.Name = "comboRemote";
            this.comboRemote.Size = new System.Drawing.Size(415, 21);
            this.comboRemote.TabIndex = 7;
            this.comboRemote.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboRemote_DrawItem);
            this.comboRemote.SelectionChangeCommitted += new System.EventHandler(this.comboRemote_SelectionChangeCommitted);
            // 
            // buttonUpRemote
            // 
            this.buttonUpRemote.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonUpRemote.ImageIndex = 10;
            this.buttonUpRemote.ImageList = this.mainTBImageList;
            this.buttonUpRemote.Location = new System.Drawing.Point(0, 0);
            this.buttonUpRemote.Name = "buttonUpRemote";
            this.buttonUpRemote.Size = new System.Drawing.Size(21, 21);
            this.buttonUpRemote.TabIndex = 6;
            this.buttonUpRemote.Click += new System.EventHandler(this.buttonUpRemote_Click);
            // 
            // labelRemote
            // 
            this.labelRemote.BackColor = System.Drawing.SystemColors.Control;
            this.labelRemote.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelRemote.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRemote.Location = new System.Drawing.Point(0, 0);
            this.labelRemote.Name = "labelRemote";
            this.labelRemote.Size = new System.Drawing.Size(436, 16);
            this.labelRemote.TabIndex = 5;
            this.labelRemote.Text = "REMOTE FILES";
            this.labelRemote.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splitterFileViews
            // 
            this.splitterFileViews.Location = new System.Drawing.Point(353, 43);
            this.splitterFileViews.Name = "splitterFileViews";
            this.splitterFileViews.Size = new System.Drawing.Size(3, 486);
            this.splitterFileViews.TabIndex = 6;
            this.splitterFileViews.TabStop = false;
            this.splitterFileViews.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterFileViews_SplitterMoved);
            // 
            // imageListBrowser
            // 
            this.imageListBrowser.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListBrowser.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBrowser.ImageStream")));
            this.imageListBrowser.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // WinCom2Form
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 553);
            this.Controls.Add(this.panelRemote);
            this.Controls.Add(this.splitterFileViews);
            this.Controls.Add(this.panelLocal);
            this.Controls.Add(this.panelFileViews);
            this.Controls.Add(this.panelStatus);
            this.Controls.Add(this.mainTB);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "WinCom2Form";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "ReVeal WinCOM";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WinCom2Form_Closing);
            this.SizeChanged += new System.EventHandler(this.WinCom2Form_SizeChanged);
            this.Load += new System.EventHandler(this.WinCom2Form_Load);
            this.LocationChanged += new System.EventHandler(this.WinCom2Form_LocationChanged);
            this.Closed += new System.EventHandler(this.WinCom2Form_Closed);
            this.Activated += new System.EventHandler(this.WinCom2Form_Activated);
            this.panelStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sbPanelMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbPanelStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbPanelConnection)).EndInit();
            this.panelLocal.ResumeLayout(false);
            this.panelToolsLocal.ResumeLayout(false);
            this.paneToolsLocal2.ResumeLayout(false);
            this.panelRemote.ResumeLayout(false);
            this.panelToolsRemote.ResumeLayout(false);
            this.panelToolsRemote2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
} // WinCom2
