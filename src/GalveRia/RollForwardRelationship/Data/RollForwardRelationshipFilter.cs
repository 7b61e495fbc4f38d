/*
 * Filters tag anchors against one anchor id, a set of excluded period ids and an optional unit.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;

namespace GalveRia.RollForwardRelationship.Data
{
    internal sealed class RollForwardRelationshipFilter
    {
        private readonly string _currentAnchorId;
        private readonly ISet<string> _ignoredPeriodIds;
        private readonly string _currentUnit;
        private readonly bool _hasUnit;

        public RollForwardRelationshipFilter(string currentAnchorId, ISet<string> ignoredPeriodIds, string currentUnit)
        {
            _currentAnchorId = currentAnchorId;
            _ignoredPeriodIds = ignoredPeriodIds;
            _currentUnit = currentUnit;
            _hasUnit = !string.IsNullOrEmpty(_currentUnit);
        }

        /// <summary>
        /// True when any of the anchors has exactly the current anchor id.
        /// </summary>
        public bool HasCurrentAnchor(IEnumerable<ITagAnchor> tagAnchors)
            => tagAnchors.Any(a => a.Id == _currentAnchorId);

        /// <summary>
        /// An anchor is compatible only if its period is not excluded and its unit check passes.
        /// </summary>
        public bool IsCompatible(ITagAnchor tagAnchor) => HasCompatiblePeriod(tagAnchor) && HasCompatibleUnit(tagAnchor);

        private bool HasCompatiblePeriod(ITagAnchor tagAnchor) => !_ignoredPeriodIds.Contains(tagAnchor.Data.TaggingContext.PeriodId);

        /// <summary>
        /// The unit check passes when the filter has no unit or the anchor has none (null or
        /// empty). Only two non-empty units must match exactly.
        /// </summary>
        private bool HasCompatibleUnit(ITagAnchor tagAnchor) => !_hasUnit || !HasUnit(tagAnchor) || tagAnchor.Data.TaggingContext.UnitId == _currentUnit;

        private static bool HasUnit(ITagAnchor tagAnchor) => !string.IsNullOrEmpty(tagAnchor.Data.TaggingContext.UnitId);
    }
}
