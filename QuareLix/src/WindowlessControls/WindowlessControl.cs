using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ObroTo;

namespace QuareLix.WindowlessControls
{
	/// <summary>
	/// Base of every element drawn on a shared surface (a BaseControl or an image) without a
	/// window of its own. Bounds are relative to the parent's client area; the root's bounds are
	/// in surface coordinates. Children are docked in the order they were added and painted in
	/// that order, so later ones lie on top. Colours, font and colour filter not set on a control
	/// are taken from its parent.
	/// </summary>
	public class WindowlessControl : IMouseEventHandler
	{
		/// <summary>
		/// The children of a windowless control, in docking and painting order.
		/// </summary>
		public class WindowlessControlCollection : CollectionBase
		{
			private WindowlessControl mOwner;
			private ArrayList mCleared;

			internal WindowlessControlCollection(WindowlessControl owner)
			{
				mOwner = owner;
			}

			public WindowlessControl this[int index]
			{
				get { return (WindowlessControl)List[index]; }
			}

			public void Add(WindowlessControl control)
			{
				List.Add(control);
			}

			public void Remove(WindowlessControl control)
			{
				List.Remove(control);
			}

			public bool Contains(WindowlessControl control)
			{
				return List.Contains(control);
			}

			protected override void OnInsertComplete(int index, object value)
			{
				mOwner.OnChildAdded((WindowlessControl)value);
			}

			protected override void OnRemoveComplete(int index, object value)
			{
				mOwner.OnChildRemoved((WindowlessControl)value);
			}

			protected override void OnClear()
			{
				mCleared = new ArrayList(InnerList);
			}

			protected override void OnClearComplete()
			{
				foreach (WindowlessControl child in mCleared)
					mOwner.OnChildRemoved(child);
				mCleared = null;
			}
		}

		/// <summary>
		/// Space kept free inside each edge when the children are docked.
		/// </summary>
		public class DockPaddingEdges
		{
			private WindowlessControl mOwner;
			private int mTop, mBottom, mLeft, mRight;

			internal DockPaddingEdges(WindowlessControl owner)
			{
				mOwner = owner;
			}

			public int Top
			{
				get { return mTop; }
				set { mTop = value; mOwner.PerformLayout(); }
			}

			public int Bottom
			{
				get { return mBottom; }
				set { mBottom = value; mOwner.PerformLayout(); }
			}

			public int Left
			{
				get { return mLeft; }
				set { mLeft = value; mOwner.PerformLayout(); }
			}

			public int Right
			{
				get { return mRight; }
				set { mRight = value; mOwner.PerformLayout(); }
			}
		}

		/// <summary>
		/// Brightness that splits dark from light colours for the BlackOnWhite and WhiteOnBlack
		/// filters.
		/// </summary>
		private const float FilterThreshold = 0.5f;

		private WindowlessControl mParent;
		private WindowlessControlCollection mChildControls;
		private DockPaddingEdges mDockPadding;
		private IWindowlessControlContainer mParentContainer;
		private ICursorHolder mCursorHolder;

		private Rectangle mBounds = Rectangle.Empty;
		private DockStyle mDock = DockStyle.None;
		private Region mRegion;

		private Color mForeColor = Color.Empty;
		private Color mBackColor = Color.Empty;
		private Color mDisabledColor = Color.Empty;
		private ColorFilters mColorFilter = ColorFilters.None;
		private Font mFont;
		private bool mTransparent = true;
		private bool mVisible = true;
		private bool mEnabled = true;

		private Cursor mCursor;
		private int mHitOffset;
		private bool mSelectible;
		private bool mSelected;
		private bool mPointed;

		// Mouse state, kept by the control that receives the host's mouse input (the root).
		private WindowlessControl mPointedControl;
		private WindowlessControl mCapturedControl;
		private WindowlessControl mSelectedControl;

		public event EventHandler SizeChanged;
		public event EventHandler LocationChanged;
		/// <summary>
		/// Raised with a region in surface coordinates when this control or one of its
		/// descendants must be repainted.
		/// </summary>
		public event InvalidateRegionEventHandler Invalidated;
		/// <summary>
		/// Raised when this control or one of its descendants asks for the invalidated area to be
		/// painted at once.
		/// </summary>
		public event EventHandler UpdateNow;

		public WindowlessControl()
		{
			mChildControls = new WindowlessControlCollection(this);
			mDockPadding = new DockPaddingEdges(this);
		}

