/*
 * Indexes a set of continuous tag groups for lookup by tag id. The constructor turns each raw tag
 * sequence into a ContinuousTagGroup and materialises them once. It then builds two maps from that
 * same list: tag id to group id, and group id to group. Lookups go through both maps in turn.
 * Enumerating the container yields the groups.
 */
using Common.Extensions;
using Data;
using EnsureThat;
using MoreLinq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tagging.Contracts
{
    public sealed class ContinuousTagGroupContainer : IEnumerable<ContinuousTagGroup>
    {
        /// <summary>
        /// A shared instance with no groups, so IsEmpty is true and lookups return null.
        /// </summary>
        public static ContinuousTagGroupContainer Empty = new ContinuousTagGroupContainer(Enumerable.Empty<IEnumerable<IXbrlTag>>());

        private readonly IDictionary<string, Guid> _groupIdByTagId;
        private readonly IDictionary<Guid, ContinuousTagGroup> _continuousTagGroupByGroupId;

        public ContinuousTagGroupContainer(IEnumerable<IEnumerable<IXbrlTag>> rawContinuousTagGroups)
        {
            Ensure.That(rawContinuousTagGroups, nameof(rawContinuousTagGroups)).IsNotNull();
            
            // The groups are materialised once so that both maps below see the same group
            // instances and Guids. Enumerating the raw input twice would create new groups with
            // new ids.
            var continuousTagGroups = CreateContinuousTagGroups(rawContinuousTagGroups);

            // A tag id that appears in two groups makes ToDictionary throw, so each tag may belong
            // to only one group.
            _groupIdByTagId = CreateGroupIdByTagId(continuousTagGroups);
            _continuousTagGroupByGroupId = CreateContinuousTagGroupByGroupId(continuousTagGroups);
        }

        /// <summary>
        /// This tests the tag map, so groups that hold no tags do not make the container non-empty.
        /// </summary>
        public bool IsEmpty => !_groupIdByTagId.Any();

        public IEnumerable<IXbrlTag> GetAllTags() => _continuousTagGroupByGroupId.Values.SelectMany(g => g.Tags);

        /// <summary>
        /// Returns null when the tag id is in no group; otherwise the group id leads to the group.
        /// </summary>
        public ContinuousTagGroup TryFindContinuousTagGroup(string tagId) =>
            !_groupIdByTagId.TryGetValue(tagId, out var groupId) ? null : _continuousTagGroupByGroupId[groupId];

        /// <summary>
        /// The order is the dictionary's value order, not necessarily the order of the input.
        /// </summary>
        public IEnumerator<ContinuousTagGroup> GetEnumerator() => _continuousTagGroupByGroupId.Values.GetEnumerator();

        private static IReadOnlyCollection<ContinuousTagGroup> CreateContinuousTagGroups(IEnumerable<IEnumerable<IXbrlTag>> continuousTagGroups) =>
            continuousTagGroups.Select(g => new ContinuousTagGroup(g)).ToReadOnly();

        private static IDictionary<string, Guid> CreateGroupIdByTagId(IEnumerable<ContinuousTagGroup> continuousTagGroups) =>
            continuousTagGroups.SelectMany(g => g.GetGroupIdsWithTagIds()).ToDictionary(t => t.tagId, t => t.groupId);

        private static IDictionary<Guid, ContinuousTagGroup> CreateContinuousTagGroupByGroupId(IEnumerable<ContinuousTagGroup> continuousTagGroups) =>
            continuousTagGroups.ToDictionary(g => g.Id, g => g);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
