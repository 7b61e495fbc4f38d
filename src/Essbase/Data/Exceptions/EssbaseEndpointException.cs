/*
 * Internal Essbase exception carrying a message and, optionally, the exception that caused it.
 */
using System;

namespace Essbase.Data.Exceptions
{
    internal sealed class EssbaseEndpointException : EssbaseException
    {
        public EssbaseEndpointException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public EssbaseEndpointException(string message)
            : base(message)
        {
        }
    }
}
