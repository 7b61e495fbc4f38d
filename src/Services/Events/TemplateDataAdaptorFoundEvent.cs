/*
 * Data-free marker event; OldTemplateLinkHandler records its arrival to unlink the next current
 * document from its template.
 */
using Common.Events;

namespace Services.Events
{
    internal sealed class TemplateDataAdaptorFoundEvent : IDomainEvent
    {
    }
}
