/*
 * Contract exposing recent-place view models in a collection that can be reloaded.
 */
using Common.Collections;

namespace RecentDocuments.ViewModels
{
    internal interface IRecentPlaceCollectionViewModel
    {
        SyncObservableCollection<RecentPlaceViewModel> RecentPlaces { get; }
        
        void Refresh();
    }
}
