/*
 * Turns a location-open request from a recent document or place into an open-file command call
 * with the event's path: folder plus file name for a document, the folder alone for a place.
 */
using Common.Events;
using DocumentManagement.Contracts;
using EnsureThat;
using RecentDocuments.Contracts.Events;
using JetBrains.Annotations;

namespace RecentDocuments.Services
{
    internal sealed class LocationOpenRequestedHandler : IHandles<LocationOpenRequestedEvent>
    {
        private readonly IOpenFileCommand _openFileCommand;

        public LocationOpenRequestedHandler(IOpenFileCommand openFileCommand)
        {
            Ensure.That(openFileCommand, nameof(openFileCommand))
                .IsNotNull();

            _openFileCommand = openFileCommand;
        }

        public void Handle(LocationOpenRequestedEvent @event)
        {
            _openFileCommand.Execute(@event.LocationPath);
        }
    }
}
