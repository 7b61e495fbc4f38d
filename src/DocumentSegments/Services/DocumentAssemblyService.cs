/*
 * Builds a single-section copy of a document from the segment hierarchy that the
 * permitted-hierarchy query returns, and deletes the tags that hang off given tag anchors.
 * AssembleDocumentFromSegments runs a fixed sequence. It reads the permitted hierarchy and
 * synchronizes bookmarks on the source, then clones it. It clears the anchor, footnote, tag and
 * tuple data of excluded segment items and replaces the segments with clones of the permitted
 * ones. It then inserts annotations, records orphaned anchors and merges everything into one root
 * section. Finally it adds automatic includes, drops tags whose anchors are gone, resolves
 * continuous-tag conflicts and reconciles the collections. Each step after cloning mutates the
 * repositories of that clone in place, so later steps depend on what earlier ones left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ServiceInfrastructure;
using Common;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Services.Interfaces;
using DocumentSegments.Services.Models;
using Data.Extensions;
using Tagging.Contracts;
using Common.DevExpressExtensions;
using SuccincT.Options;

namespace DocumentSegments.Services
{
    class DocumentAssemblyService : IDocumentAssemblyService
    {
        readonly IDocumentContentAssemblyService _documentContentAssemblyService;
        readonly IRatDocumentService _documentService;
        readonly IRaSegmentHierarchyService _segmentHierarchyService;
        readonly IRaPermittedSegmentHierarchyService _permittedSegmentHierarchyService;
        readonly IRaSegmentContentFactory _raSegmentContentFactory;
        readonly ISegmentItemTagAnnotationInsertionService _segmentItemTagAnnotationInsertionService;
        readonly ISegmentItemTagAnchorResolutionService _segmentItemTagAnchorResolutionService;
        readonly IContinuousTagConflictResolutionService _continuousTagConflictResolutionService;
        readonly IAutomaticIncludesExportService _automaticIncludesExportService;
        readonly ITagRelatedCollectionConsistencyService _tagRelatedCollectionConsistencyService;
        readonly ITupleRemovingService _tupleRemovingService;
        readonly IContext _context;

        public DocumentAssemblyService(
            IDocumentContentAssemblyService documentContentAssemblyService,
            IRatDocumentService documentService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRaPermittedSegmentHierarchyService permittedSegmentHierarchyService,
            IRaSegmentContentFactory raSegmentContentFactory,
            ISegmentItemTagAnnotationInsertionService segmentItemTagAnnotationInsertionService,
            ISegmentItemTagAnchorResolutionService segmentItemTagAnchorResolutionService,
            IContinuousTagConflictResolutionService continuousTagConflictResolutionService,
            IAutomaticIncludesExportService automaticIncludesExportService,
            ITagRelatedCollectionConsistencyService tagRelatedCollectionConsistencyService,
            ITupleRemovingService tupleRemovingService,
            IContext context)
        {
            // Each dependency is checked at construction, so a null argument throws here rather
            // than partway through an assembly run.
            Ensure.That(documentContentAssemblyService, nameof(documentContentAssemblyService)).IsNotNull();
            Ensure.That(documentService, nameof(documentService)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(permittedSegmentHierarchyService, nameof(permittedSegmentHierarchyService)).IsNotNull();
            Ensure.That(raSegmentContentFactory, nameof(raSegmentContentFactory)).IsNotNull();
            Ensure.That(segmentItemTagAnnotationInsertionService, nameof(segmentItemTagAnnotationInsertionService)).IsNotNull();
            Ensure.That(segmentItemTagAnchorResolutionService, nameof(segmentItemTagAnchorResolutionService)).IsNotNull();
            Ensure.That(continuousTagConflictResolutionService, nameof(continuousTagConflictResolutionService)).IsNotNull();
            Ensure.That(automaticIncludesExportService, nameof(automaticIncludesExportService)).IsNotNull();
            Ensure.That(tagRelatedCollectionConsistencyService, nameof(tagRelatedCollectionConsistencyService)).IsNotNull();
            Ensure.That(tupleRemovingService, nameof(tupleRemovingService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _documentContentAssemblyService = documentContentAssemblyService;
            _documentService = documentService;
            _segmentHierarchyService = segmentHierarchyService;
            _permittedSegmentHierarchyService = permittedSegmentHierarchyService;
            _raSegmentContentFactory = raSegmentContentFactory;
            _segmentItemTagAnnotationInsertionService = segmentItemTagAnnotationInsertionService;
            _segmentItemTagAnchorResolutionService = segmentItemTagAnchorResolutionService;
            _continuousTagConflictResolutionService = continuousTagConflictResolutionService;
            _automaticIncludesExportService = automaticIncludesExportService;
            _tagRelatedCollectionConsistencyService = tagRelatedCollectionConsistencyService;
            _tupleRemovingService = tupleRemovingService;
            _context = context;
        }

        public DocumentAssemblyResult AssembleDocumentFromSegments(
            IRatDocument document,
            bool shouldShowHiddenSectionContent = false)
        {
            // When shouldShowHiddenSectionContent is true, the hidden flags on these segment
            // objects are cleared first, so the check below can then succeed only when there are
            // no permitted segments at all.
            var (hierarchy, permittedSegmentItems, permittedSegments) =
                GetPermittedSegments(document, shouldShowHiddenSectionContent);

            // if all permitted segments are a part of the hidden section, return
            if (permittedSegments.All(segment => segment.ShouldBeIncludedInHiddenSection))
            {
                // All returns true for an empty sequence, so a hierarchy with no permitted
                // segments also lands here; the source document itself is returned, not a copy.
                return new DocumentAssemblyResult(
                    document,
                    AssembledDocumentStatus.AllSegmentsSuppressed);
            }

            // Runs on the source before CloneDocument, so the copy is taken after every segment's
            // bookmarks have been brought in line with its content.
            SynchronizeBookmarks(document);

            // Every later step works on this clone; document is not passed to any of them.
            var assembledDocument = _documentService.CloneDocument(document, false, false);

            // Must run before the hierarchy is replaced below, because the excluded ids are found
            // by comparing the clone's current hierarchy with the permitted items.
            RemoveAnchorsContentFromSuppressedSegmentItems(assembledDocument, permittedSegmentItems);

            UpdateDocumentSegmentsAccordingToPermittedSegments(assembledDocument, hierarchy, permittedSegments);

            InsertSegmentItemTagAnnotations(assembledDocument);

            // Collected while content still exists per segment; the merge on the next step clears
            // the segments, after which Find by segment id would no longer locate them.
            var orphanedTagAnchorContexts = GetOrphanedTagAnchorContexts(assembledDocument, permittedSegments);

            AddAssembledDocumentAsSingleSegment(assembledDocument, document, permittedSegments);

            AddAutomaticIncludes(assembledDocument);

            // Runs after merging and automatic includes, so any tag whose anchor was cleared
            // earlier (for example for an excluded item) is removed together with its footnotes
            // and tuples.
            RemoveOrphanedTags(assembledDocument);

            ResolveContinuousTagConflicts(assembledDocument, permittedSegments);

            _tagRelatedCollectionConsistencyService.Reconcile(assembledDocument);

            // Keeps only contexts whose anchor survived every step; if contexts name anchors A and
            // B but only A is still in TagAnchors, only A's context remains.
            var managedOrphanedTagAnchorContexts = orphanedTagAnchorContexts
                .IntersectBy(assembledDocument.TagAnchors.Items.Select(ta => ta.Id), c => c.TagAnchorId)
                .ToReadOnly();

            return managedOrphanedTagAnchorContexts.Any()
                ? new DocumentHavingOrphanedTagsAssemblyResult(assembledDocument, managedOrphanedTagAnchorContexts)
                : new DocumentAssemblyResult(assembledDocument, AssembledDocumentStatus.Success);
        }

        /// <summary>
        /// Tags are resolved through the anchors, so they are collected and removed before the
        /// anchors themselves are removed and saved.
        /// </summary>
        public void DeleteOrphanedTagsByAnchorIds(IRatDocument document, IReadOnlyCollection<string> tagAnchorIds)
        {
            // Materialized up front so the anchor lookups inside GetAssociatedTags run while every
            // anchor in tagAnchorIds is still present.
            var tags = tagAnchorIds
                .SelectMany(ai => GetAssociatedTags(document, ai))
                .ToReadOnly();

            RemoveTagsFromRepositories(document, tags);

            document.TagAnchors.RemoveRange(tagAnchorIds);
            document.TagAnchors.SaveChanges();
        }

        (IRaSegmentHierarchyRoot, IReadOnlyCollection<IRaSegmentItem>, IReadOnlyCollection<IRaSegment>)
            GetPermittedSegments(IRatDocument document, bool shouldShowHiddenSectionContent)
        {
            // The returned segment objects are the same ones later steps read
            // ShouldBeIncludedInHiddenSection from, so the reset below affects the whole run.
            var hierarchy = GetPermittedSegmentHierarchy(document);
            var permittedSegmentItems = hierarchy.GetSegmentItems();
            var permittedSegments = permittedSegmentItems.OfType<IRaSegment>().ToReadOnly();

            if (shouldShowHiddenSectionContent)
            {
                foreach (var segment in permittedSegments)
                {
                    segment.ShouldBeIncludedInHiddenSection = false;
                }
            }

            return (hierarchy, permittedSegmentItems, permittedSegments);
        }

        IRaSegmentHierarchyRoot GetPermittedSegmentHierarchy(IRatDocument document) =>
            _permittedSegmentHierarchyService
                .Execute(new GetPermittedSegmentHierarchyQuery(document.Id));

        void SynchronizeBookmarks(IRatDocument document)
        {
            // The loop runs inside the context's Invoke; each segment's NewContent is synchronized
            // under its own SegmentId.
            _context.Invoke(() =>
            {
                foreach (var content in document.DocumentSegments.GetAllSegments())
                {
                    document.SynchronizeBookmarksWithSegmentContent(
                        content.NewContent,
                        content.SegmentId);
                }
            });
        }

        /// <summary>
        /// Clears four repositories per excluded id and saves each one once after the loop, so all
        /// clears are persisted together rather than per id.
        /// </summary>
        static void RemoveAnchorsContentFromSuppressedSegmentItems(
            IRatDocument document,
            IEnumerable<IRaSegmentItem> permittedSegmentItems)
        {
            foreach (var id in GetSuppressedSegmentItemIds(document, permittedSegmentItems))
            {
                document.TagAnchors.ClearDocumentSegment(id);
                document.XbrlFootnotes.ClearDocumentSegment(id);
                document.XbrlTags.ClearDocumentSegment(id);
                document.XbrlTuples.ClearDocumentSegment(id);
            }

            document.TagAnchors.SaveChanges();
            document.XbrlFootnotes.SaveChanges();
            document.XbrlTags.SaveChanges();
            document.XbrlTuples.SaveChanges();
        }

        /// <summary>
        /// Items in the document's hierarchy minus permitted ids; with hierarchy items {A, B, C}
        /// and permitted {A, C} this yields B. Except also drops duplicate ids.
        /// </summary>
        static IEnumerable<Guid> GetSuppressedSegmentItemIds(
            IDocumentSegmentsContainer document,
            IEnumerable<IRaSegmentItem> permittedSegmentItems) =>
            document.DocumentSegments.SegmentHierarchy.Root.GetSegmentItems().Select(si => si.Id)
                .Except(permittedSegmentItems.Select(psi => psi.Id));

        void UpdateDocumentSegmentsAccordingToPermittedSegments(
            IDocumentSegmentsContainer document,
            IRaSegmentHierarchyRoot permittedSegmentHierarchy,
            IEnumerable<IRaSegment> permittedSegments)
        {
            // Cloning reads each segment through Find on the same DocumentSegments, so it has to
            // finish before Clear empties that collection.
            var clonedPermittedSegments = ClonePermittedSegmentContents(permittedSegments, document);

            document.DocumentSegments.Clear();
            document.DocumentSegments.AddRange(clonedPermittedSegments);
            document.DocumentSegments.SegmentHierarchy = new RaSegmentHierarchy(permittedSegmentHierarchy);
        }

        IEnumerable<IRaSegmentContent> ClonePermittedSegmentContents(
            IEnumerable<IRaSegment> permittedSegments,
            IDocumentSegmentsContainer document)
        {
            // The result is assigned inside the Invoke callback; ToReadOnly materializes the
            // clones during that call rather than on later enumeration.
            var clonedPermittedSegments = Enumerable.Empty<IRaSegmentContent>();

            _context.Invoke(() =>
            {
                clonedPermittedSegments = permittedSegments
                    .Select(s => _raSegmentContentFactory.Clone(document.DocumentSegments.Find(s.Id)))
                    .ToReadOnly();
            });

            return clonedPermittedSegments;
        }

        void InsertSegmentItemTagAnnotations(IRatDocument document)
        {
            _segmentItemTagAnnotationInsertionService.InsertSegmentItemTagAnnotations(document);
        }

        IReadOnlyCollection<OrphanedTagAnchorContext> GetOrphanedTagAnchorContexts(
            IRatDocument document,
            IEnumerable<IRaSegment> segments)
        {
            return segments
                .SelectMany(s => GetOrphanedTagAnchorContexts(document, s))
                .ToReadOnly();
        }

        IEnumerable<OrphanedTagAnchorContext> GetOrphanedTagAnchorContexts(
            IRatDocument document,
            IRaSegment segment)
        {
            // The assembled document must still hold per-segment content here; a segment id with
            // no content would leave content null for the bookmark scan.
            var content = document.DocumentSegments.Find(segment.Id);

            var segmentFullName = _segmentHierarchyService.Execute(
                new GetSegmentItemFullNameQuery(document.Id, segment.Id));

            var segmentTagAnnotationIds = GetSegmentTagAnnotationIds(content);

            // An anchor counts as orphaned when it belongs to the segment, no anchor bookmark in
            // the segment's content refers to it, and it has at least one tag. With anchors {a1,
            // a2, a3}, a bookmark only for a1 and tags only on a2, just a2 is reported.
            return document.TagAnchors
                .GetAnchorIdsByDocumentSegmentId(segment.Id)
                .Where(tai => !segmentTagAnnotationIds.Contains(tai) && document.TagAnchors.Find(tai).Tags.Any())
                .Select(tai => new OrphanedTagAnchorContext(tai, segmentFullName));
        }

        /// <summary>
        /// Only bookmarks recognized as anchor bookmarks count; the set gives constant-time
        /// Contains checks in the filter above.
        /// </summary>
        static ISet<string> GetSegmentTagAnnotationIds(IRaSegmentContent segmentContent)
        {
            return Enumerable.ToHashSet(segmentContent.NewContent.Bookmarks
                .Where(b => b.IsAnchorBookmark())
                .Select(b => b.GetTagAnchorId()));
        }

        void AddAssembledDocumentAsSingleSegment(
            IRatDocument assembledDocument,
            IRatDocument sourceDocument,
            IReadOnlyCollection<IRaSegment> permittedSegments)
        {
            // Tag anchor values are assigned while the per-segment contents still exist; only
            // afterwards are the segments cleared and the combined content stored under a new
            // root.
            var assembledContent = _documentContentAssemblyService.AssembleSegments(assembledDocument, permittedSegments);

            AssignValuesToSegmentItemTagAnchors(assembledContent, assembledDocument, sourceDocument, permittedSegments);

            assembledDocument.DocumentSegments.Clear();

            AddSegmentToRepository(assembledContent, assembledDocument);
        }

        void AssignValuesToSegmentItemTagAnchors(
            Document assembledContent,
            IRatDocument assembledDocument,
            IRatDocument sourceDocument,
            IEnumerable<IRaSegment> permittedSegments)
        {
            // Contents of hidden segments are passed alongside the combined content; this lazy
            // query is materialized by ToReadOnly below, before the segments are cleared.
            var hiddenSegmentContents = permittedSegments
                .Where(s => s.ShouldBeIncludedInHiddenSection)
                .Select(s => assembledDocument.DocumentSegments.Find(s.Id).NewContent);

            _segmentItemTagAnchorResolutionService
                .AssignValuesToSegmentItemTagAnchors(assembledDocument, sourceDocument,
                    assembledContent.Yield().Concat(hiddenSegmentContents).ToReadOnly());
        }

        void AddSegmentToRepository(Document sourceContent, IRatDocument dest)
        {
            // A fresh id is registered as a root section in the hierarchy first; the content is
            // then added under that same id so the two match.
            var destinationRootSegmentId = Guid.NewGuid();

            _segmentHierarchyService.Execute(
                new AddNewRootSegmentWithoutContentCommand(
                    dest.Id,
                    destinationRootSegmentId,
                    SegmentType.Section));

            dest.DocumentSegments.Add(new RaSegmentContent(destinationRootSegmentId, sourceContent));
        }

        void AddAutomaticIncludes(IRatDocument document)
        {
            _automaticIncludesExportService.InsertAutomaticIncludes(document);
        }

        void RemoveOrphanedTags(IRatDocument document)
        {
            // A tag is orphaned here when its AnchorId is not found among the document's tag
            // anchors.
            var tags = document.XbrlTags.Items
                .Where(f => !document.TagAnchors.Contains(f.AnchorId))
                .ToReadOnly();

            RemoveTagsFromRepositories(document, tags);
        }

        void RemoveTagsFromRepositories(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags)
        {
            // An empty list returns early, so no repository is saved.
            if (tags.IsEmpty())
                return;

            // Choose keeps only the footnote ids that are present. Footnotes and tuples are
            // removed before the tags that refer to them.
            document.XbrlFootnotes.RemoveRange(tags.Select(t => t.FootnoteId).Choose());
            document.XbrlFootnotes.SaveChanges();

            _tupleRemovingService.RemoveTuples(document, GetAssociatedTuples(document, tags));

            document.XbrlTags.RemoveRange(tags);
            document.XbrlTags.SaveChanges();
        }

        /// <summary>
        /// Only tags with a tuple reference contribute; each reference is looked up once per tag,
        /// so two tags sharing a tuple yield it twice.
        /// </summary>
        static IReadOnlyCollection<IXbrlTuple> GetAssociatedTuples(
            IRatDocument document,
            IEnumerable<IXbrlTag> tags) =>
            tags.Where(t => t.HasTupleRef)
                .Select(t => document.XbrlTuples.Find(t.TupleRef)).ToReadOnly();

        void ResolveContinuousTagConflicts(IRatDocument document, IEnumerable<IRaSegment> permittedSegments)
        {
            // The ids of the hidden segments are passed as a set, so the resolver can tell hidden
            // segments apart from the visible ones.
            var hiddenSegments = Enumerable.ToHashSet(permittedSegments
                .Where(s => s.ShouldBeIncludedInHiddenSection)
                .Select(s => s.Id));

            _continuousTagConflictResolutionService
                .ResolveConflicts(document, hiddenSegments);
        }

        static IEnumerable<IXbrlTag> GetAssociatedTags(IRatDocument document, string tagAnchorId)
        {
            // The anchor's Tags collection is resolved into tag objects through the tag
            // repository.
            var tagAnchor = document.TagAnchors.Find(tagAnchorId);
            return document.XbrlTags.GetTags(tagAnchor.Tags);
        }
    }
}
