/*
 * Sealed domain event with no payload; subscribers react to its type alone.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent : IDomainEvent
    {
        public CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent()
        {
        }
    }
}
