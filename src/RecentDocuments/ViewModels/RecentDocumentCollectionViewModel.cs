/*
 * Exposes the store's recent documents as an observable list of document view models and forwards
 * clear requests to the store.
 */
using System.Linq;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using EnsureThat;
using JetBrains.Annotations;
using RecentDocuments.Services;
using Common.Collections;

namespace RecentDocuments.ViewModels
{
    internal sealed class RecentDocumentCollectionViewModel : ViewModel, IRecentDocumentCollectionViewModel
    {
        private readonly IRecentDocumentsStore _recentDocumentsStore;
        public SyncObservableCollection<RecentDocumentViewModel> RecentDocuments { get; } =
            new SyncObservableCollection<RecentDocumentViewModel>();

        public RecentDocumentCollectionViewModel([NotNull] IRecentDocumentsStore recentDocumentsStore)
        {
            Ensure.That(recentDocumentsStore, nameof(recentDocumentsStore))
                .IsNotNull();

            _recentDocumentsStore = recentDocumentsStore;
        }

        public void Refresh()
        {
            // Select is deferred: the store's items are read when AddRange enumerates them, after
            // the list has been emptied.
            var recentDocuments = _recentDocumentsStore.Items
                .Select(rd => new RecentDocumentViewModel(rd.FileName, rd.Location));

            RecentDocuments.Clear();
            RecentDocuments.AddRange(recentDocuments);
        }

        public void Clear()
        {
            // Empties only the store; the visible list keeps its items until Refresh is next
            // called.
            _recentDocumentsStore.Clear();
        }
    }
}
