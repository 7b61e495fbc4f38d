/*
 * Prism pub-sub event with an untyped object payload and no members.
 */
using Prism.Events;

namespace Services.Presentation.Contracts.Events
{
    public class EditorLayoutChangedEvent : PubSubEvent<object>
    {
    }
}
