/*
 * Runs a delegate either on the calling thread or on a new thread, and reports its progress,
 * status, result and failure through an STAsyncResult. The STAsyncResult and its
 * AsyncResultHandler point at each other: the result's constructor sets handler.Result. Each
 * change of status, progress or completion is pushed to that handler when there is one, and the
 * handler forwards itself to its own completion or status handler. Callers start the work with
 * Execute and wait with Conclude, which blocks on a ManualResetEvent and then rethrows any
 * captured exception.
 */
using System;
using ObroTo.ProgressAndStatus;

namespace ObroTo.Asynchronous
{
	[Serializable]
	public class Invokation
	{
		public IAsyncResult Result = null;

		/// <summary>
		/// State is left out when an Invokation is serialized, so a copy carries only Result.
		/// </summary>
		[NonSerialized]
		public object State = null;

		public Invokation(object state)
		{
			this.State = state;
		}
	}

	/// <summary>
	/// Wraps a stored delegate as an IAsyncResult and also acts as the progress handler, aborter
	/// and completion handler that the invoked work can report to; progress starts at 0 of 100 with
	/// unit "%".
	/// </summary>
	public class STAsyncResult : MarshalByRefObject, ISTAsyncResult, IAsyncResult, IProgressAborter, IProgressHandler, ICompletionHandler 
	{
		/// <summary>
		/// A null handler is allowed, and every notification below is then skipped.
		/// </summary>
		public STAsyncResult(AsyncResultHandler handler) : base()
		{
			mEventHandler = handler;
			if(mEventHandler != null)
			{
				mEventHandler.Result = this;
			}
		}

		/// <summary>
		/// The same parameters array is handed to DynamicInvoke and later returned by
		/// OutParameters.
		/// </summary>
		public STAsyncResult(AsyncResultHandler handler, Delegate del, object[] parameters) :
			this(handler)
		{
			mMethodToBeInvoked = del;
			mParameters = parameters;
		}

		/// <summary>
		/// Throws ApplicationException rather than returning null, both for a null argument and for
		/// any implementation that is not an STAsyncResult or a subclass of it.
		/// </summary>
		public static STAsyncResult FromInterface(ISTAsyncResult impl)
		{
			STAsyncResult ret = null;

			if(impl != null && typeof(STAsyncResult).IsAssignableFrom(impl.GetType()))
			{
				ret = (STAsyncResult)impl;
			}
			else
			{
				throw new System.ApplicationException("Invalid ISTAsyncResult provided");
			}
			
			return ret;
		}

		/// <summary>
		/// The event starts unsignaled and is never reset here, so once Execute sets it, every
		/// later wait returns at once.
		/// </summary>
		public System.Threading.ManualResetEvent ResetEvent
		{
			get
			{
				return mWaitHandle;
			}
		}

		public  object [] OutParameters
		{
			get
			{
				return mParameters;
			}
		}

		public  System.Exception PendingException
		{
			get
			{
				return this.mPendingException;
			}
		}

		public string Status
		{
			get
			{
				return mstrStatus;
			}
		}

		public int ProgressMax
		{
			get
			{
				return miProgressMax;
			}
		}

		public int ProgressPosition
		{
			get
			{
				return  miProgressPosition;
			}
		}

		public string ProgressUnit
		{
			get
			{
				return mstrProgressUnit;
			}
		}

		public object Result
		{
			get
			{
				return mResult;
			}
		}

		/// <summary>
		/// Does nothing until an aborter has been supplied through SetAbortHandler or the public
		/// Aborter field.
		/// </summary>
		public void Cancel(object userState)
		{
			if(Aborter != null)
			{
				Aborter.OnProgressCancel(userState);
			}
		}

		#region System.IAsyncResult Members

		public bool CompletedSynchronously
		{
			get
			{
				return mbCompletedSync;
			}
		}

		public object AsyncState
		{
			get
			{
				// We are not returning anything here because passing the STAsyncResultImpl
				// ResultState causes the results of an async method to be passed to the wrong
				// ICompletionHandler.
				return null;
			}

		}

		public System.Threading.WaitHandle AsyncWaitHandle
		{
			get
			{
				return mWaitHandle;
			}
		}

		public bool IsCompleted
		{
			get
			{
				return mbCompleted;
			}
		}

		#endregion

		#region IProgressHandler Members

		public void OnProgressCancel(object userState)
		{
			Cancel(userState);
		}

		public bool AllowAbortion
		{
			get
			{
				// True only when an aborter is set, that aborter allows abortion, and this
				// object's own flag is set; for example, an aborter answering true with the flag
				// false gives false. The setter changes only the flag.
				bool bAllow = false;
				if(this.Aborter != null)
				{
					if(bAllow = this.Aborter.AllowAbortion)
					{
						bAllow = this.mbAllowAbortion ;
					}
				}
				return bAllow;
			}
			set
			{
				this.mbAllowAbortion = value;
			}
		}

