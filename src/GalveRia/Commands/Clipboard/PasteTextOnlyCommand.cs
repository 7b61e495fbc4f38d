/*
 * Inserts the clipboard's plain text into the current editor through Insert rather than Paste, as
 * one named undo group, so clipboard formatting is not carried over. The command is enabled
 * whenever a current document exists and is not a DPM document.
 */
using GalveRia.Commands.Contracts;
using Common.Commands;
using Common.Extensions;
using EnsureThat;
using JetBrains.Annotations;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Telerik.Windows.Documents.Model;

namespace GalveRia.Commands.Clipboard
{
    internal sealed class PasteTextOnlyCommand : AsyncRelayCommand, IPasteTextOnlyCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IUndoRedoService _undoRedoService;
        private readonly ILoggerFacade _logger;

        public PasteTextOnlyCommand(ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            IUndoRedoService undoRedoService,
            ILoggerFacade logger)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(undoRedoService, nameof(undoRedoService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _currentDocumentEditorService = currentDocumentEditorService;
            _undoRedoService = undoRedoService;
            _logger = logger;
            InitializeDelegates(DoPasteTextOnly, CanPasteTextOnly);
        }

        private void DoPasteTextOnly()
        {
            _logger.Info("Paste text only.");
            using (_undoRedoService.GetUndoRedoToken(GalveRia.Properties.Resources.PasteTextOnlyCommandUndoGroupDisplayText))
            {
                // Only the text clipboard format is read. When the clipboard holds no text, WPF's
                // Clipboard.GetText returns an empty string, so nothing visible is inserted.
                _currentDocumentEditorService.CurrentDocumentEditor.Insert(System.Windows.Clipboard.GetText());
            }
        }

        /// <summary>
        /// Unlike the table paste command, this does not check the clipboard, so the command stays
        /// enabled whatever the clipboard holds. A null document yields null rather than false,
        /// which disables it.
        /// </summary>
        private bool CanPasteTextOnly() => _currentDocumentService.CurrentDocument?.IsDPMDocument == false;
    }
}
