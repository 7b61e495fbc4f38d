/*
 * Exports the content of a document's single segment to PDF. The inherited path runs the
 * suppression service in PrepareDocument and then forwards to the public ExportDocument overload.
 * Callers can also use that overload directly with a rich-edit Document and a file path, which
 * skips suppression. The PDF itself is written by invoking, through reflection, a non-public
 * two-parameter ExportToPdf method on the content's document server.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Common;
using Common.DevExpressExtensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Export.Contracts;

namespace Services.Export.DocumentExporters
{
    internal sealed class PdfExporter : DocumentExporterBase
    {
        private readonly IDataObjectSuppressionService _dataObjectSuppressionService;

        public PdfExporter(IDataObjectSuppressionService dataObjectSuppressionService)
        {
            Ensure.That(dataObjectSuppressionService, nameof(dataObjectSuppressionService)).IsNotNull();

            _dataObjectSuppressionService = dataObjectSuppressionService;
        }

        public void ExportDocument(Document document, string filePath)
        {
            // The lookup below matches on name and parameter count only; SingleOrDefault yields
            // null when no such method exists and throws if more than one matches.
            var documentContentServer = document.GetDocumentServer();

            // ReSharper disable once InvokeAsExtensionMethod
            var methodInfo = documentContentServer.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .SingleOrDefault(x => x.Name == "ExportToPdf" && x.GetParameters().Length == 2);

            using (var file = new FileStream(filePath, FileMode.Create))
            {
                if (methodInfo == null)
                {
                    return;
                }

                // The arguments are the open FileStream and the options, in that order; the stream
                // is closed when the using block ends.
                methodInfo.Invoke(documentContentServer, parameters: new object[] { file, CreatePdfExportOptions() });
            }
        }

        protected override void PrepareDocument(IRatDocument document)
        {
            _dataObjectSuppressionService.SuppressNonPrintableDataObjects(document);
        }

        protected override void ExportDocument(IRatDocument document, Contracts.Models.ExportSettings exportSettings)
        {
            ExportDocument(document.DocumentSegments.GetSingleSegmentContentNew(), exportSettings.ExportFilePath);
        }

        /// <summary>
        /// Images are not converted to JPEG and keep the highest quality setting; the rasterization
        /// resolution is fixed at 144.
        /// </summary>
        private static PdfExportOptions CreatePdfExportOptions()
        {
            return new PdfExportOptions
            {
                ConvertImagesToJpeg = false,
                ImageQuality = PdfJpegImageQuality.Highest,
                RasterizationResolution = 144
            };
        }
    }
}
