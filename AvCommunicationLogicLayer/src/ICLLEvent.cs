/*
 * Callbacks for operation errors, results and lost connections, plus a delegate type for AT2000
 * trace events.
 */
using System;

namespace AvCommunicationLogicLayer
{
    public delegate void delegateOnReceivedAT2000Trace(AT2000TraceEventArg TraceEventArgs);

    public interface ICLLEvent
    {
        void OnError(Exception ex, object UserParam);

        void OnCompleted(object Result, object UserParam);

        void OnConnectionLost(Exception ex);
    }
}
