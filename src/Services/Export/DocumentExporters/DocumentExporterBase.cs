/*
 * Template for every exporter: Export runs PrepareDocument, a no-op unless overridden, and then
 * the abstract ExportDocument, so preparation always finishes before any output is written.
 */
using Data;
using Services.Export.Contracts;
using Services.Export.Contracts.Models;

namespace Services.Export.DocumentExporters
{
    internal abstract class DocumentExporterBase : IDocumentExporter
    {
        public void Export(IRatDocument document, ExportSettings exportSettings)
        {
            PrepareDocument(document);
            ExportDocument(document, exportSettings);
        }

        protected virtual void PrepareDocument(IRatDocument document)
        {
        }

        protected abstract void ExportDocument(IRatDocument document, ExportSettings exportSettings);
    }
}
