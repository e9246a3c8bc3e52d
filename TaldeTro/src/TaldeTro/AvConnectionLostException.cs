/*
 * Exception type that carries only a caller-supplied message text.
 */
using System;

namespace TaldeTro
{
    public class AvConnectionLostException : Exception
    {
        public AvConnectionLostException(string Text)
            :
            base(Text)
        {
        }
    }
}
