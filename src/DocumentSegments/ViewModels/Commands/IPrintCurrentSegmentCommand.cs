using Common.Commands;

namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Opens a print preview of the current segment.
    /// </summary>
    internal interface IPrintCurrentSegmentCommand : IBusyIndicativeCommand
    {
    }
}
