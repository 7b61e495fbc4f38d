/*
 * Opens a document from a path or from a user prompt, holding the main busy state for the whole
 * attempt. The path is resolved first: an existing file is used as given, a folder becomes the
 * starting point of a file prompt, and anything else leads to a prompt with no starting folder.
 * The open-file service then opens it. Any exception is handled by closing a half-opened document,
 * logging the error and showing it to the user. The command can run only while that busy state is
 * not busy. A successful open of a legacy-format document is followed by a message asking the user
 * to check formatting.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Common.Commands;
using Common.Constants;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using DocumentManagement.Contracts;
using DocumentManagement.Properties;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Events;

namespace DocumentManagement.OpenFile
{
    internal sealed class OpenFileCommand : AsyncRelayCommand<string>, IOpenFileCommand
    {
        private readonly IBusyService _busyService;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IOpenFileService _openFileService;
        private readonly ICloseFileService _closeFileService;
        private readonly IMessageService _messageService;
        private readonly ILoggerFacade _logger;

        public OpenFileCommand(
            IBusyService busyService,
            IPathSelectionService pathSelectionService,
            IOpenFileService openFileService,
            ICloseFileService closeFileService,
            IMessageService messageService,
            ILoggerFacade logger)
        {
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(pathSelectionService, nameof(pathSelectionService)).IsNotNull();
            Ensure.That(openFileService, nameof(openFileService)).IsNotNull();
            Ensure.That(closeFileService, nameof(closeFileService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _busyService = busyService;
            _pathSelectionService = pathSelectionService;
            _openFileService = openFileService;
            _closeFileService = closeFileService;
            _messageService = messageService;
            _logger = logger;

            // Wires the execute and can-execute delegates; CanOpenFile ignores its path argument
            // and depends only on the busy state.
            InitializeAsyncDelegates(DoOpenFileAsync, CanOpenFile);
        }

        private async Task DoOpenFileAsync(string initialPath)
        {
            // Requested before any path is resolved, so the backstage is closed even when the
            // prompt is cancelled or opening fails.
            CloseBackstage();

            bool isFileSuccessfullyOpened = false;
            // Starts as the caller's path so the log and error message still name something if
            // path resolution itself throws.
            string filePath = initialPath;

            // While this token is held, CanOpenFile returns false, so the command cannot start
            // again until the attempt and its error handling finish.
            using (_busyService.GetBusyStateToken("MainBusyState"))
            {
                try
                {
                    await Task.Delay(200);

                    filePath = TryGetExistingFilePath(initialPath);

                    // A false result means the open was declined by the service (incompatible
                    // file, close refused, lock not resolved or invalid document), not an
                    // exception; this command shows no error for it.
                    isFileSuccessfullyOpened = await _openFileService.OpenFileAsync(filePath);
                }
                catch (Exception e)
                {
                    // Closes any document left open by the failed attempt before the error is
                    // logged and shown.
                    await _closeFileService.CloseFileIfFileOpenedWithErrorsAsync();

                    _logger.Error($"An exception during opening a document '{filePath}': {e}");

                    _messageService.ShowError(GetMessage(e, filePath));
                }
            }

            // Runs after the busy token is disposed, so the information message appears once the
            // busy state is released; declined or failed opens skip it.
            if (isFileSuccessfullyOpened && FileExtensions.IsLegacyDocument(filePath))
            {
                _messageService.ShowInformation(Resources.OpenFileCommandCheckFormattingMessage);
            }
        }

        private static void CloseBackstage()
        {
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
        }

        /// <summary>
        /// Folder first, then existing file, then fallback; the returned value is whatever the path
        /// selection service gives back from the prompt.
        /// </summary>
        private string TryGetExistingFilePath(string path)
        {
            if (FileHelper.IsFolder(path))
            {
                return TryGetFilePathFromUser(path);
            }

            if (FileHelper.IsFile(path))
            {
                return path;
            }

            return TryGetFilePathFromUser();
        }

        private string TryGetFilePathFromUser(string initialFolder = null)
        {
            return _pathSelectionService.TryGetOpenPath(initialFolder);
        }

        private static string GetMessage(Exception exception, string filePath)
        {
            // InvalidDataException is what System.IO.Compression throws for data that is not a
            // valid zip archive, so it gets its own message naming only the file; any other
            // exception's message is added to the general one.
            if (exception is InvalidDataException)
            {
                return string.Format(
                    Resources.OpenFileCommandNotInterpretAsZipArchiveErrorMessage,
                    filePath);
            }

            return string.Format(Resources.OpenFileCommandErrorMessage, filePath, exception.Message);
        }

        private bool CanOpenFile(string initialPath)
        {
            return !_busyService.GetBusyState("MainBusyState").IsBusy;
        }
    }
}
