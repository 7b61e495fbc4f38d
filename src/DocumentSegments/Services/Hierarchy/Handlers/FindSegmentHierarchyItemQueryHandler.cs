/*
 * Finds a node in a document's segment hierarchy by id. Execute fetches the root through the root
 * query and returns it directly when its id matches. Otherwise it searches the root's descendants
 * one depth level at a time and returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.DocumentSegments;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class FindSegmentHierarchyItemQueryHandler : IFindSegmentHierarchyItemQueryHandler
    {
        private readonly IGetRootQueryHandler _getRootQueryHandler;

        public FindSegmentHierarchyItemQueryHandler(IGetRootQueryHandler getRootQueryHandler)
        {
            Ensure.That(getRootQueryHandler, "getRootQueryHandler").IsNotNull();

            _getRootQueryHandler = getRootQueryHandler;
        }

        public IRaSegmentHierarchyItem Execute(FindSegmentHierarchyItemQuery query)
        {
            Ensure.That(query, "query").IsNotNull();

            var root = _getRootQueryHandler.Execute(new GetRootQuery(query.DocumentId));

            if (root == null)
            {
                throw new InvalidOperationException("Root is not found");
            }

            if (root.Id == query.SegmentHierarchyItemId)
            {
                return root;
            }

            return FindItem(root.Children.ToList(), query.SegmentHierarchyItemId);
        }

        /// <summary>
        /// Checks every item on the current level before descending, then gathers the children of
        /// that level's containers as the next level. An empty level ends the search with null.
        /// Example: with A (holding A1) and B under the root, a search for A1 scans [A, B] and then
        /// [A1].
        /// </summary>
        private IRaSegmentItem FindItem(IReadOnlyCollection<IRaSegmentItem> items, Guid itemId)
        {
            if (!items.Any())
            {
                return null;
            }

            var found = items.FirstOrDefault(i => i.Id == itemId);

            return found ?? FindItem(items.OfType<IRaSegmentItemContainer>().SelectMany(i => i.Children).ToList(), itemId);
        }
    }
}
