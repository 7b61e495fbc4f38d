/*
 * After segments exist, walks each segment's content, finds the tag anchors it contains and stamps
 * that segment's id onto each anchor, the anchor's tags, each tag's chain of tuples and its
 * footnote. The footnote, tag, anchor and tuple stores are saved before and after the walk.
 * ClearDocumentSegment is then called with Guid.Empty on the tag, anchor and tuple stores. These
 * are saved again and the document's taxonomy references are updated. Because the clearing comes
 * last, it only sees records the assignment pass left at the empty id.
 */
using System;
using System.Collections.Generic;
using Common.TelerikExtensions;
using Data;
using Services.Contracts.Tagging;
using Services.Contracts.Taxonomy;
using EnsureThat;
using SuccincT.Options;
using Telerik.Windows.Documents.Model;

namespace Services.Import.DocumentSegments
{
    /// <summary>
    /// Called by the import service once all segments of a target have been added.
    /// </summary>
    public interface ISegmentContentSynchronizationService
    {
        void MoveContentToSegments(IRatDocument document);
    }

    internal sealed class SegmentContentSynchronizationService : ISegmentContentSynchronizationService
    {
        private readonly IAnchorEnumerationService _anchorEnumerationService;
        private readonly ITaxonomyService _taxonomyService;

        public SegmentContentSynchronizationService(IAnchorEnumerationService anchorEnumerationService, ITaxonomyService taxonomyService)
        {
            Ensure.That(anchorEnumerationService, nameof(anchorEnumerationService)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

            _anchorEnumerationService = anchorEnumerationService;
            _taxonomyService = taxonomyService;
        }

        /// <summary>
        /// The first save commits pending changes before anchors and tags are looked up, and the
        /// second commits the segment id updates before the cleanup step runs.
        /// </summary>
        public void MoveContentToSegments(IRatDocument document)
        {
            SaveChanges(document);

            foreach (var segment in document.DocumentSegments.GetAllSegments())
            {
                SynchronizeContentInSegment(segment, document);
            }

            SaveChanges(document);

            RemoveInvalidLegacyContent(document);
        }

        private void SynchronizeContentInSegment(Data.DocumentSegments.IRaSegmentContent segment, IRatDocument document)
        {
            // Anchor ids are read from the segment's RadDocument content and resolved against the
            // document's anchor store.
            var tagsInContent = GetAnchorsFromContent(segment.Content, document);
            foreach (var tagAnchor in tagsInContent)
            {
                UpdateAnchorSegmentId(tagAnchor, segment.SegmentId, document);
                UpdateTagSegmentId(tagAnchor, segment.SegmentId, document);
            }
        }

        private IReadOnlyCollection<ITagAnchor> GetAnchorsFromContent(RadDocument content,
            IRatDocument document)
        {
            var anchorIds = _anchorEnumerationService.GetAnchorIds(content);
            return document.TagAnchors.GetAnchors(anchorIds);
        }

        /// <summary>
        /// Changing the id alone is not enough; Update hands the modified anchor back to the store,
        /// and SaveChanges later persists it.
        /// </summary>
        private void UpdateAnchorSegmentId(ITagAnchor anchor, Guid segmentId, IRatDocument document)
        {
            anchor.DocumentSegmentId = segmentId;
            document.TagAnchors.Update(anchor);
        }

        /// <summary>
        /// Every tag referenced by the anchor moves to the segment, together with its tuple chain
        /// and its footnote.
        /// </summary>
        private void UpdateTagSegmentId(ITagAnchor anchor, Guid segmentId, IRatDocument document)
        {
            var tags = document.XbrlTags.GetTags(anchor.Tags);
            foreach (var tag in tags)
            {
                tag.DocumentSegmentId = segmentId;
                document.XbrlTags.Update(tag);
                TryUpdateTupleSegmentId(tag.TupleRef, document, segmentId);
                TryUpdateFootnoteSegmentId(tag.FootnoteId, document, segmentId);
            }
        }

        /// <summary>
        /// Follows TupleRef upward until it is null or empty. For example, tag, then T1 with parent
        /// T2, then T2 with an empty ref updates T1, then T2, then stops.
        /// </summary>
        private static void TryUpdateTupleSegmentId(string tupleId, IRatDocument document, Guid segmentId)
        {
            if (string.IsNullOrEmpty(tupleId))
                return;

            var tuple = document.XbrlTuples.Find(tupleId);
            tuple.DocumentSegmentId = segmentId;
            document.XbrlTuples.Update(tuple);

            TryUpdateTupleSegmentId(tuple.TupleRef, document, segmentId);
        }

        /// <summary>
        /// A footnote is updated only when the id is Some; None is ignored.
        /// </summary>
        private static void TryUpdateFootnoteSegmentId(Option<string> footnoteId, IRatDocument document, Guid segmentId)
        {
            footnoteId.Match()
                .Some().Do(fi =>
                {
                    UpdateFootnoteSegmentId(document, fi, segmentId);
                })
                .IgnoreElse()
                .Exec();
        }

        private static void UpdateFootnoteSegmentId(IRatDocument document, string footnoteId, Guid segmentId)
        {
            var footnote = document.XbrlFootnotes.Find(footnoteId);
            footnote.SegmentId = segmentId;
            document.XbrlFootnotes.Update(footnote);
        }

        private static void SaveChanges(IRatDocument document)
        {
            document.XbrlFootnotes.SaveChanges();
            document.XbrlTags.SaveChanges();
            document.TagAnchors.SaveChanges();
            document.XbrlTuples.SaveChanges();
        }

        /// <summary>
        /// Footnotes are not passed to ClearDocumentSegment, only tags, anchors and tuples. The
        /// save runs before the taxonomy update so that update works on the cleared stores.
        /// </summary>
        private void RemoveInvalidLegacyContent(IRatDocument document)
        {
            document.XbrlTags.ClearDocumentSegment(Guid.Empty);
            document.TagAnchors.ClearDocumentSegment(Guid.Empty);
            document.XbrlTuples.ClearDocumentSegment(Guid.Empty);
            SaveChanges(document);
            _taxonomyService.UpdateTaxonomyReferencesInDocument(document);
        }
    }
}
