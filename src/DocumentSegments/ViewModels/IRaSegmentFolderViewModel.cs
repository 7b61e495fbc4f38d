/*
 * A folder is both an item and a container, with a folder type and a hidden flag.
 */
namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentFolderViewModel :
        IRaSegmentItemViewModel,
        IRaSegmentItemContainerViewModel
    {
        SegmentFolderType SegmentFolderType { get; set; }

        bool IsHidden { get; set; }
    }
}
