/*
 * Brings three bookmark collections of a target segment in line with those of a source segment:
 * content bookmarks, anchor bookmarks and suppression bookmarks. Each private method follows the
 * same pattern: it removes the target segment's entries, then copies the source segment's set, if
 * there is one, under the target segment id.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;
    using System.Collections.Generic;

    using Data;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    internal sealed class BookmarksUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            UpdateBookmarks(sourceDocument, targetDocument, sourceSegmentId, targetSegmentId);
            UpdateAnchorBookmarks(sourceDocument, targetDocument, sourceSegmentId, targetSegmentId);
            UpdateSuppressionBookmarks(sourceDocument, targetDocument, sourceSegmentId, targetSegmentId);
        }

        private static void UpdateBookmarks(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            // Removal happens before the lookup, so a source segment without content bookmarks
            // leaves the target segment with none rather than with stale names.
            targetDocument.ContentBookmarks.RemoveSegment(targetSegmentId);

            ISet<string> bookmarkNames;
            if (!sourceDocument.ContentBookmarks.TryGetValue(sourceSegmentId, out bookmarkNames))
            {
                return;
            }

            // For example, a source set {A, B} stored under the source id is added as A and B
            // under the target id.
            targetDocument.ContentBookmarks.AddRange(bookmarkNames, targetSegmentId);
        }

        private static void UpdateAnchorBookmarks(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            targetDocument.AnchorBookmarks.RemoveSegment(targetSegmentId);

            ISet<string> bookmarkNames;
            if (!sourceDocument.AnchorBookmarks.TryGetValue(sourceSegmentId, out bookmarkNames))
            {
                return;
            }

            targetDocument.AnchorBookmarks.AddRange(bookmarkNames, targetSegmentId);
        }

        private static void UpdateSuppressionBookmarks(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId)
        {
            // Suppression bookmarks are copied as SuppressionBookmarkInfo entries instead of
            // names, in the same remove-then-copy order.
            targetDocument.SuppressionBookmarks.RemoveSegment(targetSegmentId);

            ISet<SuppressionBookmarkInfo> suppressionBookmarks;
            if (!sourceDocument.SuppressionBookmarks.TryGetValue(sourceSegmentId, out suppressionBookmarks))
            {
                return;
            }

            targetDocument.SuppressionBookmarks.AddRange(suppressionBookmarks, targetSegmentId);
        }
    }
}
