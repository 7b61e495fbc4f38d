/*
 * Carries the data for creating a new segment. The base class supplies the id, parent, name,
 * order, suppression rule and hidden flag. This class adds optional initial content plus
 * table-of-contents, header and footer linking, report editing and cascading, page numbering and
 * hidden-section settings.
 */
using System;
using Data.DocumentSegments;
using SuccincT.Options;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class AddNewSegmentCommand : AddNewSegmentItemCommandBase
    {
        /// <summary>
        /// Set only in the constructor; None means the command brings no initial content.
        /// </summary>
        public Option<DevExpress.XtraRichEdit.API.Native.Document> Content { get; }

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

        public AddNewSegmentCommand(Guid documentId, Option<DevExpress.XtraRichEdit.API.Native.Document> content)
            : base(documentId)
        {
            Content = content;
        }
    }
}
