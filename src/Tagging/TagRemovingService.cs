/*
 * Deletes a set of tags from a document together with what refers to them. The public method runs
 * fixed steps in order. It deletes and saves the footnotes the tags name, then makes each affected
 * anchor drop the tag ids. It then rechecks the anchors' data types, deletes and saves the tags,
 * and raises a collection-changed event.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Events;
using Common.Extensions;
using Data.Interfaces;
using Services.Contracts.Events;
using Services.Contracts.Tagging;
using Tagging.Contracts;
using Data;
using SuccincT.Options;

namespace Tagging
{
    internal sealed partial class TagRemovingService : ITagRemovingService
    {
        private readonly ITagDataComplexTypeResolver _tagDataComplexTypeResolver;

        public TagRemovingService(ITagDataComplexTypeResolver tagDataComplexTypeResolver)
        {
            _tagDataComplexTypeResolver = tagDataComplexTypeResolver;
        }

        public void RemoveTagsFromAnchorsAndDocument(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags)
        {
            RemoveAssociatedFootnotes(document, tags);
            RemoveTagReferencesFromAnchors(document, tags);
            // Type validation runs after the references are removed, so the resolver sees each
            // anchor with only its remaining tags.
            UpdateAnchorsTypeIfInvalid(document, tags);
            RemoveSelectedTags(document, tags);
            DomainEvents.Raise(new TagsCollectionChangedEvent());
        }

        private static void RemoveAssociatedFootnotes(IRatDocument document, IEnumerable<IXbrlTag> tags)
        {
            // Choose keeps only the tags whose FootnoteId option has a value, so tags without a
            // footnote are skipped.
            document.XbrlFootnotes.RemoveRange(tags.Select(t => t.FootnoteId).Choose());
            document.XbrlFootnotes.SaveChanges();
        }

        private static void RemoveTagReferencesFromAnchors(IRatDocument document, IEnumerable<IXbrlTag> tags)
        {
            // Grouping by anchor means each anchor is looked up once and loses all of its selected
            // tag ids in a single call.
            var groupsOfTagsByAnchor = tags.GroupBy(t => t.AnchorRef);
            foreach (var tagGroup in groupsOfTagsByAnchor)
            {
                var anchorsTags = document.TagAnchors.Find(tagGroup.Key).Tags;
                anchorsTags.RemoveRange(tagGroup.Select(t => t.Id));
            }
        }

        private void UpdateAnchorsTypeIfInvalid(IRatDocument document, IEnumerable<IXbrlTag> tags)
        {
            _tagDataComplexTypeResolver.EnsureAnchorDataTypesAreValid(GetUniqueTagAnchorIds(tags).Select(id => document.TagAnchors.Find(id)));
        }

        private static IEnumerable<string> GetUniqueTagAnchorIds(IEnumerable<IXbrlTag> tags)
        {
            // Distinct stops an anchor shared by several tags from being passed to validation more
            // than once.
            return tags.Select(t => t.AnchorRef).Distinct();
        }

        private static void RemoveSelectedTags(IRatDocument document, IEnumerable<IXbrlTag> tags)
        {
            document.XbrlTags.RemoveRange(tags);
            document.XbrlTags.SaveChanges();
        }
    }
}
