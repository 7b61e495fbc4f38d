/*
 * Links tagged fixed-format anchors to the anchor of a compatible later tag by setting
 * RollForwardDO. SetRelationships runs two passes through SetForTaggedAnchors: previous-period
 * tags against current-period tags with the same period role, then default opening tags whose
 * anchor comes from the manual data adaptor against default closing tags. A candidate must match
 * on entity, unit, element, tuple and dimensions, and among matches the one whose anchor has the
 * lowest destination scale wins. When no candidate matches, the existing RollForwardDO is left as
 * it was.
 */
using Common;
using Common.Extensions;

using Data;
using Data.Enums;

using System.Collections.Generic;
using System.Linq;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class LegacyTaggedAnchorRollForwardRelationshipResolver : ILegacyTaggedAnchorRollForwardRelationshipResolver
    {
        public void SetRelationships(IRatDocument document)
        {
            // Computed once and shared by both passes, so both read the same current-period tag
            // set.
            var currentPeriodTags = document.XbrlTags.GetCurrentPeriodTagsByDataType(DataType.FixedFormat);

            SetForTaggedAnchors(
                document,
                GetPreviousPeriodTags(document),
                currentPeriodTags,
                _ => true,
                (tag, futureTag) => tag.PeriodReference.Role == futureTag.PeriodReference.Role);

            SetForTaggedAnchors(
                document,
                GetCurrentPeriodOpeningTags(currentPeriodTags),
                GetCurrentPeriodClosingTags(currentPeriodTags),
                tagAnchor => tagAnchor.Data.AdaptorType == typeof(global::Services.ManualDataAdaptor).FullName,
                (_, _) => true);
        }

        private static IReadOnlyCollection<IXbrlTag> GetPreviousPeriodTags(IRatDocument document) =>
            document.XbrlTags.GetPreviousPeriodTagsByDataType(DataType.FixedFormat);

        /// <summary>
        /// tagAnchorFilter screens the source anchor before any search, while periodFilter compares
        /// each source tag with a candidate.
        /// </summary>
        private void SetForTaggedAnchors(
            IRatDocument document,
            IEnumerable<IXbrlTag> tags,
            IReadOnlyCollection<IXbrlTag> potentialFutureTags,
            System.Func<ITagAnchor, bool> tagAnchorFilter,
            System.Func<IXbrlTag, IXbrlTag, bool> periodFilter)
        {
            foreach (var tag in tags)
            {
                // Tags whose AnchorRef resolves to no anchor are skipped.
                var tagAnchor = document.TagAnchors.TryFind(tag.AnchorRef);
                if (tagAnchor == null || !tagAnchorFilter(tagAnchor))
                    continue;

                // The join drops candidates whose AnchorRef matches no anchor Id and is rebuilt
                // for every source tag. With scales 3 and 0, the scale-0 candidate is chosen;
                // OrderBy is stable, so ties keep candidate order.
                var rollForwardTag = potentialFutureTags
                    .Join(document.TagAnchors.Items,
                        futureTag => futureTag.AnchorRef,
                        anchor => anchor.Id,
                        (futureTag, anchor) => new { futureTag, anchor })
                    .Where(a => AreCompatible(a.futureTag, tag) && periodFilter(tag, a.futureTag))
                    .OrderBy(a => a.anchor.Data.DestinationScale.Value)
                    .Select(a => a.futureTag)
                    .FirstOrDefault();
 
                // The chosen tag's anchor is looked up again by AnchorRef to get its Id.
                if (rollForwardTag != null) 
                    tagAnchor.RollForwardDO = document.TagAnchors.TryFind(rollForwardTag.AnchorRef)?.Id;
            }
        }

        private static bool AreCompatible(IXbrlTag tag1, IXbrlTag tag2)
        {
            // A null TupleRef and an empty one count as equal.
            if (tag1.EntityRef == tag2.EntityRef
                && tag1.UnitRef == tag2.UnitRef
                && tag1.ElementName == tag2.ElementName
                && ((string.IsNullOrEmpty(tag1.TupleRef) && string.IsNullOrEmpty(tag2.TupleRef)) || tag1.TupleRef == tag2.TupleRef)
                && tag1.TupleOrder == tag2.TupleOrder
                && XbrlTagData.CompareDimensionList(tag1.SegmentContent, tag2.SegmentContent)
                && XbrlTagData.CompareDimensionList(tag1.ScenarioContent, tag2.ScenarioContent))
                return true;

            return false;
        }

        /// <summary>
        /// Only tags on the default period reference qualify as opening sources.
        /// </summary>
        private static IEnumerable<IXbrlTag> GetCurrentPeriodOpeningTags(IReadOnlyCollection<IXbrlTag> currentPeriodTags) =>
            currentPeriodTags.Where(tag => tag.PeriodReference.Role == TaxonomyData.PeriodRole.OpeningPeriod && tag.PeriodReference.IsDefault);

        private static IReadOnlyCollection<IXbrlTag> GetCurrentPeriodClosingTags(IReadOnlyCollection<IXbrlTag> currentPeriodTags) =>
            currentPeriodTags.Where(tag => tag.PeriodReference.Role == TaxonomyData.PeriodRole.ClosingPeriod && tag.PeriodReference.IsDefault).ToReadOnly();
    }
}
