/*
 * Domain event carrying the saved document; the constructor rejects null, so Document is never
 * null for readers.
 */
namespace DocumentManagement.Contracts.Events
{
    using Common.Events;
    using Data;
    using EnsureThat;

    public class SaveCompletedEvent : IDomainEvent
    {
        public SaveCompletedEvent(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            Document = document;
        }

        public IRatDocument Document { get; }
    }
}
