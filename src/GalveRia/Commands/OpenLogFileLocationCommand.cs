/*
 * Opens the folder that holds the application log file in the shell. The folder is derived from
 * the log file's path. When no path is found, an error message is shown. When starting the folder
 * fails, the path is copied to the clipboard and the user is told so instead.
 */
using GalveRia.Commands.Contracts;
using System.Diagnostics;
using System.IO;
using Common;
using Common.Commands;
using Common.Helpers;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using EnsureThat;

namespace GalveRia.Commands
{
    internal class OpenLogFileLocationCommand : AsyncRelayCommand, IOpenLogFileLocationCommand
    {
        public OpenLogFileLocationCommand(IMessageService messageService)
        {
            EnsureThat.Ensure.That(messageService, nameof(messageService))
                      .IsNotNull();

            MessageService = messageService;

            InitializeDelegates(DoOpenLogFileLocation);
        }

        public void DoOpenLogFileLocation()
        {
            var folderPath = TryGetLogFolderPath();

            if (string.IsNullOrWhiteSpace(folderPath))
            {
                MessageService.ShowError(Resources.LogFolderNotFoundErrorMessage);
            }
            else
            {
                GoToFolder(folderPath);
            }
        }

        /// <summary>
        /// Virtual so a derived command can show its own wording after the clipboard fallback.
        /// </summary>
        protected virtual string FolderPathCopiedToClipboardMessage => Resources.LogPathCopiedToClipboardMessage;

        protected static string TryGetLogFolderPath()
        {
            var filePath = LogHelper.TryGetLogFileLocation();

            // A blank or missing log path maps to null so the caller's whitespace check reports
            // the not-found error; otherwise only the directory part is kept, e.g. "logs\app.log"
            // gives "logs".
            return string.IsNullOrWhiteSpace(filePath)
                       ? null
                       : Path.GetDirectoryName(filePath);
        }

        protected void GoToFolder(string folderPath)
        {
            try
            {
                Process.Start(folderPath);
            }
            catch
            {
                ClipboardService.TrySetText(folderPath);
                MessageService.ShowInformation(FolderPathCopiedToClipboardMessage);
            }
        }

        protected readonly IMessageService MessageService;
    }
}
