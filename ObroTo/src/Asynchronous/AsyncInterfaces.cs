/*
 * Contracts for the asynchronous request machinery: results that can be cancelled and report
 * status, handlers told of completion, status and progress, processors that take added requests
 * and can be stopped, and pool users that build and release processors. Delegates report processor
 * and pool changes, and enums give processor states, queueing outcomes and request priorities.
 */
using System.Collections;

namespace ObroTo.Asynchronous
{
    public interface ISTAsyncResult
    {
        void Cancel(object userState);

        bool StatusNotificationEnabled { set; }
    }

    public interface IAsyncResultEventHandler
    {
        void OnAsyncCompletion(AsyncResultHandler handler);
    }

    public interface IAsyncResultStatusEventHandler
    {
        void OnAsyncStatusChanged(AsyncResultHandler handler);

        void OnAsyncProgressChanged(AsyncResultHandler handler);
    }

    public interface IAsyncRequestProcessor
    {
        bool OnRequestAddition();

        void RequestStop();
    }

    public interface IAsyncRequestProcessorPoolUser
    {
        /// <summary>
        /// The pool user builds each new processor over the request list it is handed.
        /// </summary>
        AsyncRequestProcessor CreateNewProcessor(ArrayList requestList);

        void OnRemoveProcessor(AsyncRequestProcessor oldProcessor);
    }

    public delegate void ProcessorStatusChangeHandler(AsyncRequestProcessor processor);

    public delegate void ProcessorPoolStatusChangeHandler(AsyncRequestProcessorPool pool);

    public delegate void ProcessorPoolProcessorCountChangedHandler(AsyncRequestProcessorPool pool);

    public enum RequestProcessorStates
    {
        NotStarted,
        Waiting,
        Processing,
        Paused,
        Stopped
    }

    public enum QueueRequestResult
    {
        Unknown,
        Success,
        PipelineFull,
        PoolClosed
    }

    public enum RequestPriorityTypes
    {
        Normal,
        HighPriority
    }
}
