using System;
using Prism.Events;

namespace Data.Events
{
    /// <summary>
    /// Prism event whose payload is the id of the segment whose content changed.
    /// </summary>
    public class SegmentContentChangedEvent : PubSubEvent<Guid>
    {
    }
}
