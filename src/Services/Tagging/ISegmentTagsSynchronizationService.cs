/*
 * Declares keeping segment tags in step with content, pairing MakeTagsSnapshot with
 * SynchronizeWithLastSnapshot for a segment, plus direct synchronization of text tags and of one
 * segment's tag anchors by its ID.
 */
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Tagging
{
    public interface ISegmentTagsSynchronizationService
    {
        void MakeTagsSnapshot(IRaSegmentContent segment);
        SegmentTagsSynchronizationResult SynchronizeWithLastSnapshot(IRatDocument document, IRaSegmentContent segment);
        void SynchronizeTextTags();
        void SynchronizeTextTags(IRatDocument ratDocument, Document contentDocument);

        SegmentTagsSynchronizationResult SynchronizeTagsAnchors(IRatDocument document, Document documentContent,
            System.Guid segmentId);
    }
}
