/*
 * Serializable exception for a style sheet that fails to load. Constructors given no message use a
 * fixed default text, and the protected constructor rebuilds an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Services.Presentation.Contracts.Exceptions
{
    [Serializable]
    public class StylesheetLoadException : Exception
    {
        #region Constructors

        public StylesheetLoadException()
            : base($"A style sheet failed to load")
        {
        }

        public StylesheetLoadException(string message)
            : base(message)
        {
        }

        public StylesheetLoadException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public StylesheetLoadException(Exception inner)
            : base($"A style sheet failed to load", inner)
        {
        }

        /// <summary>
        /// The runtime calls this constructor when it deserializes an instance of the serializable
        /// type.
        /// </summary>
        protected StylesheetLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion // Constructors
    }
}
