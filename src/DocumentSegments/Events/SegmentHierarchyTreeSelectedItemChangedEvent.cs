/*
 * Immutable domain event carrying the newly selected hierarchy item view model, stored as given
 * without any null check.
 */
using Common.Events;
using DocumentSegments.ViewModels;

namespace DocumentSegments.Events
{
	internal class SegmentHierarchyTreeSelectedItemChangedEvent : IDomainEvent
	{
		public SegmentHierarchyTreeSelectedItemChangedEvent(IRaSegmentHierarchyItemViewModel newSelectedItem)
		{
			NewSelectedItem = newSelectedItem;
		}
		public IRaSegmentHierarchyItemViewModel NewSelectedItem { get; }
	}
}
