using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised after another document became the current one; Document is null when none is open.
    /// </summary>
    public sealed class CurrentDocumentChangedEvent : IDomainEvent
    {
        public CurrentDocumentChangedEvent(IRatDocument document)
        {
            Document = document;
        }

        public IRatDocument Document { get; }
    }
}