		public bool StatusNotificationEnabled
		{
			get
			{
				return this.mbStatusEnabled;
			}
			set
			{
				this.mbStatusEnabled = value;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Marks completion before notifying the handler, so a completion handler that reads
		/// IsCompleted sees true.
		/// </summary>
		private void Complete(
			bool CompletedSync, object oResult)
		{
			this.mbCompleted = true;
			this.mbCompletedSync = CompletedSync;
			if(this.mEventHandler != null)
			{
				this.mEventHandler.OnAsyncCompletion(mEventHandler);
			}
		}

		public void ChangeStatus(string strStatus)
		{
			this.mstrStatus = strStatus;
			if(this.mEventHandler != null)
			{
				this.mEventHandler.OnAsyncStatusChanged(this.mEventHandler);
			}
		}

		/// <summary>
		/// Values are stored without any range check, so the position may exceed the maximum or be
		/// negative.
		/// </summary>
		public void ChangeProgress(int iPosition, int iMaxPosition, string strUnit)
		{
			this.miProgressPosition = iPosition;
			this.miProgressMax = iMaxPosition;
			this.mstrProgressUnit = strUnit;
			if(this.mEventHandler != null)
			{
				this.mEventHandler.OnAsyncProgressChanged(this.mEventHandler);
			}
		}

		#endregion

		#region System.IAsyncResult Members

		private object Execute()
		{
			object oRet = null;
			try
			{
				if(this.mMethodToBeInvoked != null)
				{
					// DynamicInvoke wraps an exception thrown by the target in a
					// TargetInvocationException, which is why the catch stores the inner exception
					// when there is one.
					this.mResult = oRet = this.mMethodToBeInvoked.DynamicInvoke(this.mParameters);
				}
			}
			catch(System.Exception err)
			{
				mPendingException = (err.InnerException != null) ? err.InnerException : err;
			}
			// The event is signaled before Complete runs, so a thread blocked in Conclude may
			// resume before IsCompleted is true and before the completion handler has been called.
			if(this.ResetEvent != null)
			{
				this.ResetEvent.Set();
			}
			// Completion is reported as not synchronous even when Execute(false) ran on the
			// caller's thread.
			Complete(false, oRet);
			
			return oRet;
		}

		private void ExecutionThread()
		{
			Execute();
		}

		/// <summary>
		/// A threaded run returns null at once, and its value is read from Result after Conclude.
		/// Once IsCompleted is true, further calls do nothing and return null.
		/// </summary>
		public object Execute(bool bThreaded)
		{
			object oRet = null;
			if(mbCompleted == false)
			{
				if(bThreaded)
				{
					System.Threading.ThreadStart thdStrt = new System.Threading.ThreadStart(ExecutionThread);
					System.Threading.Thread thd = new System.Threading.Thread(thdStrt);
					thd.Start();
				}
				else
				{
					oRet = Execute();
				}
			}
			return oRet;
		}

		/// <summary>
		/// With no delegate set, Execute still signals the event, so Conclude returns normally.
		/// </summary>
		public void Conclude()
		{
			this.AsyncWaitHandle.WaitOne();
			if(PendingException != null)
			{
				throw this.PendingException;
			}
		}

		#endregion

		#region IProgressHandler Members

		void IProgressHandler.OnStatusChanged(string strStatus)
		{
			ChangeStatus(strStatus);
		}

		void IProgressHandler.OnProgressChanged(uint uiProgress, uint uiUpperBound, string strUnit)
		{
			// In the default unchecked context, casting a uint above int.MaxValue yields a
			// negative int.
			ChangeProgress((int)uiProgress, (int)uiUpperBound,strUnit);
		}

		void ICompletionHandler.OnCompleted(object userState)
		{
		}
		/// <summary>
		/// The userState argument is not kept.
		/// </summary>
		void IProgressHandler.SetAbortHandler(IProgressAborter iHandler, object userState)
		{
			this.Aborter = iHandler;
		}
        #endregion

        #region Data
        object mResult = null;
        bool mbCompletedSync = false;
        System.Threading.ManualResetEvent mWaitHandle = new System.Threading.ManualResetEvent(false);
        bool mbCompleted = false;
        AsyncResultHandler mEventHandler = null;
        public IProgressAborter Aborter = null;
        bool mbAllowAbortion = false;
        string mstrStatus = "";
        string mstrProgressUnit = "%";
        int miProgressMax = 100;
        int miProgressPosition = 0;
        bool mbStatusEnabled = false;

        System.Exception mPendingException = null;
        System.Delegate mMethodToBeInvoked = null;
        object[] mParameters = null;

        #endregion
    }

    /// <summary>
    /// Summary description for AsyncResultHandler.
    /// </summary>
    [Serializable]
    public class AsyncResultHandler : MarshalByRefObject, IAsyncResultEventHandler, IAsyncResultStatusEventHandler
    {
        #region Constructors

        public AsyncResultHandler()
        {
        }

        public AsyncResultHandler(object oAsyncState)
            : this()
        {
            this.mAsyncState = oAsyncState;
        }

        public AsyncResultHandler(IAsyncResultEventHandler completionHandler, object oAsyncState) : this(oAsyncState)
        {
            this.mCompletionHandler = completionHandler;
        }
        /// <summary>
        /// Handlers are written to the fields directly, so the result's StatusNotificationEnabled
        /// is not changed here.
        /// </summary>
        public AsyncResultHandler(IAsyncResultEventHandler completionHandler, IAsyncResultStatusEventHandler statusHandler, object oAsyncState) :
            this(completionHandler, oAsyncState)
        {
            this.mStatusHandler = statusHandler;
        }

        #endregion

        #region ICompletionHandler Members

        public void SetAbortHandler(ObroTo.ProgressAndStatus.IProgressAborter iAborter)
        {
        }
        #endregion IProgressHandler Members

        #region Public Properties

        public object AsyncState
        {
            get
            {
                return this.mAsyncState;

            }
            set
            {
                this.mAsyncState = value;
            }
        }

        IAsyncResultEventHandler CompletionHandler
        {
            get
            {
                return this.mCompletionHandler;
            }
            set
            {
                this.mCompletionHandler = value;
            }
        }

        IAsyncResultStatusEventHandler StatusHandler
        {
            get
            {
                return this.mStatusHandler;
            }
            set
            {
                // Keeps the result's StatusNotificationEnabled in step with whether a status
                // handler is present; with no result yet, only the field changes.
                this.mStatusHandler = value;
                if (mResult != null)
                {
                    mResult.StatusNotificationEnabled = (mStatusHandler != null);
                }
            }
        }

        /// <summary>
        /// Applies the same rule as STAsyncResult.AllowAbortion one level up. The result must allow
        /// abortion and this handler's own flag must be set. The cast throws for a result that does
        /// not implement IProgressAborter.
        /// </summary>
        public bool AbortionAllowed
        {
            get
            {
                bool bAllow = false;
                if (this.mResult != null)
                {
                    if (bAllow = ((ObroTo.ProgressAndStatus.IProgressAborter)mResult).AllowAbortion)
                    {
                        bAllow = this.mbAllowAbortion;
                    }
                }
                return bAllow;
            }
            set
            {
                this.mbAllowAbortion = value;
            }
        }

        public object Tag
        {
            get
            {
                return this.mTag;
            }
            set
            {
                mTag = value;
            }
        }

        /// <summary>
        /// Setting Result does not link the result back to this handler; only STAsyncResult's
        /// constructor does that.
        /// </summary>
        public ISTAsyncResult Result
        {
            get
            {
                return mResult;
            }
            set
            {
                mResult = value;
            }
        }
        public void Cancel(object asyncState)
        {
            if (mResult != null)
            {
                mResult.Cancel(asyncState);
            }
        }
        #endregion

        #region IAsyncResultEventHandler Members

        /// <summary>
        /// The handler argument is not used: this handler passes itself onward, so the downstream
        /// handler receives this object with its AsyncState, Tag and Result.
        /// </summary>
        public virtual void OnAsyncCompletion(AsyncResultHandler handler)
        {
            if (CompletionHandler != null)
            {
                CompletionHandler.OnAsyncCompletion(this);
            }
        }

        #endregion

        #region IAsyncResultStatusEventHandler Members

        public virtual void OnAsyncStatusChanged(AsyncResultHandler handler)
        {
            if (this.StatusHandler != null)
            {
                this.StatusHandler.OnAsyncStatusChanged(this);
            }
        }

        public virtual void OnAsyncProgressChanged(AsyncResultHandler handler)
        {
            if (this.StatusHandler != null)
            {
                StatusHandler.OnAsyncProgressChanged(this);
            }
        }

        #endregion

        #region Data
        /// <summary>
        /// The handlers, async state and tag are dropped when this object is serialized, while the
        /// result and the abortion flag are written.
        /// </summary>
        [NonSerialized]
        IAsyncResultEventHandler mCompletionHandler = null;

        [NonSerialized]
        IAsyncResultStatusEventHandler mStatusHandler = null;

        ISTAsyncResult mResult = null;

        [NonSerialized]
        object mAsyncState = null;

        [NonSerialized]
        object mTag = null;

        bool mbAllowAbortion = false;

        #endregion

    }
}
