namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using Data;
    using Data.Interfaces;
    using System;

    /// <summary>
    /// Represents bookmarks duplication handler.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentItemContentDuplicationHandler" />
    internal sealed class BookmarksDuplicationHandler : IRaSegmentItemContentDuplicationHandler
    {
        /// <summary>
        /// Duplicates the specified source segment's content item to the specified target document.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="targetDocument">The target document.</param>
        /// <param name="sourceSegmentId">The identifier of the source segment.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="sourceDocument"/> is <c>null</c>.
        /// -or-
        /// <paramref name="targetDocument"/> is <c>null</c>.
        /// </exception>
        public void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId)
        {
            // Each bookmark kind is copied only when the source holds an entry for this segment; a
            // segment with no bookmarks of a kind leaves the target's collection for that kind
            // untouched.
            if (sourceDocument.ContentBookmarks.TryGetValue(sourceSegmentId, out var contentBookmarks))
            {
                // The copied bookmarks stay keyed by the source segment id, so the target refers
                // to them under the same id as the source.
                targetDocument.ContentBookmarks.AddRange(contentBookmarks, sourceSegmentId);
            }

            // Anchor bookmarks are checked separately from content bookmarks, so a segment may
            // have one kind without the other.
            if (sourceDocument.AnchorBookmarks.TryGetValue(sourceSegmentId, out var anchorBookmarks))
            {
                targetDocument.AnchorBookmarks.AddRange(anchorBookmarks, sourceSegmentId);
            }

            // Suppression bookmarks follow the same rule: copied under the source segment id, or
            // skipped when absent.
            if (sourceDocument.SuppressionBookmarks.TryGetValue(sourceSegmentId, out var suppressionBookmarkInfos))
            {
                targetDocument.SuppressionBookmarks.AddRange(suppressionBookmarkInfos, sourceSegmentId);
            }
        }
    }
}
