/*
 * Moves the tail of one segment's content, from a split position onward, into another segment of
 * the current document. Split looks up both segments, then inside the context's Invoke copies the
 * fragment into the destination, deletes it from the source and reassigns the tag anchors now in
 * the destination. After that it moves the bookmark registrations. The order matters because
 * anchors and bookmarks are read from the destination's content, so they can only be collected
 * once the fragment has arrived there.
 */
using Common;
using Common.Extensions;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Tagging;
using Common.DevExpressExtensions;
using System;
using System.Collections.Generic;

namespace DocumentSegments.Services.Content
{
    internal sealed class RaSegmentContentSplitter : IRaSegmentContentSplitter
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IAnchorEnumerationService _anchorEnumerationService;
        private readonly ITagAnchorIdsReassigningService _tagAnchorIdsReassigningService;
        private readonly IContext _context;
        public RaSegmentContentSplitter
        (
            ICurrentDocumentService currentDocumentService,
            IAnchorEnumerationService anchorEnumerationService,
            ITagAnchorIdsReassigningService tagAnchorIdsReassigningService,
            IContext context
        )
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(anchorEnumerationService, "anchorEnumerationService").IsNotNull();
            Ensure.That(tagAnchorIdsReassigningService, "tagAnchorIdsReassigningService").IsNotNull();
            Ensure.That(context, "context").IsNotNull();
            _currentDocumentService = currentDocumentService;
            _anchorEnumerationService = anchorEnumerationService;
            _tagAnchorIdsReassigningService = tagAnchorIdsReassigningService;
            _context = context;
        }
        public void Split(Guid sourceSegmentId, Guid destSegmentId, DocumentPosition splitPosition)
        {
            var sourceSegment = FindSegment(sourceSegmentId);
            var destSegment = FindSegment(destSegmentId);
            _context.Invoke(() =>
            {
                MoveContentFragment(sourceSegment, destSegment, splitPosition);
                MoveTagAnchors(destSegment);
            });
            MoveBookmarks(sourceSegment, destSegment);
        }
        private IRaSegmentContent FindSegment(Guid segmentId) => _currentDocumentService.CurrentDocument.DocumentSegments.Find(segmentId);
        private static void MoveContentFragment(IRaSegmentContent sourceSegment, IRaSegmentContent destSegment, DocumentPosition splitPosition)
        {
            // Length from the split position to the end of the range, plus one; for example, a
            // 100-long range split at 40 gives 61.
            var fragmentLength = sourceSegment.NewContent.Range.Length - splitPosition.ToInt() + 1;
            var rangeToMove = sourceSegment.NewContent.CreateRange(splitPosition, fragmentLength);
            // Undo is disabled only for the destination edits. The deletion from the source runs
            // afterwards, because the range must still hold its content when it is appended.
            UpdateDocumentWithTransaction(destSegment.NewContent, () =>
            {
                destSegment.NewContent.AppendDocumentContent(rangeToMove);
                // Removes the destination's original first paragraph, which sits ahead of the
                // appended fragment.
                destSegment.NewContent.Delete(destSegment.NewContent.Paragraphs[0].Range);
            });
            sourceSegment.NewContent.Delete(rangeToMove);
        }
        private static void UpdateDocumentWithTransaction(Document document, Action updateDocument)
        {
            // BeginUpdate and EndUpdate batch the edits, while undo is switched off during the
            // action and set back to Enabled afterwards.
            var documentServer = document.GetDocumentServer();
            documentServer.BeginUpdate();
            documentServer.Options.DocumentCapabilities.Undo = DevExpress.XtraRichEdit.DocumentCapability.Disabled; 
            updateDocument.Invoke();
            documentServer.Options.DocumentCapabilities.Undo = DevExpress.XtraRichEdit.DocumentCapability.Enabled; 
            documentServer.EndUpdate();
        }
        private void MoveTagAnchors(IRaSegmentContent destSegment)
        {
            UpdateDocumentWithTransaction(destSegment.NewContent, () =>
            {
                _tagAnchorIdsReassigningService.UpdateAnchors(GetTagAnchorIdsToMove(destSegment), destSegment);
            });
        }
        /// <summary>
        /// Materialized before the update, so the id list stays fixed while the anchors are being
        /// reassigned.
        /// </summary>
        private IReadOnlyCollection<string> GetTagAnchorIdsToMove(IRaSegmentContent destSegment) => _anchorEnumerationService.GetAnchorIds(destSegment.NewContent).ToReadOnly();
        private void MoveBookmarks(IRaSegmentContent sourceSegment, IRaSegmentContent destSegment)
        {
            var document = _currentDocumentService.CurrentDocument;
            // Each bookmark found in the moved content is removed by name from the source
            // segment's registrations and added under the destination segment in the current
            // document. Suppression bookmarks get the same treatment below.
            foreach (var contentBookmark in destSegment.NewContent.GetAllContentBookmarks())
            {
                document.ContentBookmarks.Remove(contentBookmark.Name, sourceSegment.SegmentId);
                document.ContentBookmarks.Add(contentBookmark.Name, destSegment.SegmentId);
            }
            foreach (var suppressionBookmark in destSegment.NewContent.GetAllSuppressionBookmarks())
            {
                document.SuppressionBookmarks.Remove(suppressionBookmark.Name, sourceSegment.SegmentId);
                document.SuppressionBookmarks.Add(suppressionBookmark.Name, destSegment.SegmentId);
            }
        }
    }
}
