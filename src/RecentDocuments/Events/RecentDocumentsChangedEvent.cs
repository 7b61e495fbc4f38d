/*
 * Payload-free domain event whose handlers refresh the recent-document and recent-place lists.
 */
using Common.Events;
using JetBrains.Annotations;

namespace RecentDocuments.Events
{
    [UsedImplicitly]
    internal sealed class RecentDocumentsChangedEvent : IDomainEvent
    {
    }
}
