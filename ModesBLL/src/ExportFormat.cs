/*
 * Lists the formats a trace display can export to.
 */
namespace ModesBLL
{
	public enum ExportFormat
	{
		XML,
		CSV,
		CrystalReport,
		HTML32,
		HTML40,
		PortableDOC,
		RichText,
		MSExcel,
		MSWord,
		BmpAll,
		BmpGraph,
	}
}
