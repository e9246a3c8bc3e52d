/*
 * Runs queued STAsyncResult requests one at a time on a dedicated background thread, steered by a
 * desired state that callers write and a current state that the worker and Stop change. Callers
 * add work with QueueNewRequest and wake the worker through OnRequestAddition. Pause, Resume and
 * RequestStop write mDesiredState and signal mWaitHandler, and ProcessorMain reads them at the top
 * of each loop pass. The request list may be shared with other processors, so every dequeue locks
 * the list instance itself. ProcessorStatusChanged fires on each current-state change, on the
 * worker thread except when Stop forces Stopped from the caller's thread.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading;

namespace ObroTo.Asynchronous
{
    public class AsyncRequestProcessor : IAsyncRequestProcessor, IDisposable
    {
        #region Events

        public event ProcessorStatusChangeHandler ProcessorStatusChanged;

        #endregion

        //---------------------------------------------
        //
        //  Private Member Data
        //
        //---------------------------------------------
        #region Member Data
        RequestProcessorStates mCurrentState = RequestProcessorStates.NotStarted;
        /// <summary>
        /// Starts as Waiting, so a started thread keeps looping until Pause or RequestStop changes
        /// this.
        /// </summary>
        RequestProcessorStates mDesiredState = RequestProcessorStates.Waiting;
        Thread mThread = null;
        ArrayList mRequestList = new ArrayList();
        Exception mException = null;
        /// <summary>
        /// Manual-reset and initially unsignaled: once Set it stays signaled until the worker
        /// resets it after waking or on entering Waiting.
        /// </summary>
        ManualResetEvent mWaitHandler = new ManualResetEvent(false);
        #endregion

        /// <summary>
        /// A null requestList keeps the private empty list, while a non-null one is shared, so any
        /// other code adding to it must lock that same instance. With bStart false no thread
        /// starts, and Resume does nothing for a NotStarted processor, so only Start can begin it.
        /// </summary>
        public AsyncRequestProcessor(ArrayList requestList, bool bStart)
        {
            if (requestList != null)
            {
                mRequestList = requestList;
            }
            if (bStart)
            {
                Start();
            }
        }

        public AsyncRequestProcessor()
        {
            mRequestList = new ArrayList();
            Start();
        }

        public void QueueNewRequest(STAsyncResult result)
        {
            if (mRequestList != null)
            {
                lock (mRequestList)
                {
                    mRequestList.Add(result);
                }

                OnRequestAddition();
            }
        }

        /// <summary>
        /// Returns true only when the worker is Waiting and so is blocked or about to block. A
        /// request added while Processing needs no signal because the loop checks the count again
        /// after each request.
        /// </summary>
        public bool OnRequestAddition()
        {
            bool bRetVal = false;
            if (bRetVal = (State == RequestProcessorStates.Waiting))
            {
                mWaitHandler.Set();
            }
            return bRetVal;
        }

        /// <summary>
        /// Every call creates a new thread and replaces mThread; Resume calls it again after the
        /// processor has Stopped.
        /// </summary>
        protected void Start()
        {
            ThreadStart ts = new ThreadStart(ProcessorMain);

            mThread = new Thread(ts);
            mThread.Start();

        }
        
        public Thread ProcessorThread
        {
            get
            { return mThread; }
        }

        /// <summary>
        /// Takes effect at the worker's next loop pass, so a request that is already executing
        /// finishes first.
        /// </summary>
        public void Pause()
        {
            mDesiredState = RequestProcessorStates.Paused;
        }

        public void Resume()
        {
            switch (State)
            {
                default:
                    break;
                case RequestProcessorStates.Stopped:
                    mDesiredState = RequestProcessorStates.Waiting;
                    Start();
                    break;
                case RequestProcessorStates.Waiting:
                case RequestProcessorStates.Processing:
                    break;
                // The Set wakes the worker blocked in WaitOne after it reported Paused; it then
                // sees Waiting as the desired state and resumes dequeuing.
                case RequestProcessorStates.Paused:
                    mDesiredState = RequestProcessorStates.Waiting;
                    mWaitHandler.Set();
                    break;

            }
        }

        #region Thread Tear-down

        /// <summary>
        ///     Request that the processing thread stop.  
        /// </summary>
        public void RequestStop()
        {
            // The Set is needed so a worker blocked in WaitOne wakes, sees Stopped and leaves its
            // loop instead of sleeping until the next request.
            mDesiredState = RequestProcessorStates.Stopped;
            mWaitHandler.Set();
        }

        public void Stop()
        {
            RequestStop();
            // Polls the state every 100 ms for at most five seconds; for example, a worker busy
            // with a ten-second request makes the loop give up after about fifty polls.
            DateTime startTime = DateTime.Now;
            TimeSpan maximumWaitTime = TimeSpan.FromSeconds(5);
            while (State != RequestProcessorStates.Stopped && DateTime.Now.Subtract(maximumWaitTime) < startTime)
            {
                Thread.Sleep(TimeSpan.FromMilliseconds(100).Milliseconds);
            }

            if (State != RequestProcessorStates.Stopped)
            {
                LanneTro.WriteLine("Processing thread did not stop after " + maximumWaitTime.ToString());
                // Stopped is forced afterwards so State and the event report the stop even though
                // the worker never reached its own final ChangeStatus. An unstarted processor has
                // a null mThread and is only marked Stopped.
                if (mThread != null)
                {
                    mThread.Abort();
                }
                ChangeStatus(RequestProcessorStates.Stopped);
            }
        }
        #endregion

        public RequestProcessorStates State
        { get { return mCurrentState; } }

        #region Processor Functions
        protected virtual void OnStart()
        {

        }
        protected virtual void OnStop()
        {

        }

        /// <summary>
        /// The event is raised only on a real change. Entering Waiting resets the handle before the
        /// state is published, so any later Set from OnRequestAddition, which needs State ==
        /// Waiting, is the signal that WaitOne sees.
        /// </summary>
        private void ChangeStatus(RequestProcessorStates state)
        {
            if (mCurrentState != state)
            {
                switch (state)
                {
                    case RequestProcessorStates.Waiting:
                        mWaitHandler.Reset();
                        break;
                    case RequestProcessorStates.Stopped:
                        break;
                }
                mCurrentState = state;
                if (ProcessorStatusChanged != null)
                {
                    ProcessorStatusChanged(this);
                }

            }
        }

        private void ProcessorMain()
        {
            // Set directly, so no status event is raised for the initial Waiting state.
            mCurrentState = RequestProcessorStates.Waiting;
            try
            {
                OnStart();
            }
            catch (Exception ex)
            {
                // A failing OnStart makes the loop exit at once, but OnStop and the final Stopped
                // change still run.
                mException = ex;
                mDesiredState = RequestProcessorStates.Stopped;
            }

            while (mDesiredState != RequestProcessorStates.Stopped)
            {
                bool bPausedRequest = false;
                // The count read outside the lock is only a hint. It is checked again under the
                // lock because another processor sharing the list may have taken the last item in
                // between.
                if (!(bPausedRequest = (mDesiredState == RequestProcessorStates.Paused)) && mRequestList.Count > 0)
                {
                    STAsyncResult curRequest = null;
                    lock (mRequestList)
                    {
                        if (mRequestList.Count > 0)
                        {
                            curRequest = (STAsyncResult)mRequestList[0];
                            mRequestList.RemoveAt(0);
                        }
                    }

                    if (curRequest != null)
                    {
                        // Processing is published before Execute so observers see the worker as
                        // busy for the whole request.
                        ChangeStatus(RequestProcessorStates.Processing);

                        try
                        {
                            curRequest.Execute(false);
                        }
                        catch (Exception ex)
                        {
                            // A failing request is recorded and the loop carries on with the next
                            // one; only the most recent exception is kept.
                            mException = ex;
                        }
                    }
                }
                else
                {

                    if (bPausedRequest)
                    {
                        ChangeStatus(RequestProcessorStates.Paused);
                    }
                    else
                    {
                        ChangeStatus(RequestProcessorStates.Waiting);
                    }
                    if (mDesiredState != RequestProcessorStates.Stopped)
                    {
                        // A request queued before the state change found no Waiting processor to
                        // signal, so the list is checked again before blocking.
                        if (bPausedRequest || mRequestList.Count == 0)
                        {
                            mWaitHandler.WaitOne();
                        }
                        // Resetting after waking makes the next WaitOne block again; when requests
                        // were still queued, this discards any pending signal and the loop
                        // dequeues directly.
                        mWaitHandler.Reset();
                    }
                    else
                    {
                        // Reached when a stop was requested after the loop condition was checked;
                        // the loop then ends without blocking.
                        LanneTro.WriteLine("Was about to waitone in AsyncRequestProcessor when stopped.", "error");
                    }
                }
            }

            try
            {
                OnStop();
            }
            catch (Exception ex)
            {
                mException = ex;
            }

            // Stopped is published last, after OnStop, so a pool removes this processor only once
            // its cleanup has run.
            ChangeStatus(RequestProcessorStates.Stopped);
        }

        /// <summary>
        /// Sleeps 45 seconds, aborts the thread if it has not stopped by then, logs, and forces the
        /// Stopped state.
        /// </summary>
        private void ProcessorStopWatcher()
        {
                Thread.Sleep((int)TimeSpan.FromSeconds(45).TotalMilliseconds);
                if (State != RequestProcessorStates.Stopped)
                {
                    mThread.Abort();
                }
                LanneTro.WriteLine("Processor aborted");
                ChangeStatus(RequestProcessorStates.Stopped);
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only a processor that is not already Stopped goes through Stop, which can block the
        /// caller for up to five seconds.
        /// </summary>
        public void Dispose()
        {
            if (State != RequestProcessorStates.Stopped)
            {
                Stop();
            }
        }

        #endregion

      
    }
}
