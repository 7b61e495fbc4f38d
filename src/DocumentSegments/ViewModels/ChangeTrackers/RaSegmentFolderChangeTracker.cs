/*
 * Adds folder Name, SegmentFolderType and SuppressionRuleId to the Name and Order that the base
 * registers. Children is the only property registered with false.
 */
using Data.DocumentSegments;

namespace DocumentSegments.ViewModels.ChangeTrackers
{
    internal sealed class RaSegmentFolderChangeTracker : RaSegmentItemChangeTracker<RaSegmentFolderViewModel>
    {
        public RaSegmentFolderChangeTracker()
        {
            TrackProperty(folder => folder.Name, true);
            TrackProperty(folder => folder.SegmentFolderType, true);
            TrackProperty(folder => folder.SuppressionRuleId, true);
            TrackProperty(folder => folder.Children, false);
        }
    }
}
