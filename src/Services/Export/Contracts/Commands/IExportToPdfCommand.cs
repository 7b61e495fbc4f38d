using System.Windows.Input;

namespace Services.Export.Contracts.Commands;

/// <summary>
/// The command that exports the current document to PDF.
/// </summary>
public interface IExportToPdfCommand : ICommand
{
}
