using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuareLix.Docking
{
	public partial class DockingPanel
	{
		/// <summary>
		/// Builds the header, creates the handlers the panel hooks on itself, its descendants, its
		/// tab control and its floating window, and registers the panel for
		/// InitializeDockingPanelSystem. Dragging starts from the header.
		/// </summary>
		public DockingPanel()
		{
			InitializeComponent();

			ClickEventHandler = new EventHandler(General_Click);
			MouseMoveEventHandler = new MouseEventHandler(DockingPanel_MouseMove);
			MouseUpEventHandler = new MouseEventHandler(DockingPanel_MouseUp);
			MouseDownEventHandler = new MouseEventHandler(DockingPanel_MouseDown);
			TabControlMouseDownEventHandler = new MouseEventHandler(TabControl_MouseDown);
			GeneralGotFocusEventHandler = new EventHandler(General_GotFocus);
			GeneralLostFocusEventHandler = new EventHandler(General_LostFocus);
			GeneralControlAddedEventHandler = new ControlEventHandler(General_ControlAdded);
			GeneralControlRemovedEventHandler = new ControlEventHandler(General_ControlRemoved);
			FloatingFormClosing = new CancelEventHandler(ParentFloatingForm_Closing);

			ParentChanged += new EventHandler(DockingPanel_ParentChanged);
			DockChanged += new EventHandler(DockingPanel_DockChanged);
			Layout += new LayoutEventHandler(DockingPanel_Layout);
			CausesValidationChanged += new EventHandler(DockingPanel_CausesValidationChanged);

			labelHeader.MouseDown += MouseDownEventHandler;
			labelHeader.MouseMove += MouseMoveEventHandler;
			labelHeader.MouseUp += MouseUpEventHandler;

			HookDescendantAndDescendance(this);
			Register(this);

			// Computes the reverse marker colour from the default.
			DragMarkerColor = mDragMarkerColor;
		}

		private partial class DockingPanelFloatingWindow
		{
			/// <summary>
			/// A tool window that holds a panel dragged away from every docking place.
			/// </summary>
			public DockingPanelFloatingWindow(DockingPanel owner)
			{
				mOwner = owner;
				FormBorderStyle = FormBorderStyle.SizableToolWindow;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.Manual;
				Text = owner.Text;
			}
		}
	}
}
