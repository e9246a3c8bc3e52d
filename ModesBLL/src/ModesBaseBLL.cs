/*
 * Base for trace display modes. It holds the mode's settings and display rectangle, forwards the
 * host control's mouse and paint events into a windowless container, and turns the container's
 * invalidation requests into invalidations of the control. Reporting is built on top: a Crystal
 * report file found beside the executable is loaded lazily, then filled with a dataset made from
 * the property objects and a graph image. That image is drawn by a separate display object from
 * the factory into a bitmap. The filled report is printed, previewed, exported or copied to the
 * clipboard. Derived modes supply the components, report file, image size and property objects,
 * and nothing is drawn until HookToControl or HookToDrawingSurface gives a target.
 */
using System;
using QuareLix.WindowlessControls;
using QuareLix;
using System.Windows.Forms;
using System.Drawing;
using BrariLin;
using UnitsConversion;
using ObroTo;
using CrystalDecisions.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Drawing.Imaging;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Text;
using System.Drawing.Printing;

namespace ModesBLL
{
	/// <summary>
	/// Several ITraceDisplayBLL members are explicit and forward to protected virtual members, so
	/// an override in a derived mode also takes effect when it is called through the interface.
	/// </summary>
	public abstract class ModesBaseBLL : ITraceDisplayBLL, IPropertiesBLL, ICursorHolder, IDisposable
	{

		/// <summary>
		/// Written only through the Settings property, so that a replacement raises
		/// SettingsChanged.
		/// </summary>
		private IBaseSettings mModeSettings = null;
		private Rectangle mDisplayRectangle;

		protected Control mParentControl = null;
		/// <summary>
		/// Root of the windowless control tree: mouse input and every redraw go to it, and its
		/// invalidation requests come back through mContainer_Invalidated.
		/// </summary>
		protected WindowlessControl mContainer = new Background();
		/// <summary>
		/// Bitmap target set by HookToDrawingSurface and drawn into by Refresh; this object
		/// disposes it when it is replaced and in Dispose.
		/// </summary>
		private Image mDrawingSurface;
		/// <summary>
		/// Created on the first preview, reused by later previews and disposed in Dispose.
		/// </summary>
		private CrystalReportViewer mReportViewer;

		/// <summary>
		/// Static, so it counts paints across all instances; parent_Paint is the only place it
		/// changes.
		/// </summary>
		private static UInt32 sCount = 0;
		/// <summary>
		/// Its bounds are taken from the settings' trace limits once, in the constructor; a later
		/// Settings change does not update them here.
		/// </summary>
		internal UnitsPixelConverter UnitsConverter = new UnitsConversion.UnitsPixelConverter();
		/// <summary>
		/// Wraps Settings.TraceInfo as it is at construction; replacing Settings later does not
		/// rebuild it.
		/// </summary>
		private TraceInformationBLL mTraceInfo;

		/// <summary>
		/// Order matters: Settings is set before the trace info and the units converter read it.
		/// The abstract InitializeSettings and InitializeComponents run from this base constructor,
		/// before any derived constructor body, so they can rely only on derived field
		/// initializers. The container events are hooked last.
		/// </summary>
		public ModesBaseBLL(IBaseSettings s, Rectangle InitialWindowRectangle)
		{
			this.Settings = s;
			mTraceInfo = new TraceInformationBLL(Settings.TraceInfo);
			this.DisplayRectangle = InitialWindowRectangle;

			//Update the units conversion engine:
			UnitsConverter.BoundsF = this.Settings.GetTraceLimitsRectangle();

			// BLL specific initialization
			this.InitializeSettings();
			
			// Create the communication layer objects:
			InitializeComponents();
			
			//Hook the container events:
			mContainer.Invalidated +=new InvalidateRegionEventHandler(mContainer_Invalidated);
			mContainer.UpdateNow += new EventHandler(mContainer_UpdateNow);
			mContainer.CursorHolder = this;

			// A parameterless Region is infinite, so this asks for the whole control to repaint
			// and update at once; with no parent control yet it has no effect.
			this.PerformInvalidate(new Region(), true);
		}
		#region Abstract members
		/// <summary>
		/// Both run inside the base constructor, InitializeSettings first.
		/// </summary>
		protected abstract void InitializeComponents();
		protected abstract void InitializeSettings();

