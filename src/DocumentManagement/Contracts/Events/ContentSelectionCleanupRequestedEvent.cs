namespace DocumentManagement.Contracts.Events
{
    using Common.Events;

    /// <summary>
    /// Requests clean up of visual effects (selection indicators) in the content
    /// to prevent them from being persisted.
    /// </summary>
    public class ContentSelectionCleanupRequestedEvent : IDomainEvent
    {
    }
}
