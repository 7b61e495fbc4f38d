/*
 * After a document is assembled, copies into each segment item tag anchor the text that its
 * bookmarks cover in the processed segment contents. The anchors are those in the assembled
 * document whose id is a segment item id from the source document's hierarchy. Bookmark texts are
 * collected by anchor id and written to both Value and FormattedXbrlValue.
 */
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;
using Tagging.Contracts;
using SuccincT.Functional;

namespace Tagging
{
    internal sealed class SegmentItemTagAnchorResolutionService: ISegmentItemTagAnchorResolutionService
    {
        public void AssignValuesToSegmentItemTagAnchors(IRatDocument assembledDocument, IRatDocument sourceDocument,
            IReadOnlyCollection<Document> processedSegmentContents)
        {
            var segmentItemTagAnchors = GetSegmentItemTagAnchors(assembledDocument, sourceDocument);

            // Without matching anchors the segment contents are never scanned.
            if (!segmentItemTagAnchors.Any())
            {
                return;
            }

            var tagBookmarkTextsByTagAnchorId = GetTagBookmarkTextsByTagAnchorId(processedSegmentContents);

            foreach (var tagAnchor in segmentItemTagAnchors)
            {
                // Every matched anchor needs at least one anchor bookmark in the contents; a
                // missing id makes the dictionary lookup throw KeyNotFoundException.
                var formattedXbrlValue = tagBookmarkTextsByTagAnchorId[tagAnchor.Id];
                tagAnchor.Data.Value = formattedXbrlValue;
                tagAnchor.Data.FormattedXbrlValue = formattedXbrlValue;
            }
        }

        /// <summary>
        /// Segment items without an anchor are dropped by Choose; the result is materialized once
        /// so the Any check and the loop share it.
        /// </summary>
        private static IReadOnlyCollection<ITagAnchor> GetSegmentItemTagAnchors(IRatDocument assembledDocument,
            IDocumentSegmentsContainer sourceDocument) =>
            sourceDocument.DocumentSegments.SegmentHierarchy.Root.GetSegmentItems()
                .Select(si => assembledDocument.TagAnchors.TryFind(si.Id.ToString()).ToOption())
                .Choose()
                .ToReadOnly();

        /// <summary>
        /// When several bookmarks name the same anchor, as a folder's segments in separate contents
        /// do, their texts are joined in order, as assembly joins such bookmarks in one content.
        /// </summary>
        private static IDictionary<string, string> GetTagBookmarkTextsByTagAnchorId(
            IEnumerable<Document> segmentContents) =>
            segmentContents
                .SelectMany(sc => sc.Bookmarks.Where(b => b.IsAnchorBookmark()).Select(b =>
                    (tagAnchorId: b.GetTagAnchorId(), formattedXbrlValue: sc.GetText(b.Range))))
                .GroupBy(x => x.tagAnchorId)
                .ToDictionary(g => g.Key, g => string.Concat(g.Select(x => x.formattedXbrlValue)));
    }
}
