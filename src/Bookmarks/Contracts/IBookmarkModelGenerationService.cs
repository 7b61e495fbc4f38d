/*
 * Builds BookmarkModel entries for every document bookmark or for one named bookmark, and looks up
 * a bookmark's location by name.
 */
using System.Collections.Generic;

namespace Bookmarks.Contracts
{
    public interface IBookmarkModelGenerationService
    {
        IEnumerable<BookmarkModel> GenerateBookmarkModelsFromDocumentBookmarks();

        BookmarkModel GenerateBookmarkModel(string name);

        int GetBookmarkLocation(string name);
    }
}
