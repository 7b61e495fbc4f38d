/*
 * Updates the anchors named by a set of ids within one segment's content.
 */
using System.Collections.Generic;
using Data.DocumentSegments;

namespace Services.Contracts.Tagging
{
    public interface ITagAnchorIdsReassigningService
    {
        void UpdateAnchors (
            IReadOnlyCollection<string> anchorIds,
            IRaSegmentContent segmentContent);
    }
}
