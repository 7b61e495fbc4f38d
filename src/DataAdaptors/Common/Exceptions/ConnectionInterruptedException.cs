/*
 * Defines a serializable exception type with the standard set of exception constructors and no
 * members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace DataAdaptors.Common.Exceptions
{
    [Serializable]
    public class ConnectionInterruptedException : Exception
    {
        public ConnectionInterruptedException()
        {
        }

        public ConnectionInterruptedException(string message)
            : base(message)
        {
        }

        public ConnectionInterruptedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used by the Serializable pattern to rebuild the exception from serialized data.
        /// </summary>
        protected ConnectionInterruptedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