		protected abstract ModeIdentifiers Mode { get; }
		/// <summary>
		/// A bare file name, resolved against the application startup folder by ReportingAvailable
		/// and ReportDocument.
		/// </summary>
		protected abstract string ReportFileName { get; }
		#endregion

		#region Event definition
		/// <summary>
		/// Backing delegate for SettingsChanged, invoked by OnSettingsChanged.
		/// </summary>
		private EventHandler SettingsChangedEvent;
		public event EventHandler SettingsChanged
		{
			// Synchronized instance accessors lock on this object, so concurrent subscribe and
			// unsubscribe calls do not lose handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.SettingsChangedEvent += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.SettingsChangedEvent -= value;
			}
		}
		#endregion

		#region ITraceMode and other expected members

		/// <summary>
		/// Setting the rectangle also resizes the container and repaints at once; the explicit
		/// ITraceDisplayBLL property goes through this setter too.
		/// </summary>
		public Rectangle DisplayRectangle
		{
			get { return this.mDisplayRectangle; }
			set
			{
				this.mDisplayRectangle = value;
				this.mContainer.Bounds = value;
				this.PerformInvalidate(new Region(), true);
			}
		}

		public IBaseSettings Settings
		{
			get { return this.mModeSettings; }
			set
			{
				// Reference comparison: the event fires only when a different instance is
				// assigned, so assigning the same object again or changing values inside it raises
				// nothing.
				if (this.Settings != value)
				{
					this.mModeSettings = value;
					OnSettingsChanged( EventArgs.Empty );
				}
			}
		}
		#endregion Interface members

		protected abstract Size ReportGraphicSize { get; }

		/// <summary>
		/// True when a document is already loaded or the report file exists beside the executable;
		/// the file check runs on every read until a document is loaded.
		/// </summary>
		protected bool ReportingAvailable
		{
			get { return ((this.mReportDocument != null) ||
						  (File.Exists( Application.StartupPath + "\\" + this.ReportFileName) ) );
			}
		}

		/// <summary>
		/// Loads into a new document first and disposes the old one only after that succeeds, so a
		/// failed load keeps the previous report; the error is shown in a message box and false is
		/// returned.
		/// </summary>
		public bool LoadReport(string fileName)
		{
			bool Success = true;
			try
			{
				ReportDocument doc = new ReportDocument();
				doc.Load(fileName);
				if (this.mReportDocument != null)
				{
					this.mReportDocument.Dispose();
					this.mReportDocument = null;
				}
				this.mReportDocument = doc;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				Success = false;
			}
			return Success;
		}

		private ReportDocument mReportDocument = null;
		/// <summary>
		/// Loads on first read. If the load fails the field stays null, so each later read tries
		/// again and shows the error again.
		/// </summary>
		protected ReportDocument ReportDocument
		{
			get
			{
				if (this.mReportDocument == null &&
					ReportingAvailable)
					LoadReport(Application.StartupPath + "\\" + this.ReportFileName);
				return this.mReportDocument;
			}
		}

		/// <summary>
		/// Refills the one cached document with a fresh dataset on each call, so all callers share
		/// the same object holding the latest data; returns null when no report is available.
		/// blackAndWhite reaches the graph rendering: true for print and preview, false for export.
		/// </summary>
		protected virtual ReportDocument GetFilledReport( bool blackAndWhite )
		{
			ReportDocument report = null;
			if (ReportingAvailable && this.ReportDocument != null)
			{
				report = this.ReportDocument;
				DataSet ReportSet = GetReportDataset( blackAndWhite );

				// Writes the dataset schema to a relative path in the current working directory on
				// every fill. A failed write does not stop the fill.
				try
				{
					ReportSet.WriteXmlSchema("schemaVectorscope.xsd");
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}

				report.SetDataSource(ReportSet);
				report.Refresh();
			}
			return report;
		}

