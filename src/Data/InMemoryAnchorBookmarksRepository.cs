using Common.DevExpressExtensions;

namespace Data
{
    /// <summary>
    /// IAnchorBookmarkRepository implementation, that accumulates changes in anchor bookmarks (subset of all bookmarks).
    /// </summary>
    internal sealed class InMemoryAnchorBookmarksRepository : InMemoryBookmarksRepositoryBase, IAnchorBookmarkRepository
    {
        /// <summary>
        /// Only anchor bookmarks are synchronized; other bookmark kinds in the document are left to
        /// their own repositories.
        /// </summary>
        protected override bool IsBookmarkSuitableForSynchronization(string bookmarkName)
        {
            return BookmarkEx.IsAnchorBookmark(bookmarkName);
        }
    }
}
