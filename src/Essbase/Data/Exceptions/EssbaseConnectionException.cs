/*
 * Non-sealed so the authentication error can derive from it. The message is either given or copied
 * from the inner exception.
 */
using System;

namespace Essbase.Data.Exceptions
{
    public class EssbaseConnectionException : EssbaseException
    {
        public EssbaseConnectionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public EssbaseConnectionException(Exception inner)
            : this(inner.Message, inner)
        {
        }
    }
}
