/*
 * Prism pub-sub event with no payload; subscribers react only to its publication.
 */
using Prism.Events;

namespace Common.Events
{
    public sealed class RadGridViewRefreshValidationsEvent : PubSubEvent { }
}
