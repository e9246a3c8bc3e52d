namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Defines the position of an image in a control.
	/// </summary>
	public enum ImagePosition : byte
	{
		/// <summary>
		/// Center the image in the control.
		/// </summary>
		Centered	= 0x0,
		/// <summary>
		/// Place the image at the top of the control.
		/// </summary>
		Top			= 0x1,
		/// <summary>
		/// Place the image at the bottom of the control.
		/// </summary>
		Bottom		= 0x2,
		/// <summary>
		/// Place the image at the left of the control.
		/// </summary>
		Left		= 0x4,
		/// <summary>
		/// Place the image at the right of the control.
		/// </summary>
		Right		= 0x8,
		/// <summary>
		/// Center the image horizontaly in the control.
		/// </summary>
		HCenter		= 0x10,
		/// <summary>
		/// Center the image verticaly in the control.
		/// </summary>
		VCenter		= 0x20,
		/// <summary>
		/// Force the image to fit the control.
		/// </summary>
		Stretched	= Top | Bottom | Left | Right
	}
}
