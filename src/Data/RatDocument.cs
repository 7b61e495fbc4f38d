/*
 * Holds one document's state and routes its work to injected repositories for table references and
 * cells, tag anchors, bookmarks, XBRL tags, tuples, footnotes, typed domain items and segments.
 * The class keeps the links between these repositories consistent: table cells point to anchors,
 * anchors list tag ids, and rich-text annotations in segment content refer back to anchors.
 * EnsureValidDataModel strips annotations and tag ids that no longer match the repositories.
 * RemoveTable and RemoveAllNonReportableItems delete cells, anchors and tags together and then
 * save each repository. TableCellReferenceCache must be rebuilt with ConstructTableCache before
 * lookups, and RemoveTable keeps it in step.
 */
using Common;
using EnsureThat;
using log4net;
using Prism.Events;
using SuccincT.Options;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Documents.Model;
using Common.Collections;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data.Events;
using Data.DocumentSegments;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DevExpress.XtraRichEdit.API.Native;
using TaxonomyData;

namespace Data
{
    public class RatDocument : NotifyPropertyChanged, IRatDocument
    {
        #region Private Data Members
        /// <summary>
        /// Used only for the debug trace written by EnsureValidDataModel.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RatDocument));

        private string _formatCulture;
        private bool _isTrackChangesOn;
        private string _title;
        private ObservableCollection<XbrlPeriod> _periods = new ObservableCollection<XbrlPeriod>();
        private bool _isDirty;
        private bool _isDpmDocument;
        private Data.DocumentSegments.IRaSegmentContent _currentSegment;
        /// <summary>
        /// Starts as true, so a document that has never refreshed its links reports success.
        /// </summary>
        private bool _isRefreshLinksSuccessful = true;
        private bool _isLocked;
        #endregion

        /// <summary>
        /// Every repository is required; each Ensure check throws before any field is set, so a
        /// half-built document never exists.
        /// </summary>
        public RatDocument(
            ITableReferencesRepository tableReferences,
            ITableCellsRepository tableCells,
            ITagAnchorsRepository tagAnchors,
            IContentBookmarkRepository inMemoryContentBookmarksRepository,
            IAnchorBookmarkRepository inMemoryAnchorBookmarksRepository,
            ISuppressionBookmarksRepository inMemorySuppressionBookmarksRepository,
            IXbrlTagsRepository xbrlTags,
            ITypedDomainItemsRepository typedDomainItems,
            IDocumentSegmentsRepository documentSegments,
            ICustomValidationRulesRepository customValidationRules,
            IXbrlTuplesRepository xbrlTuples,
            ITaxonomyReferencesRepository taxonomyReferences,
            IXbrlFootnotesRepository xbrlFootnotes
        )
        {
            Ensure.That(tableReferences, "tableReferences").IsNotNull();
            Ensure.That(tableCells, "tableCells").IsNotNull();
            Ensure.That(tagAnchors, "tagAnchors").IsNotNull();
            Ensure.That(inMemoryContentBookmarksRepository, "inMemoryContentBookmarksRepository").IsNotNull();
            Ensure.That(inMemoryAnchorBookmarksRepository, "inMemoryAnchorBookmarksRepository").IsNotNull();
            Ensure.That(inMemorySuppressionBookmarksRepository, "inMemorySuppressionBookmarksRepository").IsNotNull();
            Ensure.That(xbrlTags, "xbrlTags").IsNotNull();
            Ensure.That(typedDomainItems, "typedDomainItems").IsNotNull();
            Ensure.That(documentSegments, "documentSegments").IsNotNull();
            Ensure.That(customValidationRules, "customValidationRules").IsNotNull();
            Ensure.That(xbrlTuples, "xbrlTuples").IsNotNull();
            Ensure.That(taxonomyReferences, "taxonomyReferences").IsNotNull();
            Ensure.That(xbrlFootnotes, "xbrlFootnotes").IsNotNull();
        
            TableReferences = tableReferences;
            TagAnchors = tagAnchors;
            ContentBookmarks = inMemoryContentBookmarksRepository;
            AnchorBookmarks = inMemoryAnchorBookmarksRepository;
            SuppressionBookmarks = inMemorySuppressionBookmarksRepository;
            
            XbrlTags = xbrlTags;
            TableCells = tableCells;
            TypedDomainItems = typedDomainItems;
            DocumentSegments = documentSegments;
            CustomValidationRules = customValidationRules;
            XbrlTuples = xbrlTuples;
            TaxonomyReferences = taxonomyReferences;
            XbrlFootnotes = xbrlFootnotes;

            // Runs last because the handler reads TypedDomainItems, which must already be
            // assigned.
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // Uses the WPF weak event manager, so the repository's subscription does not keep this
            // document alive.
            CollectionChangedEventManager.AddHandler(TypedDomainItems, OnTypedDomainItemsCollectionChanged);
        }
        #region Properties

