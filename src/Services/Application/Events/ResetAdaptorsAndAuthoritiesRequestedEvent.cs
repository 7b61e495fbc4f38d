/*
 * Event with no data, signalling that adaptors and authorities should be reset.
 */
using Common.Events;

namespace Services.Application.Events
{
    public class ResetAdaptorsAndAuthoritiesRequestedEvent : IDomainEvent
    {
        public ResetAdaptorsAndAuthoritiesRequestedEvent()
        {
        }
    }
}
