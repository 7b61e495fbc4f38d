/*
 * Decides when two facts describe the same data point: entity, period type and start date, fact
 * name, unit, both tuple parts, and the segment and scenario dimension lists must all match. The
 * hash folds these fields into one number with a multiply-and-add step, so facts the comparer
 * calls equal land in the same group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;

namespace Tagging
{
    internal sealed class FactDuplicationComparer : IEqualityComparer<IXbrlFact>
    {
        private const int HashCodeBase = 23;

        public bool Equals(IXbrlFact fact, IXbrlFact otherFact)
        {
            return fact.EntityRef == otherFact.EntityRef
                && fact.PeriodReference.Type == otherFact.PeriodReference.Type
                && fact.PeriodReference.StartDate == otherFact.PeriodReference.StartDate
                && fact.FactName == otherFact.FactName
                && fact.UnitRef == otherFact.UnitRef
                && fact.Tuple.Item1 == otherFact.Tuple.Item1
                && fact.Tuple.Item2 == otherFact.Tuple.Item2
                && XbrlTagData.CompareDimensionList(otherFact.SegmentContent, fact.SegmentContent)
                && XbrlTagData.CompareDimensionList(otherFact.ScenarioContent, fact.ScenarioContent);
        }

        /// <summary>
        /// Each step multiplies the running value by 23 before adding the next field's hash; in
        /// C#'s default unchecked context this wraps on overflow rather than throwing.
        /// </summary>
        public int GetHashCode(IXbrlFact tag)
        {
            var hash = 17;
            hash = hash * HashCodeBase + tag.EntityRef.GetHashCode();
            hash = hash * HashCodeBase + tag.PeriodReference.Type.GetHashCode();
            hash = hash * HashCodeBase + tag.PeriodReference.StartDate.GetHashCode();
            hash = hash * HashCodeBase + tag.FactName.GetHashCode();

            // A null or empty unit or first tuple part is skipped, so it adds nothing and doesn't
            // throw; Item2 and the other fields are hashed unconditionally.
            if (!string.IsNullOrEmpty(tag.UnitRef))
            {
                hash = hash * HashCodeBase + tag.UnitRef.GetHashCode();
            }

            if (!string.IsNullOrEmpty(tag.Tuple.Item1))
            {
                hash = hash * HashCodeBase + tag.Tuple.Item1.GetHashCode();
            }
            
            hash = hash * HashCodeBase + tag.Tuple.Item2.GetHashCode();
            hash = hash * HashCodeBase + tag.FactName.GetHashCode();
            hash = GetDomainMembersHash(tag.SegmentContent, hash);
            hash = GetDomainMembersHash(tag.ScenarioContent, hash);

            return hash;
        }

        /// <summary>
        /// Members are sorted by Dimension first, so the same members listed in another order give
        /// the same hash when their Dimension values differ.
        /// </summary>
        private static int GetDomainMembersHash(IEnumerable<BaseDomainMemberReference> domainMembers, int initialHash) =>
            domainMembers
                .OrderBy(d => d.Dimension)
                .Aggregate(initialHash, (currentHash, member) => currentHash * HashCodeBase + member.GetHashCode());
    }
}
