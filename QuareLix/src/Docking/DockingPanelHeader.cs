/*
 * Caption strip for a docking panel, built on Label, that hosts pin and close buttons and turns
 * their clicks into PinClick and CloseClick. Both close buttons share one handler, so either one
 * raises the same CloseClick. The Active flag switches the back and fore colors between the active
 * and inactive pairs and is passed on to the floating close button. HeaderStyle picks how the
 * background is painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuareLix.Docking
{
	public class DockingPanelHeader : System.Windows.Forms.Label
	{
		public enum HeaderStyles {Floating, Docked};

		private HeaderButton buttonPin;
		private HeaderButton buttonDockingClose;
		private CaptionButton buttonFloatingClose;
		
		private HeaderStyles mHeaderStyle = HeaderStyles.Docked;

		private bool		mActiveState = false;
		
		private Color		mActiveColor = SystemColors.ActiveCaption;
		private Color		mActiveTextColor = SystemColors.ActiveCaptionText;

		private Color		mInactiveColor = SystemColors.Control;
		private Color		mInactiveTextColor = SystemColors.ControlText;

		private EventHandler mCloseEventHandler = null;
		private EventHandler mPinEventHandler = null;


		public DockingPanelHeader()
		{
			// The handlers must exist before InitializeComponent runs, because it subscribes these
			// same delegate fields to the buttons' Click events.
			mCloseEventHandler = new EventHandler(buttonClose_Click);
			mPinEventHandler = new EventHandler(buttonPin_Click);
			InitializeComponent();
			Active = false;
		}

		public event EventHandler ActiveChanged;
		public event EventHandler CloseClick;
		public event EventHandler PinClick;

		public HeaderStyles HeaderStyle
		{
			get { return mHeaderStyle; }
			set 
			{ 
				mHeaderStyle = value;
				this.Refresh();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool			Active
		{
			get { return mActiveState; }
			set 
			{
				// Only a real change recolors the header and raises ActiveChanged, so setting the
				// same value twice fires nothing.
				if (mActiveState != value)
				{
					mActiveState = value;

					if (Active)
					{
						this.BackColor = ActiveColor;
						this.ForeColor = ActiveTextColor;
					}
					else
					{
						this.BackColor = InactiveColor;
						this.ForeColor = InactiveTextColor;
					}

					buttonFloatingClose.Active = Active;

					OnActiveChanged(EventArgs.Empty);
				}
			}
		}

		[System.ComponentModel.Browsable(true)]
		public Color		ActiveColor
		{
			get { return mActiveColor; }
			set 
			{
				mActiveColor = value;
				// A color setter writes straight to BackColor or ForeColor only when its state is
				// current; otherwise the new color is applied at the next Active change.
				if (Active)
					this.BackColor = mActiveColor;
			}
		}

		/// <summary>
		/// The color for the text when active
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Color		ActiveTextColor
		{
			get { return mActiveTextColor; }
			set 
			{
				mActiveTextColor = value; 
				if (Active)
					this.ForeColor = mActiveTextColor;
			}
		}

		[System.ComponentModel.Browsable(true)]
		public Color		InactiveColor
		{
			get { return mInactiveColor; }
			set 
			{ 
				mInactiveColor = value;
				if (!Active)
					this.BackColor = mInactiveColor;
			}
		}

		[System.ComponentModel.Browsable(true)]
		public Color		InactiveTextColor
		{
			get { return mInactiveTextColor; }
			set 
			{
				mInactiveTextColor = value;
				if (!Active)
					this.ForeColor = mInactiveTextColor;
			}
		}

		/// <summary>
		/// The buttons are anchored top and right so they keep their distance from the right edge
		/// when the header is resized. At the initial width of 292, the pin sits at x 254 and the
		/// docked close at 272, both hidden. The floating close also sits at 272 and starts
		/// visible.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// buttonPin
			// 
			buttonPin = new HeaderButton();
			this.buttonPin.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			this.buttonPin.Location = new System.Drawing.Point(254, 2);
			this.buttonPin.Name = "buttonPin";
			this.buttonPin.Size = new System.Drawing.Size(16, 16);
			this.buttonPin.TabIndex = 0;
			this.buttonPin.Visible = false;
			this.buttonPin.Click += this.mPinEventHandler;
			// 
			// buttonDockingClose
			// 
			buttonDockingClose = new HeaderButton();
			this.buttonDockingClose.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			this.buttonDockingClose.Location = new System.Drawing.Point(272, 2);
			this.buttonDockingClose.Name = "buttonDockingClose";
			this.buttonDockingClose.Size = new System.Drawing.Size(16, 16);
			this.buttonDockingClose.TabIndex = 0;
			this.buttonDockingClose.Visible = false;
			this.buttonDockingClose.Click += this.mCloseEventHandler;
			// 
			// buttonFloatingClose
			// 
			buttonFloatingClose = new CaptionButton();
			this.buttonFloatingClose.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			this.buttonFloatingClose.Location = new System.Drawing.Point(272, 3);
			this.buttonFloatingClose.CaptionButtonType = System.Windows.Forms.CaptionButton.Close;
			this.buttonFloatingClose.Name = "buttonFloatingClose";
			this.buttonFloatingClose.Size = new System.Drawing.Size(15, 15);
			this.buttonFloatingClose.TabIndex = 0;
			this.buttonFloatingClose.Visible = true;
			this.buttonFloatingClose.Click += this.mCloseEventHandler;
            // 
            // DockingPanelHeader
            // 
            Size = new System.Drawing.Size(292, 22);
			this.Name = "DockingPanelHeader";
			this.Controls.Add(this.buttonDockingClose);
			this.Controls.Add(this.buttonFloatingClose);
			this.Controls.Add(buttonPin);

		}


		public void SetHeaderStyle(HeaderStyles newStyle)
		{
			this.Refresh();
		}

		protected virtual void OnActiveChanged(EventArgs e)
		{
			if (ActiveChanged != null)
				ActiveChanged(this, e);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			switch (mHeaderStyle)
			{
				case HeaderStyles.Floating:
					base.OnPaintBackground(pevent);

					// The floating style uses the system caption colors, not ActiveColor or
					// InactiveColor. The brush rectangle is Height tall at an angle of 90, so the
					// fade to white runs top to bottom over the full header height.
					System.Drawing.Color headerColor = Active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;

					using (System.Drawing.Drawing2D.LinearGradientBrush linearGb = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, Height, Height), headerColor, Color.White, 90, false))
					{
						pevent.Graphics.FillRectangle(linearGb, ClientRectangle);
					}
					break;
				case HeaderStyles.Docked:
					base.OnPaintBackground (pevent);

					if (!Active)
					{
						using (Pen p = new Pen(SystemColors.GrayText, 1))
						{
							// Width and height are reduced by one so the right and bottom lines of
							// the one-pixel gray border fall inside the client area; active docked
							// headers get no border.
							Rectangle r = new Rectangle(this.ClientRectangle.Location, new Size(this.Width -1, this.Height - 1));
							pevent.Graphics.DrawRectangle(p, r);
						}
					}

					break;
			}
		}

		protected virtual void OnCloseClick(EventArgs e)
		{
			if (CloseClick != null)
				CloseClick(this, e);
		}

		protected virtual void OnPinClick(EventArgs e)
		{
			if (PinClick != null)
				PinClick(this, e);
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			this.OnCloseClick(e);
		}

		private void buttonPin_Click(object sender, EventArgs e)
		{
			this.OnPinClick(e);
		}
	}
}
