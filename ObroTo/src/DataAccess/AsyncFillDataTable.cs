using System.Threading;
using System.Data;
using System.Data.SqlClient;

namespace ObroTo.DataAccess
{
	/// <summary>
	/// Summary description for AsyncFillDataTable.
	/// </summary>
	public class AsyncFillDataTable : System.Data.DataTable
	{
		System.Data.IDataReader miReader = null;
		Thread mThread = null;

		/// <summary>
		/// The reader is stored, Initialize reads the first rows, and the background fill
		/// starts when that many rows were read.
		/// </summary>
		public AsyncFillDataTable(System.Data.IDataReader iReader, int iInitialRecordCount)
		{
			miReader = iReader;
			Initialize(iInitialRecordCount);
			if(this.Rows.Count == iInitialRecordCount)
			{
				mThread = new Thread(new ThreadStart(FillingProcess));
				mThread.Start();
			}
		}

		protected void Initialize(int iInitialRecordCount)
		{
			// Columns are rebuilt from the schema table's rows, and the first rows are read
			// synchronously.
			if(miReader != null && miReader.IsClosed != true)
			{
				// Fill the columns.
				DataTable dt = miReader.GetSchemaTable();
				this.Columns.Clear();
				if( dt != null)
				{
					foreach(DataRow r in dt.Rows)
					{
						this.Columns.Add(new DataColumn(
							  (string)r["ColumnName"], (System.Type)r["DataType"]
							  ));
					}
				}
				int i = 0;
				object[] vals = null;
				while(miReader != null && miReader.IsClosed != true &&
					i < iInitialRecordCount &&
					(vals = GetNextRow()) != null)
				{
					this.Rows.Add(vals);
					i++;
				}
			}
		}

		/// <summary>
		/// Closing the reader only happens when a fill thread was started.
		/// </summary>
		public void Close()
		{
			if(mThread != null)
			{
				mThread.Abort();
				if(miReader != null && miReader.IsClosed != true)
				{
					miReader.Close();
				}
			}
		}

		object[] GetNextRow()
		{
			object[] values = null;
			// Read is attempted only when the reader reports open, so rows are returned only in
			// that state.
			if(miReader != null && miReader.IsClosed != true &&
				miReader.Read())
			{
				int iSize = miReader.FieldCount;
				// Have to size of values first to get field count.
				values = new object[iSize];

				// Get the row values
				for(int i=0;i<iSize;i++)
				{
					values[i] = miReader.GetValue(i);
				}
			}
			return values;
		}

		void FillingProcess()
		{
			// After every 100 rows the fill thread pauses 100 milliseconds.
			int updateCount=100;
			int updateDelay=100;
			int i =0;
			if(miReader != null)
			{
				// Fill rows.
				object[] vals = null;
				do
				{
					if(updateCount != 0 && i != 0 &&
						i%updateCount==0)
					{
						Thread.Sleep(updateDelay);
					}
					if((vals = GetNextRow()) != null)
                    {
						// Rows are added from the background thread while the table may be in use
						// elsewhere.
						this.Rows.Add(vals);
						i++;
					}
				}
				while(vals != null);
			}
		}
	}
}
