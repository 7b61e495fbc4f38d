/*
 * Empty IDomainEvent marker whose type alone is the message, carrying no data.
 */
namespace DocumentManagement.Contracts.Events
{
    using Common.Events;

    public class DocumentEditorHeaderFooterEditModeExitRequestedEvent : IDomainEvent
    {
    }
}
