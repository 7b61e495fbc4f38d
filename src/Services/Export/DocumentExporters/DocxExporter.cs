/*
 * Writes a document to disk as Word OpenXml. PrepareDocument first hands the document to the
 * suppression service so non-printable data objects are suppressed. ExportDocument then takes the
 * content of the document's single segment and saves it through its document server to the path in
 * the export settings.
 */
using Common.DevExpressExtensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit;
using EnsureThat;
using Services.Export.Contracts;

namespace Services.Export.DocumentExporters
{
    internal sealed class DocxExporter : DocumentExporterBase
    {
        private readonly IDataObjectSuppressionService _dataObjectSuppressionService;

        public DocxExporter(IDataObjectSuppressionService dataObjectSuppressionService)
        {
            // Null is rejected here so PrepareDocument can call the service without further
            // checks.
            Ensure.That(dataObjectSuppressionService, nameof(dataObjectSuppressionService)).IsNotNull();

            _dataObjectSuppressionService = dataObjectSuppressionService;
        }

        protected override void PrepareDocument(IRatDocument document)
        {
            _dataObjectSuppressionService.SuppressNonPrintableDataObjects(document);
        }

        protected override void ExportDocument(IRatDocument document, Contracts.Models.ExportSettings exportSettings)
        {
            document.DocumentSegments.GetSingleSegmentContentNew().GetDocumentServer().SaveDocument(exportSettings.ExportFilePath, DocumentFormat.OpenXml);
        }
    }
}
