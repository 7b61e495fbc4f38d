using Common.Commands;
using Data;
using DevExpress.XtraRichEdit;
using DocumentManagement.Contracts;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using System;
using System.Windows;
using System.Windows.Input;
using Common.Events;
using Common.Extensions;
using EnsureThat;
using Services.Application.Events;
using DocumentManagement.Properties;

namespace DocumentManagement.SaveFile
{
    /// <summary>
    /// Class providing an executable command saving a file at a selected location.
    /// </summary>
    /// <seealso cref="Common.Commands.AsyncRelayCommand{T}" />
    /// <seealso cref="Contracts.ISaveFileAsCommand" />
    internal sealed class SaveFileAsCommand : AsyncRelayCommand<DocumentType>, ISaveFileAsCommand
    {
        private readonly IBusyService _busyService;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISaveFileService _saveFileService;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Guards against overlapping save-as runs; protects the running flag below.
        /// </summary>
        private readonly object _lock = new object();

        private bool _saving;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveFileAsCommand"/> class.
        /// </summary>
        /// <param name="busyService">The busy service.</param>
        /// <param name="messageService">The message service.</param>
        /// <param name="currentDocumentService">The current document service.</param>
        /// <param name="saveFileService">The save file service.</param>
        /// <param name="logger">The logger.</param>
        /// <exception cref="ArgumentNullException">busyService</exception>
        /// <exception cref="ArgumentNullException">messageService</exception>
        /// <exception cref="ArgumentNullException">currentDocumentService</exception>
        /// <exception cref="ArgumentNullException">saveFileService</exception>
        /// <exception cref="ArgumentNullException">logger</exception>
        public SaveFileAsCommand(
            IBusyService busyService,
            IMessageService messageService,
            ICurrentDocumentService currentDocumentService,
            ISaveFileService saveFileService,
            ILoggerFacade logger)
        {
            Ensure.That(busyService, "busyService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(saveFileService, "saveFileService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _busyService = busyService;
            _messageService = messageService;
            _currentDocumentService = currentDocumentService;
            _saveFileService = saveFileService;
            _logger = logger;

            // Wires execution and availability; the command parameter is the target DocumentType.
            InitializeDelegates(DoSaveFileAs, CanSaveFileAs);
        }

        /// <summary>
        /// async void: exceptions from the awaited save are caught below, because an escaping one
        /// would not reach the caller.
        /// </summary>
        private async void DoSaveFileAs(DocumentType documentType)
        {
            // A second invocation while a save is running returns at once instead of waiting or
            // starting another save.
            lock (_lock)
            {
                if (_saving)
                {
                    return;
                }

                _saving = true;
            }

            // The backstage view is asked to close before the busy state is raised and the save
            // starts.
            RequestBackstageClose();

            // The busy token keeps "MainBusyState" busy until the save completes or fails, which
            // also disables CanSaveFileAs meanwhile.
            using (_busyService.GetBusyStateToken("MainBusyState"))
            {
                try
                {
                    _logger.Info("Document 'saving as' start");
                    await _saveFileService.SaveAsAsync(_currentDocumentService.CurrentDocument, documentType);
                }
                catch (Exception ex)
                {
                    _logger.Error($"An exception during saving a document : {ex}");
                    _logger.Info("Document 'saving as' finish");
                    _messageService.ShowError(
                        string.Format(
                            Resources.SaveFileAsCommandDocumentSaveErrorMessage,
                            ex.Message));
                }
                finally
                {
                    // Clears the running flag on both success and failure; the flag is set before
                    // the await, so the finally clears it.
                    lock (_lock)
                    {
                        _saving = false;
                    }
                }
            }

            // Runs after the busy token is disposed so command availability is re-evaluated with
            // the busy state cleared.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The parameter is ignored; availability depends only on the busy state and an open
        /// document.
        /// </summary>
        private bool CanSaveFileAs(DocumentType documentType) 
            => !IsBusy() && _currentDocumentService.CurrentDocument != null;

        private static void RequestBackstageClose()
        {
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
        }

        private bool IsBusy() => _busyService.GetBusyState("MainBusyState").IsBusy;
    }
}
