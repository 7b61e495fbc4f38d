/*
 * Immutable domain event carrying a root name, which the constructor rejects when it is null,
 * empty or whitespace.
 */
using Common.Events;
using EnsureThat;

namespace DocumentSegments.Events
{
	internal class RaSegmentHierarchyRootNameChangedEvent : IDomainEvent
	{
		public RaSegmentHierarchyRootNameChangedEvent(string rootName)
		{
			Ensure.That(rootName, nameof(rootName)).IsNotNullOrWhiteSpace();
			RootName = rootName;
		}
		public string RootName { get; }
	}
}
