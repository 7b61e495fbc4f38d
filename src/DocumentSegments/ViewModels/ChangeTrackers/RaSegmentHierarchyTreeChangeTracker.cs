/*
 * Tracks only the tree's Root property, with the flag true.
 */
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels.ChangeTrackers
{
    internal sealed class RaSegmentHierarchyTreeChangeTracker : PropertyChangeTrackerBase<RaSegmentHierarchyTreeViewModel>
    {
        public RaSegmentHierarchyTreeChangeTracker()
        {
            TrackProperty(tree => tree.Root, true);
        }
    }
}
