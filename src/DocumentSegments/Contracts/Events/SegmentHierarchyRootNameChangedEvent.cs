using Prism.Events;

namespace DocumentSegments.Contracts.Events
{
    /// <summary>
    /// Published when the document's segment hierarchy root's style is changed, i.e. when the template is changed. Contains the template's name.
    /// </summary>
    public class SegmentHierarchyRootNameChangedEvent : PubSubEvent<string>
    {
    }
}
