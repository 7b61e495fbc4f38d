/*
 * Opens the bookmark-management dialog as a command. The constructor stores a dialog service, a
 * view-model factory and the editor state, then passes its two private methods to the base class's
 * InitializeDelegates. Running the command raises the interaction request registered under the
 * ManageBookmarks name, with a titled notification whose content comes from the factory. The
 * availability check returns the editor state's IsCurrentSegmentEditable flag.
 */
using System;
using Bookmarks.Contracts;
using Bookmarks.ViewModels;
using Common.Commands;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Services.Application.Contracts;
using Services.Presentation.Contracts;

namespace Bookmarks.Commands
{
    internal sealed class ShowManageBookmarksDialogCommand : AsyncRelayCommand, IShowManageBookmarksDialogCommand
    {
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly Func<ManageBookmarksDialogViewModel> _manageBookmarksDialogViewModelFactory;
        private readonly IDocumentEditorState _documentEditorState;

        public ShowManageBookmarksDialogCommand(
            IInteractionDialogService interactionDialogService,
            Func<ManageBookmarksDialogViewModel> manageBookmarksDialogViewModelFactory,
            IDocumentEditorState documentEditorState)
        {
            EnsureArg.IsNotNull(interactionDialogService, nameof(interactionDialogService));
            EnsureArg.IsNotNull(manageBookmarksDialogViewModelFactory, nameof(manageBookmarksDialogViewModelFactory));
            EnsureArg.IsNotNull(documentEditorState, nameof(documentEditorState));

            _interactionDialogService = interactionDialogService;
            _manageBookmarksDialogViewModelFactory = manageBookmarksDialogViewModelFactory;
            _documentEditorState = documentEditorState;

            // This call comes after the field assignments because both methods it receives read
            // those fields.
            InitializeDelegates(DoShowManageBookmarksDialog, CanShowManageBookmarksDialog);
        }

        /// <summary>
        /// The factory is called on each run rather than once in the constructor.
        /// </summary>
        private void DoShowManageBookmarksDialog() => _interactionDialogService
            .GetInteractionRequest<InteractionRequest<Notification>>(InteractionDialogNames.ManageBookmarks)
            .Raise(new Notification
            {
                Title = Properties.Resources.ManageBookmarksDialogViewName,
                Content = _manageBookmarksDialogViewModelFactory()
            });

        private bool CanShowManageBookmarksDialog() => _documentEditorState.IsCurrentSegmentEditable;
    }
}
