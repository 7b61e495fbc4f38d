using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    /// <summary>
    /// Updates the timestamp on a segment item, that is for the content of that segment.
    /// </summary>
    public sealed class UpdateSegmentItemTimeStampCommand : DocumentCommandBase
    {
        /// <summary>
        /// The segment id passed in is stored as the segment item id.
        /// </summary>
        public UpdateSegmentItemTimeStampCommand(Guid documentId, Guid segmentId) : base(documentId)
        {
            SegmentItemId = segmentId;
        }

        public Guid SegmentItemId { get; }
    }
}
