/*
 * Pairs the recent-document and recent-place collections for one view and offers a command to
 * clear recent documents. Both collections are refreshed in the constructor, so a new instance
 * shows current data without waiting for a change event.
 */
using Common.Commands;
using Common.ViewModelInfrastructure;
using EnsureThat;
using JetBrains.Annotations;
using RecentDocuments.Contracts;
using System.Linq;

namespace RecentDocuments.ViewModels
{
    internal sealed class RecentDocumentsAndPlacesViewModel : ViewModel, IRecentDocumentsAndPlacesViewModel
    {
        public RecentDocumentsAndPlacesViewModel([NotNull] IRecentDocumentCollectionViewModel recentDocumentCollection,
            [NotNull] [ItemNotNull] IRecentPlaceCollectionViewModel recentPlaceCollection)
        {
            Ensure.That(recentDocumentCollection, nameof(recentDocumentCollection))
                .IsNotNull();

            Ensure.That(recentPlaceCollection, nameof(recentPlaceCollection))
                .IsNotNull();

            RecentDocumentCollection = recentDocumentCollection;
            RecentPlaceCollection = recentPlaceCollection;

            // The can-execute check reads the bound document list, so the command is disabled
            // while that list is empty.
            ClearRecentDocumentsCommand = new AsyncRelayCommand(DoClearRecentDocuments, CanClearRecentDocuments);

            RecentDocumentCollection.Refresh();
            RecentPlaceCollection.Refresh();
        }

        public IRecentDocumentCollectionViewModel RecentDocumentCollection { get; }
        public IRecentPlaceCollectionViewModel RecentPlaceCollection { get; }

        [NotNull] public System.Windows.Input.ICommand ClearRecentDocumentsCommand { get; }

        private void DoClearRecentDocuments()
        {
            // Clears the store through the collection view model; the displayed list empties only
            // once that collection is refreshed.
            RecentDocumentCollection.Clear();
        }

        private bool CanClearRecentDocuments()
        {
            return RecentDocumentCollection.RecentDocuments.Any();
        }
    }
}
