namespace DocumentSegments.ViewModels.Commands
{
    /// <summary>
    /// Imports a Word file as a new segment under the selected container.
    /// </summary>
    internal interface IAddNewSegmentFromWordCommand : ICreateNewSegmentCommandBase
    {
    }
}