		#region Reporting members

		/// <summary>
		/// Maps export choices to Crystal export types; any format not listed returns the zero
		/// value of the enum. The XML, CSV and bitmap formats are handled by the export methods
		/// before they reach this mapping.
		/// </summary>
		protected static ExportFormatType ToCrystalExportFomat(ExportFormat format)
		{
			ExportFormatType ExportType = 0;
			switch (format)
			{
				case ExportFormat.CrystalReport:
					ExportType = ExportFormatType.CrystalReport;
					break;
				case ExportFormat.HTML32:
					ExportType = ExportFormatType.HTML32;
					break;
				case ExportFormat.HTML40:
					ExportType = ExportFormatType.HTML40;
					break;
				case ExportFormat.MSExcel:
					ExportType = ExportFormatType.Excel;
					break;
				case ExportFormat.MSWord:
					ExportType = ExportFormatType.WordForWindows;
					break;
				case ExportFormat.PortableDOC:
					ExportType = ExportFormatType.PortableDocFormat;
					break;
				case ExportFormat.RichText:
					ExportType = ExportFormatType.RichText;
					break;
				default:
					break;
			}
			return ExportType;
		}
		/// <summary>
		/// Maps an export format to a Windows Forms data format name: both HTML versions give Html,
		/// both bitmap kinds give Bitmap, XML gives Text, and anything else gives Serializable.
		/// </summary>
		protected static string ToDataFormat(ExportFormat format)
		{
			string DF = DataFormats.Serializable;
			switch (format)
			{
				case ExportFormat.XML:
					DF = DataFormats.Text;
					break;
				case ExportFormat.CSV:
					DF = DataFormats.CommaSeparatedValue;
					break;
				case ExportFormat.HTML32:
					DF = DataFormats.Html;
					break;
				case ExportFormat.HTML40:
					DF = DataFormats.Html;
					break;
				case ExportFormat.RichText:
					DF = DataFormats.Rtf;
					break;
				case ExportFormat.BmpAll:
					DF = DataFormats.Bitmap;
					break;
				case ExportFormat.BmpGraph:
					DF = DataFormats.Bitmap;
					break;
				default:
					break;
			}
			return DF;
		}
		/// <summary>
		/// BmpGraph renders a 600 by 600 bitmap into memory. XML, CSV and BmpAll give null. Any
		/// other format fills the report and exports it through Crystal, or gives null when there
		/// is no report. The caller is left to close the stream.
		/// </summary>
		protected virtual Stream ExportToStream( ExportFormat format)
		{
			Stream RetVal = null;
			switch ( format )
			{
				case ExportFormat.BmpGraph:
					MemoryStream mem = new MemoryStream();
					// Rendered in colour, because the second argument is false. The stream is
					// rewound before it is returned.
					using (Image img = GetLayoutImage( new Size(600,600), false  ) )
					{
						img.Save( mem, System.Drawing.Imaging.ImageFormat.Bmp );
					}
					mem.Position = 0;
					RetVal = mem;
					break;
				case ExportFormat.XML:
					break;
				case ExportFormat.CSV:
					break;
				case ExportFormat.BmpAll:
					break;
				default:
					// GetFilledReport returns null when no report is available, and then no
					// stream is returned.
					ReportDocument Repor = GetFilledReport( false );
					if ( Repor != null )
						RetVal = Repor.ExportToStream( ToCrystalExportFomat(format) );
					break;
			}
			return RetVal;
		}
		/// <summary>
		/// Uses the same dispatch as ExportToStream but writes to fileName. For XML, CSV and
		/// BmpAll, and for other formats when no report exists, nothing is written and no error is
		/// raised.
		/// </summary>
		protected virtual void ExportToFile( ExportFormat format, string fileName )
		{
			switch ( format )
			{
				case ExportFormat.BmpGraph:
					using (Image img = GetLayoutImage( new Size(600,600), false ) )
					{
						img.Save( fileName, System.Drawing.Imaging.ImageFormat.Bmp );
					}
					break;
				case ExportFormat.XML:
					break;
				case ExportFormat.CSV:
					break;
				case ExportFormat.BmpAll:
					break;
				default:
					ReportDocument Repor = GetFilledReport( false );
					if ( Repor != null )
						Repor.ExportToDisk( ToCrystalExportFomat(format), fileName );
					break;
			}
		}
		/// <summary>
		/// Places the report as RTF text and a graph image the size of the display rectangle in one
		/// data object, so a paste target can pick either format. The RTF part is left out when no
		/// report is available.
		/// </summary>
		protected virtual void CopyToClipboard()
		{
			DataObject dataObject = new DataObject();
			
			// Set report for clipboard
			Stream stream = ExportToStream( ExportFormat.RichText );
			if( stream != null )
			{
				// The stream returned by ExportToStream may be positioned at its end, so it is
				// rewound before the read.
				stream.Flush();
				stream.Position = 0;
				byte[] buffer = new byte[stream.Length];

				stream.Read( buffer, 0, (int)stream.Length );
				stream.Close();

				string rtfText = System.Text.Encoding.ASCII.GetString(buffer);
				dataObject.SetData( DataFormats.Rtf, false, rtfText );
			}

			// Set graph for clipboard
			Image img = GetLayoutImage( new Size( this.DisplayRectangle.Width, 
												  this.DisplayRectangle.Height ), false );
			if ( img != null )
				dataObject.SetData( img );

			// The second argument keeps the data on the clipboard after the application exits.
			// The image is not disposed: the clipboard may keep a reference to it, not a copy.
			Clipboard.SetDataObject( dataObject, true );
		}
		/// <summary>
		/// Prints only when a report is available, and refills it first; passing true draws the
		/// embedded graph monochrome.
		/// </summary>
		protected virtual void Print()
		{
			if (ReportingAvailable)
				this.PrintReport(this.GetFilledReport(true));
		}
		#region Printer config handler

