using Common.ViewModelInfrastructure;

namespace Data.ChangeTrackers
{
    /// <summary>
    /// The tags, the name and the data object are what mark an anchor as modified.
    /// </summary>
    public sealed class InlineTagAnchorChangeTracker : PropertyChangeTrackerBase<InlineTagAnchor>
    {
        public InlineTagAnchorChangeTracker()
        {
            TrackProperty(anchor => anchor.Tags);
            TrackProperty(anchor => anchor.Name);
            TrackProperty(anchor => anchor.Data);
        }
    }
}