        /// <summary>
        /// A fresh identity for each instance that never changes; it is the key carried by the
        /// events this class raises.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// A new value for each document by default, but settable so a loaded document can restore
        /// its stored template id.
        /// </summary>
        public Guid TemplateId { get; set; } = Guid.NewGuid();
        public Guid? TemplateReferenceId { get; set; }

        public string TemplateReferencePath
        {
            get { return _templateReferencePath; }
            set
            {
                // The event fires only when SetValue returns true, so assigning the same path
                // again raises nothing.
                if (!SetValue(ref _templateReferencePath, value))
                {
                    return;
                }

                DomainEvents.Raise(new CurrentDocumentTemplateReferencePathChangedEvent(Id));
            }
        }

        public DocumentType Type { get; set; }
        public ITaxonomyReferencesRepository TaxonomyReferences { get; }
        public IXbrlFootnotesRepository XbrlFootnotes { get; }

        public IRaSegmentContent CurrentSegment
        {
            get
            {
                // With no explicit segment chosen, this falls back to the first segment; First
                // throws InvalidOperationException if the repository holds none.
                return _currentSegment ?? DocumentSegments.GetAllSegments().First();
            }
            set
            {
                // Null is rejected, so the fallback to the first segment applies only until a
                // segment is first set.
                Ensure.That(value, "CurrentSegment").IsNotNull();
                SetValue(ref _currentSegment, value);
            }
        }

        public TaggingMode TaggingMode { get; set; }

        public bool IsDPMDocument
        {
            get
            {
                return _isDpmDocument;
            }
            set
            {
                // There is no equality check and no change notification here; every assignment,
                // even of the same value, calls OptimizeFor again with fixed format for true and
                // free format for false.
                _isDpmDocument = value;
                XbrlTags.OptimizeFor(value ? RatDocumentType.FixedFormat : RatDocumentType.FreeFormat);
            }
        }
        public ICustomValidationRulesRepository CustomValidationRules { get; }


