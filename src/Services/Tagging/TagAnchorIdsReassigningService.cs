/*
 * Gives the tag anchors found in a segment's new content new ids by duplicating them, then
 * rewrites every reference to the old ids. UpdateAnchors runs the steps in order.
 * ReassignTagAnchorIds duplicates each matching bookmark and deletes the original anchor along
 * with its footnotes and tags. The anchor bookmark repository then swaps old names for new ones.
 * Finally an old-to-new id map is applied to the document's custom validation rules and to the
 * calculation rules kept as XML on calculation anchors. Each step reads the current document from
 * ICurrentDocumentService when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using MoreLinq.Extensions;
using Services.CalculationAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Tagging;

namespace Services.Tagging
{
    //NB: this service uses the DXDocument to process the bookmarks, since this doesn't happen on the UI, we must be careful and always use the right document
    internal sealed class TagAnchorIdsReassigningService : ITagAnchorIdsReassigningService
    {
        /// <summary>
        /// Builds an anchor duplicator for a given document; the duplicator is disposable and lives
        /// only for one reassignment pass.
        /// </summary>
        private readonly Func<IRatDocument, IAnchorDuplicator> _anchorDuplicatorFactory;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly IAnchorEnumerationService _anchorEnumerationService;

        public TagAnchorIdsReassigningService(Func<IRatDocument, IAnchorDuplicator> anchorDuplicatorFactory,
            ICurrentDocumentService currentDocumentService,
            ICustomValidationRuleFactory customValidationRuleFactory,
            IAnchorEnumerationService anchorEnumerationService)
        {
            Ensure.That(anchorDuplicatorFactory, nameof(anchorDuplicatorFactory)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            Ensure.That(anchorEnumerationService, nameof(anchorEnumerationService)).IsNotNull();

            _anchorDuplicatorFactory = anchorDuplicatorFactory;
            _currentDocumentService = currentDocumentService;
            _customValidationRuleFactory = customValidationRuleFactory;
            _anchorEnumerationService = anchorEnumerationService;
        }

        /// <summary>
        /// segmentContent must not be null, because its NewContent is read to find the bookmarks.
        /// </summary>
        public void UpdateAnchors(IReadOnlyCollection<string> tagAnchorIds, IRaSegmentContent segmentContent)
        {
            Ensure.That(tagAnchorIds, nameof(tagAnchorIds)).IsNotNull();

            var result = ReassignTagAnchorIds(tagAnchorIds, segmentContent);
            UpdateBookmarksRepository(result);

            // ToDictionary throws if two pairs share the same old anchor id.
            var oldToNewAnchorIds = result.ToDictionary(x => x.oldTagAnchor.Id, x => x.newTagAnchor.Id);
            UpdateCustomValidationRules(oldToNewAnchorIds);
            UpdateCalculations(oldToNewAnchorIds);
        }

        private IReadOnlyCollection<(ITagAnchor oldTagAnchor, ITagAnchor newTagAnchor)> ReassignTagAnchorIds(
            IReadOnlyCollection<string> tagAnchorIds, IRaSegmentContent segmentContent)
        {
            var pairs = new List<(ITagAnchor oldTagAnchor, ITagAnchor newTagAnchor)>();
            // The duplicator is bound to the current document and disposed once every bookmark has
            // been processed.
            using (var ctx = _anchorDuplicatorFactory(_currentDocumentService.CurrentDocument))
            {
                foreach (var bookmark in GetTagAnchorBookmarks(tagAnchorIds, segmentContent))
                {
                    // The original anchor has to be looked up before its removal below; after
                    // that, Find on the same id would no longer reach it.
                    var originalAnchor = _currentDocumentService.CurrentDocument.TagAnchors.Find(bookmark.GetTagAnchorId());
                    var duplicatedAnchor = ctx.Duplicate(bookmark, segmentContent);
                    // Removal happens only after Duplicate, so the duplicate is made while the
                    // original anchor still exists.
                    SafeRemoveAnchorAssociatedElements(originalAnchor);
                    pairs.Add((originalAnchor, duplicatedAnchor));
                }

                return pairs;
            }
        }

        private IEnumerable<Bookmark> GetTagAnchorBookmarks(IReadOnlyCollection<string> tagAnchorIds,
            IRaSegmentContent segmentContent)
        {
            return _anchorEnumerationService.GetAnchors(segmentContent.NewContent, tagAnchorIds).ToReadOnly();
        }

        private void SafeRemoveAnchorAssociatedElements(ITagAnchor anchor)
        {
            // Footnotes are removed first because their ids are resolved from the document through
            // the anchor's tag ids, and those tags are deleted two lines later.
            _currentDocumentService.CurrentDocument.XbrlFootnotes.SafeRemoveRange(GetFootnoteIds(anchor.Tags));
            // Yield wraps the single id in a sequence so that the range-removal method can be
            // reused.
            _currentDocumentService.CurrentDocument.TagAnchors.SafeRemoveRange(anchor.Id.Yield());
            _currentDocumentService.CurrentDocument.XbrlTags.SafeRemoveRange(anchor.Tags);
        }

        private IEnumerable<string> GetFootnoteIds(IEnumerable<string> tagIds) =>
            _currentDocumentService.CurrentDocument.GetFootnoteIds(tagIds);

        private void UpdateBookmarksRepository(
            IEnumerable<(ITagAnchor oldTagAnchor, ITagAnchor newTagAnchor)> oldTagAnchorsWithNewTagAnchors)
        {
            var document = _currentDocumentService.CurrentDocument;
            foreach (var pair in oldTagAnchorsWithNewTagAnchors)
            {
                var oldTagAnchor = pair.oldTagAnchor;
                var newTagAnchor = pair.newTagAnchor;

                // Bookmark names come from the anchor id, so each pair drops the old name under
                // the old anchor's segment and registers the new name under the new anchor's
                // segment.
                document.AnchorBookmarks.Remove(oldTagAnchor.Id.GetAnchorBookmarkName(), oldTagAnchor.DocumentSegmentId);
                document.AnchorBookmarks.Add(newTagAnchor.Id.GetAnchorBookmarkName(), newTagAnchor.DocumentSegmentId);
            }
        }

        private void UpdateCustomValidationRules(IDictionary<string, string> oldToNewAnchorIds)
        {
            foreach (var rule in _currentDocumentService.CurrentDocument.CustomValidationRules.Items)
            {
                UpdateCustomValidationRule(rule, oldToNewAnchorIds);
            }
        }

        private static void UpdateCustomValidationRule(ICustomValidationRuleViewModel rule, IDictionary<string, string> oldToNewAnchorIds)
        {
            // A copy is enumerated because the loop removes and adds entries in rule.AnchorIds;
            // enumerating a standard collection while changing it throws.
            foreach (var anchorId in rule.AnchorIds.ToList())
            {
                // Ids that are absent from the map are left unchanged.
                var newAnchorIdExists = oldToNewAnchorIds.TryGetValue(anchorId, out var newAnchorId);
                if (newAnchorIdExists)
                {
                    UpdateCustomValidationRule(rule, anchorId, newAnchorId);
                }
            }
        }

        private static void UpdateCustomValidationRule(ICustomValidationRuleViewModel rule, string oldAnchorId, string newAnchorId)
        {
            rule.AnchorIds.Remove(oldAnchorId);
            rule.AnchorIds.Add(newAnchorId);
            // Every textual occurrence of the old id in the expression is replaced with the new
            // id.
            rule.InvariantExpression = rule.InvariantExpression.Replace(oldAnchorId, newAnchorId);
        }

        /// <summary>
        /// Calculation anchors store their rule as XML under the "Calculation" configuration key.
        /// Each one is parsed, passed through the same id rewrite as custom rules, and serialized
        /// back, even when none of its ids changed.
        /// </summary>
        private void UpdateCalculations(IDictionary<string, string> oldToNewAnchorIds)
        {
            foreach (var anchor in GetCalculationAnchors())
            {
                var rule = GetCalculationRule(anchor);
                UpdateCustomValidationRule(rule, oldToNewAnchorIds);
                SaveCalculationRule(anchor, rule);
            }
        }

        private IEnumerable<ITagAnchor> GetCalculationAnchors()
        {
            // Calculation anchors are recognized by comparing AdaptorType with the full type name
            // that Type.ToString returns for CalculationDataAdaptor.
            return _currentDocumentService.CurrentDocument.TagAnchors.Items
                .Where(a => a.Data.AdaptorType == typeof(CalculationDataAdaptor).ToString());
        }

        private ICustomValidationRuleViewModel GetCalculationRule(ITagAnchor anchor)
        {
            return _customValidationRuleFactory.FromXml(anchor.Data.Configuration["Calculation"]);
        }

        private void SaveCalculationRule(ITagAnchor anchor, ICustomValidationRuleViewModel rule)
        {
            anchor.Data.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(rule).ToString();
        }
    }
}
