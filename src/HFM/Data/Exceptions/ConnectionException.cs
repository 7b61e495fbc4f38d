/*
 * Serializable exception type that adds no members of its own beyond the four standard Exception
 * constructors. The protected constructor rebuilds an instance from SerializationInfo during
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace HFM.Data.Exceptions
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

        protected ConnectionException(SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