		/// <summary>
		/// Static, so all modes share one printer choice. PrintSetup replaces it with what the
		/// handler returns; a cancelled setup (null) keeps the current choice.
		/// </summary>
		private static PrinterSettings mGlobalPrinterSettings = new PrinterSettings();

		/// <summary>
		/// Callback that takes the current printer settings and returns new ones. It stays null
		/// until set through ITraceDisplayBLL.PrintConfigHandler, and GetLayoutImage copies it to
		/// each temporary display object.
		/// </summary>
		PrinterConfigurationHandler mPrintConfigHandler = null;

		protected virtual void PrintSetup()
		{
			if (mPrintConfigHandler != null)
				mGlobalPrinterSettings =  mPrintConfigHandler(mGlobalPrinterSettings) ?? mGlobalPrinterSettings;
		}
		#endregion printer config handler
		/// <summary>
		/// Copies the shared printer choice onto the report's print options, then prints. A null or
		/// non-report source is ignored, which covers GetFilledReport returning null.
		/// </summary>
		private void PrintReport(Object reportSource)
		{
			if (reportSource is ReportDocument && mGlobalPrinterSettings != null)
			{
				ReportDocument theReport = (ReportDocument)reportSource;

				CrystalDecisions.Shared.PageMargins Margins = theReport.PrintOptions.PageMargins;
				// PrinterSettings margins are in hundredths of an inch and Crystal margins are in
				// twips (1/1440 inch): a margin of 50, half an inch, becomes 50 * 1440 / 100 =
				// 720. Multiplying before dividing keeps the integer result exact.
				Margins.bottomMargin = mGlobalPrinterSettings.DefaultPageSettings.Margins.Bottom * 1440 / 100;
				Margins.leftMargin = mGlobalPrinterSettings.DefaultPageSettings.Margins.Left * 1440 / 100;
				Margins.rightMargin = mGlobalPrinterSettings.DefaultPageSettings.Margins.Right * 1440 / 100;
				Margins.topMargin = mGlobalPrinterSettings.DefaultPageSettings.Margins.Top * 1440 / 100;
				theReport.PrintOptions.ApplyPageMargins(Margins);

				theReport.PrintOptions.PrinterName = mGlobalPrinterSettings.PrinterName;
				theReport.PrintOptions.PaperOrientation = mGlobalPrinterSettings.DefaultPageSettings.Landscape ? CrystalDecisions.Shared.PaperOrientation.Landscape : CrystalDecisions.Shared.PaperOrientation.Portrait;
				try
				{
					// Builds an enum member name from the paper name and matches it without regard
					// to case, so a paper named A4 gives PaperA4. A name that is not a member
					// throws and falls back to the default size.
					theReport.PrintOptions.PaperSize = (CrystalDecisions.Shared.PaperSize)Enum.Parse(typeof(CrystalDecisions.Shared.PaperSize), "Paper" + mGlobalPrinterSettings.DefaultPageSettings.PaperSize.PaperName, true);
				}
				catch (Exception)
				{
					theReport.PrintOptions.PaperSize = CrystalDecisions.Shared.PaperSize.DefaultPaperSize;
				}
				// The first match wins, tested in this order with case-sensitive substring checks,
				// so a source named Lower Manual Tray counts as Manual; no match gives Auto.
				if (mGlobalPrinterSettings.DefaultPageSettings.PaperSource.SourceName.IndexOf("Manual") >=0)
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Manual;
				else if (mGlobalPrinterSettings.DefaultPageSettings.PaperSource.SourceName.IndexOf("Lower") >=0)
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Lower;
				else if (mGlobalPrinterSettings.DefaultPageSettings.PaperSource.SourceName.IndexOf("Upper") >=0)
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Upper;
				else if (mGlobalPrinterSettings.DefaultPageSettings.PaperSource.SourceName.IndexOf("Envelo") >=0)
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Envelope;
				else if (mGlobalPrinterSettings.DefaultPageSettings.PaperSource.SourceName.IndexOf("Middle") >=0)
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Middle;
				else if (mGlobalPrinterSettings.DefaultPageSettings.PaperSource.SourceName.IndexOf("Large") >= 0)
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.LargeCapacity;
				else
					theReport.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Auto;

				// Copies, collation and page range come straight from the shared printer settings.
				theReport.PrintToPrinter( (int)mGlobalPrinterSettings.Copies, mGlobalPrinterSettings.Collate, mGlobalPrinterSettings.FromPage, mGlobalPrinterSettings.ToPage );
			}
		}

