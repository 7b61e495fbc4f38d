/*
 * Builds bookmark models for the document's bookmarks or for one bookmark by name, and returns a
 * named bookmark's integer location.
 */
using System.Collections.Generic;
using Bookmarks.Models;

namespace Bookmarks.Services
{
    internal interface IBookmarkModelGenerationService
    {
        IEnumerable<BookmarkModel> GenerateBookmarkModelsFromDocumentBookmarks();
        BookmarkModel GenerateBookmarkModel(string name);
        int GetBookmarkLocation(string name);
    }
}
