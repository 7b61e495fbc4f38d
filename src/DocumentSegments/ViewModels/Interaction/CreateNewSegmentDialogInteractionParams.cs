/*
 * Carries the values for the create-new-segment dialog interaction as a read-only bundle. The
 * bundle holds the rich-edit content Document, the name, the segment type and the two
 * link-to-previous flags.
 */
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;
using Common.Interaction;
using EnsureThat;

namespace DocumentSegments.ViewModels.Interaction
{
    internal sealed class CreateNewSegmentDialogInteractionParams : IInteractionParams
    {
        public CreateNewSegmentDialogInteractionParams(
            Document segmentContent,
            string name,
            SegmentType segmentType,
            bool linkToPreviousSectionHeader,
            bool linkToPreviousSectionFooter)
        {
            // segmentContent is the only argument checked, so Name may be null or empty.
            Ensure.That(segmentContent, "segmentContent").IsNotNull();

            SegmentContent = segmentContent;
            Name = name;
            SegmentType = segmentType;
            LinkToPreviousSectionHeader = linkToPreviousSectionHeader;
            LinkToPreviousSectionFooter = linkToPreviousSectionFooter;
        }

        public Document SegmentContent { get; }

        public string Name { get; }

        public SegmentType SegmentType { get; }

        public bool LinkToPreviousSectionHeader { get; }

        public bool LinkToPreviousSectionFooter { get; }
    }
}
