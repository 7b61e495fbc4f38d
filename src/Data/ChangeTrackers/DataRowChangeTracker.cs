using Common.ViewModelInfrastructure;

namespace Data.ChangeTrackers
{
    /// <summary>
    /// A row names each changed cell by its key, so every property change counts.
    /// </summary>
    public sealed class DataRowChangeTracker : PropertyChangeTrackerBase<DataRowViewModel>
    {
        public DataRowChangeTracker()
        {
            TrackAllProperties = true;
        }
    }
}
