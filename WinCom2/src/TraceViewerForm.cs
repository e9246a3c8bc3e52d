/*
 * Shows one trace in a window. The constructor builds the controls, then InitializeLayout stores
 * the trace and settings, creates a display object that draws into panel1, and attaches four side
 * panels (settings, markers, measures, information) to the sub-objects that display object
 * returns. Each panel and its View menu item appear only when its sub-object is non-null and
 * ShouldBeShown. The View items and each panel's Closed event keep the check marks and panel
 * visibility in step. Printing, print setup, preview and copying are all passed to the display
 * object, which asks the form for printer settings through a callback.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace WinCom2
{
    public class TraceViewerForm : QuareLix.UserForm
    {
        #region Members and Inner Types

        public delegate void ShowAboutHandler(System.Windows.Forms.Form parent);
        /// <summary>
        /// Null until a caller sets AboutHandler, and while it is null the About menu item does
        /// nothing.
        /// </summary>
        ShowAboutHandler mAboutHandler = null;

        /// <summary>
        /// Created in InitializeLayout and disposed and nulled in Dispose; every menu handler uses
        /// it without a null check, so none may run before layout or after disposal.
        /// </summary>
        ModesBLL.ITraceDisplayBLL mBll;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        Container components = null;

        /// <summary>
        /// Kept from the constructor and used for the window title and for the CSV export file
        /// name.
        /// </summary>
        BrariLin.AT2000Trace mTrace = null;
        BrariLin.IBaseSettings mSettings;
        private QuareLix.BaseControl panel1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private QuareLix.Docking.DockingPanel dockingPanel1;
        private QuareLix.Docking.DockingPanel dockingPanel2;
        private QuareLix.Docking.DockingPanel dockingPanel3;
        private QuareLix.Docking.DockingPanel dockingPanel4;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItemFileExportCSV;
        private System.Windows.Forms.MenuItem menuItemFileClose;
        private System.Windows.Forms.MenuItem menuItemEditCopy;
        private System.Windows.Forms.MenuItem menuItemViewSettings;
        private System.Windows.Forms.MenuItem menuItemViewMarkers;
        private System.Windows.Forms.MenuItem menuItemViewMeasures;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemPrint;
        private System.Windows.Forms.MenuItem menuItem5;

        /// <summary>
        /// Created in the private constructor, so it exists before InitializeComponent runs; its
        /// PrintHandler sends a print request from the preview window through menuItemPrint_Click.
        /// </summary>
        QuareLix.FormPrintPreviewHostHandler mPreviewHostManager = null;
        
        private QuareLix.AutomaticPropertyPanel automaticPropertyPanel1;
        private QuareLix.AutomaticPropertyPanel automaticPropertyPanel2;
        private QuareLix.AutomaticPropertyPanel automaticPropertyPanel3;
        private QuareLix.AutomaticPropertyPanel automaticPropertyPanel4;
        private System.Windows.Forms.MenuItem menuItemViewInformations;
        private System.Windows.Forms.MenuItem menuItemPrintPreview;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemColors;
        private System.Windows.Forms.MenuItem menuItemUnits;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemPrintSetup;

        #endregion

        #region CTor and Dtor

        /// <summary>
        /// Runs first through the public constructor's this() call, so the preview host is wired
        /// before any control exists.
        /// </summary>
        private TraceViewerForm()
        {
            mPreviewHostManager = new QuareLix.FormPrintPreviewHostHandler(this);
            mPreviewHostManager.PrintHandler = new EventHandler(menuItemPrint_Click); 
        }

        /// <summary>
        /// InitializeComponent must run before InitializeLayout, because layout reads panel1's
        /// client rectangle and fills the docking and property panels it creates; the trace's own
        /// settings are passed as the display settings.
        /// </summary>
        public TraceViewerForm(BrariLin.AT2000Trace trace) 
            : this()
        {
            InitializeComponent();
            InitializeLayout(trace, trace.settings);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TraceViewerForm));
            this.panel1 = new QuareLix.BaseControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dockingPanel1 = new QuareLix.Docking.DockingPanel();
            this.automaticPropertyPanel1 = new QuareLix.AutomaticPropertyPanel();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.dockingPanel3 = new QuareLix.Docking.DockingPanel();
            this.automaticPropertyPanel3 = new QuareLix.AutomaticPropertyPanel();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.dockingPanel4 = new QuareLix.Docking.DockingPanel();
            this.automaticPropertyPanel4 = new QuareLix.AutomaticPropertyPanel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dockingPanel2 = new QuareLix.Docking.DockingPanel();
            this.automaticPropertyPanel2 = new QuareLix.AutomaticPropertyPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemFileExportCSV = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemPrint = new System.Windows.Forms.MenuItem();
            this.menuItemPrintSetup = new System.Windows.Forms.MenuItem();
            this.menuItemPrintPreview = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemFileClose = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItemEditCopy = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemViewSettings = new System.Windows.Forms.MenuItem();
            this.menuItemViewMarkers = new System.Windows.Forms.MenuItem();
            this.menuItemViewMeasures = new System.Windows.Forms.MenuItem();
            this.menuItemViewInformations = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemColors = new System.Windows.Forms.MenuItem();
            this.menuItemUnits = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.dockingPanel1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.dockingPanel3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.dockingPanel4.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.dockingPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(517, 558);
            this.panel1.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(517, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 558);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Right;
            this.tabControl1.Location = new System.Drawing.Point(520, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(200, 558);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dockingPanel1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(192, 532);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Docking Panel";
            // 
            // dockingPanel1
            // 
            this.dockingPanel1.Controls.Add(this.automaticPropertyPanel1);
            this.dockingPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockingPanel1.DragMarkerColor = System.Drawing.Color.DarkGray;
            this.dockingPanel1.DragMinimalMove = 10;
            this.dockingPanel1.Location = new System.Drawing.Point(0, 0);
            this.dockingPanel1.Name = "dockingPanel1";
            this.dockingPanel1.ParentForm = this;
            this.dockingPanel1.Size = new System.Drawing.Size(192, 532);
            this.dockingPanel1.TabIndex = 0;
            this.dockingPanel1.Closed += new System.EventHandler(this.dockingPanel1_Closed);
            // 
            // automaticPropertyPanel1
            // 
            this.automaticPropertyPanel1.AutoScroll = true;
            this.automaticPropertyPanel1.AutoScrollMinSize = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.automaticPropertyPanel1.Location = new System.Drawing.Point(0, 22);
            this.automaticPropertyPanel1.Name = "automaticPropertyPanel1";
            this.automaticPropertyPanel1.RefreshOnGlobalUnitsChange = true;
            this.automaticPropertyPanel1.SelectedObject = null;
            this.automaticPropertyPanel1.Size = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel1.TabIndex = 1;
            this.automaticPropertyPanel1.Text = "automaticPropertyPanel1";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.dockingPanel3);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(192, 532);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Docking Panel";
            // 
            // dockingPanel3
            // 
            this.dockingPanel3.Controls.Add(this.automaticPropertyPanel3);
            this.dockingPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockingPanel3.DragMarkerColor = System.Drawing.Color.DarkGray;
            this.dockingPanel3.DragMinimalMove = 10;
            this.dockingPanel3.Location = new System.Drawing.Point(0, 0);
            this.dockingPanel3.Name = "dockingPanel3";
            this.dockingPanel3.ParentForm = this;
            this.dockingPanel3.Size = new System.Drawing.Size(192, 532);
            this.dockingPanel3.TabIndex = 0;
            this.dockingPanel3.Closed += new System.EventHandler(this.dockingPanel3_Closed);
            // 
            // automaticPropertyPanel3
            // 
            this.automaticPropertyPanel3.AutoScroll = true;
            this.automaticPropertyPanel3.AutoScrollMinSize = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.automaticPropertyPanel3.Location = new System.Drawing.Point(0, 22);
            this.automaticPropertyPanel3.Name = "automaticPropertyPanel3";
            this.automaticPropertyPanel3.RefreshOnGlobalUnitsChange = true;
            this.automaticPropertyPanel3.SelectedObject = null;
            this.automaticPropertyPanel3.Size = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel3.TabIndex = 1;
            this.automaticPropertyPanel3.Text = "automaticPropertyPanel1";
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.dockingPanel4);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(192, 532);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Docking Panel";
            // 
            // dockingPanel4
            // 
            this.dockingPanel4.Controls.Add(this.automaticPropertyPanel4);
            this.dockingPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockingPanel4.DragMarkerColor = System.Drawing.Color.DarkGray;
            this.dockingPanel4.DragMinimalMove = 10;
            this.dockingPanel4.Location = new System.Drawing.Point(0, 0);
            this.dockingPanel4.Name = "dockingPanel4";
            this.dockingPanel4.ParentForm = this;
            this.dockingPanel4.Size = new System.Drawing.Size(192, 532);
            this.dockingPanel4.TabIndex = 0;
            this.dockingPanel4.Closed += new System.EventHandler(this.dockingPanel4_Closed);
            // 
            // automaticPropertyPanel4
            // 
            this.automaticPropertyPanel4.AutoScroll = true;
            this.automaticPropertyPanel4.AutoScrollMinSize = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.automaticPropertyPanel4.Location = new System.Drawing.Point(0, 22);
            this.automaticPropertyPanel4.Name = "automaticPropertyPanel4";
            this.automaticPropertyPanel4.RefreshOnGlobalUnitsChange = true;
            this.automaticPropertyPanel4.SelectedObject = null;
            this.automaticPropertyPanel4.Size = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel4.TabIndex = 1;
            this.automaticPropertyPanel4.Text = "automaticPropertyPanel4";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dockingPanel2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(192, 532);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Docking Panel";
            // 
            // dockingPanel2
            // 
            this.dockingPanel2.Controls.Add(this.automaticPropertyPanel2);
            this.dockingPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockingPanel2.DragMarkerColor = System.Drawing.Color.DarkGray;
            this.dockingPanel2.DragMinimalMove = 10;
            this.dockingPanel2.Location = new System.Drawing.Point(0, 0);
            this.dockingPanel2.Name = "dockingPanel2";
            this.dockingPanel2.ParentForm = this;
            this.dockingPanel2.Size = new System.Drawing.Size(192, 532);
            this.dockingPanel2.TabIndex = 0;
            this.dockingPanel2.Closed += new System.EventHandler(this.dockingPanel2_Closed);
            // 
            // automaticPropertyPanel2
            // 
            this.automaticPropertyPanel2.AutoScroll = true;
            this.automaticPropertyPanel2.AutoScrollMinSize = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.automaticPropertyPanel2.Location = new System.Drawing.Point(0, 22);
            this.automaticPropertyPanel2.Name = "automaticPropertyPanel2";
            this.automaticPropertyPanel2.RefreshOnGlobalUnitsChange = true;
            this.automaticPropertyPanel2.SelectedObject = null;
            this.automaticPropertyPanel2.Size = new System.Drawing.Size(192, 510);
            this.automaticPropertyPanel2.TabIndex = 1;
            this.automaticPropertyPanel2.Text = "automaticPropertyPanel1";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem1,
                                                                                      this.menuItem8,
                                                                                      this.menuItem4,
                                                                                      this.menuItem2,
                                                                                      this.menuItem6});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemFileExportCSV,
                                                                                      this.menuItem5,
                                                                                      this.menuItemPrint,
                                                                                      this.menuItemPrintSetup,
                                                                                      this.menuItemPrintPreview,
                                                                                      this.menuItem3,
                                                                                      this.menuItemFileClose});
            this.menuItem1.Text = "&File";
            // 
            // menuItemFileExportCSV
            // 
            this.menuItemFileExportCSV.Index = 0;
            this.menuItemFileExportCSV.Text = "&Export to CSV...";
            this.menuItemFileExportCSV.Click += new System.EventHandler(this.menuItemFileExportCSV_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // menuItemPrint
            // 
            this.menuItemPrint.Index = 2;
            this.menuItemPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.menuItemPrint.Text = "&Print";
            this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
            // 
            // menuItemPrintSetup
            // 
            this.menuItemPrintSetup.Index = 3;
            this.menuItemPrintSetup.Text = "Prin&t setup...";
            this.menuItemPrintSetup.Click += new System.EventHandler(this.menuItemPrintSetup_Click);
            // 
            // menuItemPrintPreview
            // 
            this.menuItemPrintPreview.Index = 4;
            this.menuItemPrintPreview.Text = "Print previe&w...";
            this.menuItemPrintPreview.Click += new System.EventHandler(this.menuItemPrintPreview_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 5;
            this.menuItem3.Text = "-";
            // 
            // menuItemFileClose
            // 
            this.menuItemFileClose.Index = 6;
            this.menuItemFileClose.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
            this.menuItemFileClose.Text = "&Close";
            this.menuItemFileClose.Click += new System.EventHandler(this.menuItemFileClose_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 1;
            this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemEditCopy});
            this.menuItem8.Text = "&Edit";
            // 
            // menuItemEditCopy
            // 
            this.menuItemEditCopy.Index = 0;
            this.menuItemEditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.menuItemEditCopy.Text = "&Copy to clipboard";
            this.menuItemEditCopy.Click += new System.EventHandler(this.menuItemEditCopy_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemViewSettings,
                                                                                      this.menuItemViewMarkers,
                                                                                      this.menuItemViewMeasures,
                                                                                      this.menuItemViewInformations});
            this.menuItem4.Text = "&View";
            // 
            // menuItemViewSettings
            // 
            this.menuItemViewSettings.Checked = true;
            this.menuItemViewSettings.Index = 0;
            this.menuItemViewSettings.Text = "&Settings";
            this.menuItemViewSettings.Click += new System.EventHandler(this.menuItemViewSettings_Click);
            // 
            // menuItemViewMarkers
            // 
            this.menuItemViewMarkers.Checked = true;
            this.menuItemViewMarkers.Index = 1;
            this.menuItemViewMarkers.Text = "Mar&kers";
            this.menuItemViewMarkers.Click += new System.EventHandler(this.menuItemViewMarkers_Click);
            // 
            // menuItemViewMeasures
            // 
            this.menuItemViewMeasures.Checked = true;
            this.menuItemViewMeasures.Index = 2;
            this.menuItemViewMeasures.Text = "&Measures";
            this.menuItemViewMeasures.Click += new System.EventHandler(this.menuItemViewMeasures_Click);
            // 
            // menuItemViewInformations
            // 
            this.menuItemViewInformations.Checked = true;
            this.menuItemViewInformations.Index = 3;
            this.menuItemViewInformations.Text = "&Information";
            this.menuItemViewInformations.Click += new System.EventHandler(this.menuItemViewInformations_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemColors,
                                                                                      this.menuItemUnits});
            this.menuItem2.Text = "&Options";
            // 
            // menuItemColors
            // 
            this.menuItemColors.Index = 0;
            this.menuItemColors.Text = "&Colors...";
            this.menuItemColors.Click += new System.EventHandler(this.menuItemColors_Click);
            // 
            // menuItemUnits
            // 
            this.menuItemUnits.Index = 1;
            this.menuItemUnits.Text = "&Units...";
            this.menuItemUnits.Click += new System.EventHandler(this.menuItemUnits_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 4;
            this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemAbout});
            this.menuItem6.Text = "&Help";
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Index = 0;
            this.menuItemAbout.Text = "&About...";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // TraceViewerForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(720, 558);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "TraceViewerForm";
            this.Text = "TraceViewerForm";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.dockingPanel1.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.dockingPanel3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.dockingPanel4.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.dockingPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Set by the creator of the form so that it can show its own About box;
        /// menuItemAbout_Click calls it with this form as the parent.
        /// </summary>
        public ShowAboutHandler AboutHandler
        {
            get { return mAboutHandler; }
            set { mAboutHandler = value; }
        }

        /// <summary>
        /// Each of the four panels follows the same rule: bind the sub-object to its property panel
        /// and show it, or hide the panel when the sub-object is null or not to be shown.
        /// </summary>
        void InitializeLayout(BrariLin.AT2000Trace trace, BrariLin.IBaseSettings settings)
        {
            mTrace = trace;
            mSettings = settings;

            this.Text = Path.GetFileName(trace.FileName);

            // The display object is sized from panel1's client rectangle as it stands at this
            // point, after InitializeComponent has set up the controls.
            mBll = ModesBLL.WindowslessControlFactory.CreateBLL(mSettings, panel1.ClientRectangle);
            mBll.HookToControl(panel1);
            // With this callback, print setup or printing can ask the user for printer settings
            // through this form's dialog.
            mBll.PrintConfigHandler = new ModesBLL.PrinterConfigurationHandler(ConfigurePrinterSettings);
         
            //settings list operations
            if (mBll.GetTraceInformationBLL() != null && mBll.GetTraceInformationBLL().ShouldBeShown)
            {
                // The information panel only displays its object; unlike the other three, it is
                // not hooked to its property panel.
                automaticPropertyPanel4.SelectedObject = mBll.GetTraceInformationBLL();
                dockingPanel4.Text = "Information";
                dockingPanel4.Show();
            }
            else
            {
                dockingPanel4.Hide();
            }

            if (mBll.GetMarkerValueBLL() != null && mBll.GetMarkerValueBLL().ShouldBeShown)
            {
                // Only the markers panel turns categories off, so marker values are listed without
                // grouping.
                automaticPropertyPanel2.ShowCategories = false;
                automaticPropertyPanel2.SelectedObject = mBll.GetMarkerValueBLL();
                mBll.GetMarkerValueBLL().HookToControl(automaticPropertyPanel2);
                dockingPanel2.Text = "Markers";
                dockingPanel2.Show();
            }
            else
            {
                dockingPanel2.Hide();
            }

            if (mBll.GetMeasuresBLL() != null && mBll.GetMeasuresBLL().ShouldBeShown)
            {
                automaticPropertyPanel3.SelectedObject = mBll.GetMeasuresBLL();
                mBll.GetMeasuresBLL().HookToControl(automaticPropertyPanel3);
                dockingPanel3.Text = "Measures";
                dockingPanel3.Show();
            }
            else
            {
                dockingPanel3.Hide();
            }

            if (mBll.GetSettingsBLL() != null && mBll.GetSettingsBLL().ShouldBeShown)
            {
                automaticPropertyPanel1.SelectedObject = mBll.GetSettingsBLL();
                mBll.GetSettingsBLL().HookToControl(automaticPropertyPanel1);
                dockingPanel1.Text = "Settings";
                dockingPanel1.Show();
            }
            else
            {
                dockingPanel1.Hide();
            }

            // Print, preview and copy depend on reporting being available; Print setup stays
            // enabled either way.
            menuItemPrint.Enabled = mBll.ReportingAvailable;
            menuItemPrintPreview.Enabled = mBll.ReportingAvailable;
            menuItemEditCopy.Enabled = mBll.ReportingAvailable;
            // Menu items start Checked from the designer; this call only hides the items whose
            // panels can never be shown.
            AdjustViewMenuItemsState();
        }

        /// <summary>
        /// Public so that callers can refresh the View menu; it recomputes visibility from the same
        /// null-and-ShouldBeShown test that InitializeLayout uses.
        /// </summary>
        public void AdjustViewMenuItemsState()
        {
            menuItemViewSettings.Visible = mBll.GetSettingsBLL() != null && mBll.GetSettingsBLL().ShouldBeShown;
            menuItemViewMarkers.Visible = mBll.GetMarkerValueBLL() != null && mBll.GetMarkerValueBLL().ShouldBeShown;
            menuItemViewMeasures.Visible = mBll.GetMeasuresBLL() != null && mBll.GetMeasuresBLL().ShouldBeShown;
            menuItemViewInformations.Visible = mBll.GetTraceInformationBLL() != null && mBll.GetTraceInformationBLL().ShouldBeShown;
        }

        #endregion 

        #region Event Handlers

        private void menuItemFileClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The file takes the trace's name with a .csv extension and goes into the chosen folder;
        /// for a trace "C:\data\run1.trc" and the folder "D:\out", it writes "D:\out\run1.csv".
        /// Cancelling the dialog exports nothing.
        /// </summary>
        private void menuItemFileExportCSV_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.ShowNewFolderButton = true;

            DialogResult res = dlg.ShowDialog(); 
            if(res == DialogResult.OK)
            {
                string dir = dlg.SelectedPath;
                string filename = dir + "\\" + Path.GetFileNameWithoutExtension(mTrace.FileName) + ".csv";
                
                mTrace.ExportToCSVFile(filename);
            }
        }

        /// <summary>
        /// The guard ignores clicks when no settings object can be shown; otherwise the check mark
        /// flips first and the panel follows the new state.
        /// </summary>
        private void menuItemViewSettings_Click(object sender, System.EventArgs e)
        {
            ModesBLL.IPropertiesBLL propBll = mBll.GetSettingsBLL();
            if (propBll != null && propBll.ShouldBeShown)
            {
                menuItemViewSettings.Checked = !menuItemViewSettings.Checked;
                if (menuItemViewSettings.Checked)
                    dockingPanel1.Show();
                else
                    dockingPanel1.Hide();
            }
        }

        /// <summary>
        /// Same toggle pattern as Settings, applied to the markers panel.
        /// </summary>
        private void menuItemViewMarkers_Click(object sender, System.EventArgs e)
        {
            ModesBLL.IPropertiesBLL propBll = mBll.GetMarkerValueBLL();
            if (propBll != null && propBll.ShouldBeShown)
            {
                menuItemViewMarkers.Checked = !menuItemViewMarkers.Checked;
                if (menuItemViewMarkers.Checked)
                    dockingPanel2.Show();
                else
                    dockingPanel2.Hide();
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to the measures panel.
        /// </summary>
        private void menuItemViewMeasures_Click(object sender, System.EventArgs e)
        {
            ModesBLL.IPropertiesBLL propBll = mBll.GetMeasuresBLL();
            if (propBll != null && propBll.ShouldBeShown)
            {
                menuItemViewMeasures.Checked = !menuItemViewMeasures.Checked;
                if (menuItemViewMeasures.Checked)
                    dockingPanel3.Show();
                else
                    dockingPanel3.Hide();
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to the information panel.
        /// </summary>
        private void menuItemViewInformations_Click(object sender, System.EventArgs e)
        {
            ModesBLL.IPropertiesBLL propBll = mBll.GetTraceInformationBLL();
            if (propBll != null && propBll.ShouldBeShown)
            {
                menuItemViewInformations.Checked = !menuItemViewInformations.Checked;
                if (menuItemViewInformations.Checked)
                    dockingPanel4.Show();
                else
                    dockingPanel4.Hide();
            }
        }

        /// <summary>
        /// Clearing the check when the user closes the panel makes the next View click show it
        /// again instead of hiding it once more.
        /// </summary>
        private void dockingPanel1_Closed(object sender, System.EventArgs e)
        {
            menuItemViewSettings.Checked = false;
        }

        private void dockingPanel2_Closed(object sender, System.EventArgs e)
        {
            menuItemViewMarkers.Checked = false;
        }

        private void dockingPanel3_Closed(object sender, System.EventArgs e)
        {
            menuItemViewMeasures.Checked = false;
        }

        private void dockingPanel4_Closed(object sender, System.EventArgs e)
        {
            menuItemViewInformations.Checked = false;
        }

        /// <summary>
        /// The display object handles setup itself and may call ConfigurePrinterSettings through
        /// PrintConfigHandler.
        /// </summary>
        private void menuItemPrintSetup_Click(object sender, System.EventArgs e)
        {
            mBll.PrintSetup();
	    }

        private void menuItemPrint_Click(object sender, System.EventArgs e)
        {
            mBll.Print();

        }

        /// <summary>
        /// Returns the settings the user picked in the print dialog, or null if the dialog is
        /// cancelled. The dialog opens over the owner form if there is one, otherwise over this
        /// form.
        /// </summary>
        System.Drawing.Printing.PrinterSettings ConfigurePrinterSettings(System.Drawing.Printing.PrinterSettings settings)
        {
 	         System.Drawing.Printing.PrinterSettings retVal = null;
	         PrintDialog pd = new PrintDialog();
	         pd.PrinterSettings = settings;
             Form parent = Owner != null ? Owner : this;
 	         if (pd.ShowDialog(parent) == DialogResult.OK)
	         {
		        retVal = pd.PrinterSettings;
	         }

	         return retVal;
        }
    
        /// <summary>
        /// The display object gets the host manager so that it can show the preview; printing from
        /// the preview then comes back to menuItemPrint_Click.
        /// </summary>
        private void menuItemPrintPreview_Click(object sender, System.EventArgs e)
        {
            mBll.PrintPreview(mPreviewHostManager);
        }

        private void menuItemEditCopy_Click(object sender, System.EventArgs e)
        {
            mBll.CopyToClipboard();        
	    }

        /// <summary>
        /// Opened without an owner, and nothing is read back from it here.
        /// </summary>
        private void menuItemColors_Click(object sender, System.EventArgs e)
        {
            AvCommonDialogs.RalroroColorEditorForm dlg = new AvCommonDialogs.RalroroColorEditorForm();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Like the colors dialog, it opens without an owner and nothing is read back from it.
        /// </summary>
        private void menuItemUnits_Click(object sender, System.EventArgs e)
        {
            AvCommonDialogs.DisplayUnitsConfigForm dlg = new AvCommonDialogs.DisplayUnitsConfigForm();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Passes this form so the handler can show its About box over it.
        /// </summary>
        private void menuItemAbout_Click(object sender, System.EventArgs e)
        {
            if (AboutHandler != null)
            {
                AboutHandler(this);
            }

        }
        #endregion

        #region Base Override

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed resources are released only on explicit disposal; nulling mBll stops a
            // second Dispose call from disposing it twice.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                if(mBll !=null)
                {
                    mBll.Dispose();
                    mBll = null;
                }
                
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so Load event subscribers run before the docking panels are
            // set up.
            QuareLix.Docking.DockingPanel.InitializeDockingPanelSystem();
        }
        #endregion
    }
}
