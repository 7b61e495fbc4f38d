/*
 * Two kinds of reference target, bookmark or note, each with a fixed English description.
 */
using System.ComponentModel;

namespace Bookmarks.Enums
{
    internal enum ReferenceType
    {
        [Description("Bookmark")]
        Bookmark,
        [Description("Note")]
        Note
    }
}
