/*
 * Produces a review report preview for the current document. An export version of the document is
 * assembled with hidden section content shown. The flow stops if that version has no XBRL tags or
 * if the user does not confirm the review-report validation dialog. Comments are hidden, and the
 * report is generated and shown in a print preview dialog through the context. A busy state is
 * held for the whole flow. CanGenerateReviewReport gates execution on an open document and a
 * window that is not closing.
 */
using GalveRia.Commands.Contracts;
using System;
using System.IO;
using System.Windows;
using EnsureThat;
using Prism.Logging;
using Common;
using Common.Commands;
using Common.Constants;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Extensions;
using GalveRia.Properties;
using GalveRia.ReviewReport;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;
using Services.Presentation.Contracts;
using GalveRia.ValidateDocumentDialog;
using System.Threading.Tasks;

namespace GalveRia.Commands
{
    internal sealed class GenerateReviewReportCommand : AsyncRelayCommand, IGenerateReviewReportCommand
    {
        private readonly ILoggerFacade _logger;
        private readonly IContext _context;
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IPreviewReviewReportGenerationService _previewReviewReportGenerationService;
        private readonly IDocumentExportAssemblyService _documentExportAssemblyService;
        private readonly ApplicationMenuViewModel _avm;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IBusyService _busyService;
        private readonly IXbrlDocumentValidationService _xbrlDocumentValidationService;


        public GenerateReviewReportCommand(
            ILoggerFacade logger,
            IContext context,
            INewCurrentDocumentEditorService currentDocumentEditorService,
            IPreviewReviewReportGenerationService previewReviewReportGenerationService,
            IDocumentExportAssemblyService documentExportAssemblyService,
            ApplicationMenuViewModel avm,
            IMessageService messageService,
            ICurrentDocumentService currentDocumentService,
            IBusyService busyService,
            IXbrlDocumentValidationService xbrlDocumentValidationService)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(previewReviewReportGenerationService, nameof(previewReviewReportGenerationService)).IsNotNull();
            Ensure.That(documentExportAssemblyService, nameof(documentExportAssemblyService)).IsNotNull();
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(xbrlDocumentValidationService, nameof(xbrlDocumentValidationService)).IsNotNull();

            _logger = logger;
            _context = context;
            _currentDocumentEditorService = currentDocumentEditorService;
            _previewReviewReportGenerationService = previewReviewReportGenerationService;
            _documentExportAssemblyService = documentExportAssemblyService;
            _avm = avm;
            _messageService = messageService;
            _currentDocumentService = currentDocumentService;
            _busyService = busyService;
            _xbrlDocumentValidationService = xbrlDocumentValidationService;

            // Registers the async body and its can-execute check with the AsyncRelayCommand base.
            InitializeAsyncDelegates(DoGenerateReviewReport, CanGenerateReviewReport);
        }

        private async Task DoGenerateReviewReport()
        {
            // The token keeps the main busy state active until the using block exits, so each
            // early return and any exception below also clears it.
            using (_busyService.GetBusyStateToken("MainBusyState", Resources.GenerateReviewReportBusyMessage))
            {
                _logger.Info("Generate review report.");

                var document = _currentDocumentService.CurrentDocument;

                // A null result ends the command quietly, with no message shown here.
                var assembledDocument = await TryGetAssembledDocument(document);
                if (assembledDocument == null) return;

                // With no tags there is nothing to review, so the user is warned before the
                // validation dialog would open.
                if (assembledDocument.XbrlTags.IsEmpty)
                {
                    _messageService.ShowWarning(Resources.GenerateReviewReportCommandDocumentNoTagsMessage);
                    return;
                }

                var validationResult = await _xbrlDocumentValidationService
                   .ValidateDocumentAsync(assembledDocument, ValidateDocumentDialogMode.ReviewReport);
                // An unconfirmed validation result means the user declined. Whether XBRL element
                // names were selected in the dialog is carried into report generation.
                if (!validationResult.IsConfirmed) return;

                // Comment visibility is set on the assembled document's model before the preview
                // is generated from that document.
                HideComments(assembledDocument);

                ShowReportReview(assembledDocument, validationResult.IsXbrlElementNamesSelected);
            }
        }

        private static void HideComments(IRatDocument document)
        {
            var model = document.DocumentSegments.GetSingleSegmentContentNew().GetDocumentModel();
            model.AnnotationOptions.Comments.Visibility = DevExpress.XtraRichEdit.RichEditCommentVisibility.Hidden;
        }

        private async Task<IRatDocument> TryGetAssembledDocument(IRatDocument document)
        {
            return await _documentExportAssemblyService
                .TryAssembleDocumentToExportAsync(document, shouldShowHiddenSectionContent: true);
        }

        private void ShowReportReview(IRatDocument assembledDocument, bool isXbrlElementNamesSelected)
        {
            // Checked again because the awaited assembly and validation steps can take long enough
            // for the window to start closing.
            if (_avm.IsInWindowClosingProcess) return;

            // Closes the backstage before the preview dialog opens.
            _avm.IsBackstageOpen = false;

            _context.Invoke(() =>
            {
                _logger.Info("Show 'Review Report' Dialog");

                _previewReviewReportGenerationService
                    .GeneratePreviewReviewReport(assembledDocument, _avm.BookmarkHighlightingMode, isXbrlElementNamesSelected);

                var title = GetDialogTitle(assembledDocument);
                // The dialog is owned by the current editor, and the name offered for the report
                // comes from the resource pattern filled with the assembled document's title.
                assembledDocument.CurrentSegment.NewContent
                    .GetDocumentServer().ShowPrintPreviewDialog(_currentDocumentEditorService.CurrentDocumentEditor, title, String.Format(Resources.ReviewReportFileNamePattern, assembledDocument.Title));
            });


            // Passing true forces a full garbage collection before the memory count is returned.
            // The count is discarded, so only the collection after the preview matters.
            GC.GetTotalMemory(true);
        }

        private static string GetDialogTitle(IRatDocument document)
        {
            // For a saved document at a path ending in Report.docx, the title is "Report.docx -
            // {title part} - {application name}". An unsaved document drops the file name part.
            return document.IsSaved
                ? $"{Path.GetFileName(document.FilePath)} - {Resources.ReviewReportDialogTitlePart} - {ApplicationInfo.Name}"
                : $"{Resources.ReviewReportDialogTitlePart} - {ApplicationInfo.Name}";
        }

        private bool CanGenerateReviewReport()
        {
            // The same conditions the execute body relies on: a current document must exist and
            // the main window must not be closing.
            return !_avm.IsInWindowClosingProcess && _currentDocumentService.CurrentDocument != null;
        }
    }
}
