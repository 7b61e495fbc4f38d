/*
 * Prints a document, either through a print preview dialog or straight through the print dialog,
 * depending on ExportSettings.ShouldShowPrintPreview. PrepareDocument suppresses non-printable
 * data objects first. ExportDocument then runs its work through the injected context's Invoke: it
 * gets the document server of the single segment's content and opens the chosen dialog with the
 * current document editor. A printer exception from the print dialog is reported as an error
 * message instead of being thrown.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using Common;
using Common.DevExpressExtensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraPrinting;
using EnsureThat;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;

namespace Services.Export.DocumentExporters
{
    internal sealed class PrintExporter : DocumentExporterBase
    {
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IDataObjectSuppressionService _dataObjectSuppressionService;
        private readonly IMessageService _messageService;
        private readonly IContext _context;

        public PrintExporter(INewCurrentDocumentEditorService currentDocumentEditorService, IDataObjectSuppressionService dataObjectSuppressionService, IMessageService messageService, IContext context)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(dataObjectSuppressionService, nameof(dataObjectSuppressionService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _currentDocumentEditorService = currentDocumentEditorService;
            _dataObjectSuppressionService = dataObjectSuppressionService;
            _messageService = messageService;
            _context = context;
        }

        protected override void PrepareDocument(IRatDocument document)
        {
            _dataObjectSuppressionService.SuppressNonPrintableDataObjects(document);
        }

        protected override void ExportDocument(IRatDocument document, Contracts.Models.ExportSettings exportSettings)
        {
            // The server lookup and both dialog calls all run inside the delegate passed to
            // Invoke.
            _context.Invoke(() =>
            {
                var documentContentServer = document.DocumentSegments.GetSingleSegmentContentNew().GetDocumentServer();
                if (exportSettings.ShouldShowPrintPreview)
                {
                    // The window title comes from GetDocumentTitle, and the preview file name is
                    // the resource pattern formatted with document.Title as argument 0.
                    documentContentServer.ShowPrintPreviewDialog(_currentDocumentEditorService.CurrentDocumentEditor, GetDocumentTitle(document),
                        string.Format(Properties.Resources.PrintPreviewFileNamePattern, document.Title));
                }
                else
                {
                    ShowPrintDialog(documentContentServer);
                }
            });
        }

        /// <summary>
        /// Saved documents get their file name added in front: a FilePath ending in report.docx
        /// yields "report.docx - &lt;title part&gt; - &lt;application name&gt;". Unsaved documents
        /// drop that first part.
        /// </summary>
        private static string GetDocumentTitle(IRatDocument document)
        {
            return document.IsSaved
                ? Path.GetFileName(document.FilePath) + " - " + Properties.Resources.PrintPreviewDialogTitlePart + " - " + Common.Constants.ApplicationInfo.Name
                : Properties.Resources.PrintPreviewDialogTitlePart + " - " + Common.Constants.ApplicationInfo.Name;
        }

        private void ShowPrintDialog(IBasePrintable documentContentServer)
        {
            try
            {
                documentContentServer.ShowPrintDialog(_currentDocumentEditorService.CurrentDocumentEditor);
            }
            catch (Exception ex)
            {
                // The printer exception may arrive directly or wrapped as the inner exception.
                var printerNotFoundException = ex as InvalidPrinterException ?? ex.InnerException as InvalidPrinterException;
                // Any other exception is rethrown with a bare throw, so its original stack trace
                // is kept.
                if (printerNotFoundException == null)
                {
                    throw;
                }

                // Only the printer exception's message is shown, and the method then returns
                // normally without printing.
                _messageService.ShowError(printerNotFoundException.Message);
            }
        }
    }
}
