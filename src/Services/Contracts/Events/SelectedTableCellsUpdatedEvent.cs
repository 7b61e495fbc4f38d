/*
 * Sealed domain event without payload; its type is the whole signal.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class SelectedTableCellsUpdatedEvent : IDomainEvent
    {
        public SelectedTableCellsUpdatedEvent()
        {
        }
    }
}
