/*
 * Exception with the standard constructors; the Serializable attribute and the SerializationInfo
 * constructor let it round-trip together with the base Exception state.
 */
using System;
using System.Runtime.Serialization;

namespace Controls.TableEditor.Infrastructure.Exceptions {
    [Serializable]
    public class CellValidationException : Exception {
        public CellValidationException() {}

        public CellValidationException(string message) : base(message) {}

        public CellValidationException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext) {}
    }
}
