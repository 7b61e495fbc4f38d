using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised when a document is saved as another document type.
    /// </summary>
    public sealed class DocumentTypeChangedEvent : IDomainEvent
    {
        public DocumentTypeChangedEvent(Guid documentId, DocumentType newDocumentType)
        {
            DocumentId = documentId;
            NewDocumentType = newDocumentType;
        }

        public Guid DocumentId { get; }

        public DocumentType NewDocumentType { get; }
    }
}
