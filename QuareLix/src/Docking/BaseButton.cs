/*
 * A button that tracks an Active flag set from outside, plus Pressed and Pointed flags driven by
 * the mouse, repainting at once when Active changes or the pointer enters or leaves.
 */
using System;using System.Collections.Generic;using System.Text;using System.Windows.Forms;using System.Drawing;
namespace QuareLix.Docking
{
  public class BaseButton : Button
  {
    bool mActive = false;
    public BaseButton()
    {
    }
    public bool Active
    {
      get { return mActive; }
      set
      {
        // Repaints only on a real change, so assigning the same value again does nothing.
        if (mActive != value)
        {
          mActive=value;
          this.OnActiveChanged(EventArgs.Empty);
        }
      }
    }

    bool mPressed=false;
    public bool Pressed
    {
      get { return mPressed; }
    }
    bool mOver = false;
    public bool Pointed
    {
      get { return mOver; }
    }

    void OnActiveChanged(EventArgs e)
    {
      this.Refresh();
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      mPressed = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      mPressed = false;
    }
    protected override void OnMouseEnter(EventArgs e)
    {
      // Set before the base call so MouseEnter handlers already see Pointed as true.
      mOver = true;
      base.OnMouseEnter(e);
      this.Refresh();
    }
    protected override void OnMouseLeave(EventArgs e)
    {
      mOver = false;
      base.OnMouseLeave(e);
      this.Refresh();
    }
  }
}
