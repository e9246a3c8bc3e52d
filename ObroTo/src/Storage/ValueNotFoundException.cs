using System;

namespace ObroTo.Storage
{
    /// <summary>
    /// Classification for indicating an object is not found within
    /// a storage container
    /// </summary>
    public class ValueNotFoundException : StorageException
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ValueNotFoundException()
            : base()
        {
        }

        /// <summary>
        /// Alternative Constructor
        /// </summary>
        /// <param name="message">message text</param>
        public ValueNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Alternative Constructor
        /// </summary>
        /// <param name="message">message text</param>
        /// <param name="innerException">inner reference exception</param>
        public ValueNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
