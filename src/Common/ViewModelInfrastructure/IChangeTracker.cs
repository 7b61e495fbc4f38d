/*
 * Change tracker attached to an owner view model through SubscribeTo, then started and stopped.
 * IsChangeTrackingInProgress reports whether it is running.
 */
namespace Common.ViewModelInfrastructure
{
    public interface IChangeTracker
    {
        void SubscribeTo(IChangeTrackerOwner changeTrackingViewModel);
        
        void StartChangeTracking();
        
        void StopChangeTracking();
        
        bool IsChangeTrackingInProgress { get; }
    }
}
