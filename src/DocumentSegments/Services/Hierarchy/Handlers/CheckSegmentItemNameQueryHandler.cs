/*
 * Answers whether a proposed name is free among the children of a given parent, ignoring the item
 * being renamed. It returns true when no other child's name matches after both names are trimmed
 * and compared ordinally without case, so "Intro " and "intro" collide. A parent with no other
 * children yields true.
 */
using System;
using System.Linq;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class CheckSegmentItemNameQueryHandler : ICheckSegmentItemNameQueryHandler
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;

        public CheckSegmentItemNameQueryHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, "findSegmentHierarchyItemQueryHandler").IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
        }

        public bool Execute(CheckSegmentItemNameQuery query)
        {
            Ensure.That(query, "query").IsNotNull();

            // A parent id that matches nothing, or matches an item that isn't an
            // IRaSegmentItemContainer, comes back null and throws.
            var parent = _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(query.DocumentId, query.ParentId)) as Data.DocumentSegments.IRaSegmentItemContainer;

            if (parent == null)
            {
                throw new InvalidOperationException("Item parent not found: " + query.ParentId);
            }

            return parent.Children.Where(si => si.Id != query.SegmentItemId)
                .All(si => String.Compare(si.Name.Trim(), query.SegmentItemName.Trim(), StringComparison.OrdinalIgnoreCase) != 0);
        }
    }
}
