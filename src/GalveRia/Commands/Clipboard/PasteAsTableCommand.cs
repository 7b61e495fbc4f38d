/*
 * Pastes the clipboard into the current editor as one named undo group, then updates layout, steps
 * the caret back one position and runs the auto-fit dialog command while the undo token is still
 * held. The command is offered only when a current document exists, is not a DPM document, and the
 * clipboard holds a fragment containing at least one Table. Even so, the paste itself is the
 * editor's plain Paste of the whole clipboard, not just the table. Two tag-synchronization domain
 * events bracket that paste.
 */
using GalveRia.Commands.Contracts;
using Common.Commands;
using Common.Extensions;
using EnsureThat;
using JetBrains.Annotations;
using Prism.Logging;
using GalveRia.Commands.Tables;
using Services.Contracts.CurrentDocument;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Documents.Model;

namespace GalveRia.Commands.Clipboard
{
    internal sealed class PasteAsTableCommand : AsyncRelayCommand, IPasteAsTableCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IShowAutoFitDialogCommand _showAutoFitDialogCommand;
        private readonly Services.Application.Contracts.IUndoRedoService _undoRedoService;
        private readonly ILoggerFacade _logger;

        public PasteAsTableCommand(
            ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            IShowAutoFitDialogCommand showAutoFitDialogCommand,
            Services.Application.Contracts.IUndoRedoService undoRedoService,
            ILoggerFacade logger)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(showAutoFitDialogCommand, nameof(showAutoFitDialogCommand)).IsNotNull();
            Ensure.That(undoRedoService, nameof(undoRedoService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _currentDocumentEditorService = currentDocumentEditorService;
            _showAutoFitDialogCommand = showAutoFitDialogCommand;
            _undoRedoService = undoRedoService;
            _logger = logger;
            InitializeDelegates(DoPasteAsTableCommand, CanPasteAsTableCommand);
        }

        private void DoPasteAsTableCommand()
        {
            _logger.Info("Paste as table.");

            // Disposing the token at the end of the using block closes the undo group, so the
            // paste, the caret move and the dialog command all run inside its scope.
            using (_undoRedoService.GetUndoRedoToken(GalveRia.Properties.Resources.PasteAsTableCommandUndoGroupDisplayText))
            {
                var editorService = _currentDocumentEditorService.CurrentDocumentEditor;

                PasteTableWithTagsSynchronization(editorService);

                editorService.Document.EnsureDocumentMeasuredAndArranged();
                editorService.Document.CaretPosition.MoveToPrevious();

                _showAutoFitDialogCommand.Execute(null);
            }
        }

        private static void PasteTableWithTagsSynchronization([NotNull] IDocumentEditor editor)
        {
            // The Executing event is raised before Paste and the Executed event after it. With no
            // try/finally, an exception from Paste leaves the Executed event unraised.
            Common.Events.DomainEvents.Raise(new Services.Contracts.Events.CommandThatRequiresTagsSynchronizationExecutingEvent("PasteCommand"));

            editor.Paste();

            Common.Events.DomainEvents.Raise(new Services.Contracts.Events.CommandThatRequiresTagsSynchronizationExecutedEvent());
        }

        private bool CanPasteAsTableCommand()
        {
            // A null current document makes the comparison null == false, which is false. So the
            // command is disabled when there is no document as well as for DPM documents, and the
            // clipboard is inspected only after that check passes.
            return _currentDocumentService.CurrentDocument?.IsDPMDocument == false &&
                   DoesClipboardContainTable();
        }

        private static bool DoesClipboardContainTable()
        {
            var docFragment = Common.ClipboardService.TryGetDocument();
            // A missing fragment returns false. Otherwise the fragment is turned into a document
            // only so it can be searched for a Table.
            if (docFragment is null)
                return false;

            var radDocument = docFragment.ToDocument();
            return radDocument.EnumerateChildrenOfType<Table>().Any();
        }
    }
}
