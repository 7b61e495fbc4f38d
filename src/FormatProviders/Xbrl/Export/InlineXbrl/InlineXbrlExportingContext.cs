/*
 * Holds the shared state of one inline XBRL HTML export: the document, writer and settings, caches
 * of tag bookmarks and of the layout rows that hold bookmark boxes, stacks of the tags that are
 * open, and the CSS classes produced along the way. InitializeTagBookmarksCaches fills the
 * bookmark and data type caches from a piece table, and InitializeBookmarkBoxesCaches fills the
 * row caches from a layout. Until those run, the cache properties hold empty collections.
 * PieceTable must be set before anything that goes through DocumentModel, such as unit
 * conversions, font measurement and the end row lookup. A row scale class collects box widths from
 * the moment it is set until AddScaleClassIfNeeded turns them into a scaleX rule.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    using System;
    using System.Collections.Generic;
    using Tagging.Contracts;
    using System.Linq;
    using Common.Extensions;
    using DevExpress.Office.Utils;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.Layout;
    using DevExpress.XtraRichEdit.Model;
    using DevExpress.XtraRichEdit.Services;
    using Extensions;
    using Helpers;
    using Models;
    using Styles;
    using Data.Enums;
    using FormatProviders.Xbrl.Contracts;
    using EnsureThat;
    using DocumentFormat = DevExpress.XtraRichEdit.DocumentFormat;
    using Bookmark = DevExpress.XtraRichEdit.Model.Bookmark;
    using SuccincT.Options;

    internal sealed class InlineXbrlExportingContext : IInlineXbrlExportingContext
    {
        private readonly global::Services.Contracts.Validation.IValidationService _validationService;
        /// <summary>
        /// Anchor ids reported as overlapping, held as a set so IsOverlappingTagAnchor is a hash
        /// lookup.
        /// </summary>
        private readonly ISet<string> _overlappingTagAnchorIds;
        private readonly IDictionary<string, TagAnchorExporters.ITagAnchorExporter> _anchorExportersById = new Dictionary<string, TagAnchorExporters.ITagAnchorExporter>();
        /// <summary>
        /// Tag bookmarks currently open, with the most recently pushed one on top.
        /// </summary>
        private readonly Stack<Bookmark> _nestedTags = new Stack<Bookmark>();
        /// <summary>
        /// Continuous tag id last recorded for each continuous tag group; a later write for the
        /// same group overwrites the earlier one.
        /// </summary>
        private readonly IDictionary<Guid, string> _continuousTagIdByGroupId = new Dictionary<Guid, string>();
        /// <summary>
        /// Block container and bookmark of each open tag, kept in separate stacks for
        /// non-continuous and continuous tags so each kind is searched on its own.
        /// </summary>
        private readonly Stack<TagExportingContext> _nonContinuousTagExportingContexts = new Stack<TagExportingContext>();
        private readonly Stack<TagExportingContext> _continuousTagExportingContexts = new Stack<TagExportingContext>();
        /// <summary>
        /// Boxes of the current row gathered while a scale class name is set; they are cleared
        /// whenever that name is assigned.
        /// </summary>
        private readonly IList<IRowBox> _currentRowBoxes = new List<IRowBox>();
        private Option<string> _currentRowScaleClassName = Option<string>.None();
        /// <summary>
        /// First layout row holding each anchor bookmark's end box. It is private because callers
        /// go through GetBookmarkEndRowsById, which may step back one row.
        /// </summary>
        private IReadOnlyDictionary<string, RowWrapper> _bookmarkEndRowsById =
            new Dictionary<string, RowWrapper>();

        public InlineXbrlExportingContext(
            global::Services.Contracts.Validation.IValidationService validationService,
            InlineXbrlExportSettings settings,
            Data.IRatDocument document,
            Infrastructure.IHtmlWriter writer,
            ContinuousTagGroupContainer continuousTagGroupContainer,
            IEnumerable<string> overlappingTagAnchorIds)
        {
            // All six arguments are required, so a null one fails here rather than on first use.
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(settings, nameof(settings)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(writer, nameof(writer)).IsNotNull();
            Ensure.That(continuousTagGroupContainer, nameof(continuousTagGroupContainer)).IsNotNull();
            Ensure.That(overlappingTagAnchorIds, nameof(overlappingTagAnchorIds)).IsNotNull();

            _validationService = validationService;
            Settings = settings;
            Document = document;
            Writer = writer;
            ContinuousTagGroupContainer = continuousTagGroupContainer;
            _overlappingTagAnchorIds = overlappingTagAnchorIds.ToHashSet();
        }

        public InlineXbrlExportSettings Settings { get; }

        /// <summary>
        /// Tag bookmarks whose data type is text or enumeration, in piece table order.
        /// </summary>
        public IReadOnlyList<Bookmark> ContinuationBookmarks { get; private set; } = new List<Bookmark>();

        /// <summary>
        /// The same bookmarks sorted by their End position; OrderBy is stable, so bookmarks with
        /// equal ends keep piece table order.
        /// </summary>
        public IReadOnlyList<Bookmark> ContinuationBookmarksOrderedByEndPosition { get; private set; } = new List<Bookmark>();

        /// <summary>
        /// Data type of every anchor bookmark found in the piece table, as resolved by the
        /// validation service.
        /// </summary>
        public IReadOnlyDictionary<Bookmark, DataType> DataTypesByTagBookmark { get; private set; } =
            new Dictionary<Bookmark, DataType>();

        /// <summary>
        /// First layout row holding each anchor bookmark's start box, keyed by bookmark name; it
        /// stays empty until InitializeBookmarkBoxesCaches runs.
        /// </summary>
        public IReadOnlyDictionary<string, RowWrapper> BookmarkStartRowsById { get; private set; } =
            new Dictionary<string, RowWrapper>();

        public ISet<string> TagBookmarkStartIdsToIgnore { get; } = new HashSet<string>();

        public ISet<string> TagBookmarkEndIdsToIgnore { get; } =  new HashSet<string>();

        public Data.IRatDocument Document { get; }

        /// <summary>
        /// Read on each access, so it always reflects the document's current segment.
        /// </summary>
        public Document DocumentContent => Document.CurrentSegment.NewContent;

        public PieceTable PieceTable { get; set; }

        /// <summary>
        /// Reads through PieceTable, so PieceTable must be assigned before this or anything that
        /// measures or converts units.
        /// </summary>
        public DocumentModel DocumentModel => PieceTable.DocumentModel;

        public IShapeImageService ShapeImageService => DocumentModel.GetService<IShapeImageService>();

        /// <summary>
        /// Uses the document model's DPI when settings ask for the current screen resolution;
        /// otherwise it uses a fixed standard value that does not touch PieceTable.
        /// </summary>
        public float ScreenDpi => Settings.ShouldUseCurrentScreenResolution
            ? DocumentModel.ScreenDpi
            : FormatProviders.Xbrl.Constants.ScreenResolutions.Standard;

        public Infrastructure.IHtmlWriter Writer { get; }

        public ContinuousTagGroupContainer ContinuousTagGroupContainer { get; }

        public CssClassesRepository CssClasses { get; } = new CssClassesRepository();

        public Option<string> CurrentRowScaleClassName
        {
            get => _currentRowScaleClassName;
            set
            {
                // Any assignment, even of the same value or None, drops the boxes collected so
                // far, so each row starts its width sum from zero.
                _currentRowScaleClassName = value;
                _currentRowBoxes.Clear();
            }
        }

        public void InitializeTagBookmarksCaches(PieceTable pieceTable)
        {
            // Only anchor bookmarks are kept, in piece table order, and each gets its data type
            // before the continuation bookmarks are filtered from them.
            var tagBookmarks = CreateTagBookmarksCache(pieceTable);
            var tagBookmarksWithDataTypes = GetTagBookmarksWithDataTypes(Document, tagBookmarks);
            ContinuationBookmarks = CreateContinuationTagBookmarksCache(tagBookmarksWithDataTypes);
            ContinuationBookmarksOrderedByEndPosition = ContinuationBookmarks
                .OrderBy(b => b.End)
                .ToList();
            DataTypesByTagBookmark = tagBookmarksWithDataTypes.ToDictionary(x => x.Tag, x => x.DataType);
        }

        public void InitializeBookmarkBoxesCaches(DocumentLayoutWrapper documentLayoutWrapper)
        {
            // Flattens the layout in page, area, column and row order, so the caches below keep
            // the earliest row for each bookmark.
            var rows = documentLayoutWrapper.Pages
                .SelectMany(p => p.Areas)
                .SelectMany(a => a.Columns)
                .SelectMany(c => c.Rows)
                .ToList();

            BookmarkStartRowsById = CreateRowByBookmarkIdCache<BookmarkStartBox>(rows);
            _bookmarkEndRowsById = CreateRowByBookmarkIdCache<BookmarkEndBox>(rows);
        }

        // It is required to use an improved approach for finding exact bookmark end row, since in certain cases
        // built-in end row tends to be incorrect.

        // We cannot modify built-in bookmark end box end position, since layout is done for all elements, but only text elements are included to export context.
        // That's why caching approach is used for finding exact row for bookmark end box.
        public RowWrapper GetBookmarkEndRowsById(string bookmarkName)
        {
            // Throws KeyNotFoundException if no layout row held an end box for this name.
            var row = _bookmarkEndRowsById[bookmarkName];
            var startPosition = row.Row.GetFirstPosition(PieceTable).LogPosition;
            // Checks whether this row has an end box of the same anchor bookmark whose normalized
            // end is at the row's first position or one before it. Example: a row starting at 120
            // is kept for a bookmark ending at 120 or 119, while an end at 135 sends the lookup to
            // the previous row.
            var anyBookmarkExists = row.Row.BookmarkBoxes
                .Select(TryGetBookmark<BookmarkEndBox>)
                .Choose()
                .Any(b => (b.NormalizedEnd == startPosition || b.NormalizedEnd == startPosition - 1) && b.Name == bookmarkName);

            return anyBookmarkExists
                ? row
                : row.FindPreviousRow();
        }

        public bool IsOverlappingTagAnchor(string tagAnchorId)
            => _overlappingTagAnchorIds.Contains(tagAnchorId);

        /// <summary>
        /// Throws KeyNotFoundException when no exporter was added for the tag id.
        /// </summary>
        public TagAnchorExporters.ITagAnchorExporter FindAnchorExporter(string tagId) =>
            _anchorExportersById[tagId];

        public void AddAnchorExporter(
            string tagId,
            TagAnchorExporters.ITagAnchorExporter tagAnchorExporter)
        {
            // Dictionary.Add throws ArgumentException if an exporter for this tag id is already
            // registered, so an id must be removed before it is added again.
            _anchorExportersById.Add(tagId, tagAnchorExporter);
        }

        /// <summary>
        /// Removing an id that is not registered does nothing.
        /// </summary>
        public void RemoveAnchorExporter(string tagId) => _anchorExportersById.Remove(tagId);

        /// <summary>
        /// Throws InvalidOperationException when no tag is open.
        /// </summary>
        public Bookmark PeekNestedTag() => _nestedTags.Peek();

        public void PushNestedTag(Bookmark tagBookmark) => _nestedTags.Push(tagBookmark);

        /// <summary>
        /// Selects the entry with a predicate on its tag anchor id instead of a plain Pop of the
        /// top element.
        /// </summary>
        public Bookmark PopNestedTag(string tagAnchorId) => _nestedTags.Remove(tb =>
            tb.GetTagAnchorId() == tagAnchorId);

        /// <summary>
        /// Enumerates the stack itself, from the most recently pushed tag down; pushing while
        /// enumerating makes the enumerator throw.
        /// </summary>
        public IEnumerable<Bookmark> GetNestedTags() => _nestedTags;

        /// <summary>
        /// Throws KeyNotFoundException if no id was recorded for the group.
        /// </summary>
        public string FindContinuousTagId(Guid groupId) => _continuousTagIdByGroupId[groupId];

        public void TryAddOrUpdateContinuousTagIds(
            IEnumerable<(string tagId, string continuousTagId)> tagIdsWithContinuousTagIds)
        {
            foreach (var (tagId, continuousTagId) in tagIdsWithContinuousTagIds)
            {
                var group = ContinuousTagGroupContainer.TryFindContinuousTagGroup(tagId);
                // Tags outside any continuous group are skipped; when several pairs share a group,
                // the last pair wins.
                if (group != null)
                {
                    AddOrUpdateContinuousTagId(group.Id, continuousTagId);
                }
            }
        }

        public void AddOrUpdateContinuousTagId(Guid groupId, string continuousTagId) =>
            _continuousTagIdByGroupId[groupId] = continuousTagId;

        public void PushNonContinuousTagContext(object blockContainer, Bookmark tagBookmark)
        {
            _nonContinuousTagExportingContexts.Push(new TagExportingContext(blockContainer, tagBookmark));
        }

        public TagExportingContext PopNonContinuousTagContext(string tagAnchorId) =>
            _nonContinuousTagExportingContexts.Remove(c => c.TagBookmark.GetTagAnchorId() == tagAnchorId);

        public IEnumerable<TagExportingContext> GetNonContinuousTagContexts() =>
            _nonContinuousTagExportingContexts;

        public void PushContinuousTagContext(object blockContainer, Bookmark tagBookmark)
        {
            _continuousTagExportingContexts.Push(new TagExportingContext(blockContainer, tagBookmark));
        }

        public TagExportingContext PopContinuousTagContext(string tagAnchorId) =>
            _continuousTagExportingContexts.Remove(c => c.TagBookmark.GetTagAnchorId() == tagAnchorId);

        public IEnumerable<TagExportingContext> GetContinuousTagContexts() =>
            _continuousTagExportingContexts;

        public IEnumerable<TagExportingContext> FindContinuousTagContexts(
            IEnumerable<Bookmark> tagBookmarks) =>
            tagBookmarks.Join(_continuousTagExportingContexts,
                tb => tb,
                c => c.TagBookmark,
                (tb, c) => c);

        public void AddCurrentRowBoxIfNeeded(Func<IRowBox> createBox)
        {
            // The factory runs only while a scale class name is set, so no box is built for rows
            // that are not scaled.
            if (!CurrentRowScaleClassName.HasValue)
            {
                return;
            }

            _currentRowBoxes.Add(createBox());
        }

        public void AddScaleClassIfNeeded(Row row, int rowWidth)
        {
            // Nothing is written when no scale class is set; Match also extracts the class name.
            if (!CurrentRowScaleClassName.Match(out var className))
            {
                return;
            }

            var rowBoxesWidthSum = _currentRowBoxes.Sum(box =>
            {
                switch (box)
                {
                    case SpanBox spanBox:
                        // Span width is the text measured in the span's cached font, in the
                        // paragraph's direction at ScreenDpi, plus letter spacing added once per
                        // character.
                        var spanTextWidth = TextSizeHelper.CalculateTextWidth(spanBox.Text,
                            DocumentModel.FontCache[spanBox.StyleContainer.FontCacheIndex],
                            row.Paragraph.RightToLeft,
                            ScreenDpi);
                        return spanTextWidth +
                               ModelUnitsToPixelsF(spanBox.Text.Length * spanBox.StyleContainer.Spacing);
                    case DivBox divBox:
                        return ModelUnitsToPixelsF(divBox.Box.Bounds.Width);
                    default:
                        throw new ArgumentOutOfRangeException(
                            $"Unsupported '{box.GetType().Name}' box type");
                }
            });

            var rowWidthInPixels = ModelUnitsToPixelsF(rowWidth);
            // Ratio of the available width to the used width. Example: a 600 px row whose boxes
            // add up to 500 px gives 1.2, written as scaleX(1.2) with a left origin so the scaled
            // row stays anchored at its start.
            var scaleFactor = rowWidthInPixels / rowBoxesWidthSum;
            var scaleX = scaleFactor.ToInvariant();

            CssClasses.AddScaleClassDefinition(className, StyleHelper.GetStyleDefinition(sd =>
            {
                StyleHelper.AppendProperty(sd, "transform", $"scaleX({scaleX})");
            }, sd =>
            {
                StyleHelper.AppendProperty(sd, "transform-origin", "left");
            }));
        }

        public string ConvertModelUnitsToPixels(int value) => ConvertModelUnitsToPixels((float)value);

        public string ConvertModelUnitsToPixels(float value) => ModelUnitsToPixelsF(value).ToPixels();

        /// <summary>
        /// Points are converted to model units first, then to pixels at ScreenDpi, and returned as
        /// the string from ToPixels.
        /// </summary>
        public string ConvertPointsToPixels(float value) => ConvertModelUnitsToPixels(PointsToModelUnitsF(value));

        public float ModelUnitsToPixelsF(int value) => ModelUnitsToPixelsF((float)value);

        /// <summary>
        /// Only the model-unit-to-pixel conversions take ScreenDpi; the other conversions use the
        /// document's unit converter alone.
        /// </summary>
        public float ModelUnitsToPixelsF(float value) => DocumentModel.UnitConverter.ModelUnitsToPixelsF(value, ScreenDpi);

        public float PointsToModelUnitsF(float value) => DocumentModel.UnitConverter.PointsToModelUnitsF(value);

        public int PointsToModelUnits(int value) => DocumentModel.UnitConverter.PointsToModelUnits(value);

        public float ModelUnitsToPointsF(float value) => DocumentModel.UnitConverter.ModelUnitsToPointsF(value);

        public int ModelUnitsToDegree(int value) => DocumentModel.UnitConverter.ModelUnitsToDegree(value);

        public void TryWriteDocumentElementClass(string styleDefinition, string elementNamePrefix)
        {
            // A null or whitespace definition writes no class attribute.
            if (string.IsNullOrWhiteSpace(styleDefinition))
            {
                return;
            }
            // The class name comes from the repository for this definition and prefix, and the
            // element refers to that class instead of carrying the style inline.
            var className = CssClasses.GetOrAddClassNameByClassDefinition(styleDefinition, elementNamePrefix);
            Writer.AddAttribute("class", className);
        }

        public void TryWriteDocumentElementStyle(string styleDefinition)
        {
            if (string.IsNullOrWhiteSpace(styleDefinition))
            {
                return;
            }
            Writer.AddAttribute("style", styleDefinition);
        }

        private static IReadOnlyList<Bookmark> CreateTagBookmarksCache(PieceTable pieceTable)
        {
            var tagBookmarks = new List<Bookmark>();
            // Indexed loop over the piece table's bookmark collection, keeping anchor bookmarks in
            // collection order.
            for (var i = 0; i < pieceTable.Bookmarks.Count; i++)
            {
                var bookmark = pieceTable.Bookmarks[i];
                if (bookmark.IsAnchorBookmark())
                {
                    tagBookmarks.Add(bookmark);
                }
            }

            return tagBookmarks;
        }

        private IReadOnlyCollection<(Bookmark Tag, DataType DataType)> GetTagBookmarksWithDataTypes(
            Data.IRatDocument document,
            IEnumerable<Bookmark> tagBookmarks) =>
            tagBookmarks
                .Select(tb =>
                {
                    // The tag anchor is found by the id stored on the bookmark, and its data type
                    // is resolved from the anchor's type and the taxonomy of its first tag.
                    var tagAnchor = document.TagAnchors.Find(tb.GetTagAnchorId());
                    var tagDataType = _validationService.GetTagDataType(tagAnchor.Data.Type, FindFirstTagTaxonomyId(document, tagAnchor));
                    return (
                        Tag: tb,
                        DataType: tagDataType);
                })
                .ToReadOnly();

        /// <summary>
        /// Only text types and Enumeration qualify as continuation bookmarks; every other data type
        /// is left out.
        /// </summary>
        private static IReadOnlyList<Bookmark> CreateContinuationTagBookmarksCache(
            IEnumerable<(Bookmark Tag, DataType DataType)> tagBookmarksWithDataTypes) =>
            tagBookmarksWithDataTypes
                .Where(x => x.DataType.IsTextType() ||
                            x.DataType == DataType.Enumeration)
                .Select(x => x.Tag)
                .ToList();

        private static Option<Bookmark> TryGetBookmark<T>(VisitableDocumentIntervalBox box) where T: VisitableDocumentIntervalBox
        {
            // Returns the bookmark only when the box is of type T, its interval is a Bookmark and
            // that bookmark is an anchor bookmark; T is what tells start boxes from end boxes.
            return box is T && box.Interval is Bookmark bookmark && bookmark.IsAnchorBookmark()
                ? bookmark
                : Option<Bookmark>.None();
        }

        internal static IReadOnlyDictionary<string, RowWrapper> CreateRowByBookmarkIdCache<T> (
            IEnumerable<RowWrapper> rows) where T: VisitableDocumentIntervalBox
        {
            // Pairs each qualifying bookmark box with its row, then keeps the first pair for each
            // bookmark name. When a name appears in several rows, the earliest row in the given
            // order is cached, and ToDictionary never meets a duplicate key.
            return rows
                .SelectMany(r => r.Row.BookmarkBoxes.Select(TryGetBookmark<T>).Choose()
                    .Select(b => (bookmark: b, row: r)))
                .GroupBy(x => x.bookmark.Name)
                .Select(g => g.First())
                .ToDictionary(x => x.bookmark.Name, x => x.row);
        }

        internal static string FindFirstTagTaxonomyId(Data.IRatDocument document, Data.ITagAnchor tagAnchor)
        {
            // Returns null when the anchor has no tags; otherwise it returns the taxonomy id of
            // the XBRL tag found for the first tag id.
            return tagAnchor.Tags.TryFirst()
                .FastMap(ti => document.XbrlTags.Find(ti).TaxonomyId)
                .OrValue(default(string));
        }
    }
}
