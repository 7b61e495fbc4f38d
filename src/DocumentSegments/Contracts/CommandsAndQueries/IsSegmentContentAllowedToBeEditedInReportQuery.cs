using System;

using Common;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    /// <summary>
    ///     Determines if the content in the specified segment is allowed to be edited in the document that has the specified
    ///     dcoument id.
    /// </summary>
    public class IsSegmentContentAllowedToBeEditedInReportQuery : DocumentQueryBase
    {
        /// <summary>
        /// The same segment may be editable in one document and not another, hence both ids.
        /// </summary>
        public IsSegmentContentAllowedToBeEditedInReportQuery(Guid documentId, Guid segmentId) : base(documentId)
        {
            SegmentId = segmentId;
        }

        public Guid SegmentId { get; }
    }
}
