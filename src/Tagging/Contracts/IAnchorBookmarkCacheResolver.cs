/*
 * Reads the anchor bookmarks of a DevExpress piece table, and pairs given anchor bookmarks with a
 * data type for a document.
 */
using Data;
using Data.Enums;
using System.Collections.Generic;
using DevExpress.XtraRichEdit.Model;

namespace Tagging.Contracts
{
    public interface IAnchorBookmarkCacheResolver
    {
        IReadOnlyCollection<Bookmark> GetAnchorBookmarks(PieceTable pieceTable);

        IReadOnlyCollection<(Bookmark AnchorBookmark, DataType DataType)> GetAnchorBookmarksWithDataTypes(
            IRatDocument document,
            IEnumerable<Bookmark> anchorBookmarks);
    }
}
