/*
 * Exports an array of ITSDWriter records to .tsd text files, one file per four-character
 * identifier prefix. The constructor sorts the records and numbers the VSL traces, and
 * WriteToFiles then walks each run of records sharing a prefix in four passes. Records call back
 * into WriteDataString, which lazily opens the prefix's file through GetTsdFile and appends one
 * quoted "D" line. Only one StreamWriter is open at a time; a change of prefix closes it and
 * starts the next file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MelneVel.AvTSDExport
{
	public class TSDWriterClass
	{
		protected ITSDWriter[] m_Records = null;
		protected string m_strDirectory = "";
		
		private string m_strLastIdentifier = "";
		private StreamWriter m_sw = null;
		
		public TSDWriterClass(ITSDWriter[] Records)
		{
			m_Records = Records;

			// Sorting must come before numbering and writing, because both only treat adjacent
			// records as one group.
			Array.Sort(m_Records, new TSDTracesComparer());
			
			NumerateVSLTraces();
		} // end of TSDWriterClass constructor

		//----------------------------------------------------------------------------------------------------------------------------------------

		protected void NumerateVSLTraces()
		{
			int Index = 1;
			string Identifier = "NOIMPORTCODEBYDEFAULT";
			string NewIdentifier;

			// Index restarts at 1 whenever the truncated identifier differs from the previous
			// record's, and only VSL records consume a number. For example, VSL, non-VSL, VSL
			// under "AB12" become "AB12-1", "AB12", "AB12-2".
			foreach (ITSDWriter Record in m_Records)
			{
				if (Record.Identifier.Length > 4)
					Record.Identifier = Record.Identifier.Substring(0, 4);
				if (Record.Identifier != Identifier)
				{
					// The unsuffixed value is kept here, so a renamed record like "AB12-1" still
					// matches the next "AB12".
					Identifier = Record.Identifier;
					Index = 1;
				} // end of if 
				if (Record.GetTestId(0) == "VSL")
				{
					NewIdentifier = Record.Identifier;
					Record.Identifier = string.Format("{0}-{1}", NewIdentifier, Index++);
				} // end of if 
			} // end of foreach
		} // end of NumerateVSLTraces()

		public void WriteToFiles(string Directory)
		{
			m_strDirectory = Directory;
			
			int i = 0;
			int iLimit = 0;
			while (i < m_Records.GetLength(0))
			{
				string strIdentifier = m_Records[i].Identifier;

				// The pass loop is outside the record loop, so a file holds every pass-0 line of
				// the group before any pass-1 line.
				for (byte un_PassNumber = 0; un_PassNumber < 4; un_PassNumber++)
				{
					for (int j = i; j < m_Records.GetLength(0) && m_Records[j].Identifier.Substring(0, 4) == strIdentifier.Substring(0, 4); j++)
					{
						m_Records[j].WriteToTSD(this, un_PassNumber);

						// iLimit ends at the group's last index. Since j starts at i, it reaches
						// at least i, so the outer loop always advances.
						if (j > iLimit)
							iLimit = j;
					}
				}

				i = iLimit + 1;
			}

			// The last group's file is still open after the loop and is closed only here.
			if (m_sw != null)
			{
				WriteFileFooter();
				m_sw.Close();
			}
		} // end of WriteToFiles()

		//----------------------------------------------------------------------------------------------------------------------------------------

		protected StreamWriter GetTsdFile(string Identifier)
		{
			// Only the first four characters decide whether the open file can be reused, so
			// "AB12-1" and "AB12" write to the same file.
			if (m_sw != null && Identifier.Substring(0, 4) != m_strLastIdentifier.Substring(0, 4))
			{
				WriteFileFooter();
				m_sw.Close();
			} // end of if

			if (m_sw == null || Identifier.Substring(0, 4) != m_strLastIdentifier.Substring(0, 4))
			{
				// CreateText starts a new file, and a header line is written before any data line.
				m_sw = File.CreateText(GetTSDFileName(Identifier.Substring(0, 4)));
				WriteFileHeader();
				m_strLastIdentifier = Identifier.Substring(0, 4);
			}

			return m_sw;
		}

		//----------------------------------------------------------------------------------------------------------------------------------------

		private string GetTSDFileName(string Identifier)
		{
			return Path.Combine(m_strDirectory, Identifier + ".tsd");
		} // end of GetTSDFileName()

		private void WriteFileHeader()
		{
			m_sw.WriteLine(string.Format("\"X\",\"BrasaTor, Inc. TSD File created by WinCom v{0} on {1} at {2}\"", Application.ProductVersion, GetDateString(DateTime.Now), GetTimeString(DateTime.Now)));
		} // end of WriteFileHeader()

		private void WriteFileFooter()
		{
		} // end of WriteFileFooter()

		//----------------------------------------------------------------------------------------------------------------------------------------

		public string GetTimeString(DateTime dt)
		{
			// The invariant short-time pattern gives a 24-hour "HH:mm" string.
			return dt.ToString("t", System.Globalization.DateTimeFormatInfo.InvariantInfo);
		}

		public string GetDateString(DateTime dt)
		{
			return dt.ToString("MM-dd-yy", System.Globalization.DateTimeFormatInfo.InvariantInfo);
		}
		public void WriteDataString(ITSDWriter Writer, byte PassNumber, string Value1, string Value2, string Value3, string Value4, string Value5)
		{
			// A record whose test id is null for this pass writes nothing in that pass.
			if (Writer != null && Writer.GetTestId(PassNumber) != null)
			{
				// The frequency is divided by one million before formatting. With "##00.00#",
				// 5500000 gives "05.50" and 123456789 gives "123.457".
				double dFrequency = Writer.Frequency / 1e6;
				string strData = string.Format("\"D\",\"{0}\",\"{1}\",\"{2}\",\"{3}\"", Writer.GetTestId(PassNumber), Writer.Identifier, Writer.ChannelName, dFrequency.ToString("##00.00#", System.Globalization.NumberFormatInfo.InvariantInfo));

				// Null values are left out entirely rather than written empty, so a value after a
				// null one moves one field to the left.
				if (Value1 != null)
					strData += string.Format(",\"{0}\"", Value1);
				if (Value2 != null)
					strData += string.Format(",\"{0}\"", Value2);
				if (Value3 != null)
					strData += string.Format(",\"{0}\"", Value3);
				if (Value4 != null)
					strData += string.Format(",\"{0}\"", Value4);
				if (Value5 != null)
					strData += string.Format(",\"{0}\"", Value5);

				GetTsdFile(Writer.Identifier).WriteLine(strData);
			}
		} // WriteDataString()

		/// <summary>
		/// The shorter overloads pass null for each omitted trailing value, so nothing is appended
		/// for them.
		/// </summary>
		public void WriteDataString(ITSDWriter Writer, byte PassNumber, string Value1, string Value2, string Value3, string Value4)
		{
			WriteDataString(Writer, PassNumber, Value1, Value2, Value3, Value4, null);
		} // WriteDataString()

		public void WriteDataString(ITSDWriter Writer, byte PassNumber, string Value1, string Value2, string Value3)
		{
			WriteDataString(Writer, PassNumber, Value1, Value2, Value3, null, null);
		} // WriteDataString()

		public void WriteDataString(ITSDWriter Writer, byte PassNumber, string Value1, string Value2)
		{
			WriteDataString(Writer, PassNumber, Value1, Value2, null, null, null);
		} // WriteDataString()

		public void WriteDataString(ITSDWriter Writer, byte PassNumber, string Value1)
		{
			WriteDataString(Writer, PassNumber, Value1, null, null, null, null);
		} // WriteDataString()
	} // end of class TSDWriterClass
} // end of namespace
