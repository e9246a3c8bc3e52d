namespace QuareLix.WindowlessControls
{
	using System.Drawing;

	/// <summary>
	/// Description résumée de IWindowlessControlContainer.
	/// </summary>
	public interface IWindowlessControlContainer
	{
		/// <summary>
		/// Gives access to the children, plus a Graphics object for measuring or drawing.
		/// </summary>
		WindowlessControl.WindowlessControlCollection	ChildControls
		{
			get;
		}

		Graphics		CreateGraphics();
	}
}
