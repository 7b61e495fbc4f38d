/*
 * Exception type for faulty responses with the usual message and inner-exception constructors,
 * plus the protected constructor used when it is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace NetSuite.Data.Exceptions
{
    [Serializable]
    public class ResponseException : Exception
    {
        public ResponseException()
        {
        }

        public ResponseException(string message) : base(message)
        {
        }

        public ResponseException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ResponseException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
