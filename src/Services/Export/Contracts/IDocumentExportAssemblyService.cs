/*
 * Asynchronously assembles an IRatDocument for export, optionally including hidden section
 * content, which is off by default.
 */
using System.Threading.Tasks;
using Data;

namespace Services.Export.Contracts;

public interface IDocumentExportAssemblyService
{
   Task<IRatDocument> TryAssembleDocumentToExportAsync(IRatDocument document, bool shouldShowHiddenSectionContent = false);
}
