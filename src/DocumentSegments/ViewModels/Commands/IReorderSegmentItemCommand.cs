using Common.Commands;

namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Changes the order of a segment item within its container.
    /// </summary>
    internal interface IReorderSegmentItemCommand : IBusyIndicativeCommand<IRaSegmentItemViewModel>
    {
    }
}
