using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    /// <summary>
    ///     Raised when the segment hierarchy of a document is synchronized with the template.
    /// </summary>
    public class SegmentHierarchySynchronizedWithTemplateEvent : IDomainEvent
    {
    }
}
