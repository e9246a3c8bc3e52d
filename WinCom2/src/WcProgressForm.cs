/*
 * Modal progress dialog driven by a background operation through the progress, status and
 * completion handler interfaces. Worker calls arrive at OnStatusChanged, OnProgressChanged and
 * OnCompleted, which forward to the OnInvoked methods on the UI thread once the window handle
 * exists and drop status and progress updates that come earlier. When an abort handler is
 * registered, the Cancel button and every attempt to close the window become OnProgressCancel
 * calls, and completion no longer closes the form. mAllowCreation lets an early Close or
 * completion stop a later ShowDialog from opening the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ObroTo.ProgressAndStatus;

namespace WinCom2
{
	/// <summary>
	/// In-process progress indicator dialog
	/// </summary>
	public class WcProgressForm : System.Windows.Forms.Form, IProgressHandler, ICompletionHandler
	{
		/// <summary>
		/// Set only by SetAbortHandler; when non-null it vetoes closing and receives cancel
		/// requests together with mUserState.
		/// </summary>
		private IProgressAborter mProgressEvent;
		private object mUserState;

		private string		mstrUnit;
		private string		mMessage;
		private int			mValue   = 0;
		private int			mMaximum = 0;

		/// <summary>
		/// Cleared by Close and by a completion that arrives before the window exists; once false,
		/// ShowDialog returns Cancel without showing anything.
		/// </summary>
		private bool		mAllowCreation = true;

		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.ProgressBar pbProgress;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// to make AvSyncTask keep the parent focus
		private System.Windows.Forms.IWin32Window mParent;

		/// <summary>
		/// Declared without override, so it hides Form.ShowDialog and the guard applies only when
		/// called through a WcProgressForm reference.
		/// </summary>
		public System.Windows.Forms.DialogResult ShowDialog( IWin32Window owner )
		{
			if ( mAllowCreation )
				return base.ShowDialog(owner);
			else
				return DialogResult.Cancel;
		}

		/// <summary>
		/// Also hides Form.Close; with an abort handler set OnClosing cancels the close, yet
		/// mAllowCreation is already false, so an unshown dialog can no longer be shown.
		/// </summary>
		public void Close()
		{
			mAllowCreation = false;
			base.Close();			
		}

		public string Message
		{
			get
			{
				return mMessage;
			}
			set
			{
				// The label shows the bare message until the next Value change adds the counts
				// again.
				if ( value != mMessage )
				{
					mMessage = value;
					this.lblMessage.Text = mMessage;
				}
			}
		}

		public string Unit
		{
			get
			{
				return mstrUnit;
			}
			set
			{
				// Only stored; the label picks up the unit on the next Value change.
				if ( mstrUnit != value )
				{
					mstrUnit = value;	
				}
			}
		}

		public int Value
		{
			get
			{
				return mValue;
			}
			set
			{
				if ( mValue != value )
				{
					mValue = value;
					pbProgress.Value = mValue;
					// Example: unit bytes, value 2048, maximum 10240 shows msg  ( 2 / 10 Kilobytes
					// ); unit files, value 3, maximum 7 shows msg (3/7 files).
					if (mstrUnit == "bytes")
						lblMessage.Text = string.Format("{0}  ( {1} / {2} {3} )",mMessage, (((float)mValue)/1024).ToString("0"), (((float)mMaximum)/1024).ToString("0") , "Kilobytes");
					else
						lblMessage.Text = mMessage + " (" + mValue.ToString() + "/" + mMaximum.ToString() + " " + mstrUnit + ")";
				}
			}
		}

		public int Maximum
		{
			get
			{
				return mMaximum;
			}
			set
			{
				if ( mMaximum != value )
				{
					mMaximum = value;
					pbProgress.Maximum = mMaximum;
				}
			}
		}

		public void Increment( int step )
		{
			// Moves only the bar; mValue and the label are unchanged, so Value still reports the
			// last assigned number.
			pbProgress.Increment( step );
		}

		/// <summary>
		/// When false, OnCompleted neither closes the form nor stops it from opening.
		/// </summary>
		public bool AutoCloseOnCompletion = true;
					   
		public WcProgressForm(IWin32Window iParent)
		{
			mParent = iParent;
			
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WcProgressForm));
			this.lblMessage = new System.Windows.Forms.Label();
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(13, 13);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(401, 32);
			this.lblMessage.TabIndex = 0;
			// 
			// pbProgress
			// 
			this.pbProgress.Location = new System.Drawing.Point(12, 58);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(400, 20);
			this.pbProgress.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(173, 91);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(76, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// WcProgressForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(422, 118);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pbProgress);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WcProgressForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "ReVeal WinCOM";
			this.Load += new System.EventHandler(this.WcProgressForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
		
		private void WcProgressForm_Load(object sender, System.EventArgs e)
		{
			lblMessage.Text = Message;			
			pbProgress.Minimum = 0;
			pbProgress.Maximum = Maximum;
			pbProgress.Value = Value;

			// to make AvSyncTask keep the parent focus
			this.CenterToParent();			
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The button has no DialogResult, so clicking never closes the form directly; without
			// an abort handler it does nothing.
			if (mProgressEvent != null) 
				mProgressEvent.OnProgressCancel(mUserState);			
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Overwritten Form Methods

		protected override void OnClosing(CancelEventArgs e)
		{
			if (mProgressEvent != null) 
			{
				// cancel the form closure. Wait till the user press the Cancel button
				// to close the form.
				e.Cancel = true;

				mProgressEvent.OnProgressCancel(mUserState);
			}
		}

		#endregion
		

		#region ProgressEvent Handling

		private delegate void ProgressChangeDelegate( uint uiProgress, uint uiUpperBound, string strUnit );
		public void OnInvokedStatusChanged( string strStatus )
		{
			Message = strStatus;
		}

		public void OnInvokedProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit)
		{
			// Maximum is set before Value because the progress bar rejects a value above its
			// current maximum.
			Maximum = (int)uiUpperBound;
			Unit = strUnit;
			Value = (int)uiProgress;		
		}
		
		public void OnInvokedCompleted()
		{
			// With an abort handler registered, completion leaves the dialog open, and OnClosing
			// would cancel a close anyway.
			if ( mProgressEvent == null ) 			
				this.Close();			
		}

		public void OnStatusChanged( string strStatus )
		{
			// fix for spontaneous event happening before dialog is opened
			if ( this.Created )
			{
				// to make AvSyncTask keep the parent focus
				StatusChangeDelegate del = new StatusChangeDelegate( OnInvokedStatusChanged );
				// BeginInvoke queues the update and returns at once; it needs the window handle,
				// hence the Created check, so earlier updates are lost.
				base.BeginInvoke( del, new object[] {strStatus} ); 		
			}			
		}
		private delegate void StatusChangeDelegate(string strStatus);
		
		public void OnProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit)
		{
			if ( this.Created )
			{
				// to make AvSyncTask keep the parent focus
				ProgressChangeDelegate del = new ProgressChangeDelegate( OnInvokedProgressChanged );
				// Unlike the status path, Invoke blocks the worker until the UI thread has applied
				// the update.
				base.Invoke( del, new object[] {uiProgress, uiUpperBound, strUnit} );								
			}
		}
				
		/// <summary>
		/// The form closes here only when auto-close is on. Completion before the window exists
		/// keeps the dialog from opening; otherwise completion leaves the form open.
		/// </summary>
		public void OnCompleted(object userState)
		{
			// fix for race condition resulting in dialog is not created when the OnProgressComplete is called
			if ( this.AutoCloseOnCompletion && this.Created && !this.Disposing )
			{								
				// Queued to the UI thread, where OnInvokedCompleted closes only if no abort
				// handler is set.
				base.BeginInvoke( new MethodInvoker( OnInvokedCompleted ) );					
			}
			else if ( this.AutoCloseOnCompletion && !this.Created && mProgressEvent == null )
			{
				mAllowCreation = false;
			}
		}

		public bool AllowAbortion
		{
			get
			{
				return btnCancel.Enabled;
			}
			set
			{
				btnCancel.Enabled = value;
			}
		}

		public void SetAbortHandler(IProgressAborter iHandler, object userState)
		{
			mProgressEvent = iHandler;
			mUserState = userState;

			// Registering a handler also makes OnClosing veto every close; passing null removes
			// both the veto and the Cancel button.
			btnCancel.Enabled = ( iHandler != null );
		}

		#endregion
	}
}
