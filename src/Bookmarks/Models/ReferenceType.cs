/*
 * Kinds of reference; the query handler chooses Note from a bookmark-name prefix.
 */
namespace Bookmarks.Models
{
    internal enum ReferenceType
    {
        Bookmark,
        Note
    }
}
