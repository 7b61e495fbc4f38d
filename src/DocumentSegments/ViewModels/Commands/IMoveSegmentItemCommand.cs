using Common.Commands;
using DocumentSegments.ViewModels.CommandPayloads;

namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Moves a segment item to another container.
    /// </summary>
    internal interface IMoveSegmentItemCommand : IBusyIndicativeCommand<MoveSegmentItemCommandPayload>
    {
    }
}
