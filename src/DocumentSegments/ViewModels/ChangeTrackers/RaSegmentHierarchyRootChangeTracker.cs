/*
 * Tracks the hierarchy root's Children, Name and DocumentType, all with the flag true.
 */
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels.ChangeTrackers
{
    internal sealed class RaSegmentHierarchyRootChangeTracker : PropertyChangeTrackerBase<RaSegmentHierarchyRootViewModel>
    {
        public RaSegmentHierarchyRootChangeTracker()
        {
            TrackProperty(root => root.Children, true);
            TrackProperty(root => root.Name, true);
            TrackProperty(root => root.DocumentType, true);
        }
    }
}
