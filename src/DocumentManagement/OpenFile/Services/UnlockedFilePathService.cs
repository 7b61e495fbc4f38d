/*
 * Asks the user what to do with a locked file through a Prism confirmation dialog and turns the
 * answer into an awaitable result. The dialog callback completes a TaskCompletionSource with one
 * of three outcomes. Cancel gives a null path and false. Try again gives the original path and
 * true. Copy asks for a save path, copies the file there and returns the copy's path and true. If
 * no path is chosen or the copy throws, it returns a null path and false, and a failed copy first
 * shows a warning.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DocumentManagement.OpenFile.ViewModels;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace DocumentManagement.OpenFile.Services
{
    internal sealed class UnlockedFilePathService : IUnlockedFilePathService
    {
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IMessageService _messageService;

        public UnlockedFilePathService(
            IInteractionDialogService interactionDialogService,
            IPathSelectionService pathSelectionService,
            IMessageService messageService)
        {
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
            Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();

            _interactionDialogService = interactionDialogService;
            _pathSelectionService = pathSelectionService;
            _messageService = messageService;
        }

        public Task<UnlockedFilePathResult> GetUnlockedFilePathAsync(string filePath)
        {
            Ensure.That(filePath, "filePath").IsNotNullOrWhiteSpace();

            var interactionRequest = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("OpenLockedFileAction");
            var dialogViewModel = new OpenLockedFileActionDialogViewModel(filePath);
            // Bridges the callback-based Raise to the returned Task: the task finishes only when
            // the dialog callback calls SetResult, so callers awaiting it wait for the user's
            // choice.
            var taskCompletionSource = new TaskCompletionSource<UnlockedFilePathResult>();
            var confirmation = new Confirmation
            {
                Title = Properties.Resources.OpenLockedDocumentDialogTitle,
                Content = dialogViewModel
            };

            interactionRequest.Raise(confirmation, _ =>
            {
                // The choice is read from the view model that the dialog was given as its content,
                // so it reflects whatever the dialog set on it before closing.
                switch (dialogViewModel.OpenLockedFileActionResult)
                {
                    case OpenLockedFileActionResult.Cancel:
                        taskCompletionSource.SetResult(new UnlockedFilePathResult(null, false));
                        return;

                    case OpenLockedFileActionResult.TryAgain:
                        taskCompletionSource.SetResult(new UnlockedFilePathResult(filePath, true));
                        return;

                    case OpenLockedFileActionResult.CopyFile:
                        // The path may come back null or blank; TryCopySourceFile treats that as a
                        // failed copy without showing a warning.
                        var destinationFilePath = GetDestinationFilePath(filePath);
                        taskCompletionSource.SetResult(TryCopySourceFile(filePath, destinationFilePath)
                            ? new UnlockedFilePathResult(destinationFilePath, true)
                            : new UnlockedFilePathResult(null, false));
                        return;

                    default:
                        throw new ArgumentOutOfRangeException(
                            "OpenLockedFileActionResult",
                            string.Format("Unknown OpenLockedFileResult: {0}", dialogViewModel.OpenLockedFileActionResult));
                }
            });

            return taskCompletionSource.Task;
        }

        private bool TryCopySourceFile(string sourceFilePath, string destinationFilePath)
        {
            // An unchosen destination counts as failure, so the caller gets a null path and false,
            // the same as Cancel.
            if (string.IsNullOrWhiteSpace(destinationFilePath)) return false;

            try
            {
                // File.Copy with two arguments does not overwrite, so an existing destination file
                // throws and ends up in the warning branch like any other copy error.
                File.Copy(sourceFilePath, destinationFilePath);
            }
            catch (Exception)
            {
                ShowSourceFileCopyFailedMessage(destinationFilePath);
                return false;
            }

            return true;
        }

        private string GetDestinationFilePath(string filePath)
        {
            // Only the bare file name is suggested, with the folder and extension dropped:
            // "reports/q1.dat" becomes "q1 (Copy)".
            return _pathSelectionService.TryGetSavePath(
                Path.GetFileNameWithoutExtension(filePath) + " (Copy)");
        }

        private void ShowSourceFileCopyFailedMessage(string destinationFilePath)
        {
            _messageService.ShowWarning(@"Cannot copy file to the selected destination: " + destinationFilePath);
        }
    }
}
