/*
 * String keys naming the hierarchy root style and the edit templates for the root, segments and
 * folders.
 */
namespace DocumentSegments
{
    internal static class Constants
    {
        public const string HierarchyRootStyleName = "HierarchyRootStyle";

        public const string RootEditTemplate = "RootEditTemplate";

        public const string SegmentEditTemplate = "SegmentEditTemplate";

        public const string SegmentFolderEditTemplate = "SegmentFolderEditTemplate";
    }
}
