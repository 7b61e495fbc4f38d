/*
 * Removes conflicting duplicate text-block tags from an assembled document in three passes, each
 * handing its removals to the tag removing service. The finder supplies groups of duplicated tags,
 * and each group is first trimmed to tags outside hidden segments. The remaining tags are then
 * compared by the positions of their anchor bookmarks in the document's single content segment.
 * Tags lying strictly inside an earlier tag of their group are removed first, and then, within
 * each run of overlapping tags, only the tag covering the longest text is kept. The overlap pass
 * runs on a container with the nested tags already taken out, and both passes share one bookmark
 * lookup built after the hidden-segment removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using MoreLinq;
using SuccincT.Functional;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class ContinuousTagConflictResolutionService : IContinuousTagConflictResolutionService
    {
        private readonly IContinuousTagFinder _continuousTagFinder;
        private readonly ITagRemovingService _tagRemovingService;

        public ContinuousTagConflictResolutionService(
            IContinuousTagFinder continuousTagFinder,
            ITagRemovingService tagRemovingService)
        {
            Ensure.That(continuousTagFinder, nameof(continuousTagFinder)).IsNotNull();
            Ensure.That(tagRemovingService, nameof(tagRemovingService)).IsNotNull();

            _continuousTagFinder = continuousTagFinder;
            _tagRemovingService = tagRemovingService;
        }

        public void ResolveConflicts(IRatDocument assembledDocument, ISet<Guid> segmentIdsToIncludeInHiddenSection)
        {
            // Each group holds tags that duplicate one another, already ordered by segment item
            // order and then by anchor position; that order is what the later passes treat as
            // document order.
            var continuousTagGroupContainer = _continuousTagFinder.CreateContinuousTagGroupContainer(assembledDocument);

            if (continuousTagGroupContainer.IsEmpty)
            {
                return;
            }

            // Only the filtered container is used from here on, so tags dropped by this step never
            // reach the nesting or overlap checks.
            var filteredContinuousTagGroupContainer = RemoveContinuousTagsRelatedToHiddenSegments(
                continuousTagGroupContainer, segmentIdsToIncludeInHiddenSection);

            // The set difference gives exactly the tags the hidden-segment filter dropped, so they
            // are removed before any bookmark positions are read.
            _tagRemovingService.RemoveTagsFromAnchorsAndDocument(
                assembledDocument,
                continuousTagGroupContainer
                    .GetAllTags()
                    .Except(filteredContinuousTagGroupContainer.GetAllTags())
                    .ToList());

            var documentContent = assembledDocument.DocumentSegments.GetSingleSegmentContentNew();
            // Bookmarks are read after the first removal, so the lookup reflects the document
            // without the hidden-segment tags.
            var tagBookmarksById = GetTagBookmarksById(documentContent);
            var nestedTags = GetTagsFromContainer(filteredContinuousTagGroupContainer, tagBookmarksById, GetNestedTags);

            _tagRemovingService.RemoveTagsFromAnchorsAndDocument(assembledDocument, nestedTags);

            // Nested tags are taken out of the container so that a tag already removed cannot be
            // picked as the longest tag of an overlapping run.
            var containerWithoutNestedTags = GetContinuousTagGroupContainerWithoutNestedTags(
                filteredContinuousTagGroupContainer, MoreEnumerable.ToHashSet(nestedTags));

            // The lambda closes over the document content because choosing which overlapping tag
            // to keep needs the text each bookmark covers.
            var overlappingTags = GetTagsFromContainer(containerWithoutNestedTags, tagBookmarksById,
                (bookmarksById, tags) => GetOverlappingTags(documentContent, bookmarksById, tags));

            _tagRemovingService.RemoveTagsFromAnchorsAndDocument(assembledDocument, overlappingTags);
        }

        private static ContinuousTagGroupContainer RemoveContinuousTagsRelatedToHiddenSegments(
            ContinuousTagGroupContainer continuousTagGroupContainer,
            ISet<Guid> segmentIdsToIncludeInHiddenSection)
        {
            return continuousTagGroupContainer
                .Select(g => GetTagsOutsideHiddenSegments(g.Tags, segmentIdsToIncludeInHiddenSection))
                .Into(x => new ContinuousTagGroupContainer(x));
        }

        private static IEnumerable<IXbrlTag> GetTagsOutsideHiddenSegments(
            IReadOnlyCollection<IXbrlTag> tags, ICollection<Guid> segmentIdsToIncludeInHiddenSection)
        {
            // When every tag of a group sits in a hidden segment, the first tag is kept so that
            // the group is not emptied; the rest are then removed as dropped tags.
            if (tags.All(t => segmentIdsToIncludeInHiddenSection.Contains(t.DocumentSegmentId)))
            {
                return tags.First().Yield();
            }

            return tags.Where(t => !segmentIdsToIncludeInHiddenSection.Contains(t.DocumentSegmentId));
        }

        private static IDictionary<string, Bookmark> GetTagBookmarksById(Document documentContent)
        {
            // Only anchor bookmarks are keyed by their tag anchor id; ToDictionary throws if two
            // such bookmarks share an id.
            return documentContent
                .Bookmarks
                .Where(b => b.IsAnchorBookmark())
                .ToDictionary(b => b.GetTagAnchorId());
        }

        private static IReadOnlyCollection<IXbrlTag> GetTagsFromContainer(
            ContinuousTagGroupContainer continuousTagGroupContainer,
            IDictionary<string, Bookmark> tagBookmarksById,
            Func<IDictionary<string, Bookmark>, IReadOnlyCollection<IXbrlTag>, IEnumerable<IXbrlTag>> filterTags)
        {
            // Tags whose anchor has no bookmark are left out before filtering, which lets the
            // filters use the dictionary indexer without a missing-key check.
            return continuousTagGroupContainer
                .SelectMany(g =>
                    filterTags(tagBookmarksById,
                        g.Tags
                            .Where(t => tagBookmarksById.ContainsKey(t.AnchorRef))
                            .ToReadOnly()))
                .ToReadOnly();
        }

        /// <summary>
        /// Walks a group in order: the first tag is the container, and the unbroken run of
        /// following tags whose bookmarks lie strictly inside it are nested. For example, with A at
        /// 0–100, B at 10–20, C at 30–40 and D at 150–200, B and C are nested, and the recursion
        /// continues with D alone. A tag sharing a start or an end with the first tag is not
        /// nested.
        /// </summary>
        private static IEnumerable<IXbrlTag> GetNestedTags(
            IDictionary<string, Bookmark> tagBookmarksById, IReadOnlyCollection<IXbrlTag> tags)
        {
            if (tags.Count <= 1)
            {
                return Enumerable.Empty<IXbrlTag>();
            }

            var firstTag = tags.First();
            var firstTagBookmark = tagBookmarksById[firstTag.AnchorRef];

            var nestedTagsInFirstTag = tags
                .Skip(1)
                .TakeWhile(t =>
                {
                    var bookmark = tagBookmarksById[t.AnchorRef];
                    return firstTagBookmark.Range.Start.ToInt() < bookmark.Range.Start.ToInt() &&
                           bookmark.Range.End.ToInt() < firstTagBookmark.Range.End.ToInt();
                })
                .ToList();

            // The first tag is dropped from the next round, so each call shortens the list by at
            // least one tag and the recursion ends.
            var remainingTagsToCheck = tags.Skip(1).Except(nestedTagsInFirstTag).ToList();

            return nestedTagsInFirstTag.Concat(GetNestedTags(tagBookmarksById, remainingTagsToCheck));
        }

        private static ContinuousTagGroupContainer GetContinuousTagGroupContainerWithoutNestedTags(
            ContinuousTagGroupContainer continuousTagGroupContainer, ISet<IXbrlTag> nestedTags)
        {
            return continuousTagGroupContainer
                .Select(g => g.Tags.Where(t => !nestedTags.Contains(t)))
                .Into(x => new ContinuousTagGroupContainer(x));
        }

        /// <summary>
        /// A following tag overlaps the first when it starts inside the first tag's range and ends
        /// at or after its end. For example, A at 0–50 and B at 40–90 overlap (0 ≤ 40, 50 ≤ 90, 40
        /// ≤ 50), and whichever covers more text stays. The run stops at the first tag that does
        /// not overlap.
        /// </summary>
        private static IEnumerable<IXbrlTag> GetOverlappingTags(
            Document document, IDictionary<string, Bookmark> tagBookmarksById, IReadOnlyCollection<IXbrlTag> tags)
        {
            if (tags.Count <= 1)
            {
                return Enumerable.Empty<IXbrlTag>();
            }

            var firstTag = tags.First();
            var firstTagBookmark = tagBookmarksById[firstTag.AnchorRef];

            var overlappingTagsInFirstTag = tags
                .Skip(1)
                .TakeWhile(t =>
                {
                    var bookmark = tagBookmarksById[t.AnchorRef];
                    return firstTagBookmark.Range.Start.ToInt() <= bookmark.Range.Start.ToInt() &&
                           firstTagBookmark.Range.End.ToInt() <= bookmark.Range.End.ToInt() &&
                           bookmark.Range.Start.ToInt() <= firstTagBookmark.Range.End.ToInt();
                })
                .ToList();

            // With no overlap for the first tag, it is settled and checking moves on to the next
            // tag.
            if (!overlappingTagsInFirstTag.Any())
            {
                return GetOverlappingTags(document, tagBookmarksById, tags.Skip(1).ToList());
            }

            // The first tag itself takes part in the longest-text comparison, so it can be removed
            // too.
            var overlappingTags = new[] { firstTag }.Concat(overlappingTagsInFirstTag).ToList();

            // Keep the tag whose bookmark covers the longest text; the other overlapping tags are removed.
            var tagWithPossiblyLargeText = overlappingTags
                .MaxBy(t => document.GetText(tagBookmarksById[t.AnchorRef].Range).Length).First();

            // MaxBy can return several tags of equal length; only the first of them is kept.
            var remainingOverlappingTags = overlappingTags.Except(tagWithPossiblyLargeText.Yield()).ToList();
            // The kept tag stays in the list, in its original position, so it is checked again
            // against the tags that follow it; every call still removes at least one tag, so the
            // recursion ends.
            var remainingTagsToCheck = tags.Except(remainingOverlappingTags).ToList();

            return remainingOverlappingTags
                .Concat(GetOverlappingTags(document, tagBookmarksById, remainingTagsToCheck));
        }
    }
}
