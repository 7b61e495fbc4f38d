/*
 * Contract with one parameterless operation that removes orphaned bookmark fields.
 */
namespace Bookmarks.Services.RemoveOrphanedBookmarks
{
    internal interface IBookmarkFieldsService
    {
        void RemoveOrphanedBookmarkFields();
    }
}
