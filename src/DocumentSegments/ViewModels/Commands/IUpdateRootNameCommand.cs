using Common.Commands;

namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Renames the segment hierarchy root after the report name.
    /// </summary>
    internal interface IUpdateRootNameCommand : IBusyIndicativeCommand
    {
    }
}
