/*
 * Offers the dialog that builds Excel named-range data adaptors for a DPM document, and asks
 * whether to refresh links once the dialog reports completion. CanExecute gates the command on the
 * document's table references, its tag anchors and the presence of an Excel named-range adaptor
 * type. Execute also requires at least one Excel data connection, found by locating the Excel
 * connection provider and filtering its connections. The dialog's ProcessComplete event is sent
 * back to the UI thread, where it raises the refresh question.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using GalveRia.ExcelDPMNamedRangeAdaptorDialog;
using Excel;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using EnsureThat;
using Unity;
using Prism.Logging;

namespace GalveRia.Commands
{
    public class ShowCreateExcelDPMAdaptorsDialogCommand : Command
    {
        private readonly Unity.IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly IDataService _dataService;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ILoggerFacade _logger;

        public ShowCreateExcelDPMAdaptorsDialogCommand(Unity.IUnityContainer container, ApplicationMenuViewModel avm,
                                                       IDataService dataService, IMessageService messageService,
                                                       ICurrentDocumentService currentDocumentService, ILoggerFacade logger)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();
            _container = container;
            _avm = avm;
            _dataService = dataService;
            _messageService = messageService;
            _currentDocumentService = currentDocumentService;
            _logger = logger;
        }

        public override bool CanExecute(object parameter)
        {
            var currentDocument = _currentDocumentService.CurrentDocument;
            if (_avm.IsInWindowClosingProcess || currentDocument == null)
            {
                return false;
            }
            var dataAdaptors = _dataService.GetAvailableAdaptors(currentDocument).ToList();
            // True only for a DPM document with at least one table reference and an available
            // adaptor whose TypeName contains the substring ExcelNamedRangeDataAdaptor.
            var excelNamedRangeAdaptorExist = currentDocument.IsDPMDocument && !currentDocument.TableReferences.IsEmpty() && dataAdaptors.Any(adap => adap.TypeName.Contains("ExcelNamedRangeDataAdaptor"));

            // When every table reference is typed-dimension driven, no tag anchors are needed;
            // otherwise the document also needs at least one. A document with no table references
            // fails either way, because excelNamedRangeAdaptorExist is then false even though All
            // returns true on an empty sequence.
            if (AreAllTablesTypedDimensionDriven())
            {
                return excelNamedRangeAdaptorExist;
            }

            return !currentDocument.TagAnchors.IsEmpty && excelNamedRangeAdaptorExist;
        }

        public override void Execute(object parameter)
        {
            // Connections are checked at execution time, so with none the user sees an information
            // message and no dialog opens.
            if (!HasExcelConnections())
            {
                _messageService.ShowInformation(Resources.NoExcelConnectionsMessage);
                return;
            }
            _logger.Info("Show 'Create Excel DPM Data Adaptors' Dialog");
            var dialog = _container.Resolve<ExcelDPMNamedRangeAdaptorDialog.ExcelDPMNamedRangeAdaptorDialog>();
            dialog.Owner = Application.Current.MainWindow;
            // Subscribed before the modal ShowDialog, so a completion raised while the dialog is
            // open reaches the handler.
            dialog.ExcelDPMNamedRangeAdaptorViewModel.ProcessComplete += ExcelDPMNamedRangeAdaptorViewModel_ProcessComplete;
            dialog.ShowDialog();
        }

        private bool HasExcelConnections()
        {
            var excelProviderInfo = TryGetExcelProviderInfo();
            // When there is no Excel provider this returns false without querying connections.
            return excelProviderInfo != null && GetAvailableConnections(excelProviderInfo).Any();
        }

        private ConnectionProviderInfo TryGetExcelProviderInfo()
        {
            // Takes the first provider whose ConnectionType is exactly "Excel", or null when none
            // matches.
            return _dataService.GetAvailableConnectionProviderInfos(_currentDocumentService.CurrentDocument)
                               .FirstOrDefault(pro => pro.ConnectionType == "Excel");
        }

        private IEnumerable<ExcelDataConnection> GetAvailableConnections(ConnectionProviderInfo excelProviderInfo)
        {
            // Keeps only the ExcelDataConnection instances among the connections registered under
            // the provider's TypeName.
            return _dataService.GetAvailableConnections(_currentDocumentService.CurrentDocument, excelProviderInfo.TypeName)
                               .OfType<ExcelDataConnection>();
        }

        private bool AreAllTablesTypedDimensionDriven()
        {
            // All returns true for an empty sequence, so a document without table references
            // counts as fully typed-dimension driven.
            return _currentDocumentService.CurrentDocument.TableReferences.GetAllTableReferences()
                                          .All(reference => reference.IsTypedDimensionDriven);
        }

        private void ExcelDPMNamedRangeAdaptorViewModel_ProcessComplete(object sender, EventArgs __)
        {
            // Send priority places the refresh question ahead of other queued dispatcher work, and
            // Invoke blocks the raising thread until it has been handled.
            Dispatcher.Invoke(() => _avm.ShowRefreshLinkQuestion(),
                               System.Windows.Threading.DispatcherPriority.Send
                              );
        }
    }
}
