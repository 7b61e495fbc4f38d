/*
 * Gives access to the root of a segment tree.
 */
namespace Data.DocumentSegments
{
    public interface IRaSegmentHierarchy
    {
        IRaSegmentHierarchyRoot Root { get; }
    }
}
