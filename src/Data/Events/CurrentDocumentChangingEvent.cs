using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised before the current document is replaced, while OldDocument is still the current one.
    /// </summary>
    public sealed class CurrentDocumentChangingEvent : IDomainEvent
    {
        public CurrentDocumentChangingEvent(IRatDocument oldDocument)
        {
            OldDocument = oldDocument;
        }

        public IRatDocument OldDocument { get; }
    }
}
