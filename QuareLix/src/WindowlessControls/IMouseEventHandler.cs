/*
 * Declares the mouse and click callbacks that a windowless control handler receives; each callback
 * returns a bool to its caller.
 */
namespace QuareLix.WindowlessControls
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Description résumée de IMouseEventHandler.
	/// </summary>
	public interface IMouseEventHandler
	{
		bool	OnMouseMove(MouseEventArgs e);
		bool	OnMouseDown(MouseEventArgs e);
		bool	OnMouseUp(MouseEventArgs e);
		bool	OnMouseWheel(MouseEventArgs e);
		bool	OnMouseLeave(EventArgs e);
		bool	OnClick(EventArgs e);
		bool	OnDoubleClick(EventArgs e);
		bool	OnMouseHover(EventArgs e);
	}
}
