/*
 * Renumbers a container's children to consecutive orders starting at 0 while keeping their
 * relative order. A container that cannot be found, or a found item that is not a container,
 * raises InvalidOperationException.
 */
using System;
using System.Linq;
using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
	internal sealed class NormalizeSegmentItemContainerChildrenOrderCommandHandler : INormalizeSegmentItemContainerChildrenOrderCommandHandler
	{
		private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;

		public NormalizeSegmentItemContainerChildrenOrderCommandHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler)
		{
			Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();

			_findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
		}

		public void Execute(NormalizeSegmentContainerChildrenOrderCommand command)
		{
			Ensure.That(command, nameof(command)).IsNotNull();

			var container = FindContainer(command);

			if (container == null)
			{
				throw new InvalidOperationException("Segment item container not found: " + command.SegmentItemContainerId);
			}

			var newOrder = 0;

			// OrderBy sorts the children before the loop starts, so rewriting Order inside the
			// loop does not change the sequence being walked. The sort is stable, so equal orders
			// keep their Children sequence. For example, orders 2, 5, 5, 9 become 0, 1, 2, 3.
			foreach (var child in container.Children.OrderBy(c => c.Order))
			{
				child.Order = newOrder++;
			}
		}

		private IRaSegmentItemContainer FindContainer(NormalizeSegmentContainerChildrenOrderCommand command)
		{
			return _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(command.DocumentId, command.SegmentItemContainerId)) as IRaSegmentItemContainer;
		}
	}
}
