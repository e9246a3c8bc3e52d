/*
 * Manages a varying set of AsyncRequestProcessor workers that all dequeue from one shared pending
 * list, mPendingRequests, which is handed to every processor the pool creates. QueueNewRequest
 * appends to that list, then AdjustProcessorCount adds workers as the backlog grows, up to
 * MaximumAllowedProcessors, and asks surplus ones to stop, and finally one waiting worker is
 * woken. Stopped workers are removed by GarbageCollectProcessors, which is reached through each
 * worker's status event. The pool moves from Running to Closing to Closed, and Closed is reached
 * once Close has run and no workers remain. An optional IAsyncRequestProcessorPoolUser builds the
 * workers and is told when one is removed.
 */
using System;
using System.Collections;

namespace ObroTo.Asynchronous
{
    public class AsyncRequestProcessorPool : IDisposable
    {
        public enum ProcessorPoolState
        {
            Running,
            Closing,
            Closed
        }

        //------------------------------------------------------
        //
        //  Events
        //
        //------------------------------------------------------
        #region Events

        public event ProcessorPoolStatusChangeHandler StatusChanged;
        public event ProcessorPoolProcessorCountChangedHandler ProcessorCountChanged;

        #endregion Events

        //-------------------------------------------------------
        //
        //  Props
        //
        //-------------------------------------------------------
        #region Public Properties

        public ProcessorPoolState State
        {
            get { return mState; }
        }

        /// <summary>
        /// Checked only when a request is queued, so lowering it drops nothing already pending.
        /// </summary>
        public int MaximumQueueLength
        {
            get { return miMaxQueueLength; }
            set
            {

                miMaxQueueLength = value;
            }
        }

        /// <summary>
        /// Re-runs AdjustProcessorCount, so surplus workers are asked to stop, or new ones started,
        /// immediately.
        /// </summary>
        public int MaximumAllowedProcessors
        {
            get { return miMaxProcessorCount; }
            set
            {
                miMaxProcessorCount = value;
                AdjustProcessorCount();
            }
        }

        /// <summary>
        /// Acts as the divisor of the backlog: with 3, seven pending requests call for 7 / 3 = 2
        /// new workers, subject to the processor limit.
        /// </summary>
        public int PendingRequestsForNewProcessor
        {
            get { return miPendingRequestBeforeNewProcessor; }
            set
            {
                miPendingRequestBeforeNewProcessor = value;
                AdjustProcessorCount();
            }
        }

        public int PendingOperationCount
        {
            get { return mPendingRequests.Count; }
        }

        public int ProcessorCount
        {
            get { return mRequestProcessorList.Count; }
        }
        #endregion Public Properties

        // Private Member Variables
        int miMaxQueueLength = 15;
        int miMaxProcessorCount = 1;
        int miPendingRequestBeforeNewProcessor = 3;

        ArrayList mRequestProcessorList = new ArrayList();
        ArrayList mPendingRequests = new ArrayList();
        IAsyncRequestProcessorPoolUser miProcessorCreator = null;

        ProcessorPoolState mState = ProcessorPoolState.Running;

        public AsyncRequestProcessorPool() { }
        public AsyncRequestProcessorPool(IAsyncRequestProcessorPoolUser creator)
            : this()
        {
            miProcessorCreator = creator;
        }

        /// <summary>
        /// Runs on the thread that changed the processor's state, normally that processor's worker
        /// thread.
        /// </summary>
        private void OnProcessorStatusChanged(AsyncRequestProcessor processor)
        {
            if (processor.State == RequestProcessorStates.Stopped)
            {
                GarbageCollectProcessors();
            }

            // Completes a Close that was still waiting for workers, once the last one has stopped
            // and been removed.
            if (State == ProcessorPoolState.Closing && mRequestProcessorList.Count == 0)
            {
                ChangeStatus(ProcessorPoolState.Closed);
            }
        }

        private void ChangeStatus(ProcessorPoolState newState)
        {
            if (newState != mState)
            {
                LanneTro.WriteLine(string.Format("AsyncRequestProcessorPool:StateChanged ({0})", newState.ToString()));
                mState = newState;
                if (StatusChanged != null)
                {
                    StatusChanged(this);
                }
            }
        }

        /// <summary>
        /// Ask all of the processors to stop.  
        /// Once all of the processors are finished, the status changes to closed.
        /// </summary>
        public void Close()
        {
            // Closing is set first so AdjustProcessorCount and QueueNewRequest refuse new work
            // while workers wind down.
            ChangeStatus(ProcessorPoolState.Closing);
            lock (mRequestProcessorList)
            {
                foreach (AsyncRequestProcessor p in mRequestProcessorList)
                {
                    p.RequestStop();
                }
            }
            lock (mPendingRequests)
            {
                // Queued requests that no worker has taken yet are discarded, not run.
                mPendingRequests.Clear();
            }
            // Processors that stopped before the pool watched them raise no event, so they are
            // removed here.
            GarbageCollectProcessors();
            if (mRequestProcessorList.Count == 0)
            {
                ChangeStatus(ProcessorPoolState.Closed);
            }
        }


        /// <summary>
        /// Walks backwards so RemoveAt does not shift an unvisited entry into an index already
        /// passed; the count event is raised after the lock is released.
        /// </summary>
        void GarbageCollectProcessors()
        {
            bool bNotify = false;
            lock (mRequestProcessorList)
            {
                for (int i = mRequestProcessorList.Count - 1; i >= 0; i--)
                {
                    AsyncRequestProcessor p = (AsyncRequestProcessor)mRequestProcessorList[i];
                    if (p.State == RequestProcessorStates.Stopped)
                    {
                        bNotify = true;
                        mRequestProcessorList.RemoveAt(i);
                        if (miProcessorCreator != null)
                        {
                            miProcessorCreator.OnRemoveProcessor(p);
                        }
                    }
                }
            }
            if (bNotify && ProcessorCountChanged != null)
            {
                ProcessorCountChanged(this);
            }
        }

