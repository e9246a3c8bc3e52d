using System.IO;

namespace BrariLin
{
	/// <summary>
	/// Summary description for IBaseSettingsCSVExporter.
	/// </summary>
	public interface IBaseSettingsCSVExporter
	{
		/// <summary>
		/// Exports the settings CSV file.
		/// </summary>
		/// <param name="sw">Sw.</param>
		void ExportSettingsCSVFile(StreamWriter sw);
        /// <summary>
        /// Exports the trace CSV file.
        /// </summary>
        /// <param name="sw">Sw.</param>
        void ExportTraceToCSVFile(StreamWriter sw);
	}
}
