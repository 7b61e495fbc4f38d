/*
 * Bookmark and note reference kinds, each with a readable label in a Description attribute.
 */
using System.ComponentModel;

namespace Bookmarks.Contracts
{
    public enum ReferenceType
    {
        [Description("Bookmark")]
        Bookmark,
        [Description("Note")]
        Note
    }
}
