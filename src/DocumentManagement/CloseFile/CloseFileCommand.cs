/*
 * Runs the close-document flow as an asynchronous UI command. The constructor passes
 * DoCloseFileAsync and CanCloseFile to the base command, which runs the first and uses the second
 * to decide whether the command is enabled. The closing itself is delegated to the close-file
 * service. Any exception from that service is logged and shown to the user in an error message
 * instead of escaping the command. The command is enabled only when the "MainBusyState" busy state
 * is idle and a current document exists.
 */
#region

using System;
using System.Threading.Tasks;
using Common.Commands;
using Common.Constants;
using Common.Extensions;

using DocumentManagement.Contracts;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;

#endregion

namespace DocumentManagement.CloseFile
{
    internal sealed class CloseFileCommand :
        AsyncRelayCommand, ICloseFileCommand
    {
        public CloseFileCommand(ICurrentDocumentService currentDocumentService,
                                ICloseFileService closeFileService,
                                IBusyService busyService,
                                IMessageService messageService,
                                ILoggerFacade logger)
        {
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(closeFileService).IsNotNull();
            Ensure.That(busyService).IsNotNull();
            Ensure.That(messageService).IsNotNull();
            Ensure.That(logger).IsNotNull();
            _currentDocumentService = currentDocumentService;
            _closeFileService = closeFileService;
            _busyService = busyService;
            _messageService = messageService;
            _logger = logger;

            // This must come after the fields are assigned, because both delegates read them.
            InitializeAsyncDelegates(DoCloseFileAsync, CanCloseFile);
        }

        private async Task DoCloseFileAsync()
        {
            try
            {
                // The Success or Cancelled result is discarded, so a cancelled prompt ends the
                // command quietly and is not reported as an error.
                await
                    _closeFileService.CloseFileAsync();
            }
            catch (Exception ex)
            {
                // The log receives the whole exception text through ToString, including its stack
                // trace, while the user sees only ex.Message.
                _logger.Error(
                              $"An exception during closing a document : {ex}");
                _messageService.ShowError(
                                          "An error occurred while"
                                          + " closing current document:"
                                          + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// The busy check short-circuits, so while the busy state is set the current document is
        /// not consulted at all.
        /// </summary>
        private bool CanCloseFile() => !IsBusy() && IsCurrentDocumentOpened();

        private bool IsCurrentDocumentOpened() =>
            _currentDocumentService.CurrentDocument != null;

        /// <summary>
        /// This is the same busy state name that CloseFileService takes a token on, so the command
        /// disables itself while a close is in progress.
        /// </summary>
        private bool IsBusy() =>
            _busyService.GetBusyState("MainBusyState").IsBusy;


        #region Fields

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICloseFileService _closeFileService;
        private readonly IBusyService _busyService;
        private readonly IMessageService _messageService;
        private readonly ILoggerFacade _logger;

        #endregion
    }

}
