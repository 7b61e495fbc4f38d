/*
 * Data-free domain event; handlers learn only that it was published.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class TableRulesExclusionListUpdatedEvent : IDomainEvent
    {
        public TableRulesExclusionListUpdatedEvent()
        {
        }
    }
}