		/// <summary>
		/// The viewer is handed to the host before its report source is set, with the group tree,
		/// go-to-page, refresh and print buttons hidden; nothing happens when no report is
		/// available.
		/// </summary>
		protected virtual void PrintPreview( IPrintPreviewHost previewHost )
		{
			if (this.ReportingAvailable)
			{
				if (mReportViewer == null)
					mReportViewer = new CrystalReportViewer();

				ReportDocument CurrentReport = this.GetFilledReport(true);

				//Display report in control:

				mReportViewer.DisplayGroupTree          = false;
				mReportViewer.EnableDrillDown           = false;
				mReportViewer.ShowGroupTreeButton       = false;
				mReportViewer.ShowGotoPageButton        = false;
				mReportViewer.ShowRefreshButton         = false;
				mReportViewer.ShowPrintButton           = false;
			

				previewHost.Show(mReportViewer);

				mReportViewer.ReportSource = CurrentReport;
				mReportViewer.RefreshReport();
			}
		}		
		
		/// <summary>
		/// Builds a separate display object from the factory with the same Settings and bounds of
		/// imageSize at the origin. It hooks that object to a new bitmap, passing IsForPrinting on,
		/// and refreshes it so the graph is drawn into the bitmap. The caller owns the returned
		/// bitmap.
		/// </summary>
		public Image GetLayoutImage( Size imageSize, bool IsForPrinting )
		{
			//New mode specific image layout parsing here
			Bitmap Img = new Bitmap( imageSize.Width, imageSize.Height );

			// Set the window bounds for the graph
			Rectangle Bounds = new Rectangle(new Point(0,0),imageSize);
			ITraceDisplayBLL GraphBLL = WindowslessControlFactory.CreateBLL( this.Settings, Bounds);
			GraphBLL.HookToDrawingSurface(Img, IsForPrinting);

            GraphBLL.PrintConfigHandler = this.mPrintConfigHandler;
            GraphBLL.Refresh();
			return Img;
		}

