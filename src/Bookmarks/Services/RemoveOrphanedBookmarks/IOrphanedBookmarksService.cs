/*
 * Contract that reports orphaned bookmark names from a list of all names. It also reports a
 * segment's bookmark field starts judged orphaned against a set of names.
 */
using System.Collections.Generic;
using Data.DocumentSegments;
using Telerik.Windows.Documents.Model;

namespace Bookmarks.Services.RemoveOrphanedBookmarks
{
    internal interface IOrphanedBookmarksService
    {
        IReadOnlyCollection<string> GetAllOrphanedBookmarkNames(IEnumerable<string> allBookmarkNames);

        IReadOnlyCollection<FieldRangeStart> GetOrphanedBookmarkFieldsFromSegment(ISet<string> allBookmarkNames,
            IRaSegmentContent segment);
    }
}
