/*
 * Lets a caller get the whole group of facts that a given fact belongs to. The constructor names
 * each input group by position. It then builds two maps from them: fact anchor id to group name,
 * and group name to the group's facts. GetFactGroupByFactId chains the two maps together.
 */
using Common.Extensions;
using Data;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;

namespace Tagging.Contracts
{
    public sealed class FactGroupsContainer
    {
        private readonly IDictionary<string, string> _groupIdByFactId;
        private readonly IDictionary<string, IReadOnlyCollection<IXbrlFact>> _factGroupByGroupId;

        public FactGroupsContainer(IEnumerable<IEnumerable<IXbrlFact>> factGroups)
        {
            var namedFactGroups = GetNamedFactGroups(factGroups);

            _groupIdByFactId = CreateGroupIdByFactId(namedFactGroups);
            _factGroupByGroupId = CreateFactGroupByGroupId(namedFactGroups);
        }

        /// <summary>
        /// An unknown fact anchor id yields an empty collection rather than null or an exception.
        /// </summary>
        public IReadOnlyCollection<IXbrlFact> GetFactGroupByFactId(string factId) =>
            !_groupIdByFactId.TryGetValue(factId, out var groupId)
                ? Enumerable.Empty<IXbrlFact>().ToReadOnly()
                : _factGroupByGroupId[groupId];

        /// <summary>
        /// Groups are named by their position: the first is "g0", the second "g1", and so on.
        /// </summary>
        private static IReadOnlyCollection<(string groupId, IReadOnlyCollection<IXbrlFact> facts)> GetNamedFactGroups(
            IEnumerable<IEnumerable<IXbrlFact>> factGroups) =>
            factGroups.Select((fg, i) => ($"g{i}", fg.ToReadOnly())).ToReadOnly();

        private static IDictionary<string, string> CreateGroupIdByFactId(
            IEnumerable<(string groupId, IReadOnlyCollection<IXbrlFact> facts)> namedFactGroups)
        {
            // DistinctBy keeps the first occurrence of each anchor id. A fact whose anchor id
            // appears in several groups therefore maps to the earliest group, for example "g0"
            // rather than "g2".
            return namedFactGroups
                .SelectMany(t => t.facts.Select(f => (f.AnchorId, t.groupId)))
                .DistinctBy(t => t.AnchorId)
                .ToDictionary(t => t.AnchorId, t => t.groupId);
        }
            
        private static IDictionary<string, IReadOnlyCollection<IXbrlFact>> CreateFactGroupByGroupId(
            IEnumerable<(string groupId, IReadOnlyCollection<IXbrlFact> facts)> namedFactGroups) =>
            namedFactGroups.ToDictionary(t => t.groupId, t => t.facts);
    }
}
