/*
 * Sealed domain event with no data; its type alone is the message.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class ApplicationClosingEvent : IDomainEvent
    {
        public ApplicationClosingEvent()
        {
        }
    }
}
