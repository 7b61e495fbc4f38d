/*
 * Abstract root of the Essbase exception types, so one handler can catch any of them.
 */
using System;

namespace Essbase.Data.Exceptions
{
    public abstract class EssbaseException : Exception
    {
        protected EssbaseException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected EssbaseException(string message)
            : base(message)
        {
        }
    }
}
