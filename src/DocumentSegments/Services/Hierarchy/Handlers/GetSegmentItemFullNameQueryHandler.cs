/*
 * Builds a display name for a segment item by joining its own name and its item ancestors' names,
 * outermost first, with " - ".
 */
using System.Collections.Generic;
using System.Linq;
using Data.DocumentSegments;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class GetSegmentItemFullNameQueryHandler :
        SegmentItemHandlerBase, IGetSegmentItemFullNameQueryHandler
    {
        private const string FullNamePartsSeparator = " - ";

        public GetSegmentItemFullNameQueryHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler)
            : base(findSegmentHierarchyItemQueryHandler)
        {
        }

        public string Execute(GetSegmentItemFullNameQuery query)
        {
            Ensure.That(query, "query").IsNotNull();

            var segmentItem = GetSegmentItem(query.DocumentId, query.SegmentId);

            return string.Join(FullNamePartsSeparator, GetPathToSegmentItem(segmentItem).Select(item => item.Name));
        }

        /// <summary>
        /// Climbs Parent links from the item while the parent is an IRaSegmentItem, then reverses
        /// the list. The first ancestor of any other type stops the walk, and its name is left out.
        /// Example: "Sub" under "Chapter" under the root collects [Sub, Chapter] and yields
        /// "Chapter - Sub".
        /// </summary>
        private static IEnumerable<IRaSegmentItem> GetPathToSegmentItem(IRaSegmentItem segmentItem)
        {
            var result = new List<IRaSegmentItem> { segmentItem };

            while (result.Last().Parent is IRaSegmentItem parent)
            {
                result.Add(parent);
            }

            return result.AsEnumerable().Reverse();
        }
    }
}
