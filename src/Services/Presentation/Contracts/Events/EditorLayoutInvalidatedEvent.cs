/*
 * Prism pub-sub event carrying an untyped object payload, no members.
 */
using Prism.Events;

namespace Services.Presentation.Contracts.Events
{
    public class EditorLayoutInvalidatedEvent : PubSubEvent<object>
    {
    }
}
