/*
 * Deletes tuples together with the parent tuples they belong to, and unlinks every tag and child
 * tuple that pointed at a deleted tuple. Invalid tuples are found by checking each one against its
 * taxonomy definition, counting only tags whose anchors still exist as bookmarks in the document's
 * segments. All edits happen in memory, and SaveChanges runs once on tags and once on tuples at
 * the end.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using MoreLinq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Tagging.Contracts;
using TaxonomyData;

namespace Tagging
{
    internal sealed partial class TupleRemovingService : ITupleRemovingService
    {
        private readonly ITaxonomyService _taxonomyService;
        private readonly IValidationService _validationService;

        public TupleRemovingService(ITaxonomyService taxonomyService, IValidationService validationService)
        {
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _taxonomyService = taxonomyService;
            _validationService = validationService;
        }

        /// <summary>
        /// The invalid set is materialized before removal begins, so each tuple is judged against
        /// the document as it was before any change.
        /// </summary>
        public IReadOnlyCollection<IXbrlTuple> RemoveInvalidTuples(IRatDocument document)
        {
            return RemoveTuples(document, GetInvalidTuples(document).ToReadOnly());
        }

        /// <summary>
        /// The given tuples and all their removed ancestors are returned: the given tuples first,
        /// then each level of parents in turn.
        /// </summary>
        public IReadOnlyCollection<IXbrlTuple> RemoveTuples(IRatDocument document, IReadOnlyCollection<IXbrlTuple> tuples)
        {
            var removedTuples = RemoveTuplesInternal(document, tuples).ToReadOnly();

            document.XbrlTags.SaveChanges();
            document.XbrlTuples.SaveChanges();

            return removedTuples;
        }

        private IEnumerable<IXbrlTuple> GetInvalidTuples(IRatDocument document)
        {
            var tagAnchorIds = GetTagAnchorIds(document);

            return GetTuplesOrderedByTupleRef(document).Where(t => !IsValidTuple(document, tagAnchorIds, t));
        }

        /// <summary>
        /// Collects anchor ids from every segment's new content. A tag whose AnchorRef has no
        /// matching anchor bookmark does not count as a member of its tuple.
        /// </summary>
        private static ISet<string> GetTagAnchorIds(IRatDocument document)
        {
            return MoreEnumerable.ToHashSet(document.DocumentSegments.GetAllSegments().SelectMany(GetTagAnchorIds));
        }

        private static IEnumerable<string> GetTagAnchorIds(IRaSegmentContent segment)
        {
            return segment.NewContent.Bookmarks.Where(b => b.IsAnchorBookmark()).Select(b => b.GetTagAnchorId());
        }

        private static IEnumerable<IXbrlTuple> GetTuplesOrderedByTupleRef(IRatDocument document) =>
            document.XbrlTuples.Items
                .OrderByDescending(tuple => tuple.TupleRef)
                .ToReadOnly();

        /// <summary>
        /// A tuple is invalid when it has no taxonomy id, when its element name has no node in that
        /// taxonomy, or when the validation service returns a non-blank message. The members
        /// checked are the anchored tags and the child tuples that refer to the tuple.
        /// </summary>
        private bool IsValidTuple(IRatDocument document, ISet<string> tagAnchorIds, IXbrlTuple tuple)
        {
            if (string.IsNullOrWhiteSpace(tuple.TaxonomyId))
            {
                return false;
            }

            if (!TryGetTupleDefinition(tuple, out var tupleDefinition))
            {
                return false;
            }

            var displayItems = GetTagsByTupleRef(document, tuple).Where(t => tagAnchorIds.Contains(t.AnchorRef))
                .Union(GetTuplesByTupleRef(document, tuple).OfType<IXbrlDisplayItem>()).ToList();

            return string.IsNullOrWhiteSpace(_validationService.ValidateTuple(TupleValidationType.Validation, tupleDefinition, displayItems, tuple.TaxonomyId));
        }

        private bool TryGetTupleDefinition(IXbrlTuple tuple, out TaxonomyNode tupleDefinition)
        {
            tupleDefinition = _taxonomyService.GetTaxonomy(tuple.TaxonomyId).TryGetFirstTaxonomyNodeByElementName(tuple.ElementName);

            return tupleDefinition != null;
        }

        /// <summary>
        /// Each pass removes the given tuples and clears TupleRef on their tags and child tuples.
        /// The parents that still exist are then removed by a recursive pass, one level per call,
        /// until no parent is found. The method is not lazy: every level is removed before it
        /// returns, and Concat only builds the result list. Removing C, whose parent is B, whose
        /// parent is A, removes C, then B, then A.
        /// </summary>
        private static IEnumerable<IXbrlTuple> RemoveTuplesInternal(IRatDocument document, IReadOnlyCollection<IXbrlTuple> tuples)
        {
            foreach (var tuple in tuples)
            {
                document.XbrlTuples.Remove(tuple);

                RemoveTupleReferenceFromAssociatedTags(document, tuple);
                RemoveTupleReferenceFromLowLevelAssociatedTuples(document, tuple);
            }

            var topLevelAssociatedTuples = GetTopLevelAssociatedTuples(document, tuples);

            return topLevelAssociatedTuples.Any() ? tuples.Concat(RemoveTuplesInternal(document, topLevelAssociatedTuples)) : tuples;
        }

        /// <summary>
        /// Tuples without a reference, or whose reference no longer resolves, are skipped. Distinct
        /// keeps a parent shared by several removed children from being removed twice in one pass.
        /// </summary>
        private static IReadOnlyCollection<IXbrlTuple> GetTopLevelAssociatedTuples(IRatDocument document, IEnumerable<IXbrlTuple> tuples)
        {
            return tuples.Where(t => t.HasTupleRef).Select(t => document.XbrlTuples.TryFind(t.TupleRef)).Where(t => t != null).Distinct().ToReadOnly();
        }

        private static void RemoveTupleReferenceFromAssociatedTags(IRatDocument document, IXbrlTuple tuple)
        {
            foreach (var xbrlTag in GetTagsByTupleRef(document, tuple))
            {
                xbrlTag.TupleRef = string.Empty;

                document.XbrlTags.Update(xbrlTag);
            }
        }

        private static IEnumerable<IXbrlTag> GetTagsByTupleRef(IRatDocument document, IXbrlTuple tuple) => document.XbrlTags.GetTagsByTupleRef(tuple.Id);

        private static void RemoveTupleReferenceFromLowLevelAssociatedTuples(IRatDocument document, IXbrlTuple tuple)
        {
            foreach (var xbrlTuple in GetTuplesByTupleRef(document, tuple))
            {
                xbrlTuple.TupleRef = string.Empty;

                document.XbrlTuples.Update(xbrlTuple);
            }
        }

        private static IEnumerable<IXbrlTuple> GetTuplesByTupleRef(IRatDocument document, IXbrlTuple tuple) => document.XbrlTuples.GetTuplesByTupleRef(tuple.Id);
    }
}
