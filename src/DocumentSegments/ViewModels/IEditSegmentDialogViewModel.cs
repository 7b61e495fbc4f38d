namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// The dialog that edits a segment.
    /// </summary>
    internal interface IEditSegmentDialogViewModel : IEditOrCreateNewSegmentDialogViewModel
    {
    }
}
