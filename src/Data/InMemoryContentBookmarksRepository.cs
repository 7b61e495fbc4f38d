using Common.DevExpressExtensions;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    /// <summary>
    /// IContentBookmarkRepository implementation, that accumulates changes in content bookmarks (subset of all bookmarks).
    /// </summary>
    internal sealed class InMemoryContentBookmarksRepository : InMemoryBookmarksRepositoryBase, IContentBookmarkRepository
    {
        #region Data members

        /// <summary>
        /// Names marked for later removal from the document, because they were deleted while
        /// another segment was active.
        /// </summary>
        private readonly ISet<string> _deletedBookmarkNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Implementation of IContentBookmarkRepository

        public ISet<string> GetExistingBookmarks()
        {
            // Existing bookmarks exclude names marked deleted even while a segment still lists
            // them.
            return BookmarkNamesBySegmentId.Values
                .SelectMany(v => v).Except(_deletedBookmarkNames)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
        }

        public void MoveBookmark(string name, Guid currentSegmentId)
        {
            if (!Contains(name))
            {
                return;
            }
            // Only the first segment holding the name is handled; if it is already the current
            // segment nothing changes.
            foreach (var (segmentId, value) in BookmarkNamesBySegmentId)
            {
                if (!value.Contains(name))
                {
                    continue;
                }
                if (segmentId == currentSegmentId)
                {
                    return;
                }
                value.Remove(name);
                Add(name, currentSegmentId);
                // The moved name is live in the current segment, so it must not stay marked
                // deleted.
                _deletedBookmarkNames.Remove(name);
                return;
            }
        }

        #endregion

        #region Overrides

        public override void Remove(string name, Guid currentSegmentId)
        {
            // When neither the segment nor any other segment knows the name, nothing is recorded.
            if (!BookmarkNamesBySegmentId.TryGetValue(currentSegmentId, out var bookmarkNames) && !Contains(name))
            {
                return;
            }
            if (bookmarkNames != null && bookmarkNames.Contains(name))
            {
                bookmarkNames.Remove(name);
                // An emptied segment entry is dropped at once.
                if (bookmarkNames.Count == 0)
                {
                    BookmarkNamesBySegmentId.Remove(currentSegmentId);
                }
                return;
            }
            // The name belongs to another, inactive segment, so it is only marked; the document
            // bookmark is removed when that segment is synchronized.
            _deletedBookmarkNames.Add(name);
        }

        public override void SynchronizeWithSegmentContent(Document document,
            IReadOnlyCollection<(Bookmark, string)> allDocumentBookmarksWithNames, Guid segmentId)
        {
            // Marked names found in the document are removed first, before the base
            // synchronization could treat them as present content.
            var bookmarksWithNamesToRemove = allDocumentBookmarksWithNames.Where(x => _deletedBookmarkNames.Contains(x.Item2)).ToList();
            RemoveBookmarksFromSegmentDeletedWhenAnotherSegmentWasActive(bookmarksWithNamesToRemove, segmentId);

            //take document bookmark names except those which we deleted at the previous step
            var segmentContentBookmarkNames = allDocumentBookmarksWithNames.Except(bookmarksWithNamesToRemove)
                .Select(x => x.Item2).Where(IsBookmarkSuitableForSynchronization)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            SynchronizeImplicitBookmarksChanges(document, segmentContentBookmarkNames, segmentId);
        }

        protected override bool IsBookmarkSuitableForSynchronization(string bookmarkName)
        {
            return BookmarkEx.IsContentBookmark(bookmarkName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// We should not start checking bookmarks (particularly deleted ones) until the segment (report's section)
        /// with such bookmarks is active. Otherwise this can lead to the error cascade. So the bookmarks deleted while another
        /// segment was active are removed from the document when their segment is synchronized.
        /// </summary>
        /// <param name="bookmarksWithNamesToRemove">The bookmarks with names to remove.</param>
        /// <param name="segmentId">The segment identifier.</param>
        private void RemoveBookmarksFromSegmentDeletedWhenAnotherSegmentWasActive(IEnumerable<(Bookmark, string)> bookmarksWithNamesToRemove, Guid segmentId)
        {
            foreach (var (bookmark, name) in bookmarksWithNamesToRemove)
            {
                // Each bookmark is removed inside its own sub-document update, and its mark is
                // cleared so it is not removed twice.
                var subDocument = bookmark.Range.Start.BeginUpdateDocument();
                subDocument.Bookmarks.Remove(bookmark);
                subDocument.EndUpdate();
                _deletedBookmarkNames.Remove(name);
                if (BookmarkNamesBySegmentId.TryGetValue(segmentId, out var bookmarkNames) && bookmarkNames.Contains(name))
                {
                    bookmarkNames.Remove(name);
                }
            }
        }

        #endregion
    }
}