		/// <summary>
		/// Adds one table each from the settings, marker value, measures and trace information
		/// objects, in that order, skipping any that is null, then an image table. With the base
		/// getters only the trace information table and the image are added. The graph is rendered
		/// at ReportGraphicSize and disposed once it is encoded.
		/// </summary>
		public DataSet GetReportDataset( bool blackAndWhiteImage )
		{
			ReportingDataset dSet = new ReportingDataset("ReportDS");

			IPropertiesBLL o2Append = GetSettingsBLL();
			if ( o2Append != null )
				dSet.AppendTableFromProperties( o2Append );

			o2Append = GetMarkerValueBLL();
			if ( o2Append != null )
				dSet.AppendTableFromProperties( o2Append );

			o2Append = GetMeasuresBLL();
			if ( o2Append != null )
				dSet.AppendTableFromProperties( o2Append );

			o2Append = GetTraceInformationBLL();
			if ( o2Append != null )
				dSet.AppendTableFromProperties( o2Append );

			using ( Image GraphAndLegend = GetLayoutImage( this.ReportGraphicSize, blackAndWhiteImage ) )
				dSet.SetReportImage( GraphAndLegend );

			return dSet;
		}
		#endregion Reporting members

		/// <summary>
		/// Raises SettingsChanged with this object as sender; with no subscribers nothing happens.
		/// </summary>
		protected virtual void OnSettingsChanged( EventArgs e )
		{
			if ( this.SettingsChangedEvent != null )
				this.SettingsChangedEvent( this, e );
		}

		/// <summary>
		/// The base versions of these three getters return null, so their report tables and
		/// refreshes are skipped unless a derived mode overrides them.
		/// </summary>
		protected virtual IPropertiesBLL GetSettingsBLL()
		{
			return null;
		}

		protected virtual IPropertiesBLL GetMarkerValueBLL()
		{
			return null;
		}

		protected virtual IPropertiesBLL GetMeasuresBLL()
		{
			return null;
		}

		/// <summary>
		/// Unlike the other three getters this one has a value by default, but Refresh does not
		/// refresh it.
		/// </summary>
		protected virtual IPropertiesBLL GetTraceInformationBLL()
		{
			return this.mTraceInfo;
		}

		#region ITraceDisplayBLL

		/// <summary>
		/// Goes through the public property, so setting it through the interface also resizes the
		/// container and repaints.
		/// </summary>
		Rectangle ITraceDisplayBLL.DisplayRectangle
		{
			get
			{
				return this.DisplayRectangle;
			}
			set
			{
				this.DisplayRectangle = value;
			}
		}

		IPropertiesBLL ITraceDisplayBLL.GetTraceInformationBLL()
		{
			return this.GetTraceInformationBLL();
		}
		IPropertiesBLL ITraceDisplayBLL.GetSettingsBLL()
		{
			return this.GetSettingsBLL();
		}
		IPropertiesBLL ITraceDisplayBLL.GetMarkerValueBLL()
		{
			return this.GetMarkerValueBLL();
		}
		IPropertiesBLL ITraceDisplayBLL.GetMeasuresBLL()
		{
			return this.GetMeasuresBLL();
		}

		/// <summary>
		/// Stores the callback used by PrintSetup and copied by GetLayoutImage.
		/// </summary>
		PrinterConfigurationHandler ITraceDisplayBLL.PrintConfigHandler
		{
			get
			{
				return this.mPrintConfigHandler;
			}
			set
			{
				this.mPrintConfigHandler = value;
			}
		}
		#endregion ITraceDisplayBLL

