using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised when the template reference path of a document changes.
    /// </summary>
    public sealed class CurrentDocumentTemplateReferencePathChangedEvent : IDomainEvent
    {
        public CurrentDocumentTemplateReferencePathChangedEvent(Guid documentId)
        {
            DocumentId = documentId;
        }

        public Guid DocumentId { get; }
    }
}
