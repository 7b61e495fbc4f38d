/*
 * Holds a tagging context: an id and references, plus a period, an entity, and sets of segment and
 * scenario domain member references. Identity is defined by content rather than by Id, because
 * equality and the hash both use the period type and dates, the entity identifier and scheme, and
 * the two member sets. Clone rebuilds the context with the same period and entity objects and with
 * cloned sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using JetBrains.Annotations;

namespace Data
{
    [UsedImplicitly]
    public class TagContext : ICloneable, IEquatable<TagContext>
    {
        private const int HashCodeBase = 23;

        public TagContext(string id, string periodRef, string entityRef, XbrlPeriod period, XbrlEntity entity,
            IEnumerable<BaseDomainMemberReference> segmentContent, IEnumerable<BaseDomainMemberReference> scenarioContent)
        {
            Id = id;
            PeriodRef = periodRef;
            EntityRef = entityRef;
            Period = period;
            Entity = entity;
            // Copying the members into hash sets lets Equals compare them regardless of order or
            // duplicates.
            SegmentContent = segmentContent.ToHashSet();
            ScenarioContent = scenarioContent.ToHashSet();
        }

        public string Id { get; }

        public string PeriodRef { get; }

        public string EntityRef { get; }

        public XbrlPeriod Period { get; }

        public XbrlEntity Entity { get; }

        public ISet<BaseDomainMemberReference> SegmentContent { get; }

        public ISet<BaseDomainMemberReference> ScenarioContent { get; }

        #region Implementation of ICloneable

        public object Clone()
        {
            return new TagContext(
                Id,
                PeriodRef,
                EntityRef,
                Period,
                Entity,
                SegmentContent.Clone(),
                ScenarioContent.Clone()
            );
        }

        #endregion Implementation of ICloneable

        #region Implementation of IEquatable<in TagContext>

        /// <summary>
        /// Id, PeriodRef and EntityRef are not compared, so two contexts with different ids but the
        /// same period, entity and members are equal.
        /// </summary>
        public bool Equals(TagContext otherContext)
        {
            return otherContext != null

                   && Equals(Period.Type, otherContext.Period.Type)
                   && Equals(Period.StartDate, otherContext.Period.StartDate)
                   && Equals(Period.EndDate, otherContext.Period.EndDate)

                   && Equals(Entity.EntityIdentifier, otherContext.Entity.EntityIdentifier)
                   && Equals(Entity.Scheme.SchemeUri, otherContext.Entity.Scheme.SchemeUri)

                   && ScenarioContent.SetEquals(otherContext.ScenarioContent)
                   && SegmentContent.SetEquals(otherContext.SegmentContent);
        }

        public override bool Equals(object other)
        {
            return Equals(other as TagContext);
        }

        public override int GetHashCode()
        {
            // Starting from 17, each field is folded in as hash * 23 + fieldHash. The fields are
            // the same ones Equals uses, so equal contexts hash alike.
            var hash = 17;

            hash = hash * HashCodeBase + Period.Type.GetHashCode();
            hash = hash * HashCodeBase + Period.StartDate.GetHashCode();
            hash = hash * HashCodeBase + Period.EndDate.GetHashCode();

            hash = hash * HashCodeBase + Entity.EntityIdentifier.GetHashCode();
            hash = hash * HashCodeBase + Entity.Scheme.SchemeUri.GetHashCode();

            hash = GetDomainMembersHash(SegmentContent, hash);
            hash = GetDomainMembersHash(ScenarioContent, hash);

            return hash;
        }

        private static int GetDomainMembersHash(IEnumerable<BaseDomainMemberReference> domainMembers, int initialHash)
        {
            // The fold is order-sensitive and a set has no fixed enumeration order. Sorting by
            // Dimension first keeps the result stable for members with distinct dimensions.
            return domainMembers.OrderBy(d => d.Dimension).Aggregate(initialHash,
                            (currentHash, member) => currentHash * HashCodeBase + member.GetHashCode()
                );
        }

        #endregion Implementation of IEquatable<in TagContext>
    }
}
