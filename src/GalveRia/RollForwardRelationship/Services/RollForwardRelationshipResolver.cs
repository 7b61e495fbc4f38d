/*
 * Links numeric tag anchors to their roll-forward counterparts by grouping them into period
 * "baskets". Current instant periods take even basket indices, durations odd ones, and comparative
 * instants even ones starting at 2. SetRelationships pairs each anchor with a unit-compatible
 * anchor two baskets further on, and ClearRelationships undoes this. All basket logic reads the
 * periods of the current document.
 */
using Data;
using Data.DocumentSegments;
using GalveRia.RollForwardRelationship.Data;
using Services.Contracts.CurrentDocument;
using Services.ReportVariables;
using Services.CalculationAdaptor;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using SuccincT.Options;
using TaxonomyData;
using TaxonomyData.Enums;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class RollForwardRelationshipResolver : IRollForwardRelationshipResolver
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public RollForwardRelationshipResolver(ICurrentDocumentService currentDocumentService)
        {
            _currentDocumentService = currentDocumentService;
        }

        /// <summary>
        /// Writes RollForwardDO on anchors that find a partner and reports one progress step per
        /// link; anchors without a partner keep whatever value they already had.
        /// </summary>
        public void SetRelationships(
            IReadOnlyList<ITagAnchor> tagAnchors,
            RollForwardRelationshipProgress progress)
        {
            var baskets = GroupByBaskets(tagAnchors);
            // The bound Count - 2 keeps baskets[i + 2] in range; with fewer than three baskets
            // nothing is linked.
            for (var i = 0; i < baskets.Count - 2; i++)
            foreach (var tagAnchor in baskets[i])
                if (TryGetRelatedTagAnchorId(baskets, i, tagAnchor).Match(out var rollForwardId))
                {
                    tagAnchor.RollForwardDO = rollForwardId;
                    progress.TrackProgress();
                }
        }

        /// <summary>
        /// Only anchors that currently hold a non-blank RollForwardDO are changed and counted, so
        /// progress reflects real changes.
        /// </summary>
        public void ClearRelationships(IReadOnlyList<ITagAnchor> tagAnchors, RollForwardRelationshipProgress progress)
        {
            foreach (var tagAnchor in tagAnchors)
                if (!string.IsNullOrWhiteSpace(tagAnchor.RollForwardDO))
                {
                    tagAnchor.RollForwardDO = null;
                    progress.TrackProgress();
                }
        }

        /// <summary>
        /// Each kind of period is sorted by start date before being numbered, so basket order
        /// follows time within each kind.
        /// </summary>
        public PeriodBaskets GetPeriodBaskets()
        {
            var periods = _currentDocumentService.CurrentDocument.Periods;
            var instantPeriods = periods
                .Where(p => p.Type == PeriodType.Instant && p.Role == PeriodRole.Current)
                .OrderBy(p => p.StartDate)
                .ToList();
            var durationPeriods = periods
                .Where(p => p.Type == PeriodType.Duration)
                .OrderBy(p => p.StartDate)
                .ToList();
            var comparativeInstantPeriods = periods
                .Where(p => p.Type == PeriodType.Instant && p.Role == PeriodRole.Comparative)
                .OrderBy(p => p.StartDate)
                .ToList();
            // Example with one current instant C, durations D1 and D2, and one comparative instant
            // K: C→0, D1→1, D2→3, K→2. Stepping two baskets links C to K and D1 to D2. Different
            // periods may share an index, such as a second current instant and the first
            // comparative instant both at 2.
            var baskets = new Dictionary<string, int>();
            for (var i = 0; i < instantPeriods.Count; i++)
                baskets.Add(instantPeriods[i].Id, 2 * i);
            for (var i = 0; i < durationPeriods.Count; i++)
                baskets.Add(durationPeriods[i].Id, 2 * i + 1);
            for (var i = 0; i < comparativeInstantPeriods.Count; i++)
                baskets.Add(comparativeInstantPeriods[i].Id, 2 * i + 2);
            return new PeriodBaskets(baskets);
        }

        /// <summary>
        /// One list per basket, filled in input order, so the first match found later in a basket
        /// is the earliest anchor given.
        /// </summary>
        private IReadOnlyList<IReadOnlyList<ITagAnchor>> GroupByBaskets(IReadOnlyList<ITagAnchor> tagAnchors)
        {
            var periodBaskets = GetPeriodBaskets();
            var baskets = new List<ITagAnchor>[periodBaskets.BasketCount];
            for (var i = 0; i < baskets.Length; i++)
                baskets[i] = new List<ITagAnchor>();
            foreach (var tagAnchor in tagAnchors)
                baskets[periodBaskets.GetBasketIndex(tagAnchor.Data.TaggingContext.PeriodId)].Add(tagAnchor);
            return baskets;
        }

        /// <summary>
        /// Takes the first anchor in basket i + 2 that is unit-compatible; None when that basket is
        /// empty or has no compatible anchor.
        /// </summary>
        private static Option<string> TryGetRelatedTagAnchorId(IReadOnlyList<IReadOnlyList<ITagAnchor>> baskets, int i, ITagAnchor tagAnchor)
        {
            var relatedId = baskets[i + 2].FirstOrDefault(a => AreCompatibleByUnit(a, tagAnchor))?.Id;
            if (relatedId == null)
                return Option<string>.None();
            return relatedId;
        }

        private static bool AreCompatibleByUnit(ITagAnchor tagAnchor1, ITagAnchor tagAnchor2)
        {
            // An anchor without a unit is compatible with anything; units are compared only when
            // both anchors have one.
            return !HasUnit(tagAnchor1) || !HasUnit(tagAnchor2) || GetUnit(tagAnchor1) == GetUnit(tagAnchor2);
        }

        private static bool HasUnit(ITagAnchor tagAnchor)
        {
            return !string.IsNullOrEmpty(GetUnit(tagAnchor));
        }

        private static string GetUnit(ITagAnchor tagAnchor)
        {
            return tagAnchor.Data.TaggingContext.UnitId;
        }
    }
}
