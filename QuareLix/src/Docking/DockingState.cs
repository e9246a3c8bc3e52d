namespace QuareLix.Docking
{
	#region Using directives
	using System.Drawing.Drawing2D;
	using System.Runtime.Remoting;
	using System.Windows.Forms;
	using QuareLix;
	using QuareLix.WindowlessControls;
	using ObroTo;
	#endregion

	/// <summary>
	/// None is last, so its value is 4, not 0; a default-initialised field reads as Floating.
	/// </summary>
	public enum DockingState
	{
		/// <summary>
		/// The DockingForm is not docked
		/// </summary>
		Floating,
		/// <summary>
		/// The DockingForm is docked
		/// </summary>
		Docked,
		/// <summary>
		/// The DockingForm is tabbed with other forms
		/// </summary>
		Tabbed,
		/// <summary>
		/// The DockingForm is docked slided to the side of the Form
		/// </summary>
		Drawer,
		/// <summary>
		/// The DockingForm is not currently being used.
		/// </summary>
		None
	}
}
