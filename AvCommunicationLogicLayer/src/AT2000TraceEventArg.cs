/*
 * Event arguments that carry one untyped trace object, set only in the constructor and exposed
 * read-only.
 */
using System;

namespace AvCommunicationLogicLayer
{
    public class AT2000TraceEventArg : EventArgs
    {
        private object mTrace = null;

        public AT2000TraceEventArg(object Trace)
        {
            mTrace = Trace;
        }

        public object Trace
        {
            get { return mTrace; }
        }
    }
}