		#region ICursorHolder
		/// <summary>
		/// Maps the cursor onto the parent control: it reads null before HookToControl, and a value
		/// set before then is dropped.
		/// </summary>
		public virtual System.Windows.Forms.Cursor Cursor
		{
			get
			{
				Cursor RetCursor = null;
				if ( this.mParentControl != null )
				{
					RetCursor = this.mParentControl.Cursor;
				}
				return RetCursor;
			}
			set
			{
				if ( this.mParentControl != null )
				{
					this.mParentControl.Cursor = value;
				}
			}
		}
		#endregion ICursorHolder

		ModeIdentifiers ITraceDisplayBLL.Mode
		{
			get { return this.Mode; }
		}

		bool ITraceDisplayBLL.ReportingAvailable
		{
			get
			{
				return this.ReportingAvailable;
			}
		}

		void ITraceDisplayBLL.Print()
		{
			this.Print();
		}

		void ITraceDisplayBLL.PrintSetup()
		{
			this.PrintSetup();
		}

		void ITraceDisplayBLL.PrintPreview(IPrintPreviewHost previewHost)
		{
			this.PrintPreview(previewHost);
		}

		Stream ITraceDisplayBLL.ExportToStream(ExportFormat format)
		{
			return ExportToStream(format);
		}

		void ITraceDisplayBLL.ExportToFile(ExportFormat format, string fileName)
		{
			ExportToFile(format, fileName);
		}

		void ITraceDisplayBLL.CopyToClipboard()
		{
			CopyToClipboard();
		}
		#region IDisposable
		/// <summary>
		/// Releases the loaded report, the hooked drawing surface and the preview viewer, each only
		/// if it exists.
		/// </summary>
		public virtual void Dispose()
		{
			if (this.mReportDocument != null)
				this.mReportDocument.Dispose();

			if (this.mDrawingSurface != null)
				this.mDrawingSurface.Dispose();

			if (this.mReportViewer != null)
				this.mReportViewer.Dispose();
		}
		#endregion
		/// <summary>
		/// Takes ownership of surface: an earlier surface is disposed when replaced, and this one
		/// in Dispose. A printer surface switches the container's filter to monochrome, and nothing
		/// here switches it back.
		/// </summary>
		public void HookToDrawingSurface(Image surface, bool IsPrinterSurface)
		{
			if (IsPrinterSurface)
				this.mContainer.ColorFilter = ColorFilters.Monochrome;

			if (this.mDrawingSurface != null)
				this.mDrawingSurface.Dispose();
			this.mDrawingSurface = surface;
		}

		/// <summary>
		/// For a BaseControl parent the container is added as a child that fills it, and no events
		/// are hooked here. Any other control has its mouse, click, paint and size events forwarded
		/// to the handlers below. In both cases the parent is kept for focus, cursor, invalidation
		/// and refresh.
		/// </summary>
		public virtual void HookToControl(System.Windows.Forms.Control parent)
		{
			//Hook mouse and paint events
			if (parent is BaseControl)
			{
				BaseControl bCtrl = (BaseControl)parent;
				bCtrl.ChildControls.Add(this.mContainer);
				this.mContainer.Dock = QuareLix.WindowlessControls.DockStyle.Fill;
			}
			else
			{
				parent.MouseMove += new MouseEventHandler(parent_MouseMove);
				parent.MouseUp += new MouseEventHandler(parent_MouseUp);
				parent.MouseDown += new MouseEventHandler(parent_MouseDown);
				parent.MouseWheel += new MouseEventHandler(parent_MouseWheel);
				parent.MouseLeave += new EventHandler(parent_MouseLeave);
				parent.MouseHover += new EventHandler(parent_MouseHover);
				parent.Click += new EventHandler(parent_Click);
				parent.DoubleClick += new EventHandler(parent_DoubleClick);
				parent.Paint += new PaintEventHandler(parent_Paint);
				parent.SizeChanged += new EventHandler(parent_SizeChanged);
			}
			this.mParentControl = parent;
		}

