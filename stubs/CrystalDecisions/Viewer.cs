// Stand-in for the Crystal Reports viewer control (CrystalDecisions.Windows.Forms) that ModesBLL's
// ModesBaseBLL shows in the print preview: it shows the graph image of the report it is given,
// scaled to fit. The toolbar and group tree switches are kept but change nothing.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
	public class CrystalReportViewer : Control
	{
		public bool DisplayGroupTree { get; set; }
		public bool EnableDrillDown { get; set; }
		public bool ShowGroupTreeButton { get; set; }
		public bool ShowGotoPageButton { get; set; }
		public bool ShowRefreshButton { get; set; }
		public bool ShowPrintButton { get; set; }
		public object ReportSource { get; set; }

		public void RefreshReport()
		{
			Image old = BackgroundImage;
			ReportDocument report = ReportSource as ReportDocument;
			BackgroundImage = report == null ? null : report.GetGraphImage();
			BackgroundImageLayout = ImageLayout.Zoom;
			if (old != null)
				old.Dispose();
		}
	}
}
