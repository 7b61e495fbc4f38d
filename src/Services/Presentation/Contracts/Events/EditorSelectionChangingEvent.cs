/*
 * Prism pub-sub event, untyped object payload, declared with no members.
 */
using Prism.Events;

namespace Services.Presentation.Contracts.Events
{
    public class EditorSelectionChangingEvent : PubSubEvent<object>
    {
    }
}
