/*
 * Wraps a read-only list of per-anchor removal items, enumerates them, and merges their figures
 * into totals for the whole batch. Each property is recomputed from the list every time it is
 * read.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;

namespace GalveRia.Commands.Tagging.Models
{
    internal sealed class TagAnchorRemovalDataContainer : System.Collections.Generic.IEnumerable<TagAnchorRemovalData>
    {
        private readonly System.Collections.Generic.IReadOnlyCollection<TagAnchorRemovalData> _tagAnchorRemovalDataItems;

        public TagAnchorRemovalDataContainer(System.Collections.Generic.IEnumerable<TagAnchorRemovalData> tagAnchorRemovalDataItems)
        {
            Ensure.That(tagAnchorRemovalDataItems).IsNotNull();

            _tagAnchorRemovalDataItems = tagAnchorRemovalDataItems.ToReadOnly();
        }

        public int TagAnchorCount => _tagAnchorRemovalDataItems.Count;

        /// <summary>
        /// Sums the per-item counts. For example, items with XBRL counts 2 and 3 give 5.
        /// </summary>
        public int XbrlTagCount => _tagAnchorRemovalDataItems.Sum(di => di.XbrlTagCount);

        public bool DoesContainTagHavingTupleRef => _tagAnchorRemovalDataItems.Any(di => di.DoesContainTagHavingTupleRef);

        /// <summary>
        /// The Any() guard makes an empty container report false, since All on an empty sequence
        /// would return true.
        /// </summary>
        public bool AreAllTagsOrphaned => _tagAnchorRemovalDataItems.Any() && _tagAnchorRemovalDataItems.All(di => !di.TagAnnotationRangeStart.HasValue);

        public System.Collections.Generic.IReadOnlyCollection<Data.ITagAnchor> TagAnchors => _tagAnchorRemovalDataItems.Select(di => di.TagAnchor).ToReadOnly();

        /// <summary>
        /// Distinct runs across all items, so a taxonomy used by several anchors appears only once.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<string> TaxonomyIds => _tagAnchorRemovalDataItems.SelectMany(di => di.TaxonomyIds).Distinct().ToReadOnly();

        public IEnumerator<TagAnchorRemovalData> GetEnumerator() => _tagAnchorRemovalDataItems.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
