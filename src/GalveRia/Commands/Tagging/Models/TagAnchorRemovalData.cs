/*
 * Holds what is needed to remove one tag anchor: its bookmark name, the anchor itself and a
 * read-only copy of its tags, plus figures derived from those tags. Tags with a null TaxonomyId
 * are left out of the XBRL count and the taxonomy ids, but they still take part in the
 * tuple-reference check. Deconstruct unpacks the three constructor values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common.Extensions;
using Data;
using EnsureThat;

namespace GalveRia.Commands.Tagging.Models
{
    [SuppressMessage("ReSharper", "ArrangeThisQualifier")]
    internal sealed class TagAnchorRemovalData
    {
        public TagAnchorRemovalData(string bookmarkName, ITagAnchor tagAnchor, System.Collections.Generic.IEnumerable<IXbrlTag> tags)
        {
            Ensure.That(tagAnchor).IsNotNull();
            Ensure.That(tags).IsNotNull();

            // Only the anchor and the tags are null-checked; the bookmark name is stored as given.
            BookmarkName = bookmarkName;
            TagAnchor = tagAnchor;
            Tags = tags.ToReadOnly();
        }

        public SuccincT.Options.Option<DataTagAnnotationRangeStart> TagAnnotationRangeStart { get; }

        public string BookmarkName { get; }

        public ITagAnchor TagAnchor { get; }

        public System.Collections.Generic.IReadOnlyCollection<IXbrlTag> Tags { get; }

        /// <summary>
        /// Recomputed on each read by filtering Tags. For example, three tags with one null
        /// TaxonomyId give 2.
        /// </summary>
        public int XbrlTagCount => GetXbrlTags().Count();

        public bool DoesContainTagHavingTupleRef => Tags.Any(t => t.HasTupleRef);

        public System.Collections.Generic.IEnumerable<string> TaxonomyIds => GetXbrlTags().Select(t => t.TaxonomyId).Distinct();

        public void Deconstruct(out string bookmarkName, out ITagAnchor tagAnchor, out System.Collections.Generic.IReadOnlyCollection<IXbrlTag> tags)
        {
            bookmarkName = BookmarkName;
            tagAnchor = TagAnchor;
            tags = Tags;
        }

        private System.Collections.Generic.IEnumerable<IXbrlTag> GetXbrlTags()
        {
            return Tags.Where(t => t.TaxonomyId != null);
        }
    }
}