        public string FormatCulture
        {
            get { return _formatCulture; }
            set
            {
                if (!SetValue(ref _formatCulture, value))
                {
                    return;
                }

                // FormatCultureInfo is refreshed only when the culture string actually changes, so
                // the two values stay paired.
                FormatCultureInfo = CultureInfoCache.Get(_formatCulture);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value", Justification = "Used in the header template")]
        public CultureInfo FormatCultureInfo { get; private set; }

        public IAuthorSettings AuthorSettings { get; set; } = new AuthorSettings();

        public bool IsTrackChangesOn
        {
            get { return _isTrackChangesOn; }
            set
            {
                if (value.Equals(_isTrackChangesOn))
                {
                    return;
                }

                _isTrackChangesOn = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                {
                    return;
                }

                _title = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<XbrlPeriod> Periods
        {
            get { return _periods; }
            set
            {
                if (Equals(value, _periods))
                {
                    return;
                }
                _periods = value;
                OnPropertyChanged();
            }
        }

        public DateTime? ReportDate { get; set; }
        public PeriodsMode? PeriodsMode { get; set; }
        public Frequency? Frequency { get; set; }
        public int? ComparativePeriodsCount { get; set; }

        public bool IsBasedOnTemplate
        {
            // True whenever a template id is recorded, unlike IsLinkedToTemplate, which depends on
            // the template path.
            get { return TemplateReferenceId.HasValue; }
        }

        public ITableSettings TableSettings { get; set; } = new TableSettings();

        public ICollection<NamespaceReference> XmlNamespaces { get; set; } = new List<NamespaceReference>();
        public ITableReferencesRepository TableReferences { get; }

        public int FixedFormatTaxonomyParsingVersion { get; set; }

        public bool RequiresAllInlineTagsUpdateOnLoad { get; set; }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                SetValue(ref _isDirty, value);
            }
        }

        public bool IsRefreshLinksSuccessful
        {
            get { return _isRefreshLinksSuccessful; }
            set
            {
                SetValue(ref _isRefreshLinksSuccessful, value);
            }
        }

        public IContentBookmarkRepository ContentBookmarks { get; }
        public IAnchorBookmarkRepository AnchorBookmarks { get; }
        public ISuppressionBookmarksRepository SuppressionBookmarks { get; }
        public ITagAnchorsRepository TagAnchors { get; }
        public ITableCellsRepository TableCells { get; }
        public IXbrlTagsRepository XbrlTags { get; }
        public IXbrlTuplesRepository XbrlTuples { get; }
        public ITypedDomainItemsRepository TypedDomainItems { get; }

        /// <summary>
        /// Builds a new read-only snapshot on each get; OnTypedDomainItemsCollectionChanged raises
        /// a change for this name so bound views fetch it again.
        /// </summary>
        public IReadOnlyCollection<ITypedDomainItem> TypedDomainMembers
        {
            get { return TypedDomainItems.Items.ToReadOnly(); }
        }
        public IDocumentSegmentsRepository DocumentSegments { get; }
        public IRepository<IGenericDataConnection> Connections { get; set; } = new GenericInMemoryRepository<IGenericDataConnection>();
        public string FilePath { get; set; } = string.Empty;
        public IRepository<MappingTable> MappingTables { get; } = new GenericInMemoryRepository<MappingTable>();

        /// <summary>
        /// Maps table code to a map from cell reference code to that cell's anchor.
        /// ConstructTableCache fills it, and RemoveTable prunes it.
        /// </summary>
        public IDictionary<string, IDictionary<string, ITagAnchor>> TableCellReferenceCache { get; } = new Dictionary<string, IDictionary<string, ITagAnchor>>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Property can be unbound.")]
        public string TableRulesExclusionList { get; set; } = string.Empty;

        public bool IsLinkedToTemplate
        {
            // The backing field starts as an empty string, so a new document is not linked until a
            // path is set.
            get { return !string.IsNullOrEmpty(TemplateReferencePath); }
        }

        public XbrlUnit DefaultCurrency
        {
            get
            {
                // Returns the first non-divided currency unit whose numerator matches the author's
                // default currency unit, or null when no unit matches.
                return Units.FirstOrDefault(u =>
                    u.Numerator.Type == MeasureType.Currency
                    && !u.IsDivide
                    && u.Numerator.Value == AuthorSettings.DefaultCurrencyUnit);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Collection can be modified after the remove of the current ones from the repository.")]
        public ObservableCollection<TagContext> Contexts { get; set; } = new ObservableCollection<TagContext>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Collection can be modified after the remove of the current ones from the repository.")]
        public ObservableCollection<XbrlEntity> Entities { get; set; } = new ObservableCollection<XbrlEntity>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Collection can be modified after the remove of the current ones from the repository.")]
        public ObservableCollection<XbrlUnit> Units { get; set; } = new ObservableCollection<XbrlUnit>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Collection can be modified after the remove of the current ones from the repository.")]
        public ICollection<Guid> PositiveFilingIndicators { get; } = new List<Guid>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Collection can be modified after the remove of the current ones from the repository.")]
        public ICollection<Guid> NegativeFilingIndicators { get; } = new List<Guid>();

        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                // The lock event is raised only on a real change, and it carries the document
                // itself.
                if (!SetValue(ref _isLocked, value))
                {
                    return;
                }

                DomainEvents.Raise(new DocumentLockChangedEvent(this));
            }
        }
        /// <summary>
        /// FilePath defaults to an empty string, so a new document counts as unsaved until a
        /// non-blank path is set.
        /// </summary>
        public bool IsSaved { get { return !string.IsNullOrWhiteSpace(FilePath); } }
        public bool IsLoadedToEditor { get; set; }

        public bool IsLegacyExtensionsDocument { get; set; }

        #endregion        
        #region Public Methods

        public void ConstructTableCache()
        {
            // Rebuilt from scratch; any earlier entries are discarded first.
            TableCellReferenceCache.Clear();
            foreach (var table in TableReferences.GetAllTableReferences())
            {
                var cellsByTableId = TableCells.GetCellsByTableId(table.ReferenceId);
                // ToDictionary throws if two cells of one table share a CellReferenceCode.
                var tableCells = cellsByTableId.ToDictionary(c => c.CellReferenceCode, c => c.Anchor);

                IDictionary<string, ITagAnchor> referenceTableCells;
                // Several table references can share a TableCode. For example, references A and B
                // both coded T1: A's cells create the entry and B adds only cell codes that A
                // lacks, so the first reference wins on a clash.
                if (!TableCellReferenceCache.TryGetValue(table.TableCode, out referenceTableCells))
                {
                    TableCellReferenceCache.Add(table.TableCode, tableCells);
                }
                else
                {
                    foreach (var tableCell in tableCells)
                    {
                        if (!referenceTableCells.ContainsKey(tableCell.Key))
                        {
                            referenceTableCells.Add(tableCell.Key, tableCell.Value);
                        }
                    }
                }
            }
        }

        public IReadOnlyCollection<string> GetReferences(IAnchorPresenter tagInterface)
        {
            var references = new List<string>();
            // Returns a new list that copies the anchor's tag ids, or an empty list when no anchor
            // has the presenter's TagIdRef.
            ITagAnchor anchor = TagAnchors.TryFind(tagInterface.TagIdRef);
            if (anchor != null)
            {
                references.AddRange(anchor.Tags);
            }

            return references;
        }

        public IGenericDataObject GetTagAnchorData(string anchorId)
        {
            // Returns null both when the anchor is missing and when it has no data.
            return TagAnchors.TryFind(anchorId)?.Data;
        }

        public IReadOnlyCollection<string> GetFootnoteIds(IEnumerable<string> tagIds)
        {
            return XbrlTags.GetFacts(tagIds)
                .Select(t => t.FootnoteId)
                .Choose()  // Redirect to nonNull values only.
                .ToReadOnly(); // As required by Domain Model
        }

        public bool IsTagAnchorWithNullData(string anchorId)
        {
            // True for a missing anchor, missing data, or a null or empty value; callers cannot
            // tell these cases apart.
            var data = GetTagAnchorData(anchorId)?.Value;
            return string.IsNullOrEmpty(data);
        }

        public bool TagAnchorEventsDisabled { get; private set; }

        public void SuspendTagAnchorEvents()
        {
            TagAnchorEventsDisabled = true;
            // Flags only the cells present now; a cell added after this call does not get the
            // suspended flag from here.
            foreach (ITableDataCellItem item in TableCells.Items)
            {
                item.IsTagAnchorEventsSuspended = true;
            }
        }

        public void ResumeTagAnchorEvents()
        {
            // Clears the flag on the cells present now, mirroring SuspendTagAnchorEvents.
            TagAnchorEventsDisabled = false;
            foreach (ITableDataCellItem item in TableCells.Items)
            {
                item.IsTagAnchorEventsSuspended = false;
            }
        }

        public bool IsDocumentLoadedInUi(Document segmentContent, Guid segmentId)
        {
            // The casts to object force a reference comparison, so only the very same document
            // instance counts as loaded, not an equal copy.
            return (object)DocumentSegments.Find(segmentId).NewContent == (object)segmentContent;
            // If the document is already loaded in the UI, then the NewContent will hold the
            // DevExpress Document while the segment in the document has the RadDocument of the segment
        }

        public bool HasLegacyExtensionNamespaceIssue()
        {
            // A tag counts as legacy when its extension node id starts with the current extension
            // namespace followed by two slashes.
            string legacyNamespacePrefix = AuthorSettings.GetExtensionNamespaceOrDefault() + @"//";
            // Tags with no extension node id count as false through the null-coalescing fallback.
            return XbrlTags.Items.Any(t => t.ExtensionSectionNodeId?.StartsWith(legacyNamespacePrefix) ?? false);
        }

        public IReadOnlyCollection<string> EnsureValidDataModel(bool isDelete)
        {
            return EnsureValidDataModel(isDelete, null);
        }

        public IReadOnlyCollection<string> EnsureValidDataModel(bool isDelete, RadDocument headerDocument)
        {
            // Fixed-format documents skip all annotation repair and return no dirty anchors.
            if (IsDPMDocument)
            {
                return CollectionEx.Empty<string>();
            }

            Log.DebugFormat("EnsureValidDataModel - Start");

            // To accommodate the paste scenario
            // We need to ensure that pasting between two rulesets should not lead to an infinite loop
            // Moreover, even if a change is by pasting in the ruleset, we also want to ensure that if
            // the rule set and control header are in sync. For this to happen, we need to return a list of all
            // the anchors
            var dirtyAnchorIdCollection = new List<string>();

            // A snapshot of the anchor ids taken once, before any segment is processed; anchors
            // added later are seen only through the dirty list.
            var tagAnchorsDataIdCollection = TagAnchors.GetAllAnchorIds();

            foreach (var segment in DocumentSegments.GetAllSegments())
            {
                // The list is taken once per segment and reused by the dangling-tag removal below.
                var danglingAnnotationStarts = segment.Content.EnumerateAllChildrenOfType<DataTagAnnotationRangeStart>().ToList();

                foreach (var annotation in danglingAnnotationStarts)
                {
                    // Each annotation's root document is measured and arranged before the tree is
                    // changed, so the layout invalidation after a removal has boxes to act on.
                    annotation.GetRootDocument().EnsureDocumentMeasuredAndArranged();
                }

                // To ensure that pasting doesn't lead to infinite loop
                // we first generate a list of anchor ids, pasting from which should be avoided
                if (!isDelete)
                {
                    // We will use this list while generating a list of anchorids, pasting from which needs to be excluded
                    var updateAnchorIdsList = tagAnchorsDataIdCollection.ToHashSet();
                    // Anchor refs collected from earlier segments' header pass also count as
                    // known, so their annotations in this segment are not stripped.
                    if (dirtyAnchorIdCollection.Count > 0)
                    {
                        updateAnchorIdsList.AddRange(dirtyAnchorIdCollection);
                    }

                    // To solve the document corruption that results from a paste where the tagged value is copied
                    // but no longer exists in the TagAnchors Collection
                    // we need to remove dangling richtext.

                    // first transverse through the richtext with datatag annotations to see which ones are dangling
                    var danglingRichtext = danglingAnnotationStarts.Where(annotation => !updateAnchorIdsList.Contains(annotation.TagIdRef));
                    // Only annotations whose TagIdRef is in neither the repository snapshot nor
                    // the dirty list are removed, and only when they sit directly in a Block.
                    foreach (var item in danglingRichtext)
                    {
                        // Now Remove the annotations from the richtext
                        if (item.Parent is Block)
                        {
                            // The parent is held in a local so layout is invalidated on the block
                            // the child was detached from.
                            var itemParent= item.Parent;
                            (item.Parent as Block).Children.Remove(item);
                            ((Block)itemParent).InvalidateAssociatedBoxesLayout();
                        }
                    }
                }

                // Enumerated after the dangling data-tag starts are gone, so removed starts are
                // not counted as unmatched here.
                var annotationRangeStarts = segment.Content.EnumerateAllChildrenOfType<AnnotationRangeStart>().ToList();
                var annotationRangeEnds = segment.Content.EnumerateAllChildrenOfType<AnnotationRangeEnd>().ToList();

                var listOfStart = annotationRangeStarts.ToList();
                var listOfEnd = annotationRangeEnds.ToList();

                // Ids are compared as sets. For example, starts {3, 5} and ends {3, 7} make 5 an
                // unmatched start and 7 an unmatched end, and both ids are removed below.
                var listOfEndIds = listOfEnd.Select(se => se.AnnotationID).ToHashSet();
                var listOfStartIds = listOfStart.Select(se => se.AnnotationID).ToHashSet();

                var listOfCommentIds = new List<int>();
                var comemntRangeStartcount = segment.Content.EnumerateAllChildrenOfType<CommentRangeStart>().Count();
                var comemntRangeEndCount = segment.Content.EnumerateAllChildrenOfType<CommentRangeEnd>().Count();
                Log.DebugFormat("EnsureValidDataModel - CommentRangeStart Count = {0}", comemntRangeStartcount);
                Log.DebugFormat("EnsureValidDataModel - CommentRangeEnd- Count = {0}", comemntRangeEndCount);

                // Every start with no matching end is collected, whatever its type; comment starts
                // are only logged separately.
                foreach (var start in listOfStart.Where(start => !listOfEndIds.Contains(start.AnnotationID)))
                {
                    if (start.GetType() == typeof(CommentRangeStart))
                    {
                        Log.DebugFormat("EnsureValidDataModel - CommentRangeStart- AnnotaionID {0}", start.AnnotationID);
                    }
                    listOfCommentIds.Add(start.AnnotationID);
                }

                var listOfIdsToRemove = new List<int>();

                foreach (var end in listOfEnd.Where(end => !listOfStartIds.Contains(end.AnnotationID)))
                {
                    if (end.GetType() == typeof(CommentRangeEnd))
                    {
                        Log.DebugFormat("EnsureValidDataModel - CommentRangeEnd- AnnotaionID {0}", end.AnnotationID);
                    }
                    listOfIdsToRemove.Add(end.AnnotationID);
                }

                // Union drops duplicate ids, so each id is handled once.
                foreach (var idToRemove in listOfCommentIds.Union(listOfIdsToRemove))
                {
                    // The tree is enumerated again for each id because earlier passes have already
                    // removed markers.
                    var allMarkers = segment.Content.EnumerateAllChildrenOfType<AnnotationMarkerBase>();

                    // ToList copies the matches before removal, so the children collection is not
                    // changed while it is being enumerated.
                    foreach (var marker in allMarkers.Where(m => m.AnnotationID == idToRemove).ToList())
                    {
                        if (marker.Parent is Block)
                        {
                            var markerParent= marker.Parent;
                            (marker.Parent as Block).Children.Remove(marker);
                            ((Block)markerParent).InvalidateAssociatedBoxesLayout();
                            if (marker.GetType() == typeof(CommentRangeEnd))
                            {
                                Log.DebugFormat("EnsureValidDataModel - Comment End Removed- AnnotaionID {0}", marker.AnnotationID);
                            }
                            if (marker.GetType() == typeof(CommentRangeStart))
                            {
                                Log.DebugFormat("EnsureValidDataModel - Comment Start Removed- AnnotaionID {0}", marker.AnnotationID);
                            }
                        }
                    }
                }

                // Runs only when a header document is passed, that is, through the two-argument
                // overload.
                if (headerDocument != null)
                {
                    // if the document is loaded in the UI, we need to further delete the dangling tags
                    // and also keep the anchor IDs in sync

                    var tagAnchorFrmUi = segment.Content.EnumerateAllChildrenOfType<DataTagAnnotationRangeStart>(null, true).Select(annotation => annotation.AnchorRef).ToList();
                    // The anchors referenced by this segment's data-tag annotations lose all their
                    // tag ids, and those tags are removed from the repository and saved at once.
                    var anchorCollection = TagAnchors.GetAnchors(tagAnchorFrmUi);

                    var tagsAssociatedFrmUi = new List<string>();
                    foreach (ITagAnchor anchor in anchorCollection)
                    {
                        tagsAssociatedFrmUi.AddRange(anchor.Tags);
                        anchor.Tags.Clear();
                    }

                    // The anchor refs are then added to the dirty list; they are both returned and
                    // treated as known by later segments' dangling-tag pass.
                    XbrlTags.RemoveRange(tagsAssociatedFrmUi);
                    XbrlTags.SaveChanges();

                    // we keep adding anchorids each time the the document loses sync with the tag anchors repo
                    // since each anchor id has a list of tags associated, this doesn't lead to data duplication
                    dirtyAnchorIdCollection.AddRange(tagAnchorFrmUi);
                }

                // at the end of this segment remove the tag ids of the anchors
                // that no longer exist in the tags repository
                foreach (ITagAnchor anchor in TagAnchors.Items.Where(a => a.Tags.Any()))
                {
                    // Tag ids whose tags are no longer in XbrlTags are dropped, so anchors never
                    // point at removed facts; this runs for each segment, after the header pass.
                    var tagIdNotExists = anchor.Tags.Where(tid => !XbrlTags.Contains(tid));
                    anchor.Tags.RemoveRange(tagIdNotExists);
                }
            }
            Log.DebugFormat("EnsureValidDataModel - End");
            // Holds the anchor refs gathered by the header pass, possibly with repeats across
            // segments, and is empty when no header document is given.
            return dirtyAnchorIdCollection;
        }

        public void RemoveTable(string tableReferenceId, bool removeDataOnly = false)
        {
            // An unknown id is a silent no-op.
            var tableToRemove = TableReferences.TryFindById(tableReferenceId);
            if (tableToRemove == null)
            {
                return;
            }

            // Must run before the cells are removed, because it looks up this table's cells to
            // decide which cache keys to drop.
            RemoveFromTableCache(tableToRemove.ReferenceId);

            // Each cell's tags, anchor and cell entry are removed together, so no orphaned tag or
            // anchor is left behind.
            foreach (ITableDataCellItem cell in TableCells.GetCellsByTableId(tableReferenceId))
            {
                var tags = cell.Anchor.Tags;

                XbrlTags.RemoveRange(tags);
                TagAnchors.Remove(cell.Anchor);
                TableCells.Remove(cell);
            }
            // All three repositories are saved once after the loop rather than once per cell.
            TagAnchors.SaveChanges();
            XbrlTags.SaveChanges();
            TableCells.SaveChanges();

            // With removeDataOnly the table reference survives with no cells, so it can be filled
            // again.
            if (removeDataOnly)
            {
                return;
            }

            TableReferences.Remove(tableToRemove);
            TableReferences.SaveChanges();
        }
        public IReadOnlyCollection<ITagAnchor> GetAnchorsByTag(IXbrlTag toTag)
        {
            // Matches facts with the same element name whose scenario and segment dimension lists
            // both compare equal, then maps them to their anchor ids.
            IEnumerable<string> tags =
                XbrlTags.GetFactsByElementName(toTag.ElementName)
                        .Where(
                            tag =>
                                XbrlTagData.CompareDimensionList(tag.ScenarioContent, toTag.ScenarioContent)
                                && XbrlTagData.CompareDimensionList(tag.SegmentContent, toTag.SegmentContent))
                        .Select(tag => tag.AnchorId);

            return TagAnchors.GetAnchors(tags);
        }

        public string GetTableCodeForAnchorId(string anchorId)
        {
            // Returns an empty string, never null, when either the cell or its table reference is
            // missing.
            var cell = TableCells.GetCellByAnchorRef(anchorId);

            if (cell == null)
            {
                return string.Empty;
            }

            var tableCode = string.Empty;

            var tableRef = TableReferences.TryFindById(cell.TableReferenceId);
            if (tableRef != null)
            {
                tableCode = tableRef.TableCode;
            }

            return tableCode;
        }

        public void RemoveAllNonReportableItems()
        {
            // Only fixed-format documents are pruned; for others this does nothing.
            if (!IsDPMDocument)
            {
                return;
            }

            foreach (ITableReference tdt in TableReferences.GetAllTableReferences())
            {
                // Pushes an empty action at Background priority, which makes the WPF dispatcher
                // process queued higher-priority work between tables so the UI stays responsive.
                Application.Current.Dispatcher.Invoke(() => { }, DispatcherPriority.Background);

                IReadOnlyCollection<IXbrlTag> tags = XbrlTags.GetTagsByTableId(tdt.ReferenceId);

                var xbrlTagsToRemove = new List<IXbrlTag>();
                var cellItemsToRemove = new List<ITableDataCellItem>();
                var anchorsToRemove = new List<ITagAnchor>();

                // Matches are collected first and removed after the loop, so the repositories are
                // not changed while the table's tags are read.
                foreach (IXbrlTag tag in tags)
                {
                    ITagAnchor anchor = TagAnchors.Find(tag.AnchorRef);
                    // A tag is non-reportable when its anchor has a null or empty value; the tag,
                    // its cell and its anchor are removed together.
                    if (string.IsNullOrEmpty(anchor.Data.Value))
                    {
                        ITableDataCellItem cell = TableCells.GetCellByAnchorRef(anchor.Id);
                        xbrlTagsToRemove.Add(tag);
                        cellItemsToRemove.Add(cell);
                        anchorsToRemove.Add(anchor);
                    }
                }

                XbrlTags.RemoveRange(xbrlTagsToRemove);

                foreach (ITagAnchor anchor in anchorsToRemove)
                {
                    TagAnchors.Remove(anchor);
                }

                foreach (ITableDataCellItem cell in cellItemsToRemove)
                {
                    TableCells.Remove(cell);
                }
            }

            // Saved once after every table is pruned.
            TagAnchors.SaveChanges();
            XbrlTags.SaveChanges();
            TableCells.SaveChanges();
        }

        public IReadOnlyCollection<IXbrlTag> TypedDimensionTableTags
        {
            get
            {
                IReadOnlyCollection<ITableReference> tdrCol = TableReferences.GetAllTableReferences();

                // Returns an empty list early when there are no tables or no tags.
                if (!tdrCol.Any() || XbrlTags.IsEmpty)
                {
                    return Enumerable.Empty<IXbrlTag>().ToList();
                }

                IEnumerable<ITableReference> typedTdr = tdrCol.Where(tdr => tdr.IsTypedSheet);

                var xbrlTagReturnValue = new List<IXbrlTag>();

                // Null results from GetTagsByTableId are skipped, and the tags of every typed
                // sheet are joined into one list.
                foreach (IReadOnlyCollection<IXbrlTag> tagCollection in
                    typedTdr.Select(tdt => XbrlTags.GetTagsByTableId(tdt.ReferenceId))
                        .Where(t => t != null))
                {
                    xbrlTagReturnValue.AddRange(tagCollection);
                }

                return xbrlTagReturnValue;
            }
        }

        public void MakeDirty()
        {
            IsDirty = true;
        }

        public void AddNamespacesRequiredForXbrlBasedFormat()
        {
            AddUnitNamespaces();
            AddNamespaceForExtensionIfNeeded();
        }

        public DateTime GetCurrentPeriodClosingStartDate()
        {
            // Needs a default end-date period in the current-period category; First throws
            // InvalidOperationException if none exists.
            return Periods.First(p => p.CategoryId == XbrlPeriod.CurrentPeriodCategoryId && p.Role == PeriodRole.EndDate && p.IsDefault).StartDate;
        }

        public IEnumerable<ITypedDomainItem> GetTypedDomainItemsByTable(string tableId)
        {
            // Rejects a null, empty or whitespace table id before the repository is asked.
            Ensure.That(tableId, "tableId").IsNotNullOrWhiteSpace();
            return TypedDomainItems.GetItemsByTable(tableId);
        }

        public void ClearTagAnchorRelatedRestorableData()
        {
            // Clears the safe-removed items of the four repositories that make up tag anchor data,
            // together.
            TagAnchors.ClearSafeRemovedItems();
            XbrlTags.ClearSafeRemovedItems();
            XbrlTuples.ClearSafeRemovedItems();
            XbrlFootnotes.ClearSafeRemovedItems();
        }

        public void SynchronizeBookmarksWithSegmentContent(Document segmentContent, Guid segmentId)
        {
            // The bookmark and name pairs are read once and the same snapshot is passed to all
            // three bookmark repositories, so they sync against identical content.
            IReadOnlyCollection<(Bookmark bookmark, string bookmarkName)> bookmarks =
                segmentContent
                    .GetAllBookmarks()
                    .Select(b => (bookmark: b, bookmarkName: b.Name))
                    .ToReadOnly();

            ContentBookmarks.SynchronizeWithSegmentContent(segmentContent, bookmarks, segmentId);
            AnchorBookmarks.SynchronizeWithSegmentContent(segmentContent, bookmarks, segmentId);
            SuppressionBookmarks.SynchronizeWithSegmentContent(segmentContent, bookmarks, segmentId);
        }
        #endregion
        #region Private Methods

        private void OnTypedDomainItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Forwards any change in the typed domain items as a change of the snapshot property.
            OnPropertyChanged(nameof(TypedDomainMembers));
        }

        private void RemoveFromTableCache(string tableId)
        {
            var currentTable = TableReferences.TryFindById(tableId);

            var cells = TableCells.GetCellsByTableId(currentTable.ReferenceId);
            // ToDictionary throws on a duplicate cell code, and the cast requires every anchor to
            // be an InlineTagAnchor.
            var tableCells = cells.ToDictionary(c => c.CellReferenceCode, c => (InlineTagAnchor)c.Anchor);

            IDictionary<string, ITagAnchor> referenceTableCells;
            // Nothing to do if this table code was never cached.
            if (!TableCellReferenceCache.TryGetValue(currentTable.TableCode, out referenceTableCells))
            {
                return;
            }

            // Only this table's cell codes are removed, so cells cached under the same code from
            // another table reference stay unless their codes overlap.
            foreach (string key in tableCells.Keys)
            {
                referenceTableCells.Remove(key);
            }
        }

        private void AddUnitNamespaces()
        {
            // Keeps measures that have both a prefix and a URI and whose URI is not the fixed
            // instance namespace.
            IEnumerable<XbrlMeasure> GetMeasuresWithNonDefaultNamespace()
            {
                return GetUsedMeasures().Where(m =>
                        !string.IsNullOrWhiteSpace(m.NamespacePrefix) &&
                        !string.IsNullOrWhiteSpace(m.NamespaceUri) &&
                        m.NamespaceUri != "http://www.xbrl.org/2003/instance");
            }

            // Only units used by at least one tag count; a divided unit contributes both numerator
            // and denominator.
            IEnumerable<XbrlMeasure> GetUsedMeasures()
            {
                return Units
                    .Where(u => XbrlTags.GetTagsByUnitRef(u.Id).IsNotEmpty())
                    .SelectMany(u =>
                        u.IsDivide
                            ? new[] { u.Numerator, u.Denominator }
                            : u.Numerator.Yield()
                    );
            }

            // Keeps the first measure for each prefix, so two measures sharing prefix ABC with
            // different URIs yield one entry using the first URI.
            var distinctMeasuresWithNonDefaultNamespace =
                GetMeasuresWithNonDefaultNamespace().GroupBy(m => m.NamespacePrefix).Select(g => g.First());

            foreach (var measure in distinctMeasuresWithNonDefaultNamespace)
            {
                // The alias is lower-cased, while the URI is kept as given.
                XmlNamespaces.Add(new NamespaceReference
                {
                    Alias = measure.NamespacePrefix.ToLower(),
                    Uri = measure.NamespaceUri
                });
            }
        }

        public void AddNamespaceForExtensionIfNeeded()
        {
            string extensionPrefix = AuthorSettings.GetExtensionPrefixOrDefault();

            // Collects the explicit members from every tag's scenario and segment dimensions;
            // references of other kinds are dropped by TryCast and Choose.
            IEnumerable<ExplicitDomainMemberReference> explicitMembers = XbrlTags.Items
                .SelectMany(t => t.ScenarioContent.Concat(t.SegmentContent))
                .Select(dr => dr.TryCast<ExplicitDomainMemberReference>())
                .Choose();

            bool hasManuallyCreatedXbrlTags = XbrlTags.Items.Any(t => t.IsFromManuallyCreatedNode);
            // An extension is detected when either the dimension or the member name starts with
            // the extension prefix.
            bool hasExtensionDimension = explicitMembers.Any(c => c.Dimension.StartsWith(extensionPrefix)
                                                    || (c.Member.StartsWith(extensionPrefix)));

            // The namespace is added only when a manually created tag or an extension dimension or
            // member exists.
            if (!hasManuallyCreatedXbrlTags && !hasExtensionDimension)
            {
                return;
            }

            XmlNamespaces.Add(new NamespaceReference
            {
                Alias = extensionPrefix,
                Uri = AuthorSettings.GetExtensionNamespaceOrDefault()
            });
        }
        #endregion
        /// <summary>
        /// Starts empty rather than null, so IsLinkedToTemplate is false for a new document.
        /// </summary>
        private string _templateReferencePath = string.Empty;
    }
}
