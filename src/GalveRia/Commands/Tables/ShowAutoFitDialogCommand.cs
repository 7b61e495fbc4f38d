/*
 * Opens the modal auto-fit dialog for a table in the current editor. On execution it first
 * requests a backstage status change, logs the request, then builds a fresh dialog from the
 * factory and shows it through the context, owned by the main window. The command is available
 * only when the current segment is editable and the selection lies in a table.
 */
using System;
using System.Windows;
using EnsureThat;
using Prism.Logging;
using GalveRia.AutoFitPrompt;
using GalveRia.Commands.Contracts;
using Common;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Services.Application.Events;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using static EnsureThat.Ensure;

namespace GalveRia.Commands.Tables
{
    internal sealed class ShowAutoFitDialogCommand : AsyncRelayCommand, IShowAutoFitDialogCommand
    {
        #region Fields

        /// <summary>
        /// Called once per execution, so each showing gets a new dialog instance.
        /// </summary>
        private readonly Func<AutoFitPromptDialog> _autoFitPromptDialogFactory;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly IContext _context;
        private readonly ILoggerFacade _logger;

        #endregion

        #region Constructors

        public ShowAutoFitDialogCommand(
            Func<AutoFitPromptDialog> autoFitPromptDialogFactory,
            IDocumentEditorState documentEditorState,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            IContext context,
            ILoggerFacade logger)
        {
            Ensure.That(autoFitPromptDialogFactory, nameof(autoFitPromptDialogFactory)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(newCurrentDocumentEditorService, nameof(newCurrentDocumentEditorService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _autoFitPromptDialogFactory = autoFitPromptDialogFactory;
            _documentEditorState = documentEditorState;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _context = context;
            _logger = logger;

            InitializeDelegates(DoShowAutoFitDialogCommand, CanShowAutoFitDialogCommand);
        }

        #endregion

        #region Methods

        private void DoShowAutoFitDialogCommand()
        {
            // Raised before the dialog opens, carrying false as the requested backstage status.
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));

            _logger.Info("Show 'Auto-Fit Table' Dialog");
            // Creating and showing the dialog runs inside _context.Invoke; ShowDialog blocks until
            // the user closes it.
            _context.Invoke(() =>
            {
                var dialog = _autoFitPromptDialogFactory();
                // Because the main window owns the dialog, the dialog stays above that window and
                // is minimized along with it.
                dialog.Owner = Application.Current.MainWindow;
                dialog.ShowDialog();
            });
        }

        private bool CanShowAutoFitDialogCommand()
        {
            return _documentEditorState.IsCurrentSegmentEditable
                && _newCurrentDocumentEditorService.CurrentDocumentEditor.IsSelectionInTable();
        }

        #endregion
    }
}
