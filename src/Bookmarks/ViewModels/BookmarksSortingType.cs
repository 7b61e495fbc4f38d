/*
 * Sort options for the bookmark list; each Description holds the member's own name.
 */
using System.ComponentModel;

namespace Bookmarks.ViewModels
{
    internal enum BookmarksSortingType
    {
        [Description(nameof(DisplayName))]
        DisplayName,
        [Description(nameof(Location))]
        Location
    }
}
