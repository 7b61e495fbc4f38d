/*
 * Sealed domain event with no data; publishing it is the request itself.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class UpdateExtensionRootNodeNameRequestedEvent : IDomainEvent
    {
        public UpdateExtensionRootNodeNameRequestedEvent()
        {
        }
    }
}
