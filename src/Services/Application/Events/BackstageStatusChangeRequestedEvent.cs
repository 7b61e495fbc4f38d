/*
 * Event carrying the requested open or closed state of the backstage, fixed when the event is
 * created.
 */
using Common.Events;

namespace Services.Application.Events
{
    public class BackstageStatusChangeRequestedEvent : IDomainEvent
    {
        public BackstageStatusChangeRequestedEvent(bool isOpen)
        {
            IsOpen = isOpen;
        }

        public bool IsOpen { get; }
    }
}
