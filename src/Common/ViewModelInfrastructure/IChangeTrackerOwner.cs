using System.ComponentModel;

namespace Common.ViewModelInfrastructure
{
    public interface IChangeTrackerOwner : INotifyPropertyChanged
    {
        /// <summary>
        /// trackPropertyChanges decides whether changes to the child's properties are followed.
        /// </summary>
        void AttachChild(IChangeTrackingViewModel child, bool trackPropertyChanges = true);

        void DetachChild(IChangeTrackingViewModel child);

        void DetachAllChildren();

        /// <summary>
        /// In case the change tracker for any reason stops, marking the viewmodel explicitly
        /// could help to keep track of the changes.
        /// </summary>
        void MarkAsChanged();
    }
}
