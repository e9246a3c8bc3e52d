/*
 * A base form that stores its bounds and window state in ApplicationSettings, under a path built
 * from its type path and FormSaveSectionName. It restores them on load and saves them on closing.
 * It keeps the last bounds seen in the normal state, so a form closed while maximized saves its
 * restored size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using ObroTo;

namespace QuareLix
{
	public class UserForm : System.Windows.Forms.Form
	{
		private Rectangle mNonMaximizedBounds;
		public UserForm()
		{
			mNonMaximizedBounds = Bounds;
		}

		/// <summary>
		/// Defaults to Name, so two forms of one type with the same Name share one saved entry.
		/// </summary>
		protected virtual string FormSaveSectionName
		{
			get
			{
				return Name;
			}
		}
		protected virtual void RestoreWindowProperties()
		{
			// Only the primary monitor is checked: saved bounds wholly outside it, such as X 2000
			// on a screen 1920 pixels wide, are ignored and the current bounds are kept.
			Rectangle screenBounds = new Rectangle(0, 0, SystemInformation.PrimaryMonitorSize.Width, SystemInformation.PrimaryMonitorSize.Height);
			Rectangle myBounds = Bounds;
			object globalWindowBounds = ApplicationSettings.GetObject(myBounds, ApplicationSettings.GetTypeXmlPath(GetType()) + FormSaveSectionName + "/Bounds");
			if (globalWindowBounds != null && globalWindowBounds is Rectangle)
			{
				myBounds = (Rectangle)globalWindowBounds;
			}
			if (screenBounds.IntersectsWith(myBounds))
				Bounds = myBounds;
			
			FormWindowState windowState = FormWindowState.Normal;
			object globalWindowState = ApplicationSettings.GetObject(windowState, ApplicationSettings.GetTypeXmlPath(GetType()) + FormSaveSectionName + "/WindowState");
			if (globalWindowState != null && globalWindowState is FormWindowState)
			{
				windowState = (FormWindowState)globalWindowState;
			}
			// Only Maximized is applied; any other saved state leaves the form as it is.
			if (windowState == FormWindowState.Maximized)
			{
				WindowState = windowState;
			}
		}
		protected virtual void SaveWindowProperties()
		{
			ApplicationSettings.SetObject(ApplicationSettings.GetTypeXmlPath(GetType()) + FormSaveSectionName + "/Bounds", mNonMaximizedBounds);
			ApplicationSettings.SetObject(ApplicationSettings.GetTypeXmlPath(GetType()) + FormSaveSectionName + "/WindowState", WindowState);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			if (WindowState == FormWindowState.Normal)
			{
				mNonMaximizedBounds = Bounds;
			}
		}
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged (e);
			if (WindowState == FormWindowState.Normal)
			{
				mNonMaximizedBounds = Bounds;
			}
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			RestoreWindowProperties();
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			// Saving runs after the Closing handlers, even when one of them cancelled the close.
			SaveWindowProperties();
		}
	}
}
