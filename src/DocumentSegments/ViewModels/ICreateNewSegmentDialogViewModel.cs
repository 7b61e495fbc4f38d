namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// The dialog that creates a new segment.
    /// </summary>
    internal interface ICreateNewSegmentDialogViewModel : IEditOrCreateNewSegmentDialogViewModel
    {
    }
}
