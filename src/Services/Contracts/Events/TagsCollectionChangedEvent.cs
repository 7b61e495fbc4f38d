/*
 * Unsealed, payload-free domain event, so subtypes may extend it.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public class TagsCollectionChangedEvent : IDomainEvent
    {
        public TagsCollectionChangedEvent()
        {
        }
    }
}
