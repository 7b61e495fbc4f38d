/*
 * Exports an IRatDocument according to the given ExportSettings.
 */
using Data;
using Services.Export.Contracts.Models;

namespace Services.Export.Contracts;

public interface IDocumentExporter
{
   void Export(IRatDocument document, ExportSettings exportSettings);
}
