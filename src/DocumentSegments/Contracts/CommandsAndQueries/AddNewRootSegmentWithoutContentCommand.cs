using System;

using Common;

using Data.DocumentSegments;

using SuccincT.Options;

namespace DocumentSegments.Contracts.CommandsAndQueries
{
    public sealed class AddNewRootSegmentWithoutContentCommand : DocumentCommandBase
    {
        /// <summary>
        /// Short form with both header and footer links off, not a tagging-only segment, and no
        /// hidden segment id.
        /// </summary>
        public AddNewRootSegmentWithoutContentCommand(Guid documentId, Guid segmentId,
            SegmentType segmentType) : this(documentId, segmentId, segmentType, false, false, false, Option<Guid>.None()) { }

        /// <param name="linkToPreviousSectionHeader">Indicates if the segment's section should share the previous section's header.</param>
        /// <param name="linkToPreviousSectionFooter">Indicates if the segment's section should share the previous section's footer.</param>
        /// <param name="isFromWordDocumentAndXBRLTaggingOnly">Applies only to SEC V2 Full Search reports. Indicates that the segment was obtained from an imported Word document and is not part of the V2 template. It should only be used for XBRL tagging.</param>
        /// <param name="hiddenSegmentId">Applies only to SEC V2 Full Search reports. If isFromWordDocumentAndXBRLTaggingOnly is 'true' this segment ID indicates the segment that will contain the content of this segment in the final document.</param>
        public AddNewRootSegmentWithoutContentCommand(Guid documentId, Guid segmentId, SegmentType segmentType, bool linkToPreviousSectionHeader, bool linkToPreviousSectionFooter, bool isFromWordDocumentAndXBRLTaggingOnly, Option<Guid> hiddenSegmentId) : base(documentId)
        {
            Id = segmentId;
            SegmentType = segmentType;
            LinkToPreviousSectionHeader = linkToPreviousSectionHeader;
            LinkToPreviousSectionFooter = linkToPreviousSectionFooter;
            IsFromWordDocumentAndXBRLTaggingOnly = isFromWordDocumentAndXBRLTaggingOnly;
            HiddenSegmentId = hiddenSegmentId;
        }

        public Guid Id { get; }

        public SegmentType SegmentType { get; }

        /// <summary>
        /// Indicates if the segment's section should share the previous section's header.
        /// </summary>
        public bool LinkToPreviousSectionHeader { get; }

        /// <summary>
        /// Indicates if the segment's section should share the previous section's footer.
        /// </summary>
        public bool LinkToPreviousSectionFooter { get; }

        /// <summary>
        /// Applies only to SEC V2 Full Search reports. Indicates that the segment was obtained from an imported Word document and is not part of the V2 template. It should only be used for XBRL tagging.
        /// </summary>
        public bool IsFromWordDocumentAndXBRLTaggingOnly { get; }

        /// <summary>
        /// Applies only to SEC V2 Full Search reports. If isFromWordDocumentAndXBRLTaggingOnly is 'true' this segment ID indicates the segment that will contain the content of this segment in the final document.
        /// </summary>
        public Option<Guid> HiddenSegmentId { get; }
    }
}
