/*
 * Folder kind, grouping or variation, as used by the view models.
 */
namespace DocumentSegments.ViewModels
{
    internal enum SegmentFolderType
    {
        Grouping,

        Variation
    }
}
