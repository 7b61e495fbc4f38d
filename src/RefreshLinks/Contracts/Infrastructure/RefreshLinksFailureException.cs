/*
 * Represents a failed refresh-links operation as an InvalidOperationException that can also carry
 * the full name of the segment involved.
 */
using System;
using System.Runtime.Serialization;


namespace RefreshLinks.Contracts.Infrastructure
{
    [Serializable]
    public class RefreshLinksFailureException : InvalidOperationException
    {
        public RefreshLinksFailureException()
        {
        }

        public RefreshLinksFailureException(String message)
            : base(message)
        {
        }

        public RefreshLinksFailureException(String message, String fullSegmentName)
            : base(message)
        {
            FullSegmentName = fullSegmentName;
        }

        public RefreshLinksFailureException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }


        /// <summary>
        /// Only the two-argument constructor sets this; the other constructors leave it null.
        /// </summary>
        public String FullSegmentName { get; }
    }
}
