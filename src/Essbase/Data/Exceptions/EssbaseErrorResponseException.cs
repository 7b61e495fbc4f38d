/*
 * Carries a numeric error code with the message. The single-exception constructor, or omitting
 * errorCode, leaves ErrorCode at 0.
 */
using System;

namespace Essbase.Data.Exceptions
{
    public sealed class EssbaseErrorResponseException : EssbaseException
    {
        public EssbaseErrorResponseException(Exception inner)
            : base(inner.Message, inner)
        {
        }

        public EssbaseErrorResponseException(string message, Exception inner, int errorCode = 0)
            : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
