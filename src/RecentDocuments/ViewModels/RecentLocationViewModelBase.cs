/*
 * Base for recent documents and places: holds the location and a command that raises a
 * location-open event with Path, which a subclass may override to open something other than the
 * folder.
 */
using System.Windows.Input;
using Common.Commands;
using Common.Events;
using Common.ViewModelInfrastructure;
using EnsureThat;
using RecentDocuments.Contracts.Events;
using JetBrains.Annotations;

namespace RecentDocuments.ViewModels
{
    internal abstract class RecentLocationViewModelBase : ViewModel
    {
        protected RecentLocationViewModelBase([NotNull] string location)
        {
            Ensure.That(location, nameof(location))
                .IsNotNull();

            Location = location;
            RequestLocationOpenCommand = new AsyncRelayCommand(DoRequestLocationOpen);
        }
        
        [NotNull] public ICommand RequestLocationOpenCommand { get; }

        private void DoRequestLocationOpen()
        {
            // Path is read when the command runs, so the subclass override decides what is opened.
            DomainEvents.Raise(new LocationOpenRequestedEvent(Path));
        }

        public string Location { get; }

        [NotNull]
        public virtual string Path => Location;
    }
}
