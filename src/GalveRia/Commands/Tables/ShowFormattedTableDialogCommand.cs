/*
 * Opens the modal formatted-tables dialog after a Full license check. On execution it requests a
 * backstage status change and stops if the licensing call fails. Otherwise it logs and shows a
 * fresh dialog from the factory through the context, owned by the main window. Availability needs
 * a current document, an editable segment, an empty selection, a current reporting entity, and a
 * caret outside any table at a position the editor deems suitable.
 */
using System;
using System.Windows;
using EnsureThat;
using Prism.Logging;
using GalveRia.Commands.Contracts;
using Common;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Data;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Interfaces;
using Services.Presentation.Contracts;
using static EnsureThat.Ensure;

namespace GalveRia.Commands.Tables
{
    internal sealed class ShowFormattedTableDialogCommand : AsyncRelayCommand, IShowFormattedTableDialogCommand
    {
        #region Fields

        /// <summary>
        /// Called once per execution, so each showing builds a new dialog.
        /// </summary>
        private readonly Func<FormattedTables.FormattedTablesDialog> _formattedTablesDialogFactory;
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentEditorState _documentEditorState;
        /// <summary>
        /// Read only for its CurrentEntity, which must be non-null for the command to be enabled.
        /// </summary>
        private readonly IReportingSettingsService _reportingSettingsService;
        private readonly IContext _context;
        private readonly ILicensingService _licenseService;
        private readonly ILoggerFacade _logger;

        #endregion

        #region Constructors

        public ShowFormattedTableDialogCommand(
            Func<FormattedTables.FormattedTablesDialog> formattedTablesDialogFactory,
            INewCurrentDocumentEditorService currentDocumentEditorService,
            ICurrentDocumentService currentDocumentService,
            IDocumentEditorState documentEditorState,
            IReportingSettingsService reportingSettingsService,
            IContext context,
            ILicensingService licenseService,
            ILoggerFacade logger)
        {
            Ensure.That(formattedTablesDialogFactory, nameof(formattedTablesDialogFactory)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();
            Ensure.That(licenseService, nameof(licenseService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _formattedTablesDialogFactory = formattedTablesDialogFactory;
            _currentDocumentEditorService = currentDocumentEditorService;
            _currentDocumentService = currentDocumentService;
            _documentEditorState = documentEditorState;
            _reportingSettingsService = reportingSettingsService;
            _context = context;
            _licenseService = licenseService;
            _logger = logger;
            InitializeDelegates(DoShowFormattedTableDialog, CanShowFormattedTableDialog);
        }

        #endregion

        #region Methods

        private void DoShowFormattedTableDialog()
        {
            // The backstage request is raised before the license check, so it happens even when
            // access is then denied.
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
            // A false result ends the command before the log entry and the dialog; any notice to
            // the user comes from the licensing call.
            if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
            {
                return;
            }

            _logger.Info("Show formatted table dialog.");
            // ShowDialog inside the invoked delegate blocks until the dialog closes.
            _context.Invoke(() =>
            {
                var dialog = _formattedTablesDialogFactory();
                dialog.Owner = Application.Current.MainWindow;
                dialog.ShowDialog();
            });

        }

        private bool CanShowFormattedTableDialog()
        {
            // The checks run left to right and stop at the first false one; the document check
            // comes first, and the later ones go through the current editor. Unlike the auto-fit
            // command, which needs the selection in a table, this command needs the selection
            // outside any table.
            return _currentDocumentService.CurrentDocument != null
                && _documentEditorState.IsCurrentSegmentEditable
                && _currentDocumentEditorService.CurrentDocumentEditor.Document.HasEmptySelection()
                && _reportingSettingsService.CurrentEntity != null
                && !_currentDocumentEditorService.CurrentDocumentEditor.IsSelectionInTable()
                && _currentDocumentEditorService.CurrentDocumentEditor.IsSuitableSelection();
        }

        #endregion
    }
}
