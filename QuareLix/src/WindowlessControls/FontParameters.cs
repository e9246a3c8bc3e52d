using System;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Summary description for FontParameters.
	/// </summary>
	[Flags]
	public enum FontParameters
	{
		None		= 0x00000000,
		Bold		= 0x00000001,
		Italic		= 0x00000002,
		Strikeout	= 0x00000004,
		Underline	= 0x00000008,
		/// <summary>
		/// Parent sets every bit in the int, so it will test true against any single flag.
		/// </summary>
		Parent		= 0x7FFFFFFF
	}
}
