namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Creates a new segment under the selected container.
    /// </summary>
    internal interface ICreateNewSegmentCommand : ICreateNewSegmentCommandBase
    {
    }
}