		#region Tree and host
		public WindowlessControlCollection ChildControls
		{
			get { return mChildControls; }
		}

		public IWindowlessControlContainer ParentContainer
		{
			get { return mParentContainer; }
			set { mParentContainer = value; }
		}

		/// <summary>
		/// Shows the cursor of the child under the mouse.
		/// </summary>
		public ICursorHolder CursorHolder
		{
			get { return mCursorHolder; }
			set { mCursorHolder = value; }
		}

		private void OnChildAdded(WindowlessControl child)
		{
			child.mParent = this;
			child.OnParentChanged(EventArgs.Empty);
			PerformLayout();
			child.Refresh();
		}

		private void OnChildRemoved(WindowlessControl child)
		{
			child.Refresh();
			child.mParent = null;
			child.OnParentChanged(EventArgs.Empty);
			PerformLayout();
		}

		protected virtual void OnParentChanged(EventArgs e)
		{
		}
		#endregion

		#region Geometry and docking
		public virtual Rectangle Bounds
		{
			get { return mBounds; }
			set
			{
				SetBoundsCore(value);
				// A docked control's size is part of its parent's layout.
				if (mDock != DockStyle.None && mParent != null)
					mParent.PerformLayout();
			}
		}

		public virtual Point Location
		{
			get { return Bounds.Location; }
			set { Bounds = new Rectangle(value, Bounds.Size); }
		}

		public Size Size
		{
			get { return Bounds.Size; }
			set { Bounds = new Rectangle(Bounds.Location, value); }
		}

		public int Width
		{
			get { return Bounds.Width; }
		}

		public int Height
		{
			get { return Bounds.Height; }
		}

		public Rectangle ClientRectangle
		{
			get { return new Rectangle(Point.Empty, Bounds.Size); }
		}

		/// <summary>
		/// This control's rectangle on the drawing surface.
		/// </summary>
		public Rectangle ScreenRectangle
		{
			get
			{
				Rectangle rect = Bounds;
				if (mParent != null)
					rect.Offset(mParent.ScreenRectangle.Location);
				return rect;
			}
		}

		public DockStyle Dock
		{
			get { return mDock; }
			set
			{
				if (mDock != value)
				{
					mDock = value;
					if (mParent != null)
						mParent.PerformLayout();
				}
			}
		}

		public DockPaddingEdges DockPadding
		{
			get { return mDockPadding; }
		}

		private void SetBoundsCore(Rectangle value)
		{
			if (value != mBounds)
			{
				Rectangle old = mBounds;
				Refresh();
				mBounds = value;
				if (old.Location != value.Location)
					OnLocationChanged(EventArgs.Empty);
				if (old.Size != value.Size)
					OnSizeChanged(EventArgs.Empty);
				Refresh();
			}
		}

		/// <summary>
		/// Docks the children in the order they were added, inside the dock padding: each edge
		/// child takes its width or height from the space left by the ones before it, and Fill
		/// children all take the space that remains.
		/// </summary>
		internal void PerformLayout()
		{
			int left = mDockPadding.Left;
			int top = mDockPadding.Top;
			int right = Math.Max(left, Width - mDockPadding.Right);
			int bottom = Math.Max(top, Height - mDockPadding.Bottom);

			foreach (WindowlessControl child in mChildControls)
			{
				int w = child.Width;
				int h = child.Height;
				int spaceW = Math.Max(0, right - left);
				int spaceH = Math.Max(0, bottom - top);
				switch (child.Dock)
				{
					case DockStyle.Left:
						child.SetBoundsCore(new Rectangle(left, top, w, spaceH));
						left += w;
						break;
					case DockStyle.Right:
						child.SetBoundsCore(new Rectangle(right - w, top, w, spaceH));
						right -= w;
						break;
					case DockStyle.Top:
						child.SetBoundsCore(new Rectangle(left, top, spaceW, h));
						top += h;
						break;
					case DockStyle.Bottom:
						child.SetBoundsCore(new Rectangle(left, bottom - h, spaceW, h));
						bottom -= h;
						break;
					case DockStyle.Fill:
						child.SetBoundsCore(new Rectangle(left, top, spaceW, spaceH));
						break;
				}
			}
		}

		protected virtual void OnSizeChanged(EventArgs e)
		{
			PerformLayout();
			if (SizeChanged != null)
				SizeChanged(this, e);
		}

