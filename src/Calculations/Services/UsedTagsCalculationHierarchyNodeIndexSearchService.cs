/*
 * Computes where a calculation node should be inserted into a list of used calculations so that
 * the list follows the Order values of the core calculation hierarchy. Each node is re-read by id
 * from the hierarchy repository before its Order or path is compared. The parent-node overload
 * compares siblings directly. The section overloads walk the source node's path depth by depth and
 * cache each used calculation's path in a dictionary that the caller may share across calls.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using EnsureThat;
using Guid = System.Guid;

namespace Calculations.Services
{
    internal sealed class UsedTagsCalculationHierarchyNodeIndexSearchService : IUsedTagsCalculationHierarchyNodeIndexSearchService
    {
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;

        public UsedTagsCalculationHierarchyNodeIndexSearchService(ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository)
        {
            Ensure.That(coreCalculationsHierarchyRepository, "coreCalculationsHierarchyRepository").IsNotNull();

            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
        }

        /// <summary>
        /// Counts the leading children whose Order is below the source's and stops at the first one
        /// that is not. With child orders 1, 3, 5 and a source of order 4 the result is 2; a parent
        /// with no children gives 0.
        /// </summary>
        public int GetIndexForCalculationInsertion(CalculationNode usedCalculationParentNode, CalculationNode sourceCalculation)
        {
            return usedCalculationParentNode
                .Children
                .Select(c => _coreCalculationsHierarchyRepository.FindCalculationNodeById(c.Id))
                .TakeWhile(c => c.Order < sourceCalculation.Order)
                .Count();
        }

        public int GetIndexForCalculationInsertion(CalculationSection usedSection, CalculationNode sourceCalculation)
        {
            // Starts from the first used calculation with an empty path cache.
            return GetIndexForCalculationInsertion(usedSection, 0, new Dictionary<Guid, IReadOnlyList<CalculationNode>>(), sourceCalculation);
        }

        // each iteration is independent from other and therefore leverages IDictionary to speed up search algorithm
        public int GetIndexForCalculationInsertion(CalculationSection usedSection, int searchStartIndex, IDictionary<Guid, IReadOnlyList<CalculationNode>> pathsByCalculationId, CalculationNode sourceCalculation)
        {
            var sourcePath = sourceCalculation.GetPath();
            // i is not reset between depths: a match at one depth leaves the scan on that entry,
            // and the next depth continues from there.
            var i = searchStartIndex;

            for (var depth = 0; depth < sourcePath.Count; depth++)
            {
                for (; i < usedSection.Calculations.Count; )
                {
                    var usedCalculation = _coreCalculationsHierarchyRepository.FindCalculationNodeById(usedSection.Calculations[i].Id);

                    IReadOnlyList<CalculationNode> usedPath;

                    if (!pathsByCalculationId.TryGetValue(usedCalculation.Id, out usedPath))
                    {
                        pathsByCalculationId.Add(usedCalculation.Id, usedPath = usedCalculation.GetPath());
                    }

                    // Used calculations too shallow to have a node at this depth are passed over.
                    if (depth >= usedPath.Count)
                    {
                        i++;

                        continue;
                    }

                    // The same Order at this depth means the source shares this branch, so the
                    // search moves one level deeper from the current position.
                    if (sourcePath[depth].Order == usedPath[depth].Order)
                    {
                        break;
                    }

                    // The source sorts before this entry, so it is inserted here.
                    if (sourcePath[depth].Order < usedPath[depth].Order)
                    {
                        return i;
                    }

                    // The same-depth sibling with a lower order means the source belongs after it,
                    // its descendants and any further lower siblings with theirs.
                    if (sourcePath[depth].Order > usedPath[depth].Order && depth == sourcePath.Count - 1 && sourcePath.Count == usedPath.Count)
                    {
                        // Trace: the source path has orders [2, 3], and the used entries are A
                        // [1], B [2], C [2, 1] and D [2, 5], with B, C and D sharing the depth-0
                        // node. At depth 0, A is passed and B matches, leaving i at 1. At depth 1,
                        // B is too shallow and C's order 1 is lower, so i moves to 3. D's order 5
                        // then stops the scan, and 3 is returned, which places the source between
                        // C and D.
                        i++;

                        while (i < usedSection.Calculations.Count)
                        {
                            var nextCalculation = _coreCalculationsHierarchyRepository.FindCalculationNodeById(usedSection.Calculations[i].Id);

                            IReadOnlyList<CalculationNode> nextPath;

                            if (!pathsByCalculationId.TryGetValue(nextCalculation.Id, out nextPath))
                            {
                                pathsByCalculationId.Add(nextCalculation.Id, nextPath = nextCalculation.GetPath());
                            }

                            if (nextPath.Count < usedPath.Count
                                || (depth > 0 && nextPath[depth - 1].Id != usedPath[depth - 1].Id)
                                || nextPath[depth].Order >= sourcePath[depth].Order)
                            {
                                break;
                            }

                            i++;
                        }

                        return i;
                    }

                    // A lower-ordered entry that fails the last-level sibling test above is simply
                    // stepped past.
                    i++;
                }
            }

            // This is reached when the scan runs off the end, giving the list's count so the
            // source is appended. It is also reached when every depth matched an entry, in which
            // case i points at that matching entry.
            return i;
        }
    }
}
