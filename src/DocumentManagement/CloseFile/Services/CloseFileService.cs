/*
 * Closes the current document and asks the user whether to save first when the document was never
 * saved or has unsaved changes. CloseFileAsync holds a "MainBusyState" busy token for the whole
 * flow and raises a backstage status change. It then shows the prompt dialog, awaits the dialog's
 * callback, and saves, closes or cancels according to the answer stored in the prompt's view
 * model. Closing runs on the UI dispatcher in a fixed order: it raises DocumentClosingEvent, then
 * runs every cleanup handler, and only then clears the current document, so the handlers can still
 * read it. CloseFileIfFileOpenedWithErrorsAsync closes the document without any prompt.
 */
#region

using Common.Events;
using Data.Events;
using Data.Interfaces;
using Prism.Interactivity.InteractionRequest;

using DocumentManagement.CloseFile.ViewModels;
using DocumentManagement.Contracts;
using DocumentManagement.Contracts.Events;
using DocumentManagement.Properties;
using EnsureThat;

using Services.Application.Contracts;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

#endregion

namespace DocumentManagement.CloseFile.Services
{

    internal sealed class CloseFileService : ICloseFileService
    {
        public CloseFileService(
            IInteractionDialogService interactionDialogService,
            ICurrentDocumentService currentDocumentService,
            IDocumentCleanupService documentCleanupService,
            ISaveFileService saveFileService,
            Func<CloseFilePromptViewModel>
                closeFilePromptViewModelFactory,
            IBusyService busyService)
        {
            Ensure.That(interactionDialogService).IsNotNull();
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(documentCleanupService).IsNotNull();
            Ensure.That(saveFileService).IsNotNull();
            Ensure.That(closeFilePromptViewModelFactory).IsNotNull();
            Ensure.That(busyService).IsNotNull();
            _interactionDialogService = interactionDialogService;
            _currentDocumentService = currentDocumentService;
            _documentCleanupService = documentCleanupService;
            _saveFileService = saveFileService;
            _closeFilePromptViewModelFactory = closeFilePromptViewModelFactory;
            _busyService = busyService;
        }

        public async Task<CloseFileResult> CloseFileAsync()
        {
            // This throws when no document is open, whereas CloseFileIfFileOpenedWithErrorsAsync
            // silently does nothing in the same situation.
            if (_currentDocumentService.CurrentDocument == null)
                throw new InvalidOperationException("No document to close");
            // The using declaration releases the busy state on every exit path, including
            // Cancelled and exceptions.
            using var token = _busyService.GetBusyStateToken("MainBusyState",
                Resources.CloseFileServiceBusyMessage);
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
            // Either condition triggers the prompt. For example, a new document with IsSaved false
            // still prompts even when IsDirty is false. A saved document with no changes is closed
            // straight away.
            if (DocumentHasNeverBeenSaved() || DocumentHasUnsavedChanges())
            {
                // A new view model is created for each prompt, so its result starts at Cancel. If
                // the dialog ends without any of its commands, the switch therefore returns
                // Cancelled.
                var closeFilePromptViewModel =
                    _closeFilePromptViewModelFactory();
                await RaiseCloseFilePromptRequestAsync(
                                                       closeFilePromptViewModel);

                // There is no default branch. All three enum values are handled, and any other
                // value would fall through to Success without closing.
                switch (closeFilePromptViewModel.CloseFilePromptResult)
                {
                case CloseFilePromptResult.Save:
                    await SaveDocumentAsync();
                    // If saving left changes unsaved, for example because the save was abandoned,
                    // the report stays open. The result is still Success, so callers that must know
                    // whether it closed check the current document.
                    if (DocumentHasUnsavedChanges())
                        break;
                    await CloseDocumentAsync();
                    break;

                case CloseFilePromptResult.DontSave:
                    await CloseDocumentAsync();
                    break;

                // This returns before anything is closed. The busy token is still released by the
                // using declaration.
                case CloseFilePromptResult.Cancel:
                    return CloseFileResult.Cancelled;
                }
            }
            else
                await CloseDocumentAsync();

            return CloseFileResult.Success;
        }


        /// <summary>
        /// The document is closed without a prompt and without saving. When no document is set,
        /// this does nothing instead of throwing.
        /// </summary>
        public async Task CloseFileIfFileOpenedWithErrorsAsync()
        {
            if (_currentDocumentService.CurrentDocument != null)
                await CloseDocumentAsync();
        }


        /// <summary>
        /// This dereferences CurrentDocument, so it is valid only while a document is set.
        /// CloseFileAsync checks for that first.
        /// </summary>
        private bool DocumentHasUnsavedChanges() =>
            _currentDocumentService.CurrentDocument.IsDirty;


        private bool DocumentHasNeverBeenSaved() =>
            !_currentDocumentService.CurrentDocument.IsSaved;


        /// <summary>
        /// Turns Prism's callback-based Raise into an awaitable task. The task completes when the
        /// dialog's callback fires, whatever the user chose. The choice is then read from the view
        /// model, and the int value 0 only completes the task and carries no meaning.
        /// </summary>
        private Task RaiseCloseFilePromptRequestAsync(
            CloseFilePromptViewModel closeFilePromptViewModel) {
            var interactionRequest =
                _interactionDialogService
                    .GetInteractionRequest<InteractionRequest<Confirmation>>(
                                                                             InteractionDialogNames
                                                                                 .CloseFilePromptDialogName);

            var tcs = new TaskCompletionSource<int>();

            interactionRequest.Raise(
                                     new Confirmation
                                     {
                                         Title = "GalveRia Professional",
                                         Content = closeFilePromptViewModel,
                                     },
                                     _ => { tcs.SetResult(0); });
            return tcs.Task;
        }

        private async Task SaveDocumentAsync() =>
            await _saveFileService.SaveAsync(
                                             _currentDocumentService
                                                 .CurrentDocument);

        /// <summary>
        /// Task.Run moves the work off the calling thread, and Dispatcher.Invoke then runs it on
        /// the UI thread at Background priority. That priority is below input and render work in
        /// WPF, so those queued items run first. CurrentDocument is set to null last because the
        /// closing event and the cleanup handlers both read it.
        /// </summary>
        private async Task CloseDocumentAsync() => await Task.Run(() =>
        {
            Application.Current.Dispatcher.Invoke(
                                                  () =>
                                                  {
                                                      RaiseOnDocumentClosing();
                                                      _documentCleanupService
                                                          .Cleanup();
                                                      _currentDocumentService
                                                          .CurrentDocument =
                                                          null;
                                                  },
                                                  DispatcherPriority
                                                      .Background);
        });

        /// <summary>
        /// This reads CurrentSegment.SegmentId, so the document must have a current segment when it
        /// is closed.
        /// </summary>
        private void RaiseOnDocumentClosing() => DomainEvents.Raise(
            new DocumentClosingEvent(
                                     _currentDocumentService.CurrentDocument
                                         .Id,
                                     _currentDocumentService.CurrentDocument
                                         .CurrentSegment.SegmentId));


        #region Fields

        private readonly IInteractionDialogService _interactionDialogService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentCleanupService _documentCleanupService;
        private readonly ISaveFileService _saveFileService;
        /// <summary>
        /// The factory supplies a fresh prompt view model for each close.
        /// </summary>
        private readonly Func<CloseFilePromptViewModel>
            _closeFilePromptViewModelFactory;
        private readonly IBusyService _busyService;

        #endregion
    }

}
