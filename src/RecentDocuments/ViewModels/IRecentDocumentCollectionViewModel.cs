/*
 * Contract exposing recent-document view models in a collection, with reload and clear operations.
 */
using Common.Collections;

namespace RecentDocuments.ViewModels
{
    internal interface IRecentDocumentCollectionViewModel
    {
        SyncObservableCollection<RecentDocumentViewModel> RecentDocuments { get; }   

        void Refresh();

        void Clear();
    }
}