		protected virtual void OnLocationChanged(EventArgs e)
		{
			if (LocationChanged != null)
				LocationChanged(this, e);
		}
		#endregion

		#region Appearance
		public Color ForeColor
		{
			get
			{
				if (!mForeColor.IsEmpty)
					return mForeColor;
				return mParent != null ? mParent.ForeColor : SystemColors.ControlText;
			}
			set
			{
				if (mForeColor != value)
				{
					mForeColor = value;
					OnForeColorChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		public Color BackColor
		{
			get
			{
				if (!mBackColor.IsEmpty)
					return mBackColor;
				return mParent != null ? mParent.BackColor : SystemColors.Control;
			}
			set
			{
				if (mBackColor != value)
				{
					mBackColor = value;
					Refresh();
				}
			}
		}

		public Color DisabledColor
		{
			get
			{
				if (!mDisabledColor.IsEmpty)
					return mDisabledColor;
				return mParent != null ? mParent.DisabledColor : SystemColors.GrayText;
			}
			set
			{
				mDisabledColor = value;
				Refresh();
			}
		}

		/// <summary>
		/// The filter applied to every drawing colour; None takes the parent's filter.
		/// </summary>
		public ColorFilters ColorFilter
		{
			get
			{
				if (mColorFilter != ColorFilters.None || mParent == null)
					return mColorFilter;
				return mParent.ColorFilter;
			}
			set
			{
				mColorFilter = value;
				Refresh();
			}
		}

		public Font Font
		{
			get
			{
				if (mFont != null)
					return mFont;
				return mParent != null ? mParent.Font : Control.DefaultFont;
			}
			set
			{
				mFont = value;
				Refresh();
			}
		}

		/// <summary>
		/// When false, the bounds are filled with BackColor before the control paints.
		/// </summary>
		public bool Transparent
		{
			get { return mTransparent; }
			set
			{
				if (mTransparent != value)
				{
					mTransparent = value;
					Refresh();
				}
			}
		}

		public bool Visible
		{
			get { return mVisible; }
			set
			{
				if (mVisible != value)
				{
					mVisible = value;
					Refresh();
				}
			}
		}

		public bool Enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled != value)
				{
					mEnabled = value;
					Refresh();
				}
			}
		}

		protected virtual void OnForeColorChanged(EventArgs e)
		{
		}

		/// <summary>
		/// The colour to draw with: theme placeholder colours are resolved, a disabled control
		/// (or one under a disabled parent) draws in DisabledColor unless ignoreEnabledState is
		/// set, and the colour filter is applied last.
		/// </summary>
		protected Color GetDrawingColor(Color color, bool ignoreEnabledState)
		{
			Color result = RalroroColors.ToRalroroColor(color);

			bool enabled = true;
			for (WindowlessControl c = this; c != null; c = c.mParent)
				enabled &= c.mEnabled;
			if (!enabled && !ignoreEnabledState)
				result = RalroroColors.ToRalroroColor(DisabledColor);

			switch (ColorFilter)
			{
				case ColorFilters.BlackOnWhite:
					if (result.GetBrightness() < FilterThreshold)
						result = Color.Black;
					break;
				case ColorFilters.WhiteOnBlack:
					if (result.GetBrightness() > FilterThreshold)
						result = Color.White;
					break;
				case ColorFilters.Monochrome:
					int gray = (int)(result.R * 0.299 + result.G * 0.587 + result.B * 0.114);
					result = Color.FromArgb(result.A, gray, gray, gray);
					break;
				case ColorFilters.Inverted:
					result = Color.FromArgb(result.A, 255 - result.R, 255 - result.G, 255 - result.B);
					break;
			}
			return result;
		}
		#endregion

		#region Painting
		/// <summary>
		/// Paints this control and its children onto g, limited to clipRectangle (surface
		/// coordinates).
		/// </summary>
		public void Redraw(Graphics g, Rectangle clipRectangle)
		{
			GraphicsState state = g.Save();
			g.SetClip(clipRectangle, CombineMode.Intersect);
			PaintTree(g, ScreenRectangle.Location);
			g.Restore(state);
		}

		/// <summary>
		/// Returns a new image of the given size holding this control as drawn on the surface.
		/// </summary>
		public Image GetImage(int width, int height)
		{
			Bitmap image = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(image))
			{
				Redraw(g, new Rectangle(0, 0, width, height));
			}
			return image;
		}

