namespace QuareLix {
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Progress-Control showing visual the change of a value,
	/// </summary>
	public class AvProgress : System.Windows.Forms.Control	{

		string mText="";
		int miMaximum=100;
		int miValue=0;
		int miMinimum=0;

		/// <summary>
		/// Constructor
		/// </summary>
		public AvProgress()	{
		}

		/// <summary>
		/// Changeable text
		/// </summary>
		public virtual string Text {
			get {return mText;}
			// Every setter redraws through Invoke, so values can be set from worker threads.
			// Before the handle exists, only the field changes.
			set {
				string sOld = mText;
				mText = value;
				if (sOld!=mText && this.Created) {
					this.Invoke(new MethodInvoker(Refresh));
				}
			}
		}
		/// <summary>
		/// Maximum value of the progress.
		/// </summary>
		public virtual int Maximum {
			get {return this.miMaximum;}
			set {
				int sOld = miMaximum;
				miMaximum = value;
				if (sOld!=value && this.Created) {
					this.Invoke(new MethodInvoker(Refresh));
				}
			}
		}
		/// <summary>
		/// Minimum value of the progress.
		/// </summary>
		public virtual int Minimum {
			get {return this.miMinimum;}
			set {
				int sOld = miMinimum;
				miMinimum = value;
				if (sOld!=value && this.Created) {
					this.Invoke(new MethodInvoker(Refresh));
				}
			}
		}
		/// <summary>
		/// Current value of the progress.
		/// </summary>
		public virtual int Value {
			get {return miValue;}
			set {
				int sOld = miValue;
				miValue = value;
				if (sOld!=value && this.Created) {
					this.Invoke(new MethodInvoker(Refresh));
				}
			}
		}

		/// <summary>
		/// Draws the progress bar and its text.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			// The bar is drawn into an off-screen bitmap and copied in one step to avoid flicker.
			// OnPaintBackground is empty for the same reason.
			Bitmap erzeuge=new Bitmap(this.Bounds.Width,this.Bounds.Height);
			Graphics paint=Graphics.FromImage(erzeuge);

			// Text over the filled part is drawn in the inverse of ForeColor so it stays readable
			// over the bar.
			Color ColorRevert = System.Drawing.Color.FromArgb(
				~ForeColor.R & 0xFF, ~ForeColor.G & 0xFF, ~ForeColor.B & 0xFF);
			SolidBrush pinsel=new SolidBrush(this.BackColor);
			SolidBrush pinselValue=new SolidBrush(Color.DarkCyan);
			SolidBrush pinselText=new SolidBrush(ForeColor);
			SolidBrush pinselTextRevert=new SolidBrush(ColorRevert);
			paint.FillRectangle(pinsel,ClientRectangle);
			// With a Maximum of zero or less, only the background is drawn, which avoids a
			// division by zero.
			if (this.Maximum > 0) {
				// The fill width is Value * Width / Maximum, and Minimum is ignored. Example:
				// Value 30, Maximum 100 and Width 200 give a fill of 60 px.
				int miPosition = Value*this.ClientRectangle.Width / this.Maximum;
				paint.DrawString(this.Text, this.Font, pinselText, ClientRectangle);
				//set clipped area to showing value.
				Rectangle ToShow = new Rectangle(ClientRectangle.Location, new Size(miPosition, ClientRectangle.Height));
				paint.FillRectangle(pinselValue, ToShow);
				// Clipping to the filled rectangle makes the inverted text appear only over the
				// bar.
				paint.SetClip(ToShow);
				paint.DrawString(this.Text, this.Font, pinselTextRevert, ClientRectangle);
				paint.ResetClip();
			}
			e.Graphics.DrawImage(erzeuge,0,0);

			pinsel.Dispose();
			pinselValue.Dispose();
			pinselText.Dispose();
			pinselTextRevert.Dispose();
			erzeuge.Dispose();
			paint.Dispose();
		}
		protected override void OnPaintBackground(PaintEventArgs pevent) {
		}
	}
}
