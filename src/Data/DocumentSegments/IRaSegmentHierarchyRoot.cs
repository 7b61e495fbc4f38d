/*
 * Root container of the segment tree, with lookups for a segment's ancestor folders and for the
 * tree's segments and items.
 */
using System.Collections.Generic;

namespace Data.DocumentSegments
{
    public interface IRaSegmentHierarchyRoot : IRaSegmentItemContainer
    {
        IReadOnlyCollection<IRaSegmentFolder> GetAncestorFolders(System.Guid segmentId);

        IReadOnlyCollection<IRaSegmentItem> GetSegments();

        IReadOnlyCollection<IRaSegmentItem> GetSegmentItems();
    }
}
