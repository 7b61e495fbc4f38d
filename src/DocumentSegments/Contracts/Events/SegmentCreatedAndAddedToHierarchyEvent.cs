/*
 * Domain event with no data; subscribers learn only that it was raised.
 */
using Common.Events;

using Data.DocumentSegments;

namespace DocumentSegments.Contracts.Events
{
    public sealed class SegmentCreatedAndAddedToHierarchyEvent : IDomainEvent
    {
    }
}
