/*
 * Swaps a form's contents for a print preview control and back. Show saves the current menu, moves
 * the form's child controls into a list, installs a File menu with Print and Close, and docks the
 * preview to fill the form. It also hooks the form's Closing event. Close unhooks that event and
 * puts the saved children and menu back. Close relies on the preview control stored by Show, so
 * Show must come first.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

namespace QuareLix
{
	public class FormPrintPreviewHostHandler : IPrintPreviewHost
	{
		#region Private attributes
		private Form			mHostForm			= null;
		private ArrayList		mChildControls		= null;
		
		private MainMenu		mMainMenu			= null;
		private MainMenu		mPrintPreviewMenu	= null;
		private	MenuItem		mPrintMenuItem		= null;
		private	MenuItem		mPrintSetupMenuItem	= null;

		private Control			mPrintPreviewControl = null;

		private EventHandler				mPrintPreviewCloseHandler = null;
		/// <summary>
		/// Kept in a field so Show and Close add and remove the same delegate instance on Closing.
		/// </summary>
		private System.ComponentModel.CancelEventHandler	mCancelEventHandler = null;

		private EventHandler				mLocalPrintEventHandler	= null;
		private EventHandler				mLocalPrintSetupEventHandler = null;
		private EventHandler				mExternalPrintHandler = null;
		private EventHandler				mExternalPrintSetupHandler = null;
		#endregion Private attributes

		public FormPrintPreviewHostHandler(Form hostForm)
		{
			mHostForm = hostForm;

			mPrintPreviewCloseHandler = new EventHandler(PrintPreview_Close);
			mCancelEventHandler = new System.ComponentModel.CancelEventHandler(mHostForm_Closing);

			mLocalPrintEventHandler = new EventHandler(printItem_Click);
			mLocalPrintSetupEventHandler = new EventHandler(printSetupItem_Click);
		}

		public EventHandler PrintHandler
		{
			get { return mExternalPrintHandler; }
			set { mExternalPrintHandler = value; }
		}
		public EventHandler PrintSetupHandler
		{
			get { return mExternalPrintSetupHandler; }
		}
		

		#region IPrintPreviewHost Members

		void IPrintPreviewHost.Show(Control printPreviewControl)
		{
			mPrintPreviewControl = printPreviewControl;
			RemoveFormMenu();
			RemoveFormChilds();
			AddPrintPreviewMenu();

			
			mPrintPreviewControl.Parent = mHostForm;
			mPrintPreviewControl.Dock = DockStyle.Fill;
			mPrintPreviewControl.BringToFront();
			
			mHostForm.Closing += mCancelEventHandler;
		}

		void IPrintPreviewHost.Close()
		{
			mHostForm.Closing -= mCancelEventHandler;

			RestorePreviousChilds();
			RestoreOldMenu();

			mHostForm.Update();
		}

		#endregion

		#region Private methods

		private void RemoveFormMenu()
		{
			if (mHostForm != null)
			{
				// Only saves the current menu; AddPrintPreviewMenu then replaces it and
				// RestoreOldMenu puts it back.
				mMainMenu = mHostForm.Menu;
			}
		}
		
		private void RestoreOldMenu()
		{
			mHostForm.Menu = mMainMenu;
		}

		private void AddPrintPreviewMenu()
		{
			if (mHostForm != null)
			{
				MainMenu mainMenu = new MainMenu();

				MenuItem mainFileMenu = new MenuItem("&File");
				mainMenu.MenuItems.Add(mainFileMenu);

				mPrintMenuItem = new MenuItem("&Print", mLocalPrintEventHandler);
				mPrintMenuItem.Shortcut = Shortcut.CtrlP;
				mPrintMenuItem.ShowShortcut = true;
				mainFileMenu.MenuItems.Add(mPrintMenuItem);
				
				MenuItem closeItem = new MenuItem("&Close", mPrintPreviewCloseHandler);
				closeItem.Shortcut = Shortcut.AltF4;
				closeItem.ShowShortcut = true;
				
				mainFileMenu.MenuItems.Add(closeItem);

				mHostForm.Menu = mainMenu;
				mPrintPreviewMenu = mainMenu;
			}
		}


		private void RestorePreviousChilds()
		{
			mPrintPreviewControl.Parent = null;
			if (mChildControls != null)
			{
				foreach (Control c in mChildControls)
				{
					mHostForm.Controls.Add(c);
				}
			}
		}

		private void RemoveFormChilds()
		{
			if (mHostForm != null && mHostForm.Controls.Count > 0)
			{
				mChildControls = new ArrayList();
				// The children are copied out before Clear so RestorePreviousChilds can add them
				// back in the same order.
				foreach (Control c in mHostForm.Controls)
				{
					mChildControls.Add(c);
				}
				mHostForm.Controls.Clear();
			}
		}
		#endregion Private methods


		private void printItem_Click(object sender, EventArgs e)
		{
			// Print does nothing unless a caller has set PrintHandler; the sender passed on is the
			// menu item.
			if (PrintHandler != null)
				PrintHandler(sender, e);
		}

		private void printSetupItem_Click(object sender, EventArgs e)
		{
			if (PrintSetupHandler != null)
				PrintSetupHandler(sender, e);
		}

		private void PrintPreview_Close(object sender, EventArgs e)
		{
			((IPrintPreviewHost)this).Close();
		}

		private void mHostForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			((IPrintPreviewHost)this).Close();
			// Closing the form while the preview is shown only leaves the preview: the original
			// contents come back and the close is cancelled. Because Close unhooks this handler, a
			// second close request goes through.
			e.Cancel = true;
		}
	}
}
