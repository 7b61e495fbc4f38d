/*
 * Turns an assertion result into the identifiers to report for a validation rule. For DPM
 * documents the fact ids of the resolved variables are returned directly. Otherwise each fact may
 * be swapped for same-valued duplicates from its fact group, and every possible choice is built by
 * Cartesian product. When several combinations result, the one whose anchors gather most in one
 * document segment and lie closest by position index wins. The injected detector is the only
 * instance state; the other helpers are static lookups against the document.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using EnsureThat;
using Validation.Authority.Validators;
using Validation.Contracts;
using Validation.FormulaLinkbase.Contracts;
using SuccincT.Functional;
using SuccincT.Options;
using Tagging.Contracts;

namespace Validation
{
    internal sealed class ValidationRuleTagAnchorIdsResolvingService : IValidationRuleTagAnchorIdsResolvingService
    {
        private readonly IDistinctFactValuesDetector _distinctFactValuesDetector;

        public ValidationRuleTagAnchorIdsResolvingService(IDistinctFactValuesDetector distinctFactValuesDetector)
        {
            Ensure.That(distinctFactValuesDetector, nameof(distinctFactValuesDetector)).IsNotNull();
            _distinctFactValuesDetector = distinctFactValuesDetector;
        }

        /// <summary>
        /// The result holds fact ids on the DPM path but tag anchor ids otherwise. The position
        /// index map is only read when two or more combinations compete.
        /// </summary>
        public IReadOnlyCollection<string> GetTagAnchorIds(
            IRatDocument document,
            FactGroupsContainer duplicatedFactGroupsContainer,
            IDictionary<string, int> positionIndicesByTagAnchorId,
            AssertionResult assertionResult)
        {
            // DPM results already carry the identifiers to report, so no duplicate resolution
            // takes place.
            if(document.IsDPMDocument)
            {
                return assertionResult.ResolvedVariables
                    .SelectMany(v => v.FactIds)
                    .ToReadOnly();
            }

            // Example: variable A has one fact with two same-valued duplicates, and variable B has
            // one fact that has none. That gives 2 x 1 = 2 combinations, so distance ranking
            // decides between them.
            IReadOnlyCollection<IReadOnlyCollection<ITagAnchor>> tagAnchorCombinations = GetTagAnchorCombinations(
                document,
                duplicatedFactGroupsContainer,
                assertionResult);

            // With no combination the result is empty; with exactly one, no distance ranking is
            // needed.
            IEnumerable<ITagAnchor> resolvedTagAnchors = tagAnchorCombinations.Any()
                ? tagAnchorCombinations.Count == 1
                    ? tagAnchorCombinations.Single()
                    : GetCombinationWithMostCloselyLocatedFacts(positionIndicesByTagAnchorId, tagAnchorCombinations)
                : Common.Collections.CollectionEx.Empty<ITagAnchor>();

            return resolvedTagAnchors
                .Select(ta => ta.Id)
                .ToReadOnly();
        }

        private IReadOnlyCollection<IReadOnlyCollection<ITagAnchor>> GetTagAnchorCombinations(
            IRatDocument document,
            FactGroupsContainer duplicatedFactGroupsContainer,
            AssertionResult assertionResult)
        {
            // Each fact's group is looked up by its anchor's id and handed, together with the
            // fact's tag, to the detector. If that produces no tags, the fact's own tag is the
            // only candidate, so every fact keeps at least one choice. Products are taken per
            // variable and then across variables, and each chosen tag is mapped back to its
            // anchor.
            return assertionResult.ResolvedVariables
                .Select(v =>
                            v.FactIds
                            .Select(fi =>
                                duplicatedFactGroupsContainer.GetFactGroupByFactId(GetTagAnchor(document, fi).Id)
                                    .Into(fg => _distinctFactValuesDetector.GetTagsWithSameValue(document, fg.Cast<IXbrlTag>(), GetTag(document, fi)))
                                    .DefaultIfEmpty(GetTag(document, fi)))
                            .CartesianProduct())
                .CartesianProduct()
                .Select(tc => (IReadOnlyCollection<ITagAnchor>)tc.Select(t => GetTagAnchor(document, t)).ToReadOnly())
                .ToReadOnly();
        }

        /// <summary>
        /// Resolves the fact id to its tag first, then finds the anchor through that tag's
        /// AnchorId.
        /// </summary>
        private static ITagAnchor GetTagAnchor(IRatDocument document, string factId)
        {
            return GetTagAnchor(document, GetTag(document, factId));
        }

        private static ITagAnchor GetTagAnchor(IRatDocument document, IXbrlFact fact)
        {
            return document.TagAnchors.Find(fact.AnchorId);
        }

        private static IXbrlTag GetTag(IRatDocument document, string factId)
        {
            return document.XbrlTags.Find(factId);
        }

        /// <summary>
        /// Segment count outranks distance. A combination with three anchors in one segment beats
        /// one with two, however far apart its anchors are. Anchors outside the leading segment, or
        /// lacking a Position or an index entry, add nothing to the distance. A Position that is
        /// not an integer makes int.Parse throw.
        /// </summary>
        private static IEnumerable<ITagAnchor> GetCombinationWithMostCloselyLocatedFacts(
            IDictionary<string, int> positionIndicesByTagAnchorId,
            IEnumerable<IReadOnlyCollection<ITagAnchor>> tagAnchorCombinations)
        {
            // Ranks candidate combinations: most anchors in one segment first, then the smallest
            // walking distance within that segment; ties keep their input order and the first
            // survivor wins.
            return tagAnchorCombinations
                .Select(GetTagAnchorCombinationWithSegmentStatistics)
                .OrderByDescending(x => x.Item3)
                .ThenBy(x => x.Item1
                    .Where(ta => ta.DocumentSegmentId == x.Item2 && !string.IsNullOrEmpty(ta.Position) && positionIndicesByTagAnchorId.ContainsKey(ta.Id))
                    .OrderBy(ta => int.Parse(ta.Position))
                    .Select(ta => positionIndicesByTagAnchorId[ta.Id])
                    .Into(CalculateDistance))
                .TryFirst()
                .FastMap(x => x.Item1)
                .OrValue(Common.Collections.CollectionEx.Empty<ITagAnchor>());
        }

        /// <summary>
        /// Returns the combination, the id of its most populated segment and that segment's anchor
        /// count. OrderByDescending is stable, so when segments tie, the one met first in the
        /// combination is picked.
        /// </summary>
        private static (IReadOnlyCollection<ITagAnchor>, System.Guid, int) GetTagAnchorCombinationWithSegmentStatistics(
            IReadOnlyCollection<ITagAnchor> tagAnchorCombination)
        {
            var groups = tagAnchorCombination
                .GroupBy(f => f.DocumentSegmentId)
                .OrderByDescending(g => g.Count());

            // First() is always safe here: a combination taken from a Cartesian product of
            // non-empty groups holds at least one anchor.
            var segmentWithMostTagAnchors = groups.First();

            return (tagAnchorCombination, segmentWithMostTagAnchors.Key, segmentWithMostTagAnchors.Count());
        }

        private static int CalculateDistance(IEnumerable<int> positionIndices)
        {
            var positionIndicesList = positionIndices.ToList();

            // A lone anchor has no neighbour, so its distance is zero. An empty list also gives
            // zero, because the loop below never runs.
            if(positionIndicesList.Count == 1)
            {
                return 0;
            }

            var result = 0;
            // The indices arrive sorted by parsed Position rather than by index value, so the sum
            // measures the walk through the anchors in document order.
            for(var i = 0; i < positionIndicesList.Count - 1; i++)
            {
                // Sums the gaps between neighbours, e.g. indices 4, 9, 7 give 5 + 2 = 7.
                result += System.Math.Abs(positionIndicesList[i] - positionIndicesList[i + 1]);
            }

            return result;
        }
    }
}
