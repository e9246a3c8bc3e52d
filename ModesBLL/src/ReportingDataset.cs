/*
 * Builds the dataset the report binds to. It holds one single-row table per property object, with
 * a string column for each public property and a Show flag, plus one table holding the graph as
 * JPEG bytes.
 */
using System;
using System.Data;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using ObroTo;
using ObroTo.Attributes;
using System.ComponentModel;

namespace ModesBLL
{
	public class ReportingDataset : DataSet
	{
		public ReportingDataset(string dataSetName)
			: base(dataSetName)
		{
		}

		/// <summary>
		/// The table is named by ToString, so appending two objects with the same name throws when
		/// the second table is added. For a table named Trace, the extra Boolean column is
		/// ShowTrace.
		/// </summary>
		public void AppendTableFromProperties(IPropertiesBLL iProps)
		{
			if (iProps != null)
			{
				DataTable tbl = new DataTable(iProps.ToString());

				// Create data for table
				PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(iProps);

				foreach (PropertyDescriptor desc in coll)
				{
					DataColumn col = new DataColumn(desc.Name, typeof(String));
					col.Caption = CaptionAttribute.GetStandardLabelCaption(desc);
					tbl.Columns.Add(col);
				}

				DataColumn colShow = new DataColumn("Show" + tbl.TableName, typeof(Boolean));
				tbl.Columns.Add(colShow);

				this.Tables.Add(tbl);

				DataRow row = tbl.NewRow();
				if (row != null)
				{
					foreach (PropertyDescriptor desc in coll)
					{
						String PropString = FormatAttribute.GetPropertyFormattedValue(desc, iProps);
						row[desc.Name] = PropString;
					}
					row["Show" + tbl.TableName] = iProps.ShouldBeShown;
					tbl.Rows.Add(row);
				}
			}
		}
		/// <summary>
		/// Encodes the image as JPEG and stores the stream's buffer in one row of table
		/// ModesBLL.Image. The width times height plus 2048 figure is only the stream's starting
		/// capacity.
		/// </summary>
		public void SetReportImage(Image reportImage)
		{
			int bufSize = reportImage.Size.Width * reportImage.Size.Height + 2048;
			MemoryStream stream = new MemoryStream(bufSize);
			reportImage.Save(stream, ImageFormat.Jpeg);
			stream.Flush();

			DataColumn imageColumn = new DataColumn("Image", System.Type.GetType("System.Byte[]"));
			DataTable tbl = new DataTable("ModesBLL.Image");
			tbl.Columns.Add(imageColumn);
			this.Tables.Add(tbl);

			DataRow imageRow = tbl.NewRow();
			imageRow[imageColumn.ColumnName] = stream.GetBuffer();
			this.Tables[tbl.TableName].Rows.Add(imageRow);

			imageRow.AcceptChanges();
			stream.Close();
		}
	}
}
