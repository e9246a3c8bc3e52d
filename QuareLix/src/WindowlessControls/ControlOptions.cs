using System;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Defines the controls options of a windowless control.
	/// </summary>
	[Flags]
	public enum ControlOptions : ulong
	{
		/// <summary>
		///	No options
		/// </summary>
		None			= 0x0,
		/// <summary>
		/// Defines whether the OnPaint event is triggered or not.
		/// <para><b>True</b> = DirectDraw;<br><b>False</b> = OnPaint Event</br></para>
		///	default value : <b>False</b>
		/// </summary>
		UseDirectDraw	= 0x1
	}
}
