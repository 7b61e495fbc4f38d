/*
 * Folder kind, grouping or variation, used with hierarchy commands and queries.
 */
namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal enum SegmentFolderType
    {
        Grouping,

        Variation
    }
}
