using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    /// <summary>
    ///     Returns the full name of the segment item.
    /// </summary>
    public sealed class GetSegmentItemFullNameQuery : DocumentQueryBase
    {
        /// <summary>
        /// Despite the parameter name, this identifies the segment item whose full name is
        /// returned.
        /// </summary>
        public GetSegmentItemFullNameQuery(Guid documentId, Guid segmentId) : base(documentId)
        {
            SegmentId = segmentId;
        }

        /// <summary>
        ///     The segment of the content.
        /// </summary>
        public Guid SegmentId { get; }
    }
}