		private void PaintTree(Graphics g, Point origin)
		{
			if (!mVisible)
				return;

			if (!mTransparent)
			{
				using (Brush b = new SolidBrush(GetDrawingColor(BackColor, true)))
				{
					g.FillRectangle(b, new Rectangle(origin, Size));
				}
			}
			OnPaint(new WLCPaintEventArgs(g, origin));
		}

		/// <summary>
		/// Paints the children in the order they were added. Overrides draw first and call this
		/// last, so the children lie on top.
		/// </summary>
		protected virtual void OnPaint(WLCPaintEventArgs e)
		{
			foreach (WindowlessControl child in mChildControls)
			{
				Point location = child.Bounds.Location;
				child.PaintTree(e.Graphics, new Point(e.DrawingOrigin.X + location.X, e.DrawingOrigin.Y + location.Y));
			}
		}

		protected Rectangle ClientToDrawing(Point drawingOrigin, Rectangle clientRectangle)
		{
			return new Rectangle(clientRectangle.X + drawingOrigin.X, clientRectangle.Y + drawingOrigin.Y,
								 clientRectangle.Width, clientRectangle.Height);
		}

		protected int ClientToDrawingX(Point drawingOrigin, int x)
		{
			return x + drawingOrigin.X;
		}

		protected int ClientToDrawingY(Point drawingOrigin, int y)
		{
			return y + drawingOrigin.Y;
		}
		#endregion

		#region Invalidation
		/// <summary>
		/// The surface area this control covers, rebuilt through AdjustRegion on each read.
		/// </summary>
		public Region Region
		{
			get
			{
				UpdateRegion();
				return mRegion;
			}
		}

		protected void UpdateRegion()
		{
			Region reg = new Region();
			AdjustRegion(ref reg);
			mRegion = reg;
		}

		protected virtual void AdjustRegion(ref Region reg)
		{
			reg.MakeEmpty();
			reg.Union(ScreenRectangle);
		}

		public void Refresh()
		{
			Refresh(Region);
		}

		/// <summary>
		/// Asks for the given surface region to be repainted; the request travels up to the root.
		/// </summary>
		public void Refresh(Region region)
		{
			InvalidateRegionEventArgs e = new InvalidateRegionEventArgs(region);
			for (WindowlessControl c = this; c != null; c = c.mParent)
			{
				if (c.Invalidated != null)
					c.Invalidated(c, e);
			}
		}

		/// <summary>
		/// Asks for the given rectangle, in client coordinates, to be repainted.
		/// </summary>
		public void Refresh(Rectangle rectangle)
		{
			Refresh(new Region(ClientToDrawing(ScreenRectangle.Location, rectangle)));
		}

		public void Update()
		{
			for (WindowlessControl c = this; c != null; c = c.mParent)
			{
				if (c.UpdateNow != null)
					c.UpdateNow(c, EventArgs.Empty);
			}
		}
		#endregion

		#region Mouse
		public virtual Cursor Cursor
		{
			get { return mCursor; }
			set { mCursor = value; }
		}

		/// <summary>
		/// Tolerance in pixels of the hit tests of markers and traces.
		/// </summary>
		protected int HitOffset
		{
			get { return mHitOffset; }
			set { mHitOffset = value; }
		}

		/// <summary>
		/// Only selectible controls receive mouse input.
		/// </summary>
		public bool Selectible
		{
			get { return mSelectible; }
			set { mSelectible = value; }
		}

