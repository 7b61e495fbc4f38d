/*
 * Event data holding the tag anchor ids passed at construction, with duplicates collapsed.
 */
using System.Collections.Generic;
using Common.Extensions;
using SuccincT.Options;

namespace Data
{
    public sealed class RefreshLinksEventArgs : RequestCloseEventArgs
    {
        public RefreshLinksEventArgs(IEnumerable<string> tagAnchorIds)
        {
            // The property initializer runs before this body, so the set already exists here.
            UpdatedTagAnchorIds.AddRange(tagAnchorIds);
        }

        public ISet<string> UpdatedTagAnchorIds { get; } = new HashSet<string>();
    }
}
