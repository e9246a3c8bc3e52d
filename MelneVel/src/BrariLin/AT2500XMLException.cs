/*
 * An Exception subclass whose constructors pass their arguments straight to the base.
 */
using System;

namespace BrariLin {
    public class AT2500XMLException : Exception {
        public AT2500XMLException(string Message) : base(Message) { }
        /// <summary>
        /// Keeps the exception that caused this one.
        /// </summary>
        public AT2500XMLException(string Message, Exception InnerException) : base(Message, InnerException) { }
    }
}
