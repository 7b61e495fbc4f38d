/*
 * Keeps a document's tag records (tag anchors, XBRL tags, footnotes and tuples) in line with the
 * anchors actually present in a segment's content. The snapshot flow records the segment's anchor
 * presenters in MakeTagsSnapshot. SynchronizeWithLastSnapshot then compares the current anchors
 * against that snapshot, removes the records of anchors that vanished and brings back soft-removed
 * records of anchors that reappeared. It saves, adjusts calculation nodes, manual text values and
 * taxonomy references, and clears the snapshot, so each synchronization needs a fresh snapshot of
 * the same segment. SynchronizeTagsAnchors does the same comparison against the anchor bookmarks
 * of an editor document, and it runs the calculation, taxonomy and bookmark steps only when the
 * document is loaded in the UI. Deleting segments clears all their tag records, saves, and raises
 * AnchorsCollectionChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Calculations.Contracts.Services;
using Common.Collections;
using Common.DevExpressExtensions;
using Common.Events;
using Data;
using Data.DocumentSegments;
using DocumentSegments.Contracts.Events;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using MoreLinq;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Contracts.Tagging;
using Services.Contracts.Taxonomy;
using SuccincT.Options;
using Tagging.Contracts.TaxonomyExtension;
using Telerik.Windows.Documents.Model;
using OptionExtensions = SuccincT.Options.OptionExtensions;

namespace Services.Tagging
{
    internal sealed partial class SegmentTagsSynchronizationService
        : ISegmentTagsSynchronizationService,
          IHandles<SegmentItemDeletedEvent>
    {
        private readonly IAnchorEnumerationService _anchorEnumerationService;
        /// <summary>
        /// Builds a duplicator bound to one document; it is only invoked when duplicated anchors
        /// are reported.
        /// </summary>
        private readonly Func<IRatDocument, IAnchorDuplicator> _anchorDuplicatorFactory;
        private readonly IRatDocumentsRepository _ratDocumentsRepository;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITagsUpdateService _tagsUpdateService;
        private readonly IExtensionCalculationNodeAddingService _extensionCalculationNodeAddingService;
        private readonly IExtensionCalculationNodeRemovalService _extensionCalculationNodeRemovalService;
        private readonly ICoreToExtensionTaxonomyNodeMappingService _coreToExtensionTaxonomyNodeMappingService;

        /// <summary>
        /// Anchors captured by MakeTagsSnapshot; null means no snapshot is pending, and
        /// SynchronizeWithLastSnapshot resets it to null once it finishes.
        /// </summary>
        private ISet<IAnchorPresenter> _snapshotAnchors;
        /// <summary>
        /// Segment the snapshot was taken from; VerifySnaphot rejects synchronizing any other
        /// segment, and restored anchors are compared against it.
        /// </summary>
        private Guid _snapshotSegmentId;

        /// <summary>
        /// Each dependency is checked with EnsureThat, which throws ArgumentNullException naming
        /// the null argument before any field is assigned.
        /// </summary>
        public SegmentTagsSynchronizationService(IAnchorEnumerationService anchorEnumerationService,
                                                 Func<IRatDocument, IAnchorDuplicator> anchorDuplicatorFactory,
                                                 IRatDocumentsRepository ratDocumentsRepository,
                                                 ITaxonomyService taxonomyService,
                                                 ICurrentDocumentService currentDocumentService,
                                                 ITagsUpdateService tagsUpdateService,
                                                 IExtensionCalculationNodeAddingService extensionCalculationNodeAddingService,
                                                 IExtensionCalculationNodeRemovalService extensionCalculationNodeRemovalService,
                                                 ICoreToExtensionTaxonomyNodeMappingService coreToExtensionTaxonomyNodeMappingService)
        {
            Ensure.That(anchorEnumerationService, "anchorEnumerationService").IsNotNull();
            Ensure.That(anchorDuplicatorFactory, "anchorDuplicatorFactory").IsNotNull();
            Ensure.That(ratDocumentsRepository, "ratDocumentsRepository").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(tagsUpdateService, "tagsUpdateService").IsNotNull();
            Ensure.That(extensionCalculationNodeAddingService, "extensionCalculationNodeAddingService").IsNotNull();
            Ensure.That(extensionCalculationNodeRemovalService, "extensionCalculationNodeRemovalService").IsNotNull();
            Ensure.That(coreToExtensionTaxonomyNodeMappingService, "coreToExtensionTaxonomyNodeMappingService").IsNotNull();

            _anchorEnumerationService = anchorEnumerationService;
            _anchorDuplicatorFactory = anchorDuplicatorFactory;
            _ratDocumentsRepository = ratDocumentsRepository;
            _taxonomyService = taxonomyService;
            _currentDocumentService = currentDocumentService;
            _tagsUpdateService = tagsUpdateService;
            _extensionCalculationNodeAddingService = extensionCalculationNodeAddingService;
            _extensionCalculationNodeRemovalService = extensionCalculationNodeRemovalService;
            _coreToExtensionTaxonomyNodeMappingService = coreToExtensionTaxonomyNodeMappingService;
        }

        /// <summary>
        /// A second call overwrites the previous snapshot, because the service holds only one
        /// snapshot at a time in its fields.
        /// </summary>
        public void MakeTagsSnapshot(IRaSegmentContent segment)
        {
            _snapshotAnchors = GetAnchorPresenters(segment.Content);
            _snapshotSegmentId = segment.SegmentId;
        }

        /// <summary>
        /// Flow: verify the snapshot, diff old and new anchors, handle duplicates, remove records
        /// of anchors that disappeared, restore records of anchors that came back, then save and
        /// refresh dependent data.
        /// </summary>
        public SegmentTagsSynchronizationResult SynchronizeWithLastSnapshot(IRatDocument document,
                                                                            IRaSegmentContent segment)
        {
            VerifySnaphot(segment);
            var segmentAnchorPresenters = GetAnchorPresenters(segment.Content);
            var result = GetSynchronizationResult(document, segmentAnchorPresenters);
            // Must run before Restore, because Restore rewrites each restored anchor's
            // DocumentSegmentId to the current segment, after which no anchor would differ from
            // the snapshot segment id.
            var restoredAnchorsWithChangedDocumentSegmentIds = GetRestoredAnchorsWithChangedDocumentSegmentIds(document,
                                                                                                               result);
            ResolveDuplicates(document, segment.SegmentId, result.DuplicatedAnchors);
            var removedTags = Remove(document, result.RemovedAnchorIds);
            var restoredTags = Restore(document, segment.SegmentId, result.RestoredAnchorIds);
            // Saving and the calculation node updates run only when the result reports a change;
            // the manual text and taxonomy reference updates below run on every call.
            if (result.WasSynchronizationRequired)
            {
                SaveChanges(document);
                // removedTags were read by Remove before the tags were soft-removed, so they are
                // still available to the calculation node removal here.
                _extensionCalculationNodeRemovalService.RemoveCalculationNodesIfNeeded(document, removedTags);
                _extensionCalculationNodeAddingService.AddCalculationNodesIfNeeded(document, restoredTags);
            }
            // Uses the presenters read from the current content, not the snapshot, so the text
            // stored in each manual string anchor is what the segment holds now.
            UpdateManualTextAnchorValues(document, segmentAnchorPresenters);
            UpdateTaxonomyReferences(document);
            // Any exception thrown before this line leaves the snapshot in place, so a retry can
            // synchronize again without a new snapshot.
            _snapshotAnchors = null;
            ReassignTagAnchorIdsIfNeeded(restoredAnchorsWithChangedDocumentSegmentIds);
            return result;
        }

        /// <summary>
        /// Works on the current document's current segment; the NewContent of that segment is taken
        /// as the editor content.
        /// </summary>
        public void SynchronizeTextTags()
        {
            SynchronizeTextTags(_currentDocumentService.CurrentDocument,
                                _currentDocumentService.CurrentDocument.CurrentSegment.NewContent);
        }

        /// <summary>
        /// Builds anchor id to bookmark text for anchor bookmarks whose tag anchor exists and is
        /// not read-only. TryFind returning null gives null == false, which is false, so unknown
        /// anchors drop out. ToDictionary throws if two bookmarks carry the same anchor id.
        /// </summary>
        public void SynchronizeTextTags(IRatDocument ratDocument, Document contentDocument)
        {
            UpdateManualTextAnchorValues(ratDocument,
                                         contentDocument.Bookmarks
                                                        .Where(b => b.IsAnchorBookmark())
                                                        .Where(b => ratDocument.TagAnchors.TryFind(b.GetTagAnchorId())?.IsReadOnly == false)
                                                        .ToDictionary(b => b.GetTagAnchorId(), b => contentDocument.GetText(b.Range)));
        }

        /// <summary>
        /// Compares the tag anchor ids the document assigns to the segment with the anchor
        /// bookmarks found in documentContent, then removes or restores records to match the
        /// bookmarks.
        /// </summary>
        public SegmentTagsSynchronizationResult SynchronizeTagsAnchors(IRatDocument document,
                                                                       Document documentContent,
                                                                       Guid segmentId)
        {
            // Decides both which anchors form the old set and whether the UI-only steps below run.
            var isDocumentLoadedInUi = document.IsDocumentLoadedInUi(documentContent, segmentId);
            var anchorBookmarks = documentContent.Bookmarks
                                                 .Where(b => b.IsAnchorBookmark())
                                                 .ToList();
            // Old set: the ids the document currently owns for this content, computed by
            // GetCurrentSegmentContentTagAnchorIds.
            var currentSegmentContentTagAnchorIds = GetCurrentSegmentContentTagAnchorIds(document, isDocumentLoadedInUi);
            // New set: one id per anchor bookmark; being a list, repeated ids are kept as they
            // are.
            var linkedSegmentContentTagAnchorIds = anchorBookmarks.Select(b => b.GetTagAnchorId()).ToList();
            var result = GetSynchronizationResult(document,
                                                  currentSegmentContentTagAnchorIds,
                                                  linkedSegmentContentTagAnchorIds);
            var removedTags = Remove(document, result.RemovedAnchorIds);           
            var restoredTags = Restore(document, segmentId, result.RestoredAnchorIds);
            if (result.WasSynchronizationRequired)
            {
                SaveChanges(document);
                // Runs after saving; drops bookmarks of restored ids whose tag anchor still cannot
                // be found in the document.
                RemoveAnchorBookmarksWithoutTagAnchor(document, documentContent, result);
                // Removed tags are taken out of calculation and taxonomy node mappings before
                // taxonomy references are recomputed, and restored tags are put back afterwards.
                if (isDocumentLoadedInUi)
                {
                    _extensionCalculationNodeRemovalService.RemoveCalculationNodesIfNeeded(document, removedTags);
                    _coreToExtensionTaxonomyNodeMappingService.TryRemoveTaxonomyNodes(removedTags);
                    UpdateTaxonomyReferences(document);
                    _coreToExtensionTaxonomyNodeMappingService.RestoreTaxonomyNodesFromTags(restoredTags);
                    _extensionCalculationNodeAddingService.AddCalculationNodesIfNeeded(document, restoredTags);
                }
            }
            // Runs whether or not anything changed, so bookmarks and restored display values are
            // refreshed for every UI-loaded call.
            if (isDocumentLoadedInUi)
            {
                document.SynchronizeBookmarksWithSegmentContent(documentContent, segmentId);
                UpdateValuesForRestoredTagAnchors(document, documentContent, result);
            }
            return result;
        }

        /// <summary>
        /// Looks up the document by the event's id and, for every deleted segment, clears bookmarks
        /// and tag collections, then saves, updates taxonomy references and notifies subscribers
        /// that the anchor collection changed.
        /// </summary>
        public void Handle(SegmentItemDeletedEvent eventArgs)
        {
            var document = _ratDocumentsRepository.Find(eventArgs.DocumentId);
            RemoveTagInfrastructureElementsAssociatedWithSegments(document, eventArgs.DeletedSegmentIds);
            SaveChanges(document);
            UpdateTaxonomyReferences(document);
            DomainEvents.Raise(new AnchorsCollectionChangedEvent());
        }

        /// <summary>
        /// Not loaded in UI: all anchor ids of the document, minus anchors of segments flagged
        /// ShouldBeIncludedInHiddenSection. Loaded: anchors of the current segment, minus the
        /// anchor whose id is the segment id's string form. Example: segment S owning a1, a2 and an
        /// anchor named S.ToString() gives {a1, a2}. Except also drops repeated ids.
        /// </summary>
        private static IReadOnlyCollection<string> GetCurrentSegmentContentTagAnchorIds(IRatDocument document, bool isDocumentLoadedInUi)
        {
            var currentSegmentContentTagAnchorIds = !isDocumentLoadedInUi ?
                                        document.TagAnchors.Items.Select(ta => ta.Id) :
                                        document.TagAnchors.GetAnchorIdsByDocumentSegmentId(document.CurrentSegment.SegmentId);
            var currentSegmentTagAnchors = !isDocumentLoadedInUi ? 
                                        document.DocumentSegments.SegmentHierarchy.Root.GetSegments()
                                            .Where(si => si.ShouldBeIncludedInHiddenSection)
                                            .SelectMany(si => document.TagAnchors.GetAnchorsByDocumentSegmentId(si.Id)) :
                                        document.TagAnchors.TryFind(document.CurrentSegment.SegmentId.ToString())?.Yield() ?? Enumerable.Empty<ITagAnchor>();
            return currentSegmentContentTagAnchorIds.Except(currentSegmentTagAnchors.Select(ta => ta.Id)).ToReadOnly();
        }

        /// <summary>
        /// Clears the content, anchor and suppression bookmarks and the tags, anchors, tuples and
        /// footnotes of each segment id; an empty sequence changes nothing.
        /// </summary>
        private static void RemoveTagInfrastructureElementsAssociatedWithSegments(IRatDocument document,
                                                                                  IEnumerable<Guid> segmentIds)
        {
            foreach (var deletedSegmentId in segmentIds)
            {
                document.ContentBookmarks.RemoveSegment(deletedSegmentId);
                document.AnchorBookmarks.RemoveSegment(deletedSegmentId);
                document.SuppressionBookmarks.RemoveSegment(deletedSegmentId);
                document.XbrlTags.ClearDocumentSegment(deletedSegmentId);
                document.TagAnchors.ClearDocumentSegment(deletedSegmentId);
                document.XbrlTuples.ClearDocumentSegment(deletedSegmentId);
                document.XbrlFootnotes.ClearDocumentSegment(deletedSegmentId);
            }
        }

        /// <summary>
        /// The set merges presenters that compare equal, and the snapshot comparison relies on
        /// IAnchorPresenter equality.
        /// </summary>
        private ISet<IAnchorPresenter> GetAnchorPresenters(RadDocument segment)
        {
            return new HashSet<IAnchorPresenter>(_anchorEnumerationService.GetAnchors(segment));
        }

        /// <summary>
        /// A null segment fails with ArgumentNullException before either snapshot check runs; the
        /// missing snapshot check comes before the segment mismatch check.
        /// </summary>
        private void VerifySnaphot(IRaSegmentContent segment)
        {
            Ensure.That(segment, "segment").IsNotNull();

            if (_snapshotAnchors == null)
            {
                throw new InvalidOperationException("Synchronize was called without making a snapshot.");
            }
            if (_snapshotSegmentId != segment.SegmentId)
            {
                throw new InvalidOperationException("Synchronize was called for segment different from the snapshot.");
            }
        }

        /// <summary>
        /// Id-based overload used by SynchronizeTagsAnchors; it needs no snapshot.
        /// </summary>
        private static SegmentTagsSynchronizationResult GetSynchronizationResult(IRatDocument document,
                                                                                 IReadOnlyCollection<string>
                                                                                     oldAnchorIds,
                                                                                 IReadOnlyCollection<string>
                                                                                     newAnchorIds)
        {
            return new SegmentTagsSynchronizationResult(oldAnchorIds, newAnchorIds, document);
        }

        /// <summary>
        /// Presenter-based overload that diffs the stored snapshot against the current presenters.
        /// </summary>
        private SegmentTagsSynchronizationResult GetSynchronizationResult(IRatDocument document,
                                                                          ISet<IAnchorPresenter> anchorPresenters)
        {
            return new SegmentTagsSynchronizationResult(_snapshotAnchors, anchorPresenters, document);
        }

        /// <summary>
        /// Among the soft-removed anchors that are about to be restored, returns those whose stored
        /// DocumentSegmentId is not the snapshot segment. Example: an anchor removed while in
        /// segment A, restored into snapshot segment B, is returned.
        /// </summary>
        private IReadOnlyCollection<string> GetRestoredAnchorsWithChangedDocumentSegmentIds(IRatDocument document,
                                                                                            SegmentTagsSynchronizationResult result)
        {
            return document.TagAnchors.GetSafeRemovedItems(result.RestoredAnchorIds)
                           .Where(a => a.DocumentSegmentId != _snapshotSegmentId)
                           .Select(a => a.Id)
                           .ToReadOnly();
        }

        private void ResolveDuplicates(IRatDocument document,
                                       Guid segmentId,
                                       IReadOnlyList<IAnchorPresenter> duplicatedAnchorPresenters)
        {
            // Returns immediately when there are no duplicated presenters, so no duplicator is
            // created.
            if (!duplicatedAnchorPresenters.Any())
            {
                return;
            }

            IEnumerable<ITagAnchor> replacedTagAnchors = Enumerable.Empty<ITagAnchor>();
            using (_anchorDuplicatorFactory(document))
            {
            }
            RemoveTupleLinks(document, replacedTagAnchors);
        }

        /// <summary>
        /// Soft-removes the anchors, their tags and the tags' footnotes, removes the tuples holding
        /// those tags with all their parent tuples, and returns the removed tags for calculation
        /// and taxonomy cleanup.
        /// </summary>
        private IReadOnlyCollection<IXbrlTag> Remove(IRatDocument document, IReadOnlyCollection<string> removedTagAnchorIds)
        {
            // Anchors are read before SafeRemoveRange so that their Tags lists can still be
            // collected.
            var removedAnchors = document.TagAnchors.GetAnchors(removedTagAnchorIds);
            document.TagAnchors.SafeRemoveRange(removedTagAnchorIds);

            var deletedTagIds = removedAnchors.SelectMany(a => a.Tags).ToList();
            // Tags are read before being soft-removed, so the returned collection still holds
            // them.
            var removedTags = document.XbrlTags.GetTags(deletedTagIds);
            document.XbrlTags.SafeRemoveRange(deletedTagIds);

            SafeRemoveAssociatedFootnotes(document, deletedTagIds);

            // The collected tuples are removed outright with RemoveRange, and any tags or tuples
            // that pointed at them are detached afterwards.
            var deletedTuples = GetDeletedTuples(deletedTagIds, document);
            document.XbrlTuples.RemoveRange(deletedTuples);
            RemoveTupleReferences(document, deletedTuples);

            return removedTags;
        }

        private static void SafeRemoveAssociatedFootnotes(IRatDocument document, IEnumerable<string> tagIds)
        {
            document.XbrlFootnotes.SafeRemoveRange(document.GetFootnoteIds(tagIds));
        }

        private IReadOnlyCollection<IXbrlTuple> GetDeletedTuples(List<string> deletedTagIds, IRatDocument document)
        {
            var deletedTags = document.XbrlTags.GetTags(deletedTagIds);
            // Distinct merges shared ancestors. Example: tags t1 and t2 both in tuple B, whose
            // parent is A, give A and B once each.
            return GetTupleIdsFromTags(deletedTags).SelectMany(tupId => GetAllLevelParentTuples(tupId, document))
                                                   .Distinct()
                                                   .ToList();
        }

        private IEnumerable<string> GetTupleIdsFromTags(IReadOnlyCollection<IXbrlTag> tags)
        {
            // A null or empty TupleRef means the tag is not inside a tuple, so it contributes no
            // tuple id.
            return tags.Where(tag => !String.IsNullOrEmpty(tag.TupleRef)).Select(tag => tag.TupleRef);
        }

        /// <summary>
        /// Walks up the TupleRef chain until it is empty, listing ancestors first. Example: C
        /// inside B inside A, where A has an empty TupleRef, yields A, B, C, and Union drops
        /// repeats.
        /// </summary>
        private IEnumerable<IXbrlTuple> GetAllLevelParentTuples(string tupleId, IRatDocument document)
        {
            if (string.IsNullOrEmpty(tupleId))
            {
                return Enumerable.Empty<IXbrlTuple>();
            }
            var tuple = document.XbrlTuples.Find(tupleId);
            return GetAllLevelParentTuples(tuple.TupleRef, document).Union(new[] { tuple });
        }

        /// <summary>
        /// Clears the link on tags first and then on tuples that referenced any removed tuple.
        /// </summary>
        private void RemoveTupleReferences(IRatDocument document, IReadOnlyCollection<IXbrlTuple> deletedTuples)
        {
            RemoveTupleReferencesFromTags(document, deletedTuples);
            RemoveTupleReferencesFromTuples(document, deletedTuples);
        }

        private void RemoveTupleReferencesFromTags(IRatDocument document, IReadOnlyCollection<IXbrlTuple> deletedTuples)
        {
            RemoveTupleLink(GetReferencingTags(document, deletedTuples));
        }

        private static IEnumerable<IXbrlTag> GetReferencingTags(IRatDocument document, IReadOnlyCollection<IXbrlTuple> tuples)
        {
            // Finds tags whose TupleRef equals the id of a given tuple.
            return tuples.SelectMany(t => document.XbrlTags.GetTagsByTupleRef(t.Id));
        }

        private void RemoveTupleReferencesFromTuples(IRatDocument document, IReadOnlyCollection<IXbrlTuple> deletedTuples)
        {
            RemoveTupleLink(GetReferencingTuples(document, deletedTuples));
        }

        /// <summary>
        /// The tags of the given anchors leave whatever tuples they were in.
        /// </summary>
        private static void RemoveTupleLinks(IRatDocument document, IEnumerable<ITagAnchor> tagAnchors)
        {
            RemoveTupleLink(document.XbrlTags.GetTags(tagAnchors.SelectMany(a => a.Tags)));
        }

        /// <summary>
        /// Detaching means an empty TupleRef and a TupleOrder of zero; both tags and tuples are
        /// passed in as display items.
        /// </summary>
        private static void RemoveTupleLink(IEnumerable<IXbrlDisplayItem> xbrlDisplayItems)
        {
            foreach (var item in xbrlDisplayItems)
            {
                item.TupleRef = string.Empty;
                item.TupleOrder = 0;
            }
        }

        private IEnumerable<IXbrlTuple> GetReferencingTuples(IRatDocument document, IReadOnlyCollection<IXbrlTuple> tuples)
        {
            // Finds child tuples whose TupleRef equals the id of a given tuple.
            return tuples.SelectMany(t => document.XbrlTuples.GetTuplesByTupleRef(t.Id));
        }

        /// <summary>
        /// Restores in dependency order: the anchors, then the tags those anchors list, then the
        /// footnotes those tags reference. Each item is moved into segmentId before it is restored,
        /// and the restored tags are returned. An empty id list returns an empty collection and
        /// touches nothing.
        /// </summary>
        private static IReadOnlyCollection<IXbrlTag> Restore(IRatDocument document,
                                            Guid segmentId,
                                            IReadOnlyCollection<string> restoredAnchorIds)
        {
            if (!restoredAnchorIds.Any())
            {
                return CollectionEx.Empty<IXbrlTag>();
            }
            var tags = RestoreTags(RestoreAnchors(restoredAnchorIds, document, segmentId), document, segmentId);
            RestoreFootnotes(tags, document, segmentId);
            return tags;
        }

        private static IEnumerable<ITagAnchor> RestoreAnchors(IReadOnlyCollection<string> restoredAnchorIds,
                                              IRatDocument document,
                                              Guid segmentId)
        {
            // The soft-removed anchors are read, and their segment rewritten, before Restore is
            // called on the same ids.
            var tagAnchors = document.TagAnchors.GetSafeRemovedItems(restoredAnchorIds);
            UpdateSegmentId(tagAnchors, segmentId);
            document.TagAnchors.Restore(restoredAnchorIds);
            return tagAnchors;
        }

        private static void UpdateSegmentId(IEnumerable<ITagAnchor> restoredAnchors, Guid segmentId)
        {
            foreach (var anchor in restoredAnchors)
            {
                anchor.DocumentSegmentId = segmentId;
            }
        }

        private static IReadOnlyCollection<IXbrlTag> RestoreTags(IEnumerable<ITagAnchor> tagAnchors,
                                              IRatDocument document,
                                              Guid segmentId)
        {
            // Materialized once because the list is used both to look up the removed tags and to
            // restore them.
            var allTags = tagAnchors.SelectMany(a => a.Tags).ToReadOnly();
            var tags = document.XbrlTags.GetSafeRemovedItems(allTags);
            UpdateSegmentId(tags, segmentId);
            document.XbrlTags.Restore(allTags);
            return tags;
        }

        private static void UpdateSegmentId(IEnumerable<IXbrlTag> tags, Guid segmentId)
        {
            foreach (var tag in tags)
            {
                tag.DocumentSegmentId = segmentId;
            }
        }

        private static void RestoreFootnotes(IEnumerable<IXbrlTag> tags, IRatDocument document, Guid segmentId)
        {
            var footnoteIds = GetFootnoteIds(tags);
            var footnotes = document.XbrlFootnotes.GetSafeRemovedItems(footnoteIds);

            UpdateSegmentId(footnotes, segmentId);
            document.XbrlFootnotes.Restore(footnoteIds);
        }
        private static IReadOnlyCollection<string> GetFootnoteIds(IEnumerable<IXbrlTag> tags)
        {
            // Choose keeps only the FootnoteId options that have a value, so tags without a
            // footnote contribute nothing.
            return tags.Select(t => t.FootnoteId).Choose().ToReadOnly();
        }

        private static void UpdateSegmentId(IEnumerable<IXbrlFootnote> footnotes, Guid segmentId)
        {
            foreach (var footnote in footnotes)
            {
                footnote.SegmentId = segmentId;
            }
        }

        /// <summary>
        /// Every key must name an existing anchor. Only manual, string-based anchors receive the
        /// text; other anchors keep their value.
        /// </summary>
        private static void UpdateManualTextAnchorValues(IRatDocument document,
                                                  IDictionary<string, string> valuesByAnchorId)
        {
            foreach (var anchorId in valuesByAnchorId.Keys)
            {
                var anchor = document.TagAnchors.Find(anchorId);
                if (IsManualTextDataObject(anchor.Data))
                {
                    UpdateValueIfMoreRecent(anchor, valuesByAnchorId[anchorId]);
                }
            }
        }

        /// <summary>
        /// Only DataTagAnnotationRangeStart presenters count, and their TagIdRef is used as the
        /// anchor id.
        /// </summary>
        private void UpdateManualTextAnchorValues(IRatDocument document, IEnumerable<IAnchorPresenter> anchorPresenters)
        {
            foreach (var anchorPresenter in anchorPresenters.OfType<DataTagAnnotationRangeStart>())
            {
                var anchor = document.TagAnchors.Find(anchorPresenter.TagIdRef);
                if (IsManualTextDataObject(anchor.Data))
                {
                    UpdateValueIfMoreRecent(anchorPresenter, anchor);
                }
            }
        }

        /// <summary>
        /// Both parts must hold: the adaptor type name equals the full name of ManualDataAdaptor,
        /// and the item type is string-based, so manually entered numeric values are never
        /// overwritten from text.
        /// </summary>
        private static bool IsManualTextDataObject(IGenericDataObject dataObject)
        {
            return dataObject.AdaptorType == typeof(ManualDataAdaptor).FullName &&
                   Common.Constants.XbrliItemTypeNames.IsStringBased(dataObject.Type);
        }

        private static void UpdateValueIfMoreRecent(ITagAnchor anchor, string currentValue)
        {
            if (currentValue == anchor.Data.Value)
            {
                return;
            }

            // No matter if anchor content is different from data value or data value is different from anchor content 
            // currentValue is more recent and should be considered the contentValue
            anchor.Data.Value = currentValue;
        }

        /// <summary>
        /// The range text of the presenter is the value compared with, and written into, the anchor
        /// data.
        /// </summary>
        private void UpdateValueIfMoreRecent(DataTagAnnotationRangeStart anchorPresenter, ITagAnchor anchor)
        {
            var currentValue = anchorPresenter.GetRangeText();
            if (currentValue != anchor.Data.Value)
            {
                // currentValue is more recent and should be considered the contentValue
                anchor.Data.Value = currentValue;
            }
        }

        /// <summary>
        /// Commits the tags, anchors, tuples and footnotes collections, in that order.
        /// </summary>
        private static void SaveChanges(IRatDocument document)
        {
            document.XbrlTags.SaveChanges();
            document.TagAnchors.SaveChanges();
            document.XbrlTuples.SaveChanges();
            document.XbrlFootnotes.SaveChanges();
        }

        /// <summary>
        /// Delegates to the taxonomy service so the document's taxonomy references match its tags
        /// as they are now.
        /// </summary>
        private void UpdateTaxonomyReferences(IRatDocument document)
        {
            _taxonomyService.UpdateTaxonomyReferencesInDocument(document);
        }

        /// <summary>
        /// Inside the sub-document update, each restored id with no tag anchor has its bookmark
        /// looked up by the anchor bookmark name derived from that id, then removed through the
        /// sub-document's bookmark collection.
        /// </summary>
        private static void RemoveAnchorBookmarksWithoutTagAnchor(IRatDocument document,
                                                           Document documentContent,
                                                           SegmentTagsSynchronizationResult result)
        {
            documentContent.UpdateCurrentSubDocument(sd =>
                                                     {
                                                         foreach (var anchorId in result.RestoredAnchorIds)
                                                         {
                                                             var anchor = document.TagAnchors.TryFind(anchorId);
                                                             if (anchor == null)
                                                             {
                                                                 var bookmark = documentContent.Bookmarks[BookmarkEx.GetAnchorBookmarkName(anchorId)];
                                                                 sd.Bookmarks.Remove(bookmark);
                                                             }
                                                         }
                                                     });
        }

        /// <summary>
        /// Skips the call when nothing was restored; otherwise refreshes the displayed values of
        /// the restored anchors in the current segment.
        /// </summary>
        private void UpdateValuesForRestoredTagAnchors(IRatDocument document,
                                                            Document documentContent,
                                                            SegmentTagsSynchronizationResult result)
        {
            if (result.RestoredAnchorIds.IsEmpty())
            {
                return;
            }

            _tagsUpdateService.UpdateDisplayValues(document,
                                                    documentContent,
                                                    document.CurrentSegment.SegmentId,
                                                    result.RestoredAnchorIds,
                                                    false);
        }

        private void ReassignTagAnchorIdsIfNeeded(IReadOnlyCollection<string> restoredAnchorsWithChangedDocumentSegmentIds)
        {
            if (restoredAnchorsWithChangedDocumentSegmentIds.Any())
            {

            }
        }
    }
}
