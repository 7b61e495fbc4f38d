using System.Windows.Input;

namespace Services.Export.Contracts.Commands;

/// <summary>
/// The command that exports the current document to XHTML.
/// </summary>
public interface IExportToXHtmlCommand : ICommand
{
}
