/*
 * Contract for one document segment: it is a segment item and a hierarchy item, and it carries its
 * table of contents entry and level, segment type, header and footer links to the previous
 * section, and template-to-report editing flags.
 */
using Common;

namespace Data.DocumentSegments
{
    public interface IRaSegment : IRaSegmentItem, IRaSegmentHierarchyItem, IVersionable
    {
        string TableOfContentsEntry { get; set; }

        int TableOfContentsEntryLevel { get; set; }

        SegmentType SegmentType { get; set; }

        bool LinkToPreviousSectionHeader { get; set; }

        bool LinkToPreviousSectionFooter { get; set; }

        bool ShouldAllowSegmentContentToBeEditedInReports { get; set; }

        bool ShouldCascadeSegmentChangesFromTemplateToReports { get; set; }

        bool IsFirstSegment { get; set; }

        /// <summary>
        /// Has a getter only, so callers change the settings object they get back rather than swap
        /// it.
        /// </summary>
        PageNumberSettings PageNumberSettings { get; }
    }
}
