namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Splits the current segment at the requested position into a new segment.
    /// </summary>
    internal interface ISplitSegmentCommand : ICreateNewSegmentCommandBase
    {
    }
}
