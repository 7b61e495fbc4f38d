namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// The dialog that creates a new segment folder.
    /// </summary>
    internal interface ICreateNewSegmentFolderDialogViewModel : IEditOrCreateNewSegmentFolderDialogViewModel
    {
    }
}
