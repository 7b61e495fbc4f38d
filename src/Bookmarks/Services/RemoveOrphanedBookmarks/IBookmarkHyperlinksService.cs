/*
 * Contract removing the hyperlinks whose URIs are in the given sequence.
 */
using System.Collections.Generic;

namespace Bookmarks.Services.RemoveOrphanedBookmarks
{
    internal interface IBookmarkHyperlinksService
    {
        void RemoveHyperlinks(IEnumerable<string> hyperlinkUrisToRemove);
    }
}
