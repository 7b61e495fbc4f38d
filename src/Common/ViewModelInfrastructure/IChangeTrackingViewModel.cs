/*
 * View model that combines IChangeTracking's IsChanged and AcceptChanges with explicit start and
 * stop of tracking.
 */
using System.ComponentModel;

namespace Common.ViewModelInfrastructure
{
    public interface IChangeTrackingViewModel : IChangeTracking, INotifyPropertyChanged
    {
        void StartChangeTracking();
        void StopChangeTracking();
    }
}
