/*
 * Folder dialog state: the common item fields plus the folder type.
 */
namespace DocumentSegments.ViewModels
{
    internal interface IEditOrCreateNewSegmentFolderDialogViewModel :
        IEditOrCreateNewSegmentItemDialogViewModel
    {
        SegmentFolderType SegmentFolderType { get; set; }
    }
}
