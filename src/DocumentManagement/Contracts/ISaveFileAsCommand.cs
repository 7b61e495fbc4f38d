namespace DocumentManagement.Contracts
{
    using System.Windows.Input;

    /// <summary>
    /// The command that saves the current document at a selected location.
    /// </summary>
    public interface ISaveFileAsCommand : ICommand
    {
    }
}
