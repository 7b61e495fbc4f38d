/*
 * Data-free IDomainEvent whose type alone signals that a save was cancelled.
 */
namespace DocumentManagement.Contracts.Events
{
    using Common.Events;

    public class SaveCancelledEvent : IDomainEvent
    {
    }
}
