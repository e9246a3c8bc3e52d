using System;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Defines the method used for centering a windowless control.
	/// </summary>
	[Flags]
	public enum CenteringMethod : byte
	{
		/// <summary>
		///	Does not center
		/// </summary>
		None						= 0x0,
		/// <summary>
		///	Centers the control vertically
		/// </summary>
		Verticaly					= 0x1,
		/// <summary>
		///	Centers the control horizontally
		/// </summary>
		Horizontaly					= 0x2,
		/// <summary>
		///	Centers the control both vertically and horizontally
		/// </summary>
		Both						= Verticaly | Horizontaly
	}
}
