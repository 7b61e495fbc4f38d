/*
 * A segment node with a type, a table of contents entry and level, and header and footer linking.
 * It adds report-editing and cascading flags, page numbering, hidden flags and a first-segment
 * check.
 */
using Data.DocumentSegments;

namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentViewModel: IRaSegmentItemViewModel
    {
        SegmentType SegmentType { get; set; }

        string TableOfContentsEntry { get; set; }

        int TableOfContentsEntryLevel { get; set; }

        bool LinkToPreviousSectionHeader { get; set; }

        bool LinkToPreviousSectionFooter { get; set; }

        bool ShouldAllowSegmentContentToBeEditedInReports { get; set; }
        
        bool ShouldCascadeSegmentChangesFromTemplateToReports { get; set; }

        IPageNumberSettingsViewModel PageNumberSettings { get; }

        bool IsHidden { get; set; }

        bool ShouldBeIncludedInHiddenSection { get; set; }

        bool IsFirstSegment();
    }
}
