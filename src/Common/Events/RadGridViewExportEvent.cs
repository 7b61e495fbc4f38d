/*
 * Prism pub-sub event whose payload is a RadGridViewExportEventArgs.
 */
using Prism.Events;

namespace Common.Events
{
    public sealed class RadGridViewExportEvent : PubSubEvent<RadGridViewExportEventArgs> { }
}
