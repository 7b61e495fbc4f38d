/*
 * Adds a query for existing bookmarks and a move of a bookmark from its current segment.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    public interface IContentBookmarkRepository : IBookmarkRepository
    {
        ISet<string> GetExistingBookmarks();
        void MoveBookmark(string bookmarkName, Guid currentSegmentId);
    }
}
