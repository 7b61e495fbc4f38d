using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised when a document is locked or unlocked.
    /// </summary>
    public sealed class DocumentLockChangedEvent : IDomainEvent
    {
        public DocumentLockChangedEvent(IRatDocument document)
        {
            Document = document;
        }

        public IRatDocument Document { get; }
    }
}
