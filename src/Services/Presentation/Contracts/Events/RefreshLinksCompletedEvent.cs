/*
 * Domain event that holds the set of anchor ids a link refresh modified.
 */
using System.Collections.Generic;
using Common.Events;
using Common.Extensions;

namespace Services.Presentation.Contracts.Events
{
    public class RefreshLinksCompletedEvent : IDomainEvent
    {
        public HashSet<string> ModifiedAnchors { get; set; } = new HashSet<string>();

        public RefreshLinksCompletedEvent()
        {
        }

        public RefreshLinksCompletedEvent(IEnumerable<string> anchors)
        {
            // The ids go into the set initialised above, so duplicate anchor ids collapse to a
            // single entry.
            ModifiedAnchors.AddRange(anchors);
        }
    }
}
