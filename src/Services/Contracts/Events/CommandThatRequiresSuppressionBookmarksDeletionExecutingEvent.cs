/*
 * Payload-free counterpart of the executed event, identified likewise only by its type.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent : IDomainEvent
    {
        public CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent()
        {
        }
    }
}
