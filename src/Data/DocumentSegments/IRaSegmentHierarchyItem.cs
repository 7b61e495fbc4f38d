/*
 * Name and Order, shared by every node of the segment tree.
 */
using Common;

namespace Data.DocumentSegments
{
    public interface IRaSegmentHierarchyItem : IVersionable
    {
        string Name { get; set; }

        int Order { get; set; }
    }
}
