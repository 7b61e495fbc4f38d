/*
 * Payload-free domain event, implementing IDomainEvent, signalling that adding tables was
 * requested.
 */
using Common.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public class AddTablesRequestedEvent : IDomainEvent
    {
    }
}
