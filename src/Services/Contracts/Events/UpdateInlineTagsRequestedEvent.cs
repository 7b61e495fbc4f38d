/*
 * Domain event listing anchor ids of the tags to update; the collection is stored as given, even
 * when it is null.
 */
using System.Collections.Generic;

using Common.Events;

namespace Services.Contracts.Events
{
    public class UpdateInlineTagsRequestedEvent : IDomainEvent
    {
        public UpdateInlineTagsRequestedEvent(IReadOnlyCollection<string> tagAnchorIds)
        {
            this.TagAnchorIds = tagAnchorIds;
        }

        public IReadOnlyCollection<string> TagAnchorIds { get; }
    }
}
