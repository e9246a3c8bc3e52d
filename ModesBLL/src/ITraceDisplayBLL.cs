/*
 * Defines what a trace display offers: property, cursor and disposal contracts plus printing,
 * preview, export, clipboard copy and a drawing surface. It also hands out four property panels as
 * IPropertiesBLL objects.
 */
using System;
using System.Windows.Forms;
using ObroTo;
using QuareLix;
using System.IO;
using System.Drawing;
using BrariLin;

namespace ModesBLL
{
	public interface ITraceDisplayBLL : IPropertiesBLL, ICursorHolder, IDisposable
	{
		ModeIdentifiers Mode { get; }

		bool ReportingAvailable { get; }

		/// <summary>
		/// A callback that receives the current printer settings and returns the ones to use.
		/// </summary>
		PrinterConfigurationHandler PrintConfigHandler { get; set; }

		void Print();

		void PrintSetup();

		void PrintPreview(IPrintPreviewHost previewHost);

		Stream ExportToStream(ExportFormat format);

		void ExportToFile(ExportFormat format, string fileName);

		void CopyToClipboard();

		Rectangle DisplayRectangle { get; set; }

		IPropertiesBLL GetTraceInformationBLL();

		IPropertiesBLL GetSettingsBLL();

		IPropertiesBLL GetMarkerValueBLL();

		IPropertiesBLL GetMeasuresBLL();

		void HookToDrawingSurface(Image surface, bool IsPrinterSurface);
	}
}
