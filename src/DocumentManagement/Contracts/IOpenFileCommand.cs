namespace DocumentManagement.Contracts
{
    using System.Windows.Input;

    /// <summary>
    /// The command that opens a document from a path.
    /// </summary>
    public interface IOpenFileCommand : ICommand
    {
    }
}
