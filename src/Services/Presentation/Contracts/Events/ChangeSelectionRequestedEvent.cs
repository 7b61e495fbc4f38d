/*
 * Declares an empty domain event; its type alone is the message.
 */
using Common.Events;

namespace Services.Presentation.Contracts.Events
{
    public class ChangeSelectionRequestedEvent : IDomainEvent
    {
    }
}
