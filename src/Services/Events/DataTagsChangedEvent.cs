/*
 * Marker domain event with no data; publishing it is the whole signal.
 */
using Common.Events;

namespace Services.Events
{
    public class DataTagsChangedEvent : IDomainEvent
    {
    }
}
