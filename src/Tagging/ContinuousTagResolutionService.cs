/*
 * Merges each group of continuous XBRL tags found in an assembled document into one combined tag
 * with its own anchor. The finder supplies the groups. For each group, the first tag and its
 * anchor are cloned under new GUID ids, and their values are replaced by the group's values
 * concatenated in order. CombineContinuousTags then adds the combined anchors and inserts each
 * combined tag just before its group's first original tag. Next, it strips the original tag ids
 * from their anchors and finally deletes the original tags. Insertion must run before deletion,
 * because it locates positions by finding the original tags in the document.
 */
using Common.Extensions;
using Data;
using Data.Extensions;
using Data.Interfaces;
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class ContinuousTagResolutionService : IContinuousTagResolutionService
    {
        private readonly IContinuousTagFinder _continuousTagFinder;
        private readonly ITagAnchorFactory _tagAnchorFactory;
        private readonly IXbrlTagFactory _tagFactory;

        public ContinuousTagResolutionService(IContinuousTagFinder continuousTagFinder, ITagAnchorFactory tagAnchorFactory, IXbrlTagFactory tagFactory)
        {
            // All three collaborators are required, so a null argument fails here rather than at
            // first use.
            Ensure.That(continuousTagFinder, nameof(continuousTagFinder)).IsNotNull();
            Ensure.That(tagAnchorFactory, nameof(tagAnchorFactory)).IsNotNull();
            Ensure.That(tagFactory, nameof(tagFactory)).IsNotNull();
            _continuousTagFinder = continuousTagFinder;
            _tagAnchorFactory = tagAnchorFactory;
            _tagFactory = tagFactory;
        }

        public void CombineContinuousTags(IRatDocument assembledDocument)
        {
            var continuousTagGroupContainer = _continuousTagFinder.CreateContinuousTagGroupContainer(assembledDocument);
            // When no groups are found, the document is left untouched and nothing is saved.
            if (continuousTagGroupContainer.IsEmpty) { return; }

            // The lazy sequence is turned into a collection once, so both following steps see the
            // same clones instead of running the iterator again and minting new ids.
            var continuousTagMetadata = CombineContinuousTagValues(assembledDocument, continuousTagGroupContainer).ToReadOnly();
            AddCombinedTagAnchorsToDocument(assembledDocument, continuousTagMetadata);
            AddCombinedTagsToDocument(assembledDocument, continuousTagMetadata);
            UpdateTagAnchorsBasedOnRemovedTags(assembledDocument, continuousTagGroupContainer);
            RemoveOriginalTags(assembledDocument, continuousTagGroupContainer);
        }

        private IEnumerable<(ITagAnchor combinedTagAnchor, IXbrlTag combinedTag, IXbrlTag originalFirstTag)> CombineContinuousTagValues(
            IRatDocument document, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            foreach (var continuousTagGroup in continuousTagGroupContainer)
            {
                // The combined tag and anchor start as copies of the group's first tag, so they
                // inherit its other properties.
                var (anchor, tag) = CloneTagAndAssociatedAnchor(document, continuousTagGroup.FirstTag);

                ReplaceTagAnchorValues(document, anchor, continuousTagGroup.Tags);
                // Example: two anchors with values "12" and "34" and empty formatted values give
                // value "1234" and formatted "", so the formatted value becomes "1234".
                SetFormattedXbrlValueIfNeeded(anchor.Data);

                ReplaceTagValues(tag, continuousTagGroup.Tags);
                SetFormattedXbrlValueIfNeeded(tag.Data);

                yield return (anchor, tag, continuousTagGroup.FirstTag);
            }
        }

        private (ITagAnchor anchor, IXbrlTag tag) CloneTagAndAssociatedAnchor(IRatDocument document, IXbrlTag tag)
        {
            // The cloned anchor gets a fresh id, and the cloned tag is given that anchor id so the
            // two point at each other.
            var anchor = _tagAnchorFactory.Clone(GetTagAnchor(document, tag), GetUniqueId());
            var combinedTag = _tagFactory.Clone(tag, GetUniqueId(), anchor.Id);

            // The anchor copy still lists the first tag's siblings, so its list is reset to
            // reference only the combined tag.
            anchor.Tags.Clear();
            anchor.Tags.Add(combinedTag.Id);

            return (anchor, combinedTag);
        }

        private static string GetUniqueId()
        {
            return Guid.NewGuid().ToString();
        }

        private static void ReplaceTagAnchorValues(IRatDocument document, ITagAnchor targetTagAnchor, IReadOnlyCollection<IXbrlTag> tags)
        {
            TrySetDataObjectValues(targetTagAnchor.Data, () => GetCombinedTagAnchorValues(document, tags));
        }

        private static (string value, string formattedXbrlValue) GetCombinedTagAnchorValues(
            IRatDocument document, IEnumerable<IXbrlTag> tags)
        {
            var tagAnchors = tags.Select(t => GetTagAnchor(document, t)).ToReadOnly();

            // Anchor values are joined in the group's tag order, with no separator.
            var combinedValue = string.Concat(tagAnchors.Select(a => a.Data.Value));
            var combinedFormattedXbrlValue = string.Concat(tagAnchors.Select(a => a.Data.FormattedXbrlValue));

            return (combinedValue, combinedFormattedXbrlValue);
        }

        private static void ReplaceTagValues(IXbrlTag targetTag, IReadOnlyCollection<IXbrlTag> tags)
        {
            TrySetDataObjectValues(targetTag.Data, () => GetCombinedTagValues(tags));
        }

        private static (string value, string formattedXbrlValue) GetCombinedTagValues(IReadOnlyCollection<IXbrlTag> tags)
        {
            // A tag without Data contributes nothing, because a null item concatenates as an empty
            // string.
            var combinedValue = string.Concat(tags.Select(t => t.Data?.Value));
            var combinedFormattedXbrlValue = string.Concat(tags.Select(t => t.Data?.FormattedXbrlValue));

            return (combinedValue, combinedFormattedXbrlValue);
        }

        private static void TrySetDataObjectValues(IGenericDataObject dataObject, Func<(string value, string formattedXbrlValue)> getValues)
        {
            // When the target has no Data, the values delegate is never called, so no combining
            // work is done.
            if (dataObject == null) { return; }
            var (value, formattedXbrlValue) = getValues();
            dataObject.Value = value;
            dataObject.FormattedXbrlValue = formattedXbrlValue;
        }

        private static ITagAnchor GetTagAnchor(IRatDocument document, IXbrlTag tag)
        {
            return document.TagAnchors.Find(tag.AnchorRef);
        }

        private static void SetFormattedXbrlValueIfNeeded(IGenericDataObject dataObject)
        {
            // An existing formatted value is kept, and only an empty or null one falls back to the
            // plain value.
            if (dataObject == null || !string.IsNullOrEmpty(dataObject.FormattedXbrlValue)) { return; }
            dataObject.FormattedXbrlValue = dataObject.Value;
        }

        private static void AddCombinedTagAnchorsToDocument(
            IRatDocument document, 
            IEnumerable<(ITagAnchor combinedTagAnchor, IXbrlTag combinedTag, IXbrlTag originalFirstTag)> continuousTagMetadata)
        {
            foreach (var (combinedTagAnchor, _, _) in continuousTagMetadata)
            {
                document.TagAnchors.Add(combinedTagAnchor);
            }
            // All combined anchors are saved in one call after the loop.
            document.TagAnchors.SaveChanges();
        }

        private static void AddCombinedTagsToDocument(
            IRatDocument document,
            IReadOnlyCollection<(ITagAnchor combinedTagAnchor, IXbrlTag combinedTag, IXbrlTag originalFirstTag)> continuousTagMetadata)
        {
            var combinedTags = AddCombinedTagsBeforeFirstOriginalTags(document, continuousTagMetadata).ToReadOnly();

            // The tag list is rebuilt in the new order. Example: tags [A,B,C,D] with group B,C and
            // combined tag X become [A,X,B,C,D], and RemoveOriginalTags later leaves [A,X,D].
            document.XbrlTags.Clear();
            document.XbrlTags.AddRange(combinedTags);
            document.XbrlTags.SaveChanges();
        }

        private static IEnumerable<IXbrlTag> AddCombinedTagsBeforeFirstOriginalTags(
            IRatDocument document,
            IReadOnlyCollection<(ITagAnchor combinedTagAnchor, IXbrlTag combinedTag, IXbrlTag originalFirstTag)> continuousTagMetadata)
        {
            foreach (var currentTag in document.XbrlTags.Items)
            {
                foreach (var (_, combinedTag, originalFirstTag) in continuousTagMetadata)
                {
                    // Matching is by reference, so a group's FirstTag must be the same instance
                    // that the document's tag list holds.
                    if (ReferenceEquals(currentTag, originalFirstTag))
                    {
                        yield return combinedTag;
                        // Stops after the first match, so at most one combined tag is inserted
                        // before any original tag.
                        break;
                    }
                }
                yield return currentTag;
            }
        }

        private void UpdateTagAnchorsBasedOnRemovedTags(IRatDocument document, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            // Original tags are grouped per anchor, so each affected anchor is cloned and replaced
            // once, whatever the number of its tags that are removed.
            foreach (var tagsByAnchorId in continuousTagGroupContainer.GetAllTags().GroupBy(t => t.AnchorId))
            {
                var tagAnchor = document.TagAnchors.Find(tagsByAnchorId.Key);
                var clonedTagAnchor = _tagAnchorFactory.Clone(tagAnchor);

                clonedTagAnchor.Tags.RemoveRange(tagsByAnchorId.Select(t => t.Id));
                document.TagAnchors.Remove(tagAnchor);

                // An anchor whose every tag id was removed is dropped; otherwise the trimmed clone
                // takes its place.
                if (clonedTagAnchor.Tags.Any())
                {
                    document.TagAnchors.Add(clonedTagAnchor);
                }
            }

            document.TagAnchors.SaveChanges();
        }

        private static void RemoveOriginalTags(IRatDocument document, ContinuousTagGroupContainer continuousTagGroupContainer)
        {
            foreach (var tagGroup in continuousTagGroupContainer)
            {
                // Each group's original tags are removed, and the removal is saved once after all
                // groups.
                document.XbrlTags.RemoveRange(tagGroup.Tags);
            }
            document.XbrlTags.SaveChanges();
        }
    }
}