		/// <summary>
		/// Refreshes the settings, marker and measures objects and repaints the parent. If a
		/// drawing surface is hooked, it then redraws the container onto it, clipped to the display
		/// rectangle.
		/// </summary>
		public virtual void Refresh()
		{
			IPropertiesBLL settings = GetSettingsBLL();
			if (settings != null)
				settings.Refresh();
			IPropertiesBLL marker = GetMarkerValueBLL();
			if (marker != null)
				marker.Refresh();
			IPropertiesBLL meas = GetMeasuresBLL();
			if (meas != null)
				meas.Refresh();

			this.RefreshLayout();

			if (this.mDrawingSurface != null)
			{
				using (Graphics gfx = Graphics.FromImage(this.mDrawingSurface))
				{
					this.mContainer.Redraw(gfx, this.mDisplayRectangle);
				}
			}
		}

		public virtual void RefreshLayout()
		{
			if (this.mParentControl != null)
				this.mParentControl.Refresh();
		}

		#region IPropertirsBLL members
		bool IPropertiesBLL.ShouldBeShown
		{
			get { return true; }
		}
		#endregion IPropertirsBLL members

		/// <summary>
		/// Redraws only the clip area the system asks for.
		/// </summary>
		public virtual void parent_Paint(object sender, PaintEventArgs e)
		{
			sCount++;
			this.mContainer.Redraw(e.Graphics, e.ClipRectangle);
		}

		/// <summary>
		/// Focus is taken before the container sees the press, so keyboard input follows a click
		/// into the graph.
		/// </summary>
		public void parent_MouseDown(object sender, MouseEventArgs e)
		{
			//Force focus to the control:
			if (this.mParentControl != null)
				this.mParentControl.Focus();

			((IMouseEventHandler)this.mContainer).OnMouseDown(e);
		}

		public void parent_MouseMove(object sender, MouseEventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnMouseMove(e);
		}

		public void parent_MouseUp(object sender, MouseEventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnMouseUp(e);
		}

		public void parent_MouseWheel(object sender, MouseEventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnMouseWheel(e);
		}

		private void parent_MouseLeave(object sender, EventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnMouseLeave(e);
		}

		private void parent_Click(object sender, EventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnClick(e);
		}

		private void parent_DoubleClick(object sender, EventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnDoubleClick(e);
		}

		private void parent_MouseHover(object sender, EventArgs e)
		{
			((IMouseEventHandler)this.mContainer).OnMouseHover(e);
		}

		/// <summary>
		/// Only the container follows the new client area; mDisplayRectangle keeps its last value
		/// and no repaint is forced here.
		/// </summary>
		protected virtual void parent_SizeChanged(object sender, EventArgs e)
		{
			//Resize the container to the new control size:
			this.mContainer.Bounds = ((Control)sender).ClientRectangle;
		}
		#region container events

		/// <summary>
		/// Container requests only invalidate their region and leave painting to the normal message
		/// loop; the UpdateNow event is what forces an immediate paint.
		/// </summary>
		private void mContainer_Invalidated(object sender, InvalidateRegionEventArgs e)
		{
			this.PerformInvalidate(e.Region, false);
		}

		private void mContainer_UpdateNow(object sender, EventArgs e)
		{
			this.PerformUpdate();
		}
		#endregion container events

		/// <summary>
		/// Does nothing without a parent control. When UpdateNow is true, Control.Update paints the
		/// invalid area at once instead of waiting.
		/// </summary>
		internal void PerformInvalidate(System.Drawing.Region reg, bool UpdateNow)
		{
			if (this.mParentControl != null)
				this.mParentControl.Invalidate(reg);

			if (UpdateNow)
				this.PerformUpdate();
		}

		internal void PerformInvalidate(System.Drawing.Region reg)
		{
			this.PerformInvalidate(reg, false);
		}

		protected void PerformUpdate()
		{
			if (this.mParentControl != null)
				this.mParentControl.Update();
		}


	}
}
