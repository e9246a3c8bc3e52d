// Stand-in for the Crystal Reports shared types (CrystalDecisions.Shared) that ModesBLL's
// ModesBaseBLL uses: the export formats and the page settings it copies from the printer
// settings. Only the members it names are here.
namespace CrystalDecisions.Shared
{
	public enum ExportFormatType
	{
		NoFormat,
		CrystalReport,
		RichText,
		WordForWindows,
		Excel,
		PortableDocFormat,
		HTML32,
		HTML40
	}

	/// <summary>
	/// Page margins, in twips (1/1440 inch).
	/// </summary>
	public struct PageMargins
	{
		public int leftMargin;
		public int topMargin;
		public int rightMargin;
		public int bottomMargin;
	}

	public enum PaperOrientation
	{
		DefaultPaperOrientation,
		Portrait,
		Landscape
	}

	/// <summary>
	/// Paper sizes, named "Paper" + the printer's paper name (ModesBaseBLL parses them so).
	/// </summary>
	public enum PaperSize
	{
		DefaultPaperSize,
		PaperLetter,
		PaperLegal,
		PaperA3,
		PaperA4,
		PaperA5
	}

	public enum PaperSource
	{
		Auto,
		Upper,
		Middle,
		Lower,
		Manual,
		Envelope,
		LargeCapacity
	}
}
