namespace DocumentManagement.Contracts
{
    using System.Windows.Input;

    /// <summary>
    /// The command that saves the current document.
    /// </summary>
    public interface ISaveFileCommand : ICommand
    {
    }
}
