/*
 * Builds the groups of duplicated text-block tags that the conflict resolution works on. Tags are
 * gathered for each element of type nonnum:textBlockItemType in the document's first taxonomy and
 * grouped by the duplicate facts service. Each group is reduced to one tag per tag anchor and kept
 * only when it still spans more than one anchor. Surviving groups are ordered by the order of
 * their segment items in the current document, then by anchor position, and the resolution service
 * treats this as document order. A document without taxonomy references yields the empty
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using SuccincT.Functional;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class ContinuousTagFinder : IContinuousTagFinder
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyService _taxonomyService;
        private readonly IDuplicateFactsService _duplicateFactsService;

        public ContinuousTagFinder(
            ICurrentDocumentService currentDocumentService,
            ITaxonomyService taxonomyService,
            IDuplicateFactsService duplicateFactsService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(duplicateFactsService, nameof(duplicateFactsService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _taxonomyService = taxonomyService;
            _duplicateFactsService = duplicateFactsService;
        }

        public ContinuousTagGroupContainer CreateContinuousTagGroupContainer(IRatDocument assembledDocument)
        {
            // The empty check on taxonomy references comes first because reading the element names
            // takes the first taxonomy.
            return assembledDocument.TaxonomyReferences.IsEmpty
                ? ContinuousTagGroupContainer.Empty
                : new ContinuousTagGroupContainer(GetContinuousTagGroups(assembledDocument));
        }

        private IEnumerable<IEnumerable<IXbrlTag>> GetContinuousTagGroups(IRatDocument assembledDocument)
        {
            // Segment item orders come from the current document service's document, not from the
            // assembled document passed in, while the tags come from the assembled document.
            return GetDuplicatedTagGroups(assembledDocument,
                GetSegmentItemIdsWithOrders(_currentDocumentService.CurrentDocument),
                GetContinuousTags(assembledDocument));
        }

        private static IEnumerable<(Guid Id, int Order)> GetSegmentItemIdsWithOrders(IDocumentSegmentsContainer document)
        {
            // Materialised once, so the hierarchy is walked a single time rather than once per tag
            // group.
            return document.DocumentSegments.SegmentHierarchy.Root.GetSegmentItems()
                .Select(si => (si.Id, si.Order))
                .ToReadOnly();
        }

        private IEnumerable<IXbrlTag> GetContinuousTags(IRatDocument document)
        {
            return GetContinuousTagElementNames(document)
                .SelectMany(en => GetTagsByElementName(document, en));
        }

        private IEnumerable<string> GetContinuousTagElementNames(IRatDocument document)
        {
            return _taxonomyService.GetTaxonomy(GetTaxonomyId(document))
                .GetElementNamesByType("nonnum:textBlockItemType");
        }

        private static string GetTaxonomyId(IRatDocument document)
        {
            // Only the first taxonomy reference is consulted for the text-block element names.
            return document.TaxonomyReferences.GetAllTaxonomies().First().UniqueId;
        }

        private static IEnumerable<IXbrlTag> GetTagsByElementName(IRatDocument document, string elementName)
        {
            return document.XbrlTags.GetFactsByElementName(elementName).OfType<IXbrlTag>();
        }

        private IEnumerable<IEnumerable<IXbrlTag>> GetDuplicatedTagGroups(
            IRatDocument document,
            IEnumerable<(Guid Id, int Order)> segmentItemIdsWithOrders,
            IEnumerable<IXbrlTag> tags)
        {
            // Into applies the anchor filtering to the whole sequence of groups at once, and then
            // each remaining group is cast back to tags and ordered.
            return _duplicateFactsService
                .GetDuplicatedFactGroups(tags)
                .Into(g => GetFactGroupsAssociatedWithDifferentTagAnchors(document, g))
                .Select(g => SortTagsBySegmentItemOrder(document, segmentItemIdsWithOrders, g.OfType<IXbrlTag>()));
        }

        private static IEnumerable<IEnumerable<IXbrlFact>> GetFactGroupsAssociatedWithDifferentTagAnchors(
            IRatDocument document, IEnumerable<IEnumerable<IXbrlFact>> factGroups)
        {
            return factGroups
                .Select(g => GetFirstFactsAssociatedWithDifferentTagAnchors(document, g))
                .Where(g => g.Count() > 1);
        }

        private static IEnumerable<IXbrlFact> GetFirstFactsAssociatedWithDifferentTagAnchors(
            IRatDocument document, IEnumerable<IXbrlFact> facts)
        {
            // Facts sharing an anchor are collapsed to one, so a group counts distinct anchors
            // rather than facts.
            return facts
                .GroupBy(f => f.AnchorId)
                .Select(g => GetFirstFact(document.TagAnchors.Find(g.Key), g.ToReadOnly()));
        }

        private static IXbrlFact GetFirstFact(ITagAnchor tagAnchor, IReadOnlyCollection<IXbrlFact> facts)
        {
            // A GroupBy group is never empty, so this path handles exactly one fact.
            if (facts.Count <= 1)
            {
                return facts.Single();
            }

            // The fact listed earliest in the anchor's tag list wins; for example, ids at indexes
            // 2 and 0 give the fact at index 0.
            var (fact, _) = facts
                .Select(f => (Fact: f, TagIndex: tagAnchor.Tags.IndexOf(f.Id)))
                .OrderBy(t => t.TagIndex)
                .First();

            return fact;
        }

        private static IEnumerable<IXbrlTag> SortTagsBySegmentItemOrder(IRatDocument document,
            IEnumerable<(Guid Id, int Order)> segmentItemIdsWithOrders, IEnumerable<IXbrlTag> tags)
        {
            // GroupJoin drops tags whose segment id matches no segment item, and segment items
            // without tags contribute nothing. The ordering is by segment item order, then by
            // anchor position within each item.
            return segmentItemIdsWithOrders
                .GroupJoin(
                    tags,
                    p => p.Id,
                    t => t.DocumentSegmentId,
                    (p, t) => (Order: p.Order, Tags: t))
                .OrderBy(p => p.Order)
                .SelectMany(p => p.Tags.OrderBy(t => GetTagAnchorPosition(document, t.AnchorRef)));
        }

        /// <summary>
        /// An anchor position that does not parse as an integer counts as 0, so that tag sorts
        /// ahead of parsed positions within its segment item.
        /// </summary>
        private static int GetTagAnchorPosition(IRatDocument document, string anchorId) =>
            int.TryParse(document.TagAnchors.Find(anchorId).Position, out var anchorPosition) ? anchorPosition : 0;
    }
}
