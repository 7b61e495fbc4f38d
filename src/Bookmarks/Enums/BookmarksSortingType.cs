/*
 * Two bookmark sort orders, each described by its own member name.
 */
using System.ComponentModel;

namespace Bookmarks.Enums
{
    internal enum BookmarksSortingType
    {
        [Description(nameof(DisplayName))]
        DisplayName,
        [Description(nameof(Location))]
        Location
    }
}
