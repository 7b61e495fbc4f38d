/*
 * Domain event with no payload; its type alone is the whole signal.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public class AnchorsCollectionChangedEvent : IDomainEvent
    {
        public AnchorsCollectionChangedEvent()
        {
        }
    }
}
