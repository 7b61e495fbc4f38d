/*
 * Applies the save's target type to the document and announces it with a DocumentTypeChangedEvent
 * carrying the document id and that type. The event is raised on every run, including a plain save
 * where the type is unchanged.
 */
using Common.Events;
using Data;
using Data.Events;
using EnsureThat;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class DocumentTypeProcessor : SaveFileProcessorBase
    {
        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            ChangeDocumentType(@params);
            RaiseDocumentTypeChanged(@params);
        }

        private static void ChangeDocumentType(SaveFileProcessorParams @params)
        {
            @params.Document.Type = @params.DocumentType;
        }

        private static void RaiseDocumentTypeChanged(SaveFileProcessorParams @params)
        {
            var @event = new DocumentTypeChangedEvent(@params.Document.Id, @params.DocumentType);
            DomainEvents.Raise(@event);
        }
    }
}
