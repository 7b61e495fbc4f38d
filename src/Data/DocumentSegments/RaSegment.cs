using System;

namespace Data.DocumentSegments
{
    /// <summary>
    /// A segment of a document, whose content is kept apart in the document's segment contents
    /// under the same id.
    /// </summary>
    public sealed class RaSegment : RaSegmentItem, IRaSegment
    {
        public RaSegment(Guid id)
            : base(id)
        {
        }

        public string TableOfContentsEntry { get; set; }

        public int TableOfContentsEntryLevel { get; set; } = 1;

        public SegmentType SegmentType { get; set; }

        public bool LinkToPreviousSectionHeader { get; set; }

        public bool LinkToPreviousSectionFooter { get; set; }

        public bool ShouldAllowSegmentContentToBeEditedInReports { get; set; }

        public bool ShouldCascadeSegmentChangesFromTemplateToReports { get; set; }

        public bool IsFirstSegment { get; set; }

        public PageNumberSettings PageNumberSettings { get; } = new PageNumberSettings();
    }
}
