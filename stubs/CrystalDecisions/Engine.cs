// Stand-in for the Crystal Reports engine (CrystalDecisions.CrystalReports.Engine) as ModesBLL's
// ModesBaseBLL calls it. There is no report designer file to lay out here: the report is the data
// set handed to SetDataSource. Exports write that data (RichText as an RTF list of each table's
// captions and values, every other format as the data set's XML); printing draws the graph image
// the data set carries on one page.
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;
using PaperSize = CrystalDecisions.Shared.PaperSize;
using PaperSource = CrystalDecisions.Shared.PaperSource;

namespace CrystalDecisions.CrystalReports.Engine
{
	public class ReportDocument : Component
	{
		private DataSet mData;
		private readonly PrintOptions mPrintOptions = new PrintOptions();

		public PrintOptions PrintOptions
		{
			get { return mPrintOptions; }
		}

		/// <summary>
		/// The report file only has to exist; its contents are not read.
		/// </summary>
		public void Load(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("Report file not found: " + fileName, fileName);
		}

		public void SetDataSource(DataSet dataSet)
		{
			mData = dataSet;
		}

		/// <summary>
		/// Nothing to do: the data set is read when the report is exported or printed.
		/// </summary>
		public void Refresh()
		{
		}

		/// <summary>
		/// The stream is returned positioned at its start.
		/// </summary>
		public Stream ExportToStream(ExportFormatType formatType)
		{
			MemoryStream stream = new MemoryStream();
			if (formatType == ExportFormatType.RichText)
			{
				byte[] rtf = Encoding.ASCII.GetBytes(ToRtf());
				stream.Write(rtf, 0, rtf.Length);
			}
			else
				mData.WriteXml(stream, XmlWriteMode.WriteSchema);
			stream.Position = 0;
			return stream;
		}

		public void ExportToDisk(ExportFormatType formatType, string fileName)
		{
			using (Stream report = ExportToStream(formatType))
			using (FileStream file = File.Create(fileName))
				report.CopyTo(file);
		}

		/// <summary>
		/// Prints the graph image on one page, fitted inside the margins; the page range is not
		/// used.
		/// </summary>
		public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
		{
			using (Image graph = GetGraphImage())
			using (PrintDocument doc = new PrintDocument())
			{
				doc.PrinterSettings.PrinterName = mPrintOptions.PrinterName;
				doc.PrinterSettings.Copies = (short)nCopies;
				doc.PrinterSettings.Collate = collated;
				PageMargins m = mPrintOptions.PageMargins;
				// Margins are in hundredths of an inch.
				doc.DefaultPageSettings.Margins = new Margins(m.leftMargin * 100 / 1440, m.rightMargin * 100 / 1440, m.topMargin * 100 / 1440, m.bottomMargin * 100 / 1440);
				doc.DefaultPageSettings.Landscape = mPrintOptions.PaperOrientation == PaperOrientation.Landscape;
				doc.PrintPage += delegate(object sender, PrintPageEventArgs e)
				{
					Rectangle page = e.MarginBounds;
					float scale = Math.Min((float)page.Width / graph.Width, (float)page.Height / graph.Height);
					e.Graphics.DrawImage(graph, page.X, page.Y, graph.Width * scale, graph.Height * scale);
				};
				doc.Print();
			}
		}

		/// <summary>
		/// The first picture (a byte array column) in the data set, or null.
		/// </summary>
		internal Image GetGraphImage()
		{
			foreach (DataTable tbl in mData.Tables)
				foreach (DataColumn col in tbl.Columns)
					if (col.DataType == typeof(byte[]) && tbl.Rows.Count > 0 && tbl.Rows[0][col] is byte[])
						return Image.FromStream(new MemoryStream((byte[])tbl.Rows[0][col]));
			return null;
		}

		/// <summary>
		/// One section per table: its name in bold, then a "caption, tab, value" line per column.
		/// Pictures are left out (a table of pictures only has no section), and so is a section whose
		/// "Show" + table name column is false.
		/// </summary>
		private string ToRtf()
		{
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
			foreach (DataTable tbl in mData.Tables)
			{
				string show = "Show" + tbl.TableName;
				foreach (DataRow row in tbl.Rows)
				{
					if (tbl.Columns.Contains(show) && false.Equals(row[show]))
						continue;
					StringBuilder lines = new StringBuilder();
					foreach (DataColumn col in tbl.Columns)
					{
						if (col.ColumnName != show && col.DataType != typeof(byte[]))
							lines.Append(Escape(col.Caption)).Append(@"\tab ").Append(Escape(Convert.ToString(row[col]))).Append(@"\par ");
					}
					if (lines.Length > 0)
						rtf.Append(@"{\b ").Append(Escape(tbl.TableName)).Append(@"}\par ").Append(lines);
				}
			}
			return rtf.Append("}").ToString();
		}

		private static string Escape(string text)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\\' || c == '{' || c == '}')
					sb.Append('\\').Append(c);
				else if (c > 127)
					sb.Append(@"\u").Append((int)(short)c).Append('?');
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// The page settings ModesBaseBLL copies from the printer settings before printing.
	/// </summary>
	public class PrintOptions
	{
		private PageMargins mPageMargins;

		public PageMargins PageMargins
		{
			get { return mPageMargins; }
		}

		public void ApplyPageMargins(PageMargins margins)
		{
			mPageMargins = margins;
		}

		public string PrinterName { get; set; }
		public PaperOrientation PaperOrientation { get; set; }
		public PaperSize PaperSize { get; set; }
		public PaperSource PaperSource { get; set; }
	}
}
