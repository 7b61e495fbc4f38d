namespace Common.ViewModelInfrastructure
{
    /// <summary>
    /// Default value 0 is NotTracked, so a property with no state set is ignored.
    /// </summary>
    public enum PropertyTrackingState
    {
        /// <summary>
        /// This property is not marked in any way, and will be IGNORED.
        /// </summary>
        NotTracked,

        /// <summary>
        /// Mark this property to track changes. 
        /// Tracking for the child properties of this property will also be scanned.
        /// Child properties that are NOT selected for tracking, will be ignored.
        /// </summary>
        TrackedAndChildrenPropertiesTracked,

        /// <summary>
        /// Mark this property to track changes. 
        /// Tracking for the child properties of this property will NOT be scanned.
        /// This can be useful e.g. in case of UI component with lot of displaying properties,
        /// which would cause a large number of unneeded fired change events.
        /// </summary>
        TrackedAndChildrenPropertiesNotTracked,
    }

    /// <summary>
    /// With TrackAllProperties on, a property is watched even when its state is NotTracked.
    /// </summary>
    public interface IPropertyChangeTracker
    {
        PropertyTrackingState GetPropertyTrackingState(string propertyName);

        /// <summary>
        /// Overrides the state set for each property.
        /// </summary>
        bool TrackAllProperties { get; }
    }

    /// <summary>
    /// Tracker for one view model type, so the container can hand each type its own tracker.
    /// </summary>
    public interface IPropertyChangeTracker<T> : IPropertyChangeTracker
    {
    }
}
