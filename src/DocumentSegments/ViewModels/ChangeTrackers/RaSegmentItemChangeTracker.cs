/*
 * Base tracker for segment item view models. It registers Name and Order with true for every
 * subtype, before the derived constructors add their own properties.
 */
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels.ChangeTrackers
{
    internal abstract class RaSegmentItemChangeTracker<T> : PropertyChangeTrackerBase<T>
        where T : RaSegmentItemViewModelBase
    {
        protected RaSegmentItemChangeTracker()
        {
            TrackProperty(item => item.Name, true);
            TrackProperty(item => item.Order, true);
        }
    }
}
