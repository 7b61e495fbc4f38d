/*
 * Backs the manage-bookmarks dialog. It loads bookmark models from the document into an observable
 * collection and shows them through that collection's default WPF view, with a filter for hidden
 * references and a sort chosen by SortingType. Its add, move and delete commands first change the
 * document through the references service and then mirror the change in the collection. The typed
 * bookmark name is validated against the display names currently in the collection.
 */
namespace Bookmarks.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using Bookmarks.Contracts;
    using Bookmarks.ViewModels.Validators;
    using FluentValidation;
    using Common.Commands;
    using Common.Extensions;
    using Common.Helpers;
    using Common.Interaction;
    using EnsureThat;
    using Services;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Not unhealthy amount of coupling.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "This is a view model.")]
    internal sealed class ManageBookmarksDialogViewModel : NotificationDialogViewModelBase
    {
        #region Fields

        private readonly IManageReferencesService _manageReferencesService;

        private readonly IBookmarkModelGenerationService _bookmarkModelGenerationService;

        private bool _areHiddenReferencesVisible;

        private BookmarksSortingType _sortingType;

        private string _bookmarkName = string.Empty;

        #endregion

        #region Constructors and Destructors

        public ManageBookmarksDialogViewModel(
            IManageReferencesService manageReferencesService,
            IBookmarkModelGenerationService bookmarkModelGenerationService)
        {
            Ensure.That(manageReferencesService).IsNotNull();
            Ensure.That(bookmarkModelGenerationService).IsNotNull();

            _manageReferencesService = manageReferencesService;
            _bookmarkModelGenerationService = bookmarkModelGenerationService;

            // Commands are created first, then the collection is filled and the view's filter and
            // sort are attached. UpdateSorting ends with a refresh, so the initial list appears
            // already filtered and sorted.
            InitializeCommands();
            InitializeBookmarksCollection();
            SetupLiveShaping();
            UpdateSorting();

            // Validates the initial empty name so that HasErrors, and therefore CanAddBookmark, is
            // known before any input.
            ValidateAllAsync();
        }

        #endregion

        #region Public Properties

        public IAsyncCommand<string> AddBookmarkCommand { get; private set; }

        public IAsyncCommand<string> MoveBookmarkCommand { get; private set; }

        public IAsyncCommand<string> DeleteBookmarkCommand { get; private set; }

        public bool AreHiddenReferencesVisible
        {
            get => _areHiddenReferencesVisible;

            set
            {
                // SetValue reports whether the value changed. The view is refreshed only then,
                // which re-runs the filter that reads this property.
                if (!SetValue(ref _areHiddenReferencesVisible, value))
                {
                    return;
                }

                UpdateBookmarks();
            }
        }

        public BookmarksSortingType SortingType
        {
            get => _sortingType;

            set
            {
                // The view is re-sorted only when the sorting type actually changed.
                if (!SetValue(ref _sortingType, value))
                {
                    return;
                }

                UpdateSorting();
            }
        }

        public string BookmarkName
        {
            get => _bookmarkName;

            set => SetAndValidateValue(ref _bookmarkName, value);
        }

        public ObservableCollection<BookmarkModel> Bookmarks { get; } = new ObservableCollection<BookmarkModel>();

        #endregion

        #region Methods

        protected override IValidator GetValidator()
        {
            // Builds a new validator on each request from the display names in the collection at
            // that moment, so validation sees bookmarks added or removed since the last call.
            return new ManageBookmarksDialogViewModelValidator(Bookmarks.Select(b => b.DisplayName));
        }

        private void InitializeCommands()
        {
            AddBookmarkCommand = new AsyncRelayCommand<string>(DoAddBookmark, CanAddBookmark);
            // Move and delete have no can-execute check; only add is gated by validation errors.
            MoveBookmarkCommand = new AsyncRelayCommand<string>(DoMoveBookmark);
            DeleteBookmarkCommand = new AsyncRelayCommand<string>(DoDeleteBookmark);
        }

        private void InitializeBookmarksCollection()
        {
            Bookmarks.AddRange(_bookmarkModelGenerationService.GenerateBookmarkModelsFromDocumentBookmarks());
        }

        private void SetupLiveShaping()
        {
            var collectionView = CollectionViewSource.GetDefaultView(Bookmarks);

            // Filtering is set up only when the default view supports live shaping and can change
            // live filtering. Otherwise no filter is applied and hidden references stay listed.
            if (!(collectionView is ICollectionViewLiveShaping liveCollectionView &&
                  liveCollectionView.CanChangeLiveFiltering))
            {
                return;
            }

            liveCollectionView.IsLiveFiltering = true;
            // An item passes when hidden references are shown or the item itself is visible.
            // AreHiddenReferencesVisible is read at each evaluation, which is why its setter
            // refreshes the view.
            collectionView.Filter = o => AreHiddenReferencesVisible || ((BookmarkModel)o).IsVisible;
        }

        private void UpdateSorting()
        {
            var collectionView = CollectionViewSource.GetDefaultView(Bookmarks);

            collectionView.SortDescriptions.Clear();
            // Clears any earlier sort so only one key applies, then sorts ascending by the
            // description text of the current SortingType, used as the property name.
            collectionView.SortDescriptions.Add(
                new SortDescription(EnumHelper.GetDescription(SortingType), ListSortDirection.Ascending));
            UpdateBookmarks();
        }

        private void UpdateBookmarks()
        {
            CollectionViewSource.GetDefaultView(Bookmarks).Refresh();
        }

        private void DoAddBookmark(string name)
        {
            _manageReferencesService.InsertBookmarkInCurrentSelection(name);
            // If inserting into the document throws, the exception leaves the method before
            // anything is added to the collection.
            Bookmarks.Add(_bookmarkModelGenerationService.GenerateBookmarkModel(name));

            // Validates again so the name just added now counts as a duplicate.
            ValidateAllAsync();
        }

        private bool CanAddBookmark(string name)
        {
            return !HasErrors;
        }

        private void DoMoveBookmark(string name)
        {
            // First throws if no model has this name, and this happens before the document is
            // changed.
            var bookmarkModel = Bookmarks.First(b => b.Name == name);

            _manageReferencesService.MoveBookmark(name);
            // The model is taken out and added back around the Location update, so the collection
            // raises remove and add notifications and the view places it again under the current
            // sort.
            Bookmarks.Remove(bookmarkModel);

            bookmarkModel.Location = _bookmarkModelGenerationService.GetBookmarkLocation(name);

            Bookmarks.Add(bookmarkModel);
        }

        private void DoDeleteBookmark(string name)
        {
            _manageReferencesService.RemoveBookmark(name);
            // Removes the bookmark from the document first, then drops the first collection model
            // with that name; First requires such a model to exist.
            Bookmarks.Remove(Bookmarks.First(b => b.Name == name));

            // Validates again so the name just deleted no longer counts as a duplicate.
            ValidateAllAsync();
        }

        #endregion
    }
}