        /// <summary>
        /// The full-queue test comes before the closed test, so a full, closed pool reports
        /// PipelineFull. HighPriority inserts at index 0, which is the index workers take first.
        /// </summary>
        public QueueRequestResult QueueNewRequest(STAsyncResult request, RequestPriorityTypes priority)
        {
            QueueRequestResult retVal = QueueRequestResult.Unknown;
            if (mPendingRequests.Count >= MaximumQueueLength)
            {
                retVal = QueueRequestResult.PipelineFull;
                LanneTro.WriteLine("Request processor pool overloaded.  Request was not queued.");
            }
            else if (mState == ProcessorPoolState.Closed || mState == ProcessorPoolState.Closing)
            {
                retVal = QueueRequestResult.PoolClosed;
                LanneTro.WriteLine("Request processor pool closed.  Request was not queued.");
            }
            else
            {
                lock (mPendingRequests)
                {
                    switch (priority)
                    {
                        case RequestPriorityTypes.Normal:
                            mPendingRequests.Add(request);
                            break;
                        case RequestPriorityTypes.HighPriority:
                            mPendingRequests.Insert(0, request);
                            break;


                    }
                    retVal = QueueRequestResult.Success;
                }
            }

            if (retVal == QueueRequestResult.Success)
            {
                // Adjusting first means newly started workers are included in the wake-up loop
                // below.
                AdjustProcessorCount();

                // poke all of the processors to let them know something has been added
                lock (mRequestProcessorList)
                {
                    foreach (IAsyncRequestProcessor processor in mRequestProcessorList)
                    {
                        // Stops at the first worker that was Waiting and has been signaled. If
                        // none is Waiting, a busy worker takes the request after its current one.
                        if (processor.OnRequestAddition())
                        {
                            break;
                        }
                    }
                }
            }

            return retVal;
         
        }


        public QueueRequestResult QueueNewRequest(STAsyncResult request)
        {
            return QueueNewRequest(request, RequestPriorityTypes.Normal);
        }

        /// <summary>
        /// Removes stopped workers, then grows the pool from the backlog or shrinks it to
        /// MaximumAllowedProcessors. A new worker is never added while the pool is Closing or
        /// Closed.
        /// </summary>
        void AdjustProcessorCount()
        {
            // determine if we have too many or too few processors
            GarbageCollectProcessors();

            int iAdditionsNeeded = 0;
            int iDeletionsNeeded = 0;
            int iMaxAdditionsAllowed = 0;
            bool bNotify = false;

            lock (mRequestProcessorList)
            {
                if (State != ProcessorPoolState.Closing && State != ProcessorPoolState.Closed)
                {
                    if ((iMaxAdditionsAllowed = MaximumAllowedProcessors - mRequestProcessorList.Count) > 0)
                    {
                        // Example with limit 4 and 1 worker: 7 pending at a divisor of 3 gives 2,
                        // so 2 workers are added. With 2 pending the first test gives 0 and the
                        // second gives 2, which is not 1, so none is added. With no workers at
                        // all, the second test yields exactly 1, so one worker is always created.
                        if ((iAdditionsNeeded = (mPendingRequests.Count / miPendingRequestBeforeNewProcessor)) > 0
                            || (iAdditionsNeeded = mRequestProcessorList.Count + 1) == 1)
                        {
                            int iLimit = System.Math.Min(iMaxAdditionsAllowed, iAdditionsNeeded);
                            for (int i = 0; i < iLimit; ++i)
                            {
                                AsyncRequestProcessor processor = null;
                                if (miProcessorCreator != null)
                                {
                                    processor = miProcessorCreator.CreateNewProcessor(mPendingRequests);
                                }
                                else
                                {
                                    // The default worker receives the shared pending list and
                                    // starts its thread at once.
                                    processor = new AsyncRequestProcessor(mPendingRequests, true);
                                }

                                if (processor != null)
                                {
                                    // Subscribing lets the pool learn when this worker stops, so
                                    // it can be collected and a pending Close can complete.
                                    processor.ProcessorStatusChanged += new ProcessorStatusChangeHandler(OnProcessorStatusChanged);
                                    if (typeof(AsyncRequestProcessor).IsAssignableFrom(processor.GetType()))
                                    {
                                        mRequestProcessorList.Add(processor);
                                        bNotify = true;
                                    }
                                }

                            }
                        }
                    }
                }

                // Stops the workers at the front of the list. They remain listed, and are counted
                // again on later calls, until their Stopped event lets GarbageCollectProcessors
                // remove them.
                if ((iDeletionsNeeded = mRequestProcessorList.Count - MaximumAllowedProcessors) > 0)
                {
                    for (int i = 0; i < iDeletionsNeeded; ++i)
                    {
                        ((IAsyncRequestProcessor)mRequestProcessorList[i]).RequestStop();
                    }
                }
            }
            if (bNotify && ProcessorCountChanged != null)
            {
                ProcessorCountChanged(this);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose only requests the stop and does not wait for the workers to finish.
        /// </summary>
        public void Dispose()
        {
            if (State != ProcessorPoolState.Closed && State != ProcessorPoolState.Closing)
            {
                Close();
            }
        }

        #endregion
    }
}