		public bool Selected
		{
			get { return mSelected; }
			set
			{
				if (mSelected != value)
				{
					mSelected = value;
					OnSelectedChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// True while the mouse is over this control.
		/// </summary>
		public bool Pointed
		{
			get { return mPointed; }
		}

		/// <summary>
		/// Point in client coordinates.
		/// </summary>
		protected virtual bool HitTest(Point cursorCoordinates)
		{
			return ClientRectangle.Contains(cursorCoordinates);
		}

		protected virtual void OnMouseDown(MouseEventArgs e)
		{
		}

		protected virtual void OnMouseUp(MouseEventArgs e)
		{
		}

		protected virtual void OnMouseMove(MouseEventArgs e)
		{
		}

		protected virtual void OnMouseEnter(EventArgs e)
		{
		}

		protected virtual void OnMouseLeave(EventArgs e)
		{
		}

		protected virtual void OnSelectedChanged(EventArgs e)
		{
		}

		/// <summary>
		/// Forgets the control under the mouse and any drag in progress.
		/// </summary>
		public void ResetMouse()
		{
			mCapturedControl = null;
			SetPointedControl(null);
		}

		/// <summary>
		/// The topmost visible, enabled and selectible control whose hit test accepts the point
		/// (in this control's client coordinates).
		/// </summary>
		private WindowlessControl FindMouseTarget(Point p)
		{
			if (!mVisible || !mEnabled)
				return null;

			for (int i = mChildControls.Count - 1; i >= 0; i--)
			{
				WindowlessControl child = mChildControls[i];
				Point location = child.Bounds.Location;
				WindowlessControl found = child.FindMouseTarget(new Point(p.X - location.X, p.Y - location.Y));
				if (found != null)
					return found;
			}
			return (mSelectible && HitTest(p)) ? this : null;
		}

		private WindowlessControl FindMouseTarget(MouseEventArgs e)
		{
			return FindMouseTarget(new Point(e.X - Bounds.X, e.Y - Bounds.Y));
		}

		private void SetPointedControl(WindowlessControl target)
		{
			if (target != mPointedControl)
			{
				WindowlessControl old = mPointedControl;
				mPointedControl = target;
				if (old != null)
				{
					old.mPointed = false;
					old.OnMouseLeave(EventArgs.Empty);
				}
				if (target != null)
				{
					target.mPointed = true;
					target.OnMouseEnter(EventArgs.Empty);
				}
			}
		}

		private void UpdateCursor()
		{
			if (mCursorHolder != null)
			{
				WindowlessControl c = mCapturedControl != null ? mCapturedControl : mPointedControl;
				mCursorHolder.Cursor = (c != null && c.Cursor != null) ? c.Cursor : Cursors.Default;
			}
		}

		/// <summary>
		/// The mouse arguments moved into the target's client coordinates.
		/// </summary>
		private static MouseEventArgs ToClient(WindowlessControl target, MouseEventArgs e)
		{
			Point origin = target.ScreenRectangle.Location;
			return new MouseEventArgs(e.Button, e.Clicks, e.X - origin.X, e.Y - origin.Y, e.Delta);
		}

		bool IMouseEventHandler.OnMouseMove(MouseEventArgs e)
		{
			// While a control holds the mouse (between press and release), it gets every move.
			WindowlessControl target = mCapturedControl;
			if (target == null)
			{
				target = FindMouseTarget(e);
				SetPointedControl(target);
			}
			if (target != null)
				target.OnMouseMove(ToClient(target, e));
			UpdateCursor();
			return target != null;
		}

		bool IMouseEventHandler.OnMouseDown(MouseEventArgs e)
		{
			WindowlessControl target = mCapturedControl;
			if (target == null)
			{
				target = FindMouseTarget(e);
				SetPointedControl(target);
			}
			if (target == null)
				return false;

			mCapturedControl = target;
			target.OnMouseDown(ToClient(target, e));
			return true;
		}

		bool IMouseEventHandler.OnMouseUp(MouseEventArgs e)
		{
			WindowlessControl target = mCapturedControl != null ? mCapturedControl : FindMouseTarget(e);
			mCapturedControl = null;
			if (target != null)
				target.OnMouseUp(ToClient(target, e));

			// The mouse may have left the dragged control meanwhile.
			SetPointedControl(FindMouseTarget(e));
			UpdateCursor();
			return target != null;
		}

		bool IMouseEventHandler.OnMouseLeave(EventArgs e)
		{
			if (mCapturedControl == null)
			{
				SetPointedControl(null);
				UpdateCursor();
			}
			return true;
		}

		/// <summary>
		/// A click selects the control under the mouse and unselects the one selected before.
		/// </summary>
		bool IMouseEventHandler.OnClick(EventArgs e)
		{
			if (mSelectedControl != mPointedControl)
			{
				if (mSelectedControl != null)
					mSelectedControl.Selected = false;
				mSelectedControl = mPointedControl;
				if (mSelectedControl != null)
					mSelectedControl.Selected = true;
			}
			return mPointedControl != null;
		}

		bool IMouseEventHandler.OnMouseWheel(MouseEventArgs e)
		{
			return false;
		}

		bool IMouseEventHandler.OnDoubleClick(EventArgs e)
		{
			return false;
		}

		bool IMouseEventHandler.OnMouseHover(EventArgs e)
		{
			return false;
		}
		#endregion
	}
}
