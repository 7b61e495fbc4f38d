namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// The dialog that edits a segment folder.
    /// </summary>
    internal interface IEditSegmentFolderDialogViewModel : IEditOrCreateNewSegmentFolderDialogViewModel
    {
    }
}
