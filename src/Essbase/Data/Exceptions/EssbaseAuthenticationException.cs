/*
 * Treats a failed login as a kind of connection error, so handlers catching
 * EssbaseConnectionException also catch it. The single-exception constructor copies the inner
 * message.
 */
using System;

namespace Essbase.Data.Exceptions
{
    public sealed class EssbaseAuthenticationException : EssbaseConnectionException
    {
        public EssbaseAuthenticationException(Exception inner)
            : this(inner.Message, inner)
        {
        }

        public EssbaseAuthenticationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public EssbaseAuthenticationException(string message)
            : this(message, null)
        {
        }
    }
}
