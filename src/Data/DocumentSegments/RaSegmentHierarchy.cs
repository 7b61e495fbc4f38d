/*
 * Wraps the root of a document's segment tree, fixed once at construction.
 */
namespace Data.DocumentSegments
{
    public sealed class RaSegmentHierarchy : IRaSegmentHierarchy
    {
        public RaSegmentHierarchy(IRaSegmentHierarchyRoot root)
        {
            Root = root;
        }

        public IRaSegmentHierarchyRoot Root { get; }
    }
}
