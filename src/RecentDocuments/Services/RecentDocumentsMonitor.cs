/*
 * Reacts to a recent-documents change by rebuilding both the recent-document and recent-place
 * lists from the store. Because both collection view models are container singletons, the refresh
 * reaches the instances bound in the view.
 */
using Common.Events;
using EnsureThat;
using RecentDocuments.Events;
using RecentDocuments.ViewModels;
using JetBrains.Annotations;

namespace RecentDocuments.Services
{
    internal sealed class RecentDocumentsMonitor : IHandles<RecentDocumentsChangedEvent>
    {
        private readonly IRecentDocumentCollectionViewModel _recentDocumentCollection;
        private readonly IRecentPlaceCollectionViewModel _recentPlaceCollection;

        public RecentDocumentsMonitor([NotNull] IRecentDocumentCollectionViewModel recentDocumentCollection,
            [NotNull] IRecentPlaceCollectionViewModel recentPlaceCollection)
        {
            Ensure.That(recentDocumentCollection, nameof(recentDocumentCollection))
                .IsNotNull();

            Ensure.That(recentPlaceCollection, nameof(recentPlaceCollection))
                .IsNotNull();

            _recentDocumentCollection = recentDocumentCollection;
            _recentPlaceCollection = recentPlaceCollection;
        }

        /// <summary>
        /// The event carries no data; both lists are rebuilt from the store each time, documents
        /// first, then places.
        /// </summary>
        public void Handle(RecentDocumentsChangedEvent _)
        {
            _recentDocumentCollection.Refresh();
            _recentPlaceCollection.Refresh();
        }
    }
}
