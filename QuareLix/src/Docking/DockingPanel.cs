/*
 * Hosts content in a WinForms panel that the user can drag and drop to become a tab in a
 * TabControl, dock to a side of another control, or float in its own form. Three static registries
 * record which panels live in which tab controls and floating forms, and ParentTabControl and
 * ParentFloatingForm are read from them rather than from fields. A drag runs MouseDown, then
 * MouseMove (once past DragMinimalMove), then MouseUp. Drag hit-tests the screen and draws a
 * preview frame with UpdateDragRect, and Drop calls MakeTabbed, MakeDocked or MakeFloating. Each
 * of those calls EndDockingState first to detach the panel from its old container. Show and Hide
 * toggle the panel together with its splitter, tab page and floating form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuareLix.Docking
{
	public partial class DockingPanel : System.Windows.Forms.Panel
	{

		/// <summary>
		/// NotDragging until a mouse press sets LeftPressed; moving past DragMinimalMove switches
		/// to Dragging, and Drop returns to NotDragging.
		/// </summary>
		private enum DragState { NotDragging, LeftPressed, Dragging }
		/// <summary>
		/// Result of GetDockingSide; None means the point lies inside the margin band of no edge.
		/// </summary>
		private enum Side { None, Top, Right, Left, Bottom }

		private partial class DockingPanelFloatingWindow : System.Windows.Forms.Form
		{
			//
			// Windows messages.
			//
			private const int WM_COMMAND	= 0x0111;
			private const int WM_LBUTTONDOWN= 0x0201;
			private const int WM_LBUTTONUP	= 0x0202;
			private const int WM_NCMOUSEMOVE= 0x00A0;
			private const int WM_NCHITTEST	= 0x0084;
			private const int WM_MOVE	    = 0x0003;
			private const int WM_MOVING	    = 0x0216;
			private const int WM_WINDOWPOSCHANGING=0x0046;
			

			//
			// Message - Command Windows WM_COMMAND with ID HT - HiTtest message
			//
			private const int HTERROR		= -2;
			private const int HTTRANSPARENT	= -1;
			private const int HTNOWHERE		= 0;
			private const int HTCLIENT		= 1;
			private const int HTCAPTION		= 2;
			private const int HTSYSMENU		= 3;
			private const int HTGROWBOX		= 4;
			private const int HTSIZE		= 4;
			private const int HTMENU		= 5;
			private const int HTHSCROLL		= 6;
			private const int HTVSCROLL		= 7;
			private const int HTMINBUTTON	= 8;
			private const int HTMAXBUTTON	= 9;
			private const int HTLEFT		= 10;
			private const int HTRIGHT		= 11;
			private const int HTTOP			= 12;
			private const int HTTOPLEFT		= 13;
			private const int HTTOPRIGHT	= 14;
			private const int HTBOTTOM		= 15;
			private const int HTBOTTOMLEFT	= 16;
			private const int HTBOTTOMRIGHT	= 17;
			private const int HTBORDER		= 18;
			private const int HTREDUCE		= 8;
			private const int HTZOOM		= 9;
			private const int HTSIZEFIRST	= 10;
			private const int HTSIZELAST	= 17;
			private const int HTOBJECT		= 19;
			private const int HTCLOSE		= 20;
			private const int HTHELP		= 21;


			private DockingPanel mOwner;
			private Point mLastPos;

		}

		//
		// Properties
		//

		public Form ParentForm
		{
			// Goes through SetParentForm, which ignores null, so once set the parent form cannot
			// be cleared through this property.
			get { return mParentForm; }
			set { SetParentForm( value ); }
		}

		[Browsable(false)]
		public bool Hidden
		{
			// Set true by Hide and false by Show; CanHideFloatingForm reads it for every panel
			// registered in a floating form.
			get { return mbHidden; }
		}

		[Browsable(false)]
		private TabControl ParentTabControl
		{
			// Not stored in a field: each read scans the tab control registry and returns null
			// when no list contains this panel.
			get { return GetRegisteredParentTabControl( this ); }
			set 
			{
				// Reassigning to another control first removes the entry under the old one;
				// assigning null only unregisters, and assigning the same control again adds
				// nothing because registration skips duplicates.
				TabControl oldParent = ParentTabControl; 

				if ( oldParent != null && oldParent != value )
				{
					UnregisterFromParentTabControl( oldParent, this );
				}

				if ( value != null )
				{
					RegisterAsTabControlChild( value, this );
				}
			}
		}

		[Browsable(false)]
		private Form ParentFloatingForm
		{
			get { return GetRegisteredParentFloatingWindow( this ); }
			set 
			{
				// Besides the registry entry, the Closing subscription moves with the form, so
				// only the current floating form's closing reaches FloatingFormClosing.
				Form oldParent = ParentFloatingForm; 

				if ( oldParent != null && oldParent != value )
				{
					UnregisterFromParentFloatingWindow( oldParent, this );
					oldParent.Closing -= FloatingFormClosing;
				}

				if ( value != null )
				{
					RegisterAsFloatingWindowChild( value, this );
					value.Closing += FloatingFormClosing;
				}
			}
		}

		private bool Initialized
		{
			// Becomes true after Initialize has run AdjustState once.
			get { return mbInitialized; }
		}

		private DockingPanelHeader labelHeader;
		private bool mbInitialized = false;
		private bool mbHidden = false;

		[Browsable(true)]
		[Category("Header")]
		public DockingPanelHeader Header
		{
			get { return labelHeader; }
		}

		[Category("Header")]
		[Browsable(true)]
		public string Text
		{
			get { return labelHeader.Text; }
			set
			{
				// Keeps the header caption and the tab caption in step when the panel is tabbed.
				if ( labelHeader != null ) 
					labelHeader.Text = value;
				if ( mTabPage != null )
					mTabPage.Text = value;
			}
		}

		/// <summary>
		/// Mouse position at press time, relative to the control that got the press (the panel or
		/// its tab control); used for the move threshold and as the grab offset of the floating
		/// frame.
		/// </summary>
		Point mPickPoint;
		DragState mDragState = DragState.NotDragging;
		/// <summary>
		/// Screen rectangle of the frame currently drawn; because the frame is reversible, drawing
		/// the same rectangle again erases it.
		/// </summary>
		Rectangle mLastDragRect;
		/// <summary>
		/// Example with 4: press at (10,10); moving to (14,10) does not start a drag, (15,10) does.
		/// </summary>
		int mDragMinMove = 4;
		Color mDragMarkerColor = Color.ForestGreen;
		/// <summary>
		/// Assigned only by the DragMarkerColor setter; UpdateDragRect passes it when erasing the
		/// previous frame.
		/// </summary>
		Color mDragMarkerColorRev;

		[Browsable(true)]
		[Category("Dragging")]
		public int DragMinimalMove
		{
			get { return mDragMinMove; }
			set { mDragMinMove = value; }
		}

		[Browsable(true)]
		[Category("Dragging")]
		public Color DragMarkerColor
		{
			get { return mDragMarkerColor; }
			set 
			{
				mDragMarkerColor = value;
				// Each channel is bitwise inverted, so ForestGreen (34,139,34) gives (221,116,221)
				// with full alpha.
				mDragMarkerColorRev = Color.FromArgb(
					(int) ((byte) ~mDragMarkerColor.R),
					(int) ((byte) ~mDragMarkerColor.G),
					(int) ((byte) ~mDragMarkerColor.B)); 
			}
		}


		/// <summary>
		/// Static, so one margin applies to every panel: distance in pixels from a target edge
		/// within which GetDockingSide reports that edge.
		/// </summary>
		static int mInsertMargin = 20;

		[Browsable(true)]
		[Category("Dragging")]
		public static int InsertionPositionMargin
		{
			get { return mInsertMargin; }
			set { mInsertMargin = value; }
		}

		public bool IsBeingDragged
		{
			// True only between BeginDrag and Drop, not while the button is merely pressed.
			get { return mDragState == DragState.Dragging; }
		}

		TabPage mTabPage = null;
		Form mParentForm = null;
		DockingState mDockState = DockingState.None;
		/// <summary>
		/// Drop target picked by the latest Drag; null at drop time makes the panel float.
		/// </summary>
		Control mPointedControl = null;
		DockStyle mPointedDockStyle = DockStyle.None;
		/// <summary>
		/// Index of the tab header under the cursor, or -1, which makes MakeTabbed append the page
		/// at the end.
		/// </summary>
		int miPointedTab = -1;
		/// <summary>
		/// Index recorded by Hide before the tab page is removed, so Show can put it back at the
		/// same place.
		/// </summary>
		int mPreviousTabPosition = 0;


		public DockingState ControlState
		{
			get { return mDockState; }
		}

		//
		// Static member
		//


		// Key: TabControl, Value: ArrayList of child DockingPanels
		private static Hashtable mGlobalTabControlRegister = new Hashtable();

		// All registered DockingPanels
		private static ArrayList mGlobalDockingPanelRegister = new ArrayList();

		// Key: floating Form, Value: ArrayList of child DockingPanels
		private static Hashtable mGlobalFloatingWindowRegister = new Hashtable();




		//
		// Event-Delegation
		//

		public event EventHandler Closed;
		public event EventHandler Shown;


		//
		// EventHandler
		//

		EventHandler ClickEventHandler;
		
		/// <summary>
		/// SetTabPage and the hook methods add and remove these same delegate instances; removal
		/// only takes effect when the identical instance is passed.
		/// </summary>
		MouseEventHandler MouseMoveEventHandler;
		MouseEventHandler MouseUpEventHandler;
		MouseEventHandler MouseDownEventHandler;
		MouseEventHandler TabControlMouseDownEventHandler;

		EventHandler GeneralGotFocusEventHandler;
		EventHandler GeneralLostFocusEventHandler;
		ControlEventHandler GeneralControlAddedEventHandler;
		ControlEventHandler GeneralControlRemovedEventHandler;

		CancelEventHandler FloatingFormClosing;


		/// <summary>
		/// Removes the panel from the global list used by InitializeDockingPanelSystem.
		/// </summary>
		~DockingPanel()
		{
			Unregister( this );
		}

		#region "Component Designer generierter Code"

		/// <summary>
		/// Builds the header docked at the top, 22 pixels high, with its close button wired to
		/// Hide.
		/// </summary>
		private void InitializeComponent ()
		{
			this.labelHeader = new DockingPanelHeader ();
			this.labelHeader.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// labelHeader
			// 
			this.labelHeader.Dock = DockStyle.Top;
			this.labelHeader.Location = new Point (0, 0);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new Size (292, 22);
			this.labelHeader.TabIndex = 0;
			this.labelHeader.Text = "Docking Panel";
			this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelHeader.CloseClick += new EventHandler(this.labelHeader_CloseClick);
			// 
			// DockingPanel
			// 
			this.ClientSize = new Size (292, 266);
			this.Controls.Add (this.labelHeader);
			this.Name = "DockingPanel";
			this.labelHeader.ResumeLayout (false);
			this.ResumeLayout (false);
		}

		#endregion

		/// <summary>
		/// Guards AdjustState so repeated calls run it only once.
		/// </summary>
		private void Initialize()
		{
			if ( !Initialized )
			{
				AdjustState();

				mbInitialized = true;
			}
		}



		/// <summary>
		/// Initializes every panel in the global register that has not been initialized; panels
		/// reach that list only through Register.
		/// </summary>
		public static void InitializeDockingPanelSystem()
		{
			foreach ( DockingPanel panel in mGlobalDockingPanelRegister )
			{
				if ( !panel.Initialized )
				{
					panel.Initialize();
				}
			}
		}

		public void Show()
		{
			Visible = true;
			mbHidden = false;

			Splitter splitter = GetAssociatedSplitter( this );
			if ( splitter != null )
				splitter.Visible = true;

			if ( ControlState == DockingState.Tabbed && mTabPage != null )
			{
				TabControl tabControl = GetRegisteredParentTabControl( this );

				if ( tabControl != null )
				{
					// Reinserts the page at its old index; if fewer tabs now exist, MakeTabbed's
					// insertion loop ends at once and the page goes to the end.
					MakeTabbed( tabControl, mPreviousTabPosition );
					tabControl.Show();

					splitter = GetAssociatedSplitter( tabControl );
					if ( splitter != null )
						splitter.Show();
				}

				mTabPage.Show();
			}

			// A floating panel also reshows its form, which Hide may have hidden.
			Form form = ParentFloatingForm;
			if ( form != null )
				form.Show();

			OnShow( EventArgs.Empty );
		}


		public void Hide()
		{
			Visible = false;
			mbHidden = true;

			Splitter splitter = GetAssociatedSplitter( this );
			if ( splitter != null )
				splitter.Visible = false;

			if ( ControlState == DockingState.Tabbed )
			{
				TabControl tabControl = ParentTabControl;

				mTabPage.Hide();
				// The index must be read before Remove, since afterwards the page is no longer in
				// the collection.
				mPreviousTabPosition = tabControl.TabPages.IndexOf( mTabPage );
				tabControl.TabPages.Remove( mTabPage );

				// An empty tab control and its splitter are hidden, not removed, so a later Show
				// can reuse them.
				if ( tabControl.TabCount == 0 )
				{
					tabControl.Hide();

					splitter = GetAssociatedSplitter( tabControl );
					if ( splitter != null )
						splitter.Hide();
				}
			}

			Form form = ParentFloatingForm;
			// The floating form is hidden only when every panel registered for it is hidden.
			if ( form != null && CanHideFloatingForm( form ) )
				form.Hide();

			// Hiding raises Closed; there is no separate close path.
			OnClose( EventArgs.Empty );
		}


		protected virtual void OnClose( EventArgs e )
		{
			if ( Closed != null )
			{
				Closed( this, e ); 
			}
		}

		protected virtual void OnShow( EventArgs e )
		{
			if ( Shown != null )
			{
				Shown( this, e ); 
			}
		}

		//
		// Internal function
		//

		public void SetParentForm( Form form )
		{
			// Null is ignored, keeping any earlier parent form.
			if ( form != null )
			{
				mParentForm = form;
			}
		}

		/// <summary>
		/// Moves the mouse and click subscriptions from the old tab page and its tab control to the
		/// new ones; with an existing page and a null argument nothing changes.
		/// </summary>
		private void SetTabPage( TabPage page )
		{
			bool	bPerformNewPage = false;

			if ( mTabPage != null )
			{
				if ( page != null )
				{
					if ( mTabPage.Parent != null )
					{
						( (TabControl) mTabPage.Parent ).MouseDown -= TabControlMouseDownEventHandler;
						( (TabControl) mTabPage.Parent ).MouseUp -= MouseUpEventHandler;
						( (TabControl) mTabPage.Parent ).MouseMove -= MouseMoveEventHandler;
					}

					mTabPage.Click -= ClickEventHandler;

					bPerformNewPage = true;
				}
			}
			else
			{
				bPerformNewPage = true;
			}


			if ( bPerformNewPage )
			{
				mTabPage = page;

				// A page already inside a tab control registers it as parent and hooks its mouse
				// events so a drag can start from the tab header.
				if ( mTabPage.Parent != null )
				{
					ParentTabControl = (TabControl) mTabPage.Parent;

					( (TabControl) mTabPage.Parent ).MouseDown += TabControlMouseDownEventHandler;
					( (TabControl) mTabPage.Parent ).MouseUp += MouseUpEventHandler;
					( (TabControl) mTabPage.Parent ).MouseMove += MouseMoveEventHandler;
				}

				mTabPage.Click += ClickEventHandler;
			}
		}

		/// <summary>
		/// Adopts the active form as parent form when none is set, and detects the panel being
		/// placed alone, fill-docked, in a TabPage, which it then adopts as its tab page in Tabbed
		/// state.
		/// </summary>
		private void AdjustState()
		{
			{
				
				if ( mParentForm == null )
				{
					if ( Form.ActiveForm != null )
					{
						mParentForm = Form.ActiveForm;
					}
				}

				//
				// Try to determine the Tabbing state
				//

				if ( 
					Dock == DockStyle.Fill && 
					Parent != null && 
					Parent is TabPage && 
					Parent.Controls.Count == 1 )
				{
					// Adopting only a different page keeps repeated layout passes from redoing the
					// work.
					if ( mTabPage != Parent )
					{
						SetTabPage( (TabPage) Parent );
						// Copies the header text onto the tab caption.
						Parent.Text = Text;
						mDockState = DockingState.Tabbed;
					}
				}
			}
		}

		private void RepositionHeader()
		{
			labelHeader.SendToBack();
		}

		/// <summary>
		/// Owned forms, which include floating windows, are searched before the main form, so a
		/// floating window over the main form wins the hit test.
		/// </summary>
		private Control GetPointedControl( Point pt )
		{
			Control			result = null;
			Form			form = mParentForm;

			
			if ( form != null )
			{
				foreach ( Form		ownedForm in form.OwnedForms )
				{
					result = GetPointedControl( ownedForm, pt );
					if ( result != null ) break;
				}

				if ( result == null )
				{
					result = GetPointedControl( form, pt );
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the deepest visible control under the screen point that can accept an insertion,
		/// skipping this panel and its own children; tab controls are searched through their pages,
		/// other controls through their Controls.
		/// </summary>
		private Control GetPointedControl( Control parent, Point pt )
		{
			Control			result = null;

			if ( parent != null && parent != this ) 
			{
				// The panel's own container is skipped when the panel is its only child, so a lone
				// panel is not offered a drop onto its own tab page or form.
				if ( parent != Parent || Parent.Controls.Count != 1 )
				{
					if ( parent.Visible )
					{
						if ( GetControlScreenRectangle( parent ).Contains( pt ) )
						{
							if ( parent.Parent == null || parent.Parent != this )
							{
								if ( typeof( TabControl ).IsAssignableFrom( parent.GetType() ) ) 
								{
									foreach ( TabPage child in ( (TabControl) parent ).TabPages )
									{
										if ( ( result = GetPointedControl( child, pt ) ) != null )
											break;
									}
								}
								else 
								{
									foreach ( Control child in parent.Controls )
									{
										if ( ( result = GetPointedControl( child, pt ) ) != null )
											break;
									}
								}

								// With no suitable descendant, the container itself becomes the
								// target if its type allows insertion.
								if ( result == null && IsInsertionPossible( parent ) )
								{
									result = parent;
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Tab rectangles are client coordinates of the tab control, so each is shifted by the
		/// control's screen origin before testing; returns -1 when no header contains the point.
		/// </summary>
		private static int GetPointedTab( TabControl tc, Point screenPoint )
		{
			int result = -1;
			
			for ( int i = 0; i < tc.TabPages.Count; i++ )
			{
				Rectangle	tabRect = tc.GetTabRect( i );
				Point		screenOrigin = tc.PointToScreen( new Point( 0, 0 ) );

				tabRect.Offset( screenOrigin.X, screenOrigin.Y );

				if ( tabRect.Contains( screenPoint ) )
				{
					result = i;
					break;
				}
			}

			return result;
		}

		private static Rectangle GetTabScreenRectangle( TabControl tc, int iTabIndex )
		{
			Rectangle tabRect = tc.GetTabRect( iTabIndex );
			Point screenOrigin = tc.PointToScreen( new Point( 0, 0 ) );

			tabRect.Offset( screenOrigin.X, screenOrigin.Y );

			return tabRect;
		}

		/// <summary>
		/// Translates the side found within the insertion margin into a DockStyle; None for points
		/// in the interior or a null control.
		/// </summary>
		private static DockStyle GetInsertionDockStyle( Control pointedControl, Point scrPt )
		{
			DockStyle	dockStyle = DockStyle.None;

			if ( pointedControl != null )
			{
				switch ( GetDockingSide( GetControlScreenRectangle( pointedControl ), scrPt ) )
				{
					case Side.Top :
						dockStyle = DockStyle.Top;
						break;
					case Side.Left :
						dockStyle = DockStyle.Left;
						break;
					case Side.Right :
						dockStyle = DockStyle.Right;
						break;
					case Side.Bottom :
						dockStyle = DockStyle.Bottom;
						break;
				}
			}

			return dockStyle; 
		}

		/// <summary>
		/// Top is tested first, then right, left and bottom. With rect (0,0,200,100) and margin 20:
		/// (190,10) gives Top, (190,50) Right, (100,90) Bottom, (100,50) None.
		/// </summary>
		private static Side GetDockingSide( Rectangle rect, Point pt )
		{
			Side result = Side.None;

			if ( pt.Y <= rect.Top + InsertionPositionMargin )
			{
				result = Side.Top;
			}
			else if ( pt.X >= rect.Right - InsertionPositionMargin )
			{
				result = Side.Right;
			}
			else if ( pt.X <= rect.Left + InsertionPositionMargin )
			{
				result = Side.Left;
			}
			else if ( pt.Y >= rect.Bottom - InsertionPositionMargin )
			{
				result = Side.Bottom;
			}

			return result;
		}

		/// <summary>
		/// Computes the preview strip inside the target rectangle from this panel's size. Panel
		/// 100x300 on a 600x400 target: Top gives height min(400/3, 300) = 133; Left keeps width
		/// 100 since the tall panel is narrower than the target; Right is the same strip shifted by
		/// 500. Other styles return the rectangle unchanged.
		/// </summary>
		private Rectangle GetInsertionRectangle( Rectangle rect, DockStyle dockStyle )
		{
			Rectangle result = rect;
			int		dockSize = Height;
			int		otherDockSize = Width;
			bool	refVertically = Height > Width;

			switch ( dockStyle )
			{
				case DockStyle.Top:
					if ( refVertically || Height > rect.Height )
						dockSize = Math.Min( result.Height / 3, Height );
					result.Height = dockSize;
					break;

				case DockStyle.Right:
					if ( !refVertically || Width > rect.Width )
						otherDockSize = Math.Min( otherDockSize, result.Width / 4 );

					result.Offset( result.Width - otherDockSize, 0 );
					result.Width = otherDockSize;
					break;

				case DockStyle.Left:
					if ( !refVertically || Width > rect.Width )
						otherDockSize = Math.Min( result.Width / 4, Width );

					result.Width = otherDockSize;
					break;

				case DockStyle.Bottom:
					if ( refVertically || Height > rect.Height )
						dockSize = Math.Min( dockSize, result.Height / 3 );

					result.Offset( 0, result.Height - dockSize );
					result.Height = dockSize;
					break;
			}
			
			return result;
		}

		/// <summary>
		/// Location is relative to the parent's client area, so it is converted with the parent's
		/// PointToScreen; a control without parent, such as a top-level form, already has Bounds in
		/// screen coordinates.
		/// </summary>
		private static Rectangle GetControlScreenRectangle( Control pointedControl )
		{
			Rectangle result = pointedControl.Bounds;

			if ( pointedControl.Parent != null )
			{
				result = new Rectangle( 
					pointedControl.Parent.PointToScreen( pointedControl.Location ),
					pointedControl.Size );
			}

			return result;
		}

		/// <summary>
		/// Accepts forms, panels (DockingPanel included), tab pages and tab controls, but never a
		/// form registered as floating window.
		/// </summary>
		private static bool IsInsertionPossible( Control pointedControl )
		{
			bool result = false;
			Type[] compatibleTypes = new Type[] { typeof( Form ), typeof( Panel ), typeof( TabPage ), typeof ( TabControl ), typeof ( DockingPanel ) };

			if ( pointedControl != null && !mGlobalFloatingWindowRegister.ContainsKey( pointedControl ) )
			{
				foreach ( Type t in compatibleTypes )
				{
					if ( t.IsAssignableFrom( pointedControl.GetType() ) )
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Switches to Dragging and draws the first frame at once instead of waiting for the next
		/// move.
		/// </summary>
		private void BeginDrag()
		{
			if ( mDragState != DragState.Dragging )
			{
				mDragState = DragState.Dragging;
				Drag();
			}
		}

		/// <summary>
		/// Picks the drop target under the cursor and redraws the preview only when the target
		/// changes: a tab control shows its pointed tab or whole area, another DockingPanel its
		/// whole area, an insertable control the strip for the edge under the cursor, and anything
		/// else a floating frame.
		/// </summary>
		private void Drag()
		{
			Point mousePos = Cursor.Position;

			if ( mDragState == DragState.Dragging )
			{
				Control pointedControl = GetPointedControl( mousePos );

				if ( pointedControl != null && typeof( TabControl ).IsAssignableFrom( pointedControl.GetType() ) )
				{
					TabControl pointedTabControl = (TabControl) pointedControl;
					int		pointedTab = GetPointedTab( pointedTabControl, mousePos );

					if ( pointedTab != miPointedTab || mPointedControl == null || pointedControl != mPointedControl )
					{
						mPointedControl = pointedControl;
						miPointedTab = pointedTab;

						if ( pointedTab >= 0 )
						{
							// The frame covers just the tab header, meaning the page will be
							// inserted at that index.
							UpdateDragRect( GetTabScreenRectangle( pointedTabControl, pointedTab ) );
						}
						else
						{
							UpdateDragRect( GetControlScreenRectangle( mPointedControl ) );
						}
					}
				}
				else if ( pointedControl != null && typeof( DockingPanel ).IsAssignableFrom( pointedControl.GetType() ) )
				{
					if ( 
						mPointedControl == null ||
						pointedControl != mPointedControl )
					{
						mPointedControl = pointedControl;
						// Dropping on another panel tabs with it, so no dock style applies.
						mPointedDockStyle = DockStyle.None;
						UpdateDragRect( GetControlScreenRectangle( mPointedControl ) );
					}
				}
				else
				{
					if ( 
						pointedControl != null && 
						IsInsertionPossible( pointedControl ) )
					{
						DockStyle newDockStyle = GetInsertionDockStyle( pointedControl, mousePos );
						if ( newDockStyle != DockStyle.None )
						{
							// Once this control is the target, moving to another of its edges
							// keeps the earlier style and frame.
							if ( mPointedControl != null && pointedControl == mPointedControl )
							{
								return;
							}

							mPointedControl = pointedControl;
							mPointedDockStyle = newDockStyle;
							UpdateDragRect( 
								GetInsertionRectangle( 
									GetControlScreenRectangle( mPointedControl ), 
									newDockStyle ) );
						}
						else
						{
							mPointedControl = null;
							miPointedTab = -1;
							// Floating frame keeps the grab offset: cursor (500,300), pick point
							// (40,10), panel 200x150 give (460,290,200,150).
							UpdateDragRect( 
								new Rectangle( 
									mousePos.X - mPickPoint.X, 
									mousePos.Y - mPickPoint.Y, 
									Width, 
									Height ) );
						}
					}
					else
					{
						mPointedControl = null;
						miPointedTab = -1;
						UpdateDragRect( 
							new Rectangle( 
								mousePos.X - mPickPoint.X, 
								mousePos.Y - mPickPoint.Y, 
								Width, 
								Height ) );
					}
				}
			}
		}

		/// <summary>
		/// The state is reset before UpdateDragRect so the call only erases the last frame, then
		/// the panel moves to the chosen target.
		/// </summary>
		private void Drop()
		{
			DragState oldState = mDragState;
			mDragState = DragState.NotDragging;

			if ( oldState == DragState.Dragging )
			{
				// Copied because UpdateDragRect zeroes the stored size once the state is no longer
				// Dragging.
				Rectangle toDisplayRect = mLastDragRect;
				UpdateDragRect( mLastDragRect );

				if ( mPointedControl != null && mPointedControl != this )
				{
					if ( typeof( TabControl ).IsAssignableFrom( mPointedControl.GetType() ) )
					{
						TabControl oldParentTabControl = ParentTabControl;

						// Dropping a sole tab onto its own tab control would only tear down and
						// rebuild the same layout, so nothing is done.
						if ( oldParentTabControl != null && 
							oldParentTabControl.GetType().IsAssignableFrom( mPointedControl.GetType() ) &&
							(TabControl) mPointedControl == oldParentTabControl &&
							oldParentTabControl.TabPages.Count == 1 )
						{
							// Do not change anything
						}
						else
						{
							MakeTabbed( (TabControl) mPointedControl, miPointedTab );
						}
					}
					else if ( typeof( DockingPanel ).IsAssignableFrom( mPointedControl.GetType() ) )
					{
						MakeTabbed( (DockingPanel) mPointedControl );
					}
					else
					{
						MakeDocked( mPointedControl, mPointedDockStyle );
					}
				}
				else
				{
					// Without target the panel floats at the position and size of the last drawn
					// frame.
					MakeFloating( toDisplayRect );
				}
			}

			// Cleared so the next drag starts without a remembered target.
			mPointedControl = null;
			miPointedTab = -1;
		}

		//
		// Public state changing methods
		//

		private void MakeTabbed( DockingPanel newParent )
		{
			// Joins the target's floating form, turns the target into a tab control if needed, and
			// appends this panel as a new tab.
			if ( newParent != null )
			{
				ParentFloatingForm = newParent.ParentFloatingForm;
				TabControl tabControl = newParent.MakeTabbed();
				MakeTabbed( tabControl, -1 );
			}
		}

		private TabControl MakeTabbed()
		{
			// Already tabbed panels return their current tab control unchanged.
			TabControl	result = ParentTabControl;

			if ( ControlState != DockingState.Tabbed )
			{
				// A new bottom-aligned tab control takes this panel's place and index in its
				// parent, then the panel moves into it.
				result = new TabControl ();
				result.Alignment = TabAlignment.Bottom;

				DockingPanel.SubstituteControlInParent( Parent, result, this );
				MakeTabbed( result, -1 );
			}

			return result;
		}

		/// <summary>
		/// Replaces oldControl by newControl at the same index, copying Dock and size; index order
		/// matters for dock layout. Controls [A,B,C,D] with B replaced by N become [A,N,C,D]: B and
		/// everything after it are removed, and N, C, D are re-added in that order.
		/// </summary>
		private static void SubstituteControlInParent( Control parent, Control newControl, Control oldControl )
		{
			if ( parent != null && newControl != null && oldControl != null && parent.Controls.Contains( oldControl ) )
			{
				parent.SuspendLayout();

				newControl.Dock = oldControl.Dock;
				newControl.Width = oldControl.Width;
				newControl.Height = oldControl.Height;

				int subIndex = parent.Controls.IndexOf( oldControl );
				Control[] controlList = new Control[ parent.Controls.Count - subIndex ];
				int addCtrl = 0;

				controlList[addCtrl++] = newControl;
				parent.Controls.RemoveAt( subIndex );

				while ( parent.Controls.Count > subIndex )
				{
					controlList[addCtrl++] = parent.Controls[ subIndex ];
					parent.Controls.RemoveAt( subIndex );
				}

				parent.Controls.AddRange( controlList );
				parent.ResumeLayout();
			}
		}

		private void MakeTabbed( TabControl newParent, int iTabPosition )
		{
			if ( newParent != null )
			{
				// Detaches the panel from its old container before it is put into a page.
				EndDockingState( DockingState.Tabbed, newParent );

				if ( mTabPage == null )
				{
					SetTabPage( new TabPage ( Text ) );
				}

				if ( iTabPosition < 0 )
				{
					if ( !newParent.TabPages.Contains( mTabPage ) )
					{
						newParent.TabPages.Add( mTabPage );
					}
				}
				else
				{
					// swap positions

					if ( newParent.TabPages.Contains( mTabPage ) )
					{
						newParent.TabPages.Remove( mTabPage );
					}

					// Inserts at an index by taking out every page from that index on, adding this
					// page, and re-adding the rest: [P0,P1,P2] at 1 gives [P0,new,P1,P2].
					ArrayList list = new ArrayList();

					newParent.SuspendLayout();
					
					while ( newParent.TabCount > iTabPosition )
					{
						list.Add( newParent.TabPages[iTabPosition] );
						newParent.TabPages.RemoveAt( iTabPosition );
					}

					newParent.TabPages.Add( mTabPage );

					while ( list.Count > 0 )
					{
						newParent.TabPages.Add( (TabPage) list[0] );
						list.RemoveAt( 0 );
					}

					newParent.SelectedTab = mTabPage;

					newParent.ResumeLayout( true );
				}

				if ( !mTabPage.Controls.Contains( this ) )
				{
					mTabPage.Controls.Add( this );
				}

				// Registration makes ParentTabControl and IsTabControlFreeOfChilds see this panel.
				RegisterAsTabControlChild( newParent, this );

				Dock = DockStyle.Fill;

				newParent.SelectedTab = mTabPage;

				mDockState = DockingState.Tabbed;
			}
		}

		/// <summary>
		/// Detaches the panel from its current surroundings: removes it and its splitter from the
		/// parent, drops its page from the old tab control, collapses a tab control left with one
		/// panel back into that panel, and tidies or hides a form left empty.
		/// </summary>
		private void EndDockingState( DockingState newState, Control newParent )
		{
			Form oldForm = null;

			//
			// Delete the old surroundings
			//

			if ( Parent != null && Parent.Controls.Contains( this ) )
			{
				// The splitter is found by its position just before the panel, so it must be
				// looked up before the panel is removed.
				Splitter s = GetAssociatedSplitter( this );
				if ( s != null && Parent.Controls.Contains( s ) )
				{
					Parent.Controls.Remove( s );
				}

				if ( typeof( Form ).IsAssignableFrom( Parent.GetType() ) )
				{
					oldForm = (Form) Parent;
				}

				Parent.Controls.Remove( this );
			}

			if ( mTabPage != null )
			{
				TabPage page = mTabPage;
				// Clearing the field does not affect the lookup below, which reads the registry.
				mTabPage = null;

				TabControl oldTabControl = ParentTabControl;

				if ( oldTabControl != null )
				{
					oldTabControl.TabPages.Remove( page );
					switch ( oldTabControl.TabPages.Count )
					{
						case 0:
							//
							// No tab-page left; remove tab control
							//
							if ( typeof( Form ).IsAssignableFrom( oldTabControl.Parent.GetType() ) )
							{
								oldForm = (Form) oldTabControl.Parent;
							}

							Splitter splitter = GetAssociatedSplitter( oldTabControl );

							// The tab control is removed only when no panel is registered for it;
							// hidden panels stay registered, so their tab control is just hidden.
							if ( IsTabControlFreeOfChilds( oldTabControl ) )
							{
								oldTabControl.Parent.Controls.Remove( oldTabControl );
								if ( splitter != null )
								{
									splitter.Parent.Controls.Remove( splitter );
								}

								ParentTabControl = null;
							}
							else
							{
								oldTabControl.Visible = false;

								if ( splitter != null )
								{
									splitter.Visible = false;
								}
							}
							break;
						case 1:
							//
							// One Tab-Page left: 
							if ( newState != DockingState.Tabbed || newParent == null || newParent != oldTabControl )
							{
								// Remove Tab control if only one tab page is left
								TabPage lastPage = oldTabControl.TabPages[0];

								if ( lastPage.Controls.Count == 1 && typeof( DockingPanel ).IsAssignableFrom( lastPage.Controls[0].GetType() ) )
								{
									if ( typeof( Form ).IsAssignableFrom( oldTabControl.Parent.GetType() ) )
									{
										oldForm = (Form) oldTabControl.Parent;
									}

									DockingPanel child = (DockingPanel) lastPage.Controls[0];

									DockingPanel.SubstituteControlInParent( oldTabControl.Parent, child, oldTabControl );

									// Clears this moving panel's registration; the remaining
									// child's page and state fields are reset directly.
									ParentTabControl = null;
									child.mTabPage = null;
									child.mDockState = DockingState.Docked;
								}
							}
							break;
					}
				}
			}

			if ( oldForm != null )
			{
				// After the splitters go, the count check below sees just the remaining control.
				if ( oldForm.Controls.Count == 2 )
				{
					// Just a splitter left => remove the splitters
					RemoveSplitters( oldForm );
				}

				if ( oldForm.Controls.Count == 1 )
				{
					// There is just one panel left in the floating form
					Control remainingControl = oldForm.Controls[0];

					if ( IsInsertionPossible( remainingControl ) )
					{
						// The last control in the form fills it.
						remainingControl.Dock = DockStyle.Fill;
					}

					if ( oldForm == ParentFloatingForm && remainingControl.GetType().IsAssignableFrom( typeof( DockingPanel ) ) )
					{
						DockingPanel otherDockingPanel = (DockingPanel) remainingControl;
						otherDockingPanel.mDockState = DockingState.Floating;
						otherDockingPanel.ParentFloatingForm = oldForm;
					}
				}

				// Remove the old form
				if ( oldForm.Controls.Count == 0 )
				{
					// An empty form is hidden and no longer owned by the main form, so
					// GetPointedControl stops searching it.
					oldForm.Hide();
					mParentForm.RemoveOwnedForm( oldForm );
				}
			}
		}

		//
		// Static state utility functions
		//

		private static Splitter GetAssociatedSplitter( Control control )
		{
			// The associated splitter is the control right before this one in the parent's
			// Controls: in [X, Splitter, Panel] the panel's splitter is at index 1.
			Splitter result = null;

			if ( control != null && control.Parent != null )
			{
				Control parent = control.Parent;
				int i = parent.Controls.IndexOf( control );

				if ( 
					i > 0 && 
					parent.Controls[i-1].GetType().IsAssignableFrom( typeof( Splitter ) ) )
				{
					result = (Splitter) parent.Controls[i-1];
				}
			}

			return result;
		}

		private static void Register( DockingPanel panel )
		{
			// The list never holds a panel twice.
			if ( !mGlobalDockingPanelRegister.Contains( panel ) )
			{
				mGlobalDockingPanelRegister.Add( panel );
			}

		}

		private static void Unregister( DockingPanel panel )
		{
			if ( mGlobalDockingPanelRegister.Contains( panel ) )
			{
				mGlobalDockingPanelRegister.Remove( panel );
			}
		}

		/// <summary>
		/// True when the tab control has no registry entry; entries vanish when their last child
		/// unregisters.
		/// </summary>
		private static bool IsTabControlFreeOfChilds( TabControl tabControl )
		{
			bool	result = true;

			if ( mGlobalTabControlRegister.Contains( tabControl ) )
			{
				result = false;
			}

			return result;
		}

		private static void RegisterAsTabControlChild( TabControl parent, DockingPanel child )
		{
			// The child list is created on first use; duplicates are skipped.
			if ( !mGlobalTabControlRegister.Contains( parent ) )
			{
				mGlobalTabControlRegister.Add( parent, new ArrayList() );
			}

			ArrayList childList = (ArrayList) mGlobalTabControlRegister[parent];
			if ( !childList.Contains( child ) )
			{
				childList.Add( child );
			}
		}

		private static void UnregisterFromParentTabControl( TabControl parent, DockingPanel child )
		{
			if ( mGlobalTabControlRegister.Contains( parent ) )
			{
				ArrayList childList = (ArrayList) mGlobalTabControlRegister[parent];
				if ( childList.Contains( child ) )
				{
					childList.Remove( child );
				}

				// Removing empty lists keeps key presence meaning at least one registered child.
				if ( childList.Count == 0 )
				{
					mGlobalTabControlRegister.Remove( parent );
				}
			}
		}

		private static TabControl GetRegisteredParentTabControl( DockingPanel child )
		{
			TabControl	result = null;

			// Linear scan; the first list containing the child decides.
			foreach ( TabControl parent in mGlobalTabControlRegister.Keys )
			{
				ArrayList childList = (ArrayList) mGlobalTabControlRegister[parent];
				if ( childList.Contains( child ) )
				{
					result = parent;
					break;
				}
			}

			return result;
		}

		private static void RegisterAsFloatingWindowChild( Form parent, DockingPanel child )
		{
			// Same scheme as the tab control registry, keyed by floating form.
			if ( !mGlobalFloatingWindowRegister.Contains( parent ) )
			{
				mGlobalFloatingWindowRegister.Add( parent, new ArrayList() );
			}

			ArrayList childList = (ArrayList) mGlobalFloatingWindowRegister[parent];
			if ( !childList.Contains( child ) )
			{
				childList.Add( child );
			}
		}

		private static void UnregisterFromParentFloatingWindow( Form parent, DockingPanel child )
		{
			if ( mGlobalFloatingWindowRegister.Contains( parent ) )
			{
				ArrayList childList = (ArrayList) mGlobalFloatingWindowRegister[parent];
				if ( childList.Contains( child ) )
				{
					childList.Remove( child );
				}

				// Empty lists are removed, so a floating form stays a key only while it has
				// children.
				if ( childList.Count == 0 )
				{
					mGlobalFloatingWindowRegister.Remove( parent );
				}
			}
		}

		private static Form GetRegisteredParentFloatingWindow( DockingPanel child )
		{
			Form	result = null;

			// Linear scan over floating forms; first match wins.
			foreach ( Form parent in mGlobalFloatingWindowRegister.Keys )
			{
				ArrayList childList = (ArrayList) mGlobalFloatingWindowRegister[parent];
				if ( childList.Contains( child ) )
				{
					result = parent;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// True when the form is not registered or every panel registered for it is hidden.
		/// </summary>
		private bool CanHideFloatingForm( Form floatingForm )
		{
			bool result = true;

			if ( mGlobalFloatingWindowRegister.ContainsKey( floatingForm ) )
			{
				foreach ( DockingPanel panel in
					(ArrayList) mGlobalFloatingWindowRegister[floatingForm] )
				{
					if ( !panel.Hidden )
					{
						result = false;
						break;
					}
				}
			}

			return result;
		}

		private void RemoveSplitters( Control parent )
		{
			// Splitters are gathered first because removing controls while enumerating Controls
			// would change the collection being enumerated.
			ArrayList	splitterList = new ArrayList();

			foreach ( Control control in parent.Controls )
			{
				if ( typeof( Splitter ).IsAssignableFrom( control.GetType() ) )
				{
					splitterList.Add( control );
				}
			}

			while ( splitterList.Count > 0 )
			{
				parent.Controls.Remove( (Control) splitterList[0] );
				splitterList.RemoveAt( 0 );
			}
		}

		//
		// State change methods
		//

		private void MakeDocked( Control pointedControl, DockStyle style )
		{
			if ( pointedControl != null )
			{
				// The panel goes beside the target in the target's parent, except when that parent
				// is a TabControl or missing (for example a form), where it goes inside the target
				// itself.
				Control newParent = 
					pointedControl.Parent != null && pointedControl.Parent.GetType () != typeof ( TabControl ) ? 
						pointedControl.Parent : 
						pointedControl;

				EndDockingState( DockingState.Docked, newParent );

				// The panel takes the preview strip's size, so the docked result matches the frame
				// shown during the drag.
				Rectangle displayRect = GetInsertionRectangle( 
					GetControlScreenRectangle( pointedControl ), 
					style );

				Width = displayRect.Width;
				Height = displayRect.Height;

				Splitter splitter = GetAssociatedSplitter( this );
				if ( splitter == null )
				{
					splitter = new Splitter ();
				}

				// The splitter docks to the same side as the panel so it can resize it.
				splitter.Dock = style;
				newParent.Controls.Add( splitter );
				newParent.Controls.Add( this );
				Dock = style;

				ArrayList controlList = new ArrayList();

				foreach ( Control control in newParent.Controls )
				{
					controlList.Add( control );
				}

				bool	skipRest = false;

				// The target and every control after it, except this panel, are brought to front
				// one by one; each BringToFront moves a control to the start of the collection, so
				// they end up ahead of this panel in reverse order, which changes the dock layout
				// order.
				foreach ( Control control in controlList )
				{
					if ( control == pointedControl ) skipRest = true;
					if ( skipRest && control != this ) control.BringToFront();
				}

				mDockState = DockingState.Docked;

				if ( pointedControl.GetType().IsAssignableFrom( typeof( DockingPanelFloatingWindow ) ) )
				{
					ParentFloatingForm = (Form) pointedControl;
				}
				else
				{
					ParentFloatingForm = null;
				}
			}
		}

		private void MakeFloating( Rectangle rect )
		{
			// Floating has no parent control, hence null as the new parent.
			EndDockingState( DockingState.Floating, null );

			Form floatingForm = new DockingPanelFloatingWindow( this );	
			ParentFloatingForm = (DockingPanelFloatingWindow) floatingForm;

			if ( !floatingForm.Controls.Contains( this ) )
			{
				Dock = DockStyle.Fill;
				floatingForm.Controls.Add( this );
			}

			floatingForm.Show();
			floatingForm.Location = rect.Location;
			floatingForm.Width = rect.Width;
			floatingForm.Height = rect.Height;

			mDockState = DockingState.Floating;

			// Ownership keeps the floating window above the main form and makes GetPointedControl
			// search it first.
			if ( mParentForm != null )
			{
				mParentForm.AddOwnedForm( floatingForm );
			}
		}

		/// <summary>
		/// DrawReversibleFrame inverts screen pixels, so the previous frame is erased by drawing it
		/// again; a new frame is drawn and remembered only while dragging, otherwise the stored
		/// size is zeroed.
		/// </summary>
		private void UpdateDragRect( Rectangle dragRect )
		{
			Graphics pTarget = Graphics.FromHwnd(this.Handle);

			if ( pTarget != null )
			{
				//
				// Last rect
				//
				if ( this.mLastDragRect.IsEmpty == false )
					ControlPaint.DrawReversibleFrame( mLastDragRect, this.mDragMarkerColorRev, FrameStyle.Dashed );

				if ( mDragState == DragState.Dragging )
				{
					//
					//	Current Rect
					//
					mLastDragRect = dragRect;
					ControlPaint.DrawReversibleFrame( mLastDragRect, this.mDragMarkerColor, FrameStyle.Dashed );
				}
				else
				{
					mLastDragRect.Width = 0;
					mLastDragRect.Height = 0;
				}
				
				pTarget.Dispose ();
			}
		}

		/// <summary>
		/// Subscribes the whole subtree to focus, click and child changes; the ControlAdded hook
		/// extends this to controls added later, so focus anywhere inside activates the header.
		/// </summary>
		private void HookDescendantAndDescendance( Control ctrl )
		{
			ctrl.GotFocus += GeneralGotFocusEventHandler;
			ctrl.LostFocus += GeneralLostFocusEventHandler;
			ctrl.ControlAdded += GeneralControlAddedEventHandler;
			ctrl.ControlRemoved += GeneralControlRemovedEventHandler;
			ctrl.Click += ClickEventHandler;

			foreach ( Control childControl in ctrl.Controls )
			{
				HookDescendantAndDescendance( childControl );
			}
		}

		/// <summary>
		/// Only the control itself is unhooked; its children keep their subscriptions.
		/// </summary>
		private void UnhookDescendant( Control ctrl )
		{
			ctrl.GotFocus -= GeneralGotFocusEventHandler;
			ctrl.LostFocus -= GeneralLostFocusEventHandler;
			ctrl.ControlAdded -= GeneralControlAddedEventHandler;
			ctrl.ControlRemoved -= GeneralControlRemovedEventHandler;
			ctrl.Click -= ClickEventHandler;
		}
		
		//
		// Event handler
		//

		private void ParentFloatingForm_Closing( object sender, CancelEventArgs e )
		{
			// Closing the floating window is cancelled and turned into Hide, so the form survives
			// and Show can bring it back.
			e.Cancel = true;
			Hide();
		}


		private void DockingPanel_ParentChanged(object sender, System.EventArgs e)
		{
			// Rerun when the panel moves, so dropping it alone into a TabPage is detected.
			AdjustState();
		}

		private void DockingPanel_DockChanged(object sender, System.EventArgs e)
		{
			AdjustState();
		}

		private void General_ControlAdded( object s, ControlEventArgs e)
		{
			HookDescendantAndDescendance( e.Control );
		}

		private void General_ControlRemoved( object s, ControlEventArgs e)
		{
			UnhookDescendant( e.Control );
		}

		private void DockingPanel_CausesValidationChanged(object sender, System.EventArgs e)
		{
			// Re-sends the header to the back of the z-order.
			RepositionHeader();

		}

		private void DockingPanel_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Sending the top-docked header to the back lets dock layout give it the top band
			// first; any control starting above its bottom is then pushed down, e.g. from Top 0 to
			// 22 under a 22-pixel header.
			AdjustState();

			RepositionHeader();

			//
			// Keep inner controls below the header
			//
			foreach ( Control innerControl in Controls )
			{
				if ( innerControl != labelHeader && innerControl.Top < labelHeader.Bottom )
				{
					innerControl.Top = labelHeader.Bottom;
				}
			}
		}

		private void General_GotFocus(object sender, System.EventArgs e)
		{
			// Focus or a click anywhere in the hooked subtree marks the header active.
			labelHeader.Active = true;
		}

		private void General_LostFocus(object sender, System.EventArgs e)
		{
			labelHeader.Active = false;
		}

		private void General_Click( object sender, System.EventArgs e )
		{
			labelHeader.Active = true;
		}

		private void DockingPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// During a drag every move re-targets; before that, movement is checked against the
			// threshold around the pick point.
			if ( IsBeingDragged )
			{
				Drag();
			}
			else
			{
				if ( mDragState == DragState.LeftPressed )
				{
					if ( ( e.X < mPickPoint.X - mDragMinMove ) ||
						 ( e.X > mPickPoint.X + mDragMinMove ) ||
						 ( e.Y < mPickPoint.Y - mDragMinMove ) ||
						 ( e.Y > mPickPoint.Y + mDragMinMove ) )
					{
						BeginDrag();
					}
				}
			}
		}

		private void DockingPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Called on every release; without an active drag it only resets the state and target.
			Drop();
		}

		private void DockingPanel_MouseDown(
			object sender, 
			System.Windows.Forms.MouseEventArgs e)
		{
			// Takes focus, records the press point and arms the drag threshold.
			Select();
			mPickPoint.X = e.X;
			mPickPoint.Y = e.Y;
			mDragState = DragState.LeftPressed;
		}

		private void TabControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// All tabbed panels of one tab control get its MouseDown, so a drag starts only when
			// the press is on this panel's own tab header; GetTabRect and e share the tab
			// control's client coordinates.
			if ( 
				sender != null && 
				typeof( TabControl ).IsAssignableFrom( sender.GetType() ) )
			{
				TabControl tc = (TabControl) sender;

				if ( mDockState == DockingState.Tabbed &&
					tc.TabPages.Contains( mTabPage ) )
				{
					if ( tc.GetTabRect( tc.TabPages.IndexOf( mTabPage ) ).Contains( e.X, e.Y ) )
					{
						DockingPanel_MouseDown( sender, e );
					}
				}
			}
		}

		private void labelHeader_CloseClick(object sender, System.EventArgs e)
		{
			// The header's close button hides the panel, which raises Closed.
			Hide();
		}



	}
}
