/*
 * Declares a Prism pub/sub event whose payload is an untyped object.
 */
using Prism.Events;

namespace DocumentSegments.Events
{
	internal class RaSegmentHierarchyChangedEvent : PubSubEvent<object>
	{
		public RaSegmentHierarchyChangedEvent()
		{
		}
	}
}
