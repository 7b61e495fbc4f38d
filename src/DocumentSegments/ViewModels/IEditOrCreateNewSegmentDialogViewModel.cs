/*
 * Segment dialog state for both editing and creating. It covers page numbering, the table of
 * contents entry and level, segment type, header and footer linking to the previous section, and
 * flags for report editing and template-to-report cascading.
 */
namespace DocumentSegments.ViewModels
{
    internal interface IEditOrCreateNewSegmentDialogViewModel :
        IEditOrCreateNewSegmentItemDialogViewModel
    {
        IPageNumberSettingsViewModel PageNumberSettings { get; }

        string TableOfContentsEntry { get; set; }

        int TableOfContentsEntryLevel { get; set; }

        Data.DocumentSegments.SegmentType SegmentType { get; set; }

        bool LinkToPreviousSectionHeader { get; set; }

        bool LinkToPreviousSectionFooter { get; set; }

        bool ShouldAllowSegmentContentToBeEditedInReports { get; set; }

        bool ShouldCascadeSegmentChangesFromTemplateToReports { get; set; }
    }
}
