/*
 * Hosts a tree of windowless child controls inside one real Windows Forms control. A single root
 * WindowlessControl holds the children, bounds, colours and enabled state, and most public
 * properties here pass straight through to it. Mouse input reaching the window is forwarded to the
 * root. When the root reports a dirty region, the window is invalidated, and OnPaint redraws the
 * root into a cached offscreen bitmap and copies the clipped area to the screen. That bitmap is
 * discarded on each resize and rebuilt at the next paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using QuareLix;
using QuareLix.WindowlessControls;

namespace QuareLix
{
	/// <summary>
	/// Summary description for BaseControl.
	/// </summary>
	[Designer(typeof(BaseControlDesigner))]
	public class BaseControl : Control, IWindowlessControlContainer, ICursorHolder
	{
        #region members
		private WindowlessControl mContainer = new WindowlessControl();
        /// <summary>
        /// Cached paint surface at control size; null until the first paint and again after each
        /// resize.
        /// </summary>
        private Image mOffscreen = null;
        private bool mDebug = false;        			// display debug info
		/// <summary>
		/// Running mean of the gap between debug-mode paints in milliseconds, seeded at 100.
		/// </summary>
		private float span = 100f;	 						        // show the average span time

		/// <summary>
		/// Cap for averageCount, so the mean weights roughly the last 300 frames.
		/// </summary>
		private const float Average = 300f;		 // over this number of frames
		/// <summary>
		/// Divisor of the running mean; it grows by one per debug paint from 250 until it reaches
		/// Average.
		/// </summary>
		private int averageCount = 250;
		
		private DateTime lastTick = System.DateTime.Now;
        private Color mForeColor = SystemColors.ControlText;
        private Color mBackColor = SystemColors.Control;
		private Color mDisabledColor = SystemColors.GrayText;
        #endregion
        /// <summary>
        /// Copies this control's colours to the root and registers this control as its cursor
        /// holder and parent before subscribing to its invalidation.
        /// </summary>
        public BaseControl()
		{
            mContainer.Transparent = false;
			mContainer.ForeColor = base.ForeColor;
            mContainer.BackColor = base.BackColor;
			mContainer.CursorHolder = this;
            mContainer.ParentContainer = this;
			
			// control optimizations
            SetStyle(ControlStyles.DoubleBuffer, true);

			// signals So we can redraw the control when any control changes are detected
			mContainer.Invalidated += new InvalidateRegionEventHandler(mContainer_Invalidated);
		}

		public bool ContainerTransparent
		{
			get{return mContainer.Transparent;}
			set
			{
				mContainer.Transparent = value;
			}
		}

        public Color ContainerBackColor
        {
            get { return mContainer.BackColor; }
            set
            {
                mContainer.BackColor = value;
            }
        }

		/// <summary>
		/// Only stores the flag; OnPaint reads it to decide whether to time frames and draw the
		/// refresh rate.
		/// </summary>
		public bool Debug
		{
			get{return mDebug;}
			set
			{
				if (value != Debug)
				{
					mDebug = value;
				}
			} // set
		} // property Debug

		public WindowlessControl.DockPaddingEdges DockPadding
		{
			get
			{
				return mContainer.DockPadding;
			}
		}

		public void ResetMouse()
		{
			mContainer.ResetMouse();
		}

        #region private methods
        /// <summary>
        /// Disposes the bitmap and nulls the field so OnPaint allocates a new one at the current
        /// size.
        /// </summary>
        private void ClearOffscreenBuffer()
        {
            if (mOffscreen != null)
            {
                mOffscreen.Dispose();
                mOffscreen = null;
            }
        }
        #endregion
        /// <summary>
        /// Returns a new image that the caller must dispose. It starts from the image the root
        /// returns, runs this control's OnPaint into it, then composites each BaseControl child's
        /// own image at that child's location.
        /// </summary>
        public virtual Image GetImage(int width, int height, bool onlyVisible)
        {
            // A hidden control with onlyVisible set yields a blank bitmap of the requested size,
            // and its children are not visited.
            if (onlyVisible && !this.Visible)
            {
                return new Bitmap(width, height);
            }

            Image img = mContainer.GetImage(width, height);
            Graphics g = Graphics.FromImage(img);
            OnPaint(new PaintEventArgs(g, this.ClientRectangle));

            // render child BaseControl objects
            for (int i = Controls.Count-1; i >= 0; i--)
            {   // so that 0-elements are rendered last
                Control c = Controls[i];
                // Matches BaseControl and any subclass; other child controls are left out of the
                // image.
                if (c.GetType().IsSubclassOf(typeof(BaseControl)) || typeof(BaseControl).IsInstanceOfType(c))
                {
                    BaseControl bc = (BaseControl)c;
                    // Recurses with the child's size and the same visibility rule; the child image
                    // is disposed once drawn.
                    Image cimg = bc.GetImage(c.Width, c.Height, onlyVisible);
                    g.DrawImage(cimg, c.Location.X, c.Location.Y);
                    cimg.Dispose();
                }
            }

            return img;
        }

        #region Event handlers
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Runs the move path first, so the root and MouseMove subscribers see the press point
            // before the down event.
            OnMouseMove(e);
            base.OnMouseDown(e);
            ((IMouseEventHandler)mContainer).OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ((IMouseEventHandler)mContainer).OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ((IMouseEventHandler)mContainer).OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ((IMouseEventHandler)mContainer).OnMouseLeave(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ((IMouseEventHandler)mContainer).OnMouseWheel(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            ((IMouseEventHandler)mContainer).OnMouseHover(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
          base.OnDoubleClick(e);
          ((IMouseEventHandler)mContainer).OnDoubleClick(e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ((IMouseEventHandler)mContainer).OnClick(e);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // So we do not get flicker
        }

	    /// <summary>
	    /// Setting this also copies the value to the root, so both use one back colour.
	    /// </summary>
	    public override Color BackColor
	    {
	        get { return base.BackColor; }
	        set { base.BackColor = value; 
                mContainer.BackColor = this.BackColor;
            }
	    }

	    public override Color ForeColor
	    {
	        get { return base.ForeColor; }
	        set 
            { 
                base.ForeColor = value;
               mContainer.ForeColor = this.ForeColor;
            }
	    }

		public virtual Color DisabledColor
		{
			get { return mDisabledColor; }
			set
			{
				mDisabledColor = value;
				mContainer.DisabledColor = DisabledColor;
			}
		}

		/// <summary>
		/// Hides rather than overrides Control.Enabled, so only assignments made through a
		/// BaseControl reference reach the root; the root is updated before the window.
		/// </summary>
		public new bool Enabled
		{
			get{return base.Enabled;}
			set
			{
				mContainer.Enabled = value;
				base.Enabled = value;
			}
		}
		/// <summary>
		/// Redraws only the clip rectangle into the bitmap and copies that same rectangle to the
		/// same screen position, so a small invalidation repaints a small area.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
        {
            // Redraw the container into the bitmap
            base.OnPaint(e);
            // A zero width or height makes the Bitmap constructor throw.
            if (mOffscreen == null)
            {
                mOffscreen = new Bitmap(this.Width, this.Height);
            }
            using (Graphics g = Graphics.FromImage(mOffscreen))
            {
                mContainer.Redraw(g, e.ClipRectangle);

                // Draw to the preview
                e.Graphics.DrawImage(mOffscreen, e.ClipRectangle.Left, e.ClipRectangle.Top, e.ClipRectangle, GraphicsUnit.Pixel);
            }

			// timing information
			if (Debug)
			{
				DateTime now = System.DateTime.Now;
				TimeSpan ts = now - lastTick;
				if(averageCount < Average)
					averageCount++;
	
				float f = (float)ts.TotalMilliseconds;
				// Keeps (n-1)/n of the old mean and adds 1/n of the new gap. With n = 251, span =
				// 100 and a 20 ms gap: 100/251*250 + 20/251 ≈ 99.68.
				span = span / averageCount * (averageCount-1) + f / averageCount;
				lastTick = now;

				using(Font systemFont = new Font("System", 10, FontStyle.Regular ))
				using(Brush b = new SolidBrush(Color.White))
				{
					// 1000 over the mean gap in milliseconds gives paints per second; 99.68 ms
					// shows about 10.03.
					e.Graphics.DrawString("Refresh rate: " + (1000/span).ToString(), systemFont, b, 0, 25);
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);

            ClearOffscreenBuffer();
            // The buffer is dropped and the root resized before Refresh, so the forced repaint
            // already uses the new size.
            mContainer.Bounds = this.DisplayRectangle;

			// So we get a redraw when changed to a new design size
            this.Refresh();
		}

		private void mContainer_Invalidated(object sender, InvalidateRegionEventArgs e)
		{
			// Passing false leaves windowed child controls uninvalidated.
			Invalidate(e.Region, false);
		}

		private void mContainer_Invalidated(object sender, InvalidateRectangleEventArgs e)
		{
			Invalidate(e.Rectangle);
		}

        #endregion

        #region IWindowlessControlContainer Members

        public WindowlessControl.WindowlessControlCollection ChildControls
        {
            get { return mContainer.ChildControls; }
        }

        Graphics IWindowlessControlContainer.CreateGraphics()
        {
            return this.CreateGraphics();
        }

        #endregion
	    
	}
}
