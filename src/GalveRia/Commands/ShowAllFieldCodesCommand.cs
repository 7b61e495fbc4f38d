/*
 * Menu command that switches every field in the current editor to the editor service's current
 * FieldDisplayMode, and does nothing while a link refresh is in progress. The change runs inside
 * the context's Invoke with the editor layout suspended and the document's edit history switched
 * off around the field update. The command can run only while a current document exists.
 */
using GalveRia.Commands.Contracts;
using EnsureThat;

using Common;
using Common.Commands;
using Common.Extensions;

using Prism.Logging;

using Services.Contracts.CurrentDocument;

namespace GalveRia.Commands
{
    internal sealed class ShowAllFieldCodesCommand : AsyncRelayCommand, IShowAllFieldCodesCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;
        private readonly IContext _context;
        private readonly ILoggerFacade _logger;

        public ShowAllFieldCodesCommand(
            ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            ApplicationMenuViewModel applicationMenuViewModel,
            IContext context,
            ILoggerFacade logger)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(applicationMenuViewModel, nameof(applicationMenuViewModel)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            _currentDocumentService = currentDocumentService;
            _currentDocumentEditorService = currentDocumentEditorService;
            _applicationMenuViewModel = applicationMenuViewModel;
            _context = context;
            _logger = logger;

            // Registers the execute and can-execute delegates with the AsyncRelayCommand base, so
            // CanShowAllFieldCodes decides whether the menu item is enabled.
            InitializeDelegates(DoShowAllFieldCodes, CanShowAllFieldCodes);
        }

        private void DoShowAllFieldCodes()
        {
            // Returns silently, with nothing logged, so the field change never starts while links
            // are being refreshed.
            if (_applicationMenuViewModel.IsRefreshLinksInProgress)
            {
               return;
            }

            _logger.Info("Show all fields");
            _context.Invoke(() =>
            {
                _applicationMenuViewModel.SuspendEditorLayout();

                // History is disabled only around the display-mode change and switched back on
                // right after, so the bulk field update is not recorded as edits.
                _currentDocumentEditorService.CurrentDocumentEditor.Document.History.IsEnabled = false;
                _currentDocumentEditorService.CurrentDocumentEditor.ChangeAllFieldsDisplayMode(_currentDocumentEditorService.FieldDisplayMode);
                _currentDocumentEditorService.CurrentDocumentEditor.Document.History.IsEnabled = true;

                _applicationMenuViewModel.ResumeEditorLayout(false);
            });
        }

        private bool CanShowAllFieldCodes()
        {
            return _currentDocumentService.CurrentDocument != null;
        }
    }
}
