/*
 * Prism pub-sub event with an object payload and no members.
 */
using Prism.Events;

namespace Services.Presentation.Contracts.Events
{
    public class EditorSelectionChangedEvent : PubSubEvent<object>
    {
    }
}
