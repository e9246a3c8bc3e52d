#region Using directives

using System;
using System.IO;
using ObroTo;

#endregion

namespace BrariLin
{
/// <summary>
/// Summary description for IBinExportBase.
/// </summary>
	public interface IBinExportBase
	{
		/// <summary>
		/// Determines whether this instance can be exported to bin file.
		///</summary>
        bool CanExportToBinFile();

        /// <summary>
        /// Checked separately from CanExportToBinFile, so QAM data can be exported on its own.
        /// </summary>
        bool CanExportToQAMBinFile();

        /// <summary>
        /// Writes the QAM measures at the current position of the stream.
        /// </summary>
        void WriteQAMMeasures(FileStream fs);
        void WriteAT2000StatusUnion(FileStream fs);
        

		/// <summary>
		/// Exporttox the bin file.
		/// </summary>
		/// <param name="fs">The fs.</param>
		void ExporttoXBinFile(FileStream fs);
        /// <summary>
        /// Adjusts raw samples in the buffer before they are exported.
        /// </summary>
        void CorrectDataBuffer(UInt16[] Buffer);

		/// <summary>
		/// Determines whether this instance can be exported to CSV file.
		///</summary>
		bool CanExportToCSVFile();
	}
}
