/*
 * Exception type for connection failures with the standard constructors, plus the protected
 * serialization constructor that a [Serializable] exception needs so it can be rebuilt from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace NetSuite.Data.Exceptions
{
    [Serializable]
    public class ConnectionException : Exception
    {
        public ConnectionException()
        {
        }

        public ConnectionException(string message) : base(message)
        {
        }

        public ConnectionException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ConnectionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
