/*
 * Flat-style button for panel headers that repaints when its ButtonType changes and can load the
 * icon for a given type from a file.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuareLix.Docking
{
	public class HeaderButton : BaseButton
	{
		public enum ButtonTypes {Close, Pin};
		
		private ButtonTypes		mButtonType = ButtonTypes.Close;
	
		public HeaderButton()
		{
			base.FlatStyle = FlatStyle.Flat;
		}

		
		public ButtonTypes ButtonType
		{
			get { return mButtonType; }
			set 
			{ 
				if (mButtonType != value) 
				{
					mButtonType = value;
				
					OnButtonTypeChanged(EventArgs.Empty);
				}
			}
		}

		private void OnButtonTypeChanged(EventArgs e)
		{
			Refresh(); 
		}

		public static Bitmap GetButtonImage(ButtonTypes type, Size size)
		{
			Bitmap returnImage = null;

			Image obtainedImage = null;

			switch (type)
			{
				case ButtonTypes.Close:
					obtainedImage = Image.FromFile("HeaderButtonClose.ico");
					break;
				case ButtonTypes.Pin:
					obtainedImage = Image.FromFile("HeaderButtonPin.ico");
					break;
				default:
					break;
			}

				
			// Returns null when the type has no file or the loaded image is not a Bitmap. The
			// files are opened by relative name, so they resolve against the current directory.
			if (obtainedImage != null && 
				typeof(Bitmap).IsAssignableFrom(obtainedImage.GetType()))
			{
				returnImage = (Bitmap)obtainedImage;
			}

			
			return returnImage;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// While Pointed is false, a one-pixel rectangle in the back color is drawn over the
			// outermost ring of pixels after the base paint.
			if (!Pointed)
			{
				using (Pen p = new Pen(this.BackColor, 1))
				{
					Rectangle r = new Rectangle(this.ClientRectangle.Location, new Size(this.Width -1, this.Height - 1));
					e.Graphics.DrawRectangle(p, r);
				}
			}

		}

	}
}
