/*
 * Draws a standard window caption glyph, Close by default, as a button whose look follows the
 * pointer and press state, blending the glyph onto the control's own back colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuareLix.Docking
{
	/// <summary>
	/// Summary description for CaptionButton.
	/// </summary>
	public class CaptionButton : BaseButton
	{
		private System.Windows.Forms.CaptionButton mCaptionType = System.Windows.Forms.CaptionButton.Close;

		public CaptionButton()
		{
			FlatStyle = FlatStyle.Standard;
		}

		public System.Windows.Forms.CaptionButton CaptionButtonType
		{
			get{return mCaptionType;}
			set
			{
				// Repaints only when the type actually changes.
				if (mCaptionType != value)
				{
					mCaptionType = value;
					OnCaptionTypeChanged(EventArgs.Empty);
				}
			}
		}
		
		private void OnCaptionTypeChanged(EventArgs e)
		{
			Refresh();
		}

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Flat when idle, Normal under the pointer, Pushed when pressed; Pressed is tested
            // last, so it wins over Pointed.
            System.Windows.Forms.ButtonState state = System.Windows.Forms.ButtonState.Flat;
            if (Pointed)
                state = System.Windows.Forms.ButtonState.Normal;
            if (Pressed)
                state = System.Windows.Forms.ButtonState.Pushed;

			
			using(SolidBrush b = new SolidBrush(BackColor))
			{
				e.Graphics.FillRectangle(b, ClientRectangle);
			}
			
			Bitmap bmp = new Bitmap(this.Width, this.Height);
			Graphics gbmp = Graphics.FromImage(bmp);
			ControlPaint.DrawCaptionButton(gbmp, ClientRectangle, CaptionButtonType, state);
			// Pixels in SystemColors.Control become transparent, so the BackColor fill shows
			// around the glyph.
			bmp.MakeTransparent(SystemColors.Control);
			gbmp.Dispose();
			
			e.Graphics.DrawImage(bmp, 0, 0);
			bmp.Dispose();
			
			// When idle, a 2-pixel BackColor frame paints over the glyph's outer edge.
			if(!Pressed && !Pointed)
			{
				Rectangle r = new Rectangle(ClientRectangle.Location, new Size(Width-1, Height-1));
				using(Pen p = new Pen(BackColor, 2))
				{
					e.Graphics.DrawRectangle(p, r);
				}
			}
        }

	}
}
