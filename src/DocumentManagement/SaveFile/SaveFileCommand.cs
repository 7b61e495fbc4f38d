/*
 * Saves the current document when the command runs, and enables the command only while the main
 * busy state is idle and a document is open. A lock-guarded flag drops any run that starts while
 * another is still awaiting the save service. Otherwise the run closes the backstage, holds a busy
 * token for the whole save, and logs the save. Any exception is reported to the user instead of
 * escaping the async void method. After the token is released, the flag is cleared and WPF is
 * asked to re-query CanExecute.
 */
using Common.Commands;
using Common.Events;
using Common.Extensions;
using DocumentManagement.Contracts;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Events;
using Services.Contracts.CurrentDocument;
using System;
using System.Windows;
using System.Windows.Input;
using EnsureThat;

namespace DocumentManagement.SaveFile
{
    /// <summary>
    /// Class providing an executable command saving the document to the desired file path.
    /// </summary>
    /// <seealso cref="Common.Commands.AsyncRelayCommand" />
    /// <seealso cref="Contracts.ISaveFileCommand" />
    internal sealed class SaveFileCommand : AsyncRelayCommand, ISaveFileCommand
    {
        private readonly IBusyService _busyService;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISaveFileService _saveFileService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Prevents overlapping saves; protects the running flag below.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// True from the moment a run claims the save until its finally block; it is only read and
        /// written inside the lock.
        /// </summary>
        private bool _saving;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveFileCommand"/> class.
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
        public SaveFileCommand(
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

            InitializeDelegates(DoSaveFile, CanSaveFile);
        }

        private async void DoSaveFile()
        {
            // Testing and setting the flag in one locked step keeps two quick executions from both
            // passing the check.
            lock (_lock)
            {
                if (_saving)
                {
                    // A dropped run does nothing visible: no backstage close, no busy token and no
                    // message.
                    return;
                }

                _saving = true;
            }

            RequestBackstageClose();

            // The token uses the same state name that IsBusy reads, and it is disposed only after
            // the finally block has cleared the flag.
            using (_busyService.GetBusyStateToken("MainBusyState"))
            {
                try
                {
                    _logger.Info("Document saving start.");
                    // The document is read when the save starts, not when CanSaveFile last ran.
                    await _saveFileService.SaveAsync(_currentDocumentService.CurrentDocument);
                    _logger.Info("Document saving end.");
                }
                catch (Exception ex)
                {
                    _logger.Error($"An exception during saving a document : {ex}");
                    _logger.Info("Document saving finish.");
                    // The user sees only the exception message; the full exception, with its stack
                    // trace, has already gone to the log.
                    _messageService.ShowError("An error occurred while saving current document:" + Environment.NewLine + ex.Message);
                }
                finally
                {
                    // Always clears the running flag set before the await, whether the save
                    // succeeded or threw.
                    lock (_lock)
                    {
                        _saving = false;
                    }
                }
            }

            // Runs after the busy token is disposed, so the re-queried CanSaveFile reads the state
            // after the token has been released; a run that returned early skips this call.
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanSaveFile() => !IsBusy() && IsCurrentDocumentOpened();

        private static void RequestBackstageClose()
        {
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
        }

        private bool IsCurrentDocumentOpened() => _currentDocumentService.CurrentDocument != null;

        private bool IsBusy() => _busyService.GetBusyState("MainBusyState").IsBusy;
    }
}
