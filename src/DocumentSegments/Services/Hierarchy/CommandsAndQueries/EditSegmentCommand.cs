/*
 * Carries the editable settings of an existing segment, matching those of AddNewSegmentCommand
 * except for content, parent and order. The id, name, suppression rule and hidden flag come from
 * the base class, and every value is set after construction.
 */
using System;
using Data.DocumentSegments;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class EditSegmentCommand : EditSegmentItemCommandBase
    {
        public EditSegmentCommand(Guid documentId)
            : base(documentId)
        {
        }

        public string TableOfContentsEntry { get; set; }

        public int TableOfContentsEntryLevel { get; set; }

        public SegmentType SegmentType { get; set; }

        public bool LinkToPreviousSectionHeader { get; set; }

        public bool LinkToPreviousSectionFooter { get; set; }

        public bool ShouldAllowSegmentContentToBeEditedInReports { get; set; }

        public bool ShouldCascadeSegmentChangesFromTemplateToReports { get; set; }

        public bool PageNumberSettingsContinueFromPreviousSection { get; set; }

        public int PageNumberSettingsStartAt { get; set; }

        public bool ShouldBeIncludedInHiddenSection { get; set; }
    }
}
