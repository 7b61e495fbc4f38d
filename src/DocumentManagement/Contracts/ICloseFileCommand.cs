namespace DocumentManagement.Contracts
{
    using System.Windows.Input;

    /// <summary>
    /// The command that closes the current document.
    /// </summary>
    public interface ICloseFileCommand : ICommand
    {
    }
}
