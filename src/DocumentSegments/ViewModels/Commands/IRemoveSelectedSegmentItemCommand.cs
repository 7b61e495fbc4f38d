using Common.Commands;

namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Removes the selected segment item.
    /// </summary>
    internal interface IRemoveSelectedSegmentItemCommand : IAsyncCommand
    {
    }
}
