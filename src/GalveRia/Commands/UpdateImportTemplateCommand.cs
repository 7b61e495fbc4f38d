/*
 * Passes tables chosen in a dialog, together with a chosen Excel data connection of the current
 * DPM document, to the import template update service. Execute first requires at least one Excel
 * connection that has a workbook whose file is not locked. It then raises the
 * "UpdateImportTemplateDialog" interaction request with a fresh view model and, on confirmation,
 * runs the update under the main busy indicator. Connections come from the data service: the first
 * provider with ConnectionType "Excel" supplies the type name used to list them, and only
 * ExcelDataConnection instances are kept. On failure the exception is logged in full, the
 * connection's data is cleared and an error is shown.
 */
using GalveRia.Commands.Contracts;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;
using Common.Commands;
using Common.Extensions;
using Common.Interaction;
using Data;
using Data.Interfaces;
using GalveRia.DpmServices;
using Excel;
using GalveRia.Properties;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using GalveRia.UpdateImportTemplateDialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalveRia.Commands
{
    public sealed class UpdateImportTemplateCommand : AsyncRelayCommand, IUpdateImportTemplateCommand
    {
        private readonly IMessageService _messageService;
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly IDataService _dataService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly Func<UpdateImportTemplateViewModel> _updateImportTemplateViewModelFactory;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IUpdateImportTemplateService _updateImportTemplateService;
        private readonly IBusyService _busyService;
        private readonly ILoggerFacade _loggerFacade;
        private readonly IFileLockService _fileLockService;

        public UpdateImportTemplateCommand(
            IMessageService messageService,
            TablesDocumentEditorViewModel tdevm,
            IDataService dataService,
            ICurrentDocumentService currentDocumentService,
            Func<UpdateImportTemplateViewModel> updateImportTemplateViewModelFactory,
            IInteractionDialogService interactionDialogService,
            IUpdateImportTemplateService updateImportTemplateService,
            IBusyService busyService,
            ILoggerFacade loggerFacade,
            IFileLockService fileLockService)
        {
            _messageService = messageService;
            _tdevm = tdevm;
            _dataService = dataService;
            _currentDocumentService = currentDocumentService;
            _updateImportTemplateViewModelFactory = updateImportTemplateViewModelFactory;
            _interactionDialogService = interactionDialogService;
            _updateImportTemplateService = updateImportTemplateService;
            _busyService = busyService;
            _loggerFacade = loggerFacade;
            _fileLockService = fileLockService;

            InitializeDelegates(Execute, CanExecute);
        }

        /// <summary>
        /// Enabled only for a DPM document while the tables editor view model holds at least one
        /// table.
        /// </summary>
        private bool CanExecute()
        {
            var document = _currentDocumentService.CurrentDocument;

            return document != null &&
                   document.IsDPMDocument &&
                   _tdevm.Tables.Any();
        }

        private void Execute()
        {
            // The check shows its own information message before returning false, so nothing else
            // needs to be reported here.
            if (!CheckEditableExcelConnectionExistence())
            {
                return;
            }

            // The callback runs after the dialog closes. Because it is async, Execute has already
            // returned by the time the update runs.
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<UpdateImportTemplateViewModel>>>(
                "UpdateImportTemplateDialog")
                .Raise(
                new Confirmation<UpdateImportTemplateViewModel>
                {
                    Content = _updateImportTemplateViewModelFactory(),
                    Title = Resources.UpdateImportTemplateDialogTitle,
                },
                    async confirmation =>
                    {
                        // A cancelled dialog leaves everything unchanged.
                        if (!confirmation.Confirmed)
                        {
                            return;
                        }

                        // Only tables ticked in the dialog are passed on, and an empty selection
                        // is still sent to the service.
                        await UpdateImportTemplateAsync(
                            GetSelectedTables(confirmation),
                            confirmation.Content.SelectedConnection);
                    });
        }

        private bool CheckEditableExcelConnectionExistence()
        {
            var excelConnections = GetExcelConnections();

            // Two different messages separate "no Excel connection at all" from "connections exist
            // but none can be edited".
            if (!excelConnections.Any())
            {
                _messageService.ShowInformation(Resources.NoExcelConnectionsMessage);
                return false;
            }

            if (!excelConnections.Any(IsEditableConnection))
            {
                _messageService.ShowInformation(Resources.UpdateImportTemplateNoExcelConnections);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without an Excel provider this yields an empty collection, which leads to the "no
        /// connections" message.
        /// </summary>
        private IReadOnlyCollection<ExcelDataConnection> GetExcelConnections()
        {
            var excelProviderInfo = TryGetExcelProviderInfo();
            return
                excelProviderInfo == null ?
                    Enumerable.Empty<ExcelDataConnection>().ToReadOnly() :
                    GetAvailableConnections(excelProviderInfo).ToReadOnly();
        }

        /// <summary>
        /// The workbook null check comes first, so the file-lock check runs only for connections
        /// that have a workbook.
        /// </summary>
        private bool IsEditableConnection(ExcelDataConnection connection)
        {
            return connection.ExcelWorkbook != null &&
                  !IsFileLocked(connection.GetFileName());
        }

        private ConnectionProviderInfo TryGetExcelProviderInfo()
        {
            // The match on "Excel" is exact and case-sensitive; FirstOrDefault returns null when
            // no provider matches.
            return _dataService.GetAvailableConnectionProviderInfos(_currentDocumentService.CurrentDocument)
                .FirstOrDefault(pro => pro.ConnectionType == "Excel");
        }

        private IEnumerable<ExcelDataConnection> GetAvailableConnections(ConnectionProviderInfo excelProviderInfo)
        {
            return _dataService.GetAvailableConnections(_currentDocumentService.CurrentDocument, excelProviderInfo.TypeName)
                .OfType<ExcelDataConnection>();
        }

        private bool IsFileLocked(string path)
        {
            return _fileLockService.IsFileLocked(path);
        }

        /// <summary>
        /// Reads the IsSelected flag of each entry in the dialog's AvailableTables and keeps the
        /// editor behind it.
        /// </summary>
        private static IReadOnlyCollection<ITableEditor> GetSelectedTables(Confirmation<UpdateImportTemplateViewModel> confirmation)
        {
            return confirmation.Content.AvailableTables
                .Where(t => t.IsSelected)
                .Select(t => t.Table)
                .ToReadOnly();
        }

        private async Task UpdateImportTemplateAsync(
            IReadOnlyCollection<ITableEditor> tables, 
            ExcelDataConnection selectedConnection)
        {
            // The busy token is released after either a successful update or a handled failure.
            using (_busyService.GetBusyStateToken("MainBusyState"))
            {
                try
                {
                    await _updateImportTemplateService.UpdateAsync(tables, selectedConnection);
                }
                catch (Exception ex)
                {
                    // ToString logs the exception type and stack trace, not only the message. The
                    // connection's data is then cleared before the error is shown.
                    _loggerFacade.Error(ex.ToString());
                    selectedConnection.ClearData();
                    _messageService.ShowError(Resources.UpdateImportTemplateUnexpectedError);
                }
            }
        }
    }
}
