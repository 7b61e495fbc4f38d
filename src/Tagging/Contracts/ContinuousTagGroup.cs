/*
 * Wraps an ordered run of tags as one group with a fresh Guid identity. It answers position
 * questions about a tag through an id-to-index map built once in the constructor. First and last
 * are compared by reference, not by id.
 */
using Common.Extensions;
using Data;
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tagging.Contracts
{
    public sealed class ContinuousTagGroup
    {
        private readonly IDictionary<string, int> _tagIndexByTagId;

        public Guid Id { get; } = Guid.NewGuid();
        
        public ContinuousTagGroup(IEnumerable<IXbrlTag> tags)
        {
            Ensure.That(tags, nameof(tags)).IsNotNull();

            Tags = tags.ToReadOnly();
            // The map must be built from the same materialised Tags so that indices match its
            // order. Duplicate tag ids make ToDictionary throw.
            _tagIndexByTagId = CreateTagIndexByTagId(Tags);
        }

        public IReadOnlyCollection<IXbrlTag> Tags { get; }

        public int Count => Tags.Count;

        public IXbrlTag FirstTag => Tags.First();

        public IXbrlTag LasTag => Tags.Last();

        /// <summary>
        /// A tag that is not in the group throws KeyNotFoundException.
        /// </summary>
        public int IndexOf(IXbrlTag tag) => _tagIndexByTagId[tag.Id];

        public bool IsFirstTag(IXbrlTag tag) => ReferenceEquals(FirstTag, tag);

        public bool IsLastTag(IXbrlTag tag) => ReferenceEquals(LasTag, tag);

        /// <summary>
        /// This is true for every tag except the last one, with one exception. In a one-tag group
        /// the tag is both first and last, and it still counts as continuous. For example, in a
        /// three-tag group [a,b,c], a and b give true and c gives false.
        /// </summary>
        public bool IsContinuousTag(IXbrlTag tag) => IsFirstTag(tag) || !IsLastTag(tag);

        public IEnumerable<(Guid groupId, string tagId)> GetGroupIdsWithTagIds() => Tags.Select(t => (Id, t.Id));

        private static IDictionary<string, int> CreateTagIndexByTagId(IEnumerable<IXbrlTag> tags) =>
            tags.Select((t, i) => (t.Id, i)).ToDictionary(t => t.Id, t => t.i);
    }
}
