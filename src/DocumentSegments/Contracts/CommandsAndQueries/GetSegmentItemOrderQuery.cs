using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    /// <summary>
    ///     Returns the order of the segment item.
    /// </summary>
    public sealed class GetSegmentItemOrderQuery : DocumentQueryBase
    {
        /// <summary>
        /// Despite the parameter name, this identifies the segment item whose order is returned.
        /// </summary>
        public GetSegmentItemOrderQuery(Guid documentId, Guid segmentId) : base(documentId)
        {
            SegmentId = segmentId;
        }

        /// <summary>
        ///     The segment of the content.
        /// </summary>
        public Guid SegmentId { get; }
    }
}
