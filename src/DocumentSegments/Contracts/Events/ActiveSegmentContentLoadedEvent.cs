/*
 * Prism pub-sub event with an untyped object payload and no members of its own.
 */
using Prism.Events;

namespace DocumentSegments.Contracts.Events
{
    public class ActiveSegmentContentLoadedEvent : PubSubEvent<object>
    {
    }
}
