/*
 * Parameterless exception type that carries no message or data.
 */
#region

using System;

#endregion

namespace ObroTo.Exceptions
{
    public class UnsupportedTypeException : Exception
    {
        public UnsupportedTypeException()
        {
        }
    }
}
