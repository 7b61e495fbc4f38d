/*
 * Backs the insert-cross-reference dialog. At construction it loads the document's bookmark models
 * once into Bookmarks and shows them through the default collection view, filtered to the selected
 * reference type. Changing SelectedReferenceType refreshes that view. The interaction params can
 * preselect notes when the dialog opens. Confirmation is allowed only once a bookmark is selected.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using EnsureThat;
using Common.Extensions;
using Common.Interaction;
using Bookmarks.Contracts;
using Bookmarks.Contracts.Interaction;
using Bookmarks.ViewModels.Commands;
using Services.Contracts.CurrentDocument;

namespace Bookmarks.ViewModels
{
    internal sealed class InsertCrossReferenceDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IInsertReferenceCommand _insertReferenceCommand;
        private readonly IBookmarkModelGenerationService _bookmarkModelGenerationService;
        private ReferenceType _selectedReferenceType;
        private ReferenceData _selectedReferenceData;
        private BookmarkModel _selectedBookmark;

        public ObservableCollection<BookmarkModel> Bookmarks { get; } = new ObservableCollection<BookmarkModel>();

        public InsertCrossReferenceDialogViewModel(ICurrentDocumentService currentDocumentService,
            IInsertReferenceCommand insertReferenceCommand,
            IBookmarkModelGenerationService bookmarkModelGenerationService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(insertReferenceCommand, nameof(insertReferenceCommand)).IsNotNull();
            Ensure.That(bookmarkModelGenerationService, nameof(bookmarkModelGenerationService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _insertReferenceCommand = insertReferenceCommand;
            _bookmarkModelGenerationService = bookmarkModelGenerationService;

            // The filter is installed before the bookmarks are added, so items are filtered as
            // they arrive.
            SetupLiveShaping();
            InitializeBookmarksCollection();
        }

        public ReferenceType SelectedReferenceType
        {
            get => _selectedReferenceType;
            set
            {
                // When SetValue reports no change, the view is not refreshed.
                if (!SetValue(ref _selectedReferenceType, value, nameof(SelectedReferenceType)))
                {
                    return;
                }

                UpdateReferences();
            }
        }

        public ReferenceData SelectedReferenceData
        {
            get => _selectedReferenceData;
            set => SetValue(ref _selectedReferenceData, value, nameof(SelectedReferenceData));
        }

        public BookmarkModel SelectedBookmark
        {
            get => _selectedBookmark;
            set => SetValue(ref _selectedBookmark, value, nameof(SelectedBookmark));
        }

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Params of any other type leave the dialog state unchanged.
            if (!(interactionParams is CrossReferenceDialogInteractionParams crossReferenceParams))
            {
                return;
            }

            // This only switches to Note; a false flag keeps the current type rather than
            // resetting it.
            if (crossReferenceParams.DisplayNotesByDefault)
            {
                SelectedReferenceType = ReferenceType.Note;
            }
        }

        // Confirming only closes the dialog: InsertCrossReferenceCommand's callback inserts the
        // reference from SelectedBookmark, as the other insert dialogs' callbacks do.

        protected override bool CanConfirm() => SelectedBookmark != null;

        private void SetupLiveShaping()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(Bookmarks);
            // Without live-filtering support, no filter is set at all, so the list shows bookmarks
            // of every reference type.
            if (!(view is ICollectionViewLiveShaping liveShaping) || !liveShaping.CanChangeLiveFiltering)
            {
                return;
            }

            liveShaping.IsLiveFiltering = true;
            // The filter reads SelectedReferenceType each time it runs, which is why
            // UpdateReferences needs only a Refresh. The cast assumes every item is a
            // BookmarkModel.
            view.Filter = o => ((BookmarkModel)o).ReferenceType == SelectedReferenceType;
        }

        private void InitializeBookmarksCollection()
        {
            // Bookmarks are loaded only here, once per dialog view model.
            Bookmarks.AddRange(_bookmarkModelGenerationService.GenerateBookmarkModelsFromDocumentBookmarks());
        }

        private void UpdateReferences()
        {
            // Re-runs the filter over all items against the new reference type.
            CollectionViewSource.GetDefaultView(Bookmarks).Refresh();
        }
    }
}
