/*
 * Holds the shared state for exporting a rich-text document as Inline XBRL HTML: the settings, the
 * source document, the HTML writer, the continuous tag groups and caches built for one piece
 * table. InitializePieceTable must run before anything reads PieceTable or UnitConverter. It
 * rebuilds the anchor bookmark caches: their data types, the text-typed subset and a lookup by end
 * position. During traversal, callers push and pop nested tags and tag exporting contexts (popping
 * by tag anchor id), register anchor exporters per tag id, and record the continuous tag id chosen
 * for each continuous tag group. The context also turns width units into HTML sizes and assigns
 * CSS class names.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Enums;
using DevExpress.Office;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Export.Html;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters;
using Services.Contracts.Validation;
using SuccincT.Options;
using Tagging.Contracts;
using Bookmark = DevExpress.XtraRichEdit.Model.Bookmark;
using Paragraph = DevExpress.XtraRichEdit.Model.Paragraph;
using Section = DevExpress.XtraRichEdit.Model.Section;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class LegacyInlineXbrlExportingContext : IInlineXbrlExportingContext
    {
        private readonly IDictionary<string, ITagAnchorExporter>
            _anchorExportersById = new Dictionary<string, ITagAnchorExporter>();

        private readonly IValidationService _validationService;

        /// <summary>
        /// Copied into a hash set by the constructor, so duplicates in the input collapse and
        /// lookups do not re-enumerate the caller's sequence.
        /// </summary>
        private readonly ISet<string> _overlappingTagAnchorIds;

        /// <summary>
        /// Enumerated by GetNestedTags in stack order, so the most recently pushed tag comes first.
        /// </summary>
        private readonly Stack<Bookmark> _nestedTags = new Stack<Bookmark>();

        /// <summary>
        /// One continuous tag id per group; a later AddOrUpdateContinuousTagId for the same group
        /// overwrites the earlier id.
        /// </summary>
        private readonly IDictionary<Guid, string> _continuousTagIdByGroupId = new Dictionary<Guid, string>();

        /// <summary>
        /// Kept apart from the continuous stack so each kind is pushed, popped and enumerated
        /// without seeing the other.
        /// </summary>
        private readonly Stack<TagExportingContext> _nonContinuousTagExportingContexts =
            new Stack<TagExportingContext>();

        private readonly Stack<TagExportingContext> _continuousTagExportingContexts = new Stack<TagExportingContext>();
        /// <summary>
        /// Stays null until InitializePieceTable, and the PieceTable property throws while it is
        /// null.
        /// </summary>
        private PieceTable? _pieceTable;

        public LegacyInlineXbrlExportingContext(
            IValidationService validationService,
            InlineXbrlExportSettings settings,
            IRatDocument document,
            IHtmlWriter writer,
            ContinuousTagGroupContainer continuousTagGroupContainer,
            IEnumerable<string> overlappingTagAnchorIds)
        {
            Ensure.That(validationService).IsNotNull();
            Ensure.That(settings).IsNotNull();
            Ensure.That(document).IsNotNull();
            Ensure.That(writer).IsNotNull();
            Ensure.That(continuousTagGroupContainer).IsNotNull();
            Ensure.That(overlappingTagAnchorIds).IsNotNull();
            
            _validationService = validationService;
            Settings = settings;
            Document = document;
            Writer = writer;
            ContinuousTagGroupContainer = continuousTagGroupContainer;
            _overlappingTagAnchorIds = overlappingTagAnchorIds.ToHashSet();
        }

        public InlineXbrlExportSettings Settings { get; }

        public IRatDocument Document { get; }

        /// <summary>
        /// Read from the current segment on each access, so it follows whichever segment the
        /// document has current at that moment.
        /// </summary>
        public Document DocumentContent => Document.CurrentSegment.NewContent;

        public PieceTable PieceTable => _pieceTable ?? throw new InvalidOperationException("Piece table was not initialized");

        public DocumentModelUnitConverter UnitConverter => PieceTable.DocumentModel.UnitConverter;

        public Section? CurrentSection { get; set; }

        public IReadOnlyDictionary<Paragraph, Stack<ListContainer>>? ListContainersByParagraph { get; set; }

        public HtmlStyleHelper HtmlStyleHelper { get; } = new HtmlStyleHelper();

        public IHtmlWriter Writer { get; }

        public ContinuousTagGroupContainer ContinuousTagGroupContainer { get; }

        /// <summary>
        /// This cache and the three after it start empty and are replaced as a whole by each
        /// InitializePieceTable call.
        /// </summary>
        public IReadOnlyList<Bookmark> TextTypeBookmarks { get; private set; } = new List<Bookmark>();

        public IReadOnlyList<Bookmark> TextTypeBookmarksOrderedByEndPosition { get; private set; } =
            new List<Bookmark>();

        public IDictionary<DocumentLogPosition, IReadOnlyCollection<Bookmark>> TagBookmarksByEndPosition { get; private set; } =
            new Dictionary<DocumentLogPosition, IReadOnlyCollection<Bookmark>>();

        public IReadOnlyDictionary<Bookmark, DataType> DataTypesByTagBookmark { get; private set; } =
            new Dictionary<Bookmark, DataType>();

        /// <summary>
        /// The four sets below are filled by callers and are only read here by
        /// ShouldExportTagBookmarkEnd.
        /// </summary>
        public ISet<string> TagBookmarkStartIdsToIgnore { get; } = new HashSet<string>();

        public ISet<string> TagBookmarkEndIdsToIgnore { get; } = new HashSet<string>();

        public ISet<Bookmark> TagBookmarksExportedBeforeIteratorTraversal { get; } = new HashSet<Bookmark>();

        public ISet<Bookmark> TagBookmarksIgnoredForIteratorTraversal { get; } = new HashSet<Bookmark>();

        public LegacyCssClassesRepository CssClassesRepository { get; } = new LegacyCssClassesRepository();

        /// <summary>
        /// The steps run in order: anchor bookmarks, then one data type lookup per bookmark, then
        /// the text-typed subset, then its ordering by End. The end-position lookup uses every
        /// anchor bookmark, not only text ones. A second call replaces these caches but leaves the
        /// stacks, exporters, ignore sets and CSS classes as they were.
        /// </summary>
        public void InitializePieceTable(PieceTable pieceTable)
        {
            _pieceTable = pieceTable;

            IReadOnlyList<Bookmark> tagBookmarksCache = CreateTagBookmarksCache(pieceTable);

            IReadOnlyCollection<(Bookmark Bookmark, DataType DataType)> tagBookmarksWithDataTypes =
                GetTagBookmarksWithDataTypes(Document, tagBookmarksCache);
            TextTypeBookmarks = CreateTextTypeTagBookmarksCache(tagBookmarksWithDataTypes);

            // OrderBy is stable, so text bookmarks sharing an End keep their piece-table order.
            TextTypeBookmarksOrderedByEndPosition = TextTypeBookmarks.OrderBy(b => b.End).ToList();
            TagBookmarksByEndPosition = CreateTagBookmarksByEndPosition(tagBookmarksCache);
            DataTypesByTagBookmark = tagBookmarksWithDataTypes.ToDictionary(x => x.Bookmark, x => x.DataType);
        }

        /// <summary>
        /// An end is exported unless its anchor id is in the end-ignore set. An ignored id is still
        /// exported if its bookmark was exported before traversal and is not ignored for traversal.
        /// With the id ignored, a bookmark only in the exported-before set gives true; one in both
        /// sets gives false.
        /// </summary>
        public bool ShouldExportTagBookmarkEnd(Bookmark tagBookmark) =>
            !TagBookmarkEndIdsToIgnore.Contains(tagBookmark.GetTagAnchorId()) ||
            (TagBookmarksExportedBeforeIteratorTraversal.Contains(tagBookmark) &&
             !TagBookmarksIgnoredForIteratorTraversal.Contains(tagBookmark));

        public bool IsOverlappingTagAnchor(string tagAnchorId) => _overlappingTagAnchorIds.Contains(tagAnchorId);

        /// <summary>
        /// Indexer lookup, so an id that was never added or was already removed throws
        /// KeyNotFoundException.
        /// </summary>
        public ITagAnchorExporter FindAnchorExporter(string tagId) => _anchorExportersById[tagId];

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the tag id is already registered;
        /// RemoveAnchorExporter must run before re-adding it.
        /// </summary>
        public void AddAnchorExporter(string tagId, ITagAnchorExporter tagAnchorExporter) =>
            _anchorExportersById.Add(tagId, tagAnchorExporter);

        /// <summary>
        /// Removing an id that is not registered does nothing and does not throw.
        /// </summary>
        public void RemoveAnchorExporter(string tagId) => _anchorExportersById.Remove(tagId);

        /// <summary>
        /// Stack.Peek throws InvalidOperationException when no nested tag has been pushed.
        /// </summary>
        public Bookmark PeekNestedTag() => _nestedTags.Peek();

        public void PushNestedTag(Bookmark tagBookmark) => _nestedTags.Push(tagBookmark);

        public Bookmark PopNestedTag(string tagAnchorId) =>
            _nestedTags.Remove(tb => tb.GetTagAnchorId() == tagAnchorId);

        public IEnumerable<Bookmark> GetNestedTags() => _nestedTags;

        public string FindContinuousTagId(Guid groupId) => _continuousTagIdByGroupId[groupId];

        /// <summary>
        /// Pairs whose tag belongs to no continuous tag group are skipped. For the others, the
        /// group's entry is added or overwritten, so the last pair for a group wins.
        /// </summary>
        public void TryAddOrUpdateContinuousTagIds(IEnumerable<(string? tagId, string continuousTagId)> tagIdsWithContinuousTagIds)
        {
            foreach ((string? tagId, string continuousTagId) in tagIdsWithContinuousTagIds)
            {
                ContinuousTagGroup? continuousTagGroup = ContinuousTagGroupContainer.TryFindContinuousTagGroup(tagId);

                if (continuousTagGroup == null) continue;

                AddOrUpdateContinuousTagId(continuousTagGroup.Id, continuousTagId);
            }
        }

        public void AddOrUpdateContinuousTagId(Guid groupId, string continuousTagId) =>
            _continuousTagIdByGroupId[groupId] = continuousTagId;

        public void PushNonContinuousTagContext(object blockContainer, Bookmark tagBookmark) =>
            _nonContinuousTagExportingContexts.Push(new TagExportingContext(blockContainer, tagBookmark));

        public TagExportingContext PopNonContinuousTagContext(string tagAnchorId) =>
            _nonContinuousTagExportingContexts
                .Remove(c => c.TagBookmark.GetTagAnchorId() == tagAnchorId);

        public IEnumerable<TagExportingContext> GetNonContinuousTagContexts() =>
            _nonContinuousTagExportingContexts;

        public void PushContinuousTagContext(object blockContainer, Bookmark tagBookmark) =>
            _continuousTagExportingContexts.Push(new TagExportingContext(blockContainer, tagBookmark));

        public TagExportingContext PopContinuousTagContext(string tagAnchorId) =>
            _continuousTagExportingContexts.Remove(c => c.TagBookmark.GetTagAnchorId() == tagAnchorId);

        public IEnumerable<TagExportingContext> GetContinuousTagContexts() => _continuousTagExportingContexts;

        /// <summary>
        /// Join keeps the order of tagBookmarks and yields one context per matching pair. Bookmarks
        /// without a pushed context are dropped, and a bookmark pushed twice yields two contexts.
        /// </summary>
        public IEnumerable<TagExportingContext> FindContinuousTagContexts(IEnumerable<Bookmark> tagBookmarks) =>
            tagBookmarks.Join(_continuousTagExportingContexts, tb => tb, c => c.TagBookmark, (tb, c) => c);

        public string ConvertWidthUnitToPixels(WidthUnit widthUnit) =>
            ConvertWidthUnitToPixels(widthUnit.Type, widthUnit.Value);

        /// <summary>
        /// FiftiethsOfPercent uses integer division, so 5000 becomes 100 percent and 2525 becomes
        /// 50, dropping the remainder. ModelUnits are converted to pixels and formatted with the
        /// invariant culture, then suffixed with "px". Any other unit type yields an empty string.
        /// </summary>
        public string ConvertWidthUnitToPixels(WidthUnitType widthUnitType, int widthUnitValue) =>
            widthUnitType switch
            {
                WidthUnitType.FiftiethsOfPercent => HtmlStyleHelper.GetHtmlSizeInPercents(widthUnitValue / 50),
                WidthUnitType.ModelUnits => UnitConverter.ModelUnitsToPixels(widthUnitValue)
                                                .ToString(CultureInfo.InvariantCulture) + "px",
                
                _ => string.Empty
            };

        /// <summary>
        /// A null, empty or whitespace-only definition writes no attribute. Otherwise the
        /// repository returns the class name it holds for that definition and prefix, adding a new
        /// one if needed.
        /// </summary>
        public void TryWriteDocumentElementClass(string? styleDefinition, string elementNamePrefix)
        {
            if (string.IsNullOrWhiteSpace(styleDefinition)) return;
            
            Writer.AddAttribute("class", CssClassesRepository.GetOrAddClassNameByClassDefinition(styleDefinition, elementNamePrefix));
        }
        
        /// <summary>
        /// Keeps only anchor bookmarks, in the order the piece table lists them.
        /// </summary>
        private static IReadOnlyList<Bookmark> CreateTagBookmarksCache(PieceTable pieceTable)
        {
            List<Bookmark> result = new();
            for (int i = 0; i < pieceTable.Bookmarks.Count; i++)
            {
                Bookmark bookmark = pieceTable.Bookmarks[i];

                if (bookmark.IsAnchorBookmark())
                    result.Add(bookmark);
            }

            return result;
        }

        /// <summary>
        /// For each bookmark, the tag anchor is found by the bookmark's anchor id. Its data type is
        /// then resolved from the anchor's data type and the taxonomy id of its first tag, and the
        /// results are collected into a read-only collection.
        /// </summary>
        private IReadOnlyCollection<(Bookmark Bookmark, DataType DataType)> GetTagBookmarksWithDataTypes(
            IRatDocument document, IEnumerable<Bookmark> tagBookmarks) =>
            tagBookmarks.Select(tb =>
                {
                    ITagAnchor tagAnchor = document.TagAnchors.Find(tb.GetTagAnchorId());
                    DataType tagDataType = _validationService.GetTagDataType(
                        tagAnchor.Data.Type,
                        GetTagTaxonomyId(document, tagAnchor));

                    return (tb, tagDataType);
                })
                .ToReadOnly();

        /// <summary>
        /// Only the first tag is consulted; an anchor with no tags gives a null taxonomy id.
        /// </summary>
        private static string? GetTagTaxonomyId(IRatDocument document, ITagAnchor tagAnchor) =>
            tagAnchor.Tags
                .TryFirst()
                .FastMap(ti => document.XbrlTags.Find(ti).TaxonomyId)
                .OrValue((string?)null);

        /// <summary>
        /// Keeps the bookmarks whose resolved data type counts as a text type, in input order.
        /// </summary>
        private static IReadOnlyList<Bookmark> CreateTextTypeTagBookmarksCache(
            IEnumerable<(Bookmark Bookmark, DataType DataType)> tagBookmarksWithDataTypes) =>
            tagBookmarksWithDataTypes
                .Where(x => x.DataType.IsTextType())
                .Select(x => x.Bookmark)
                .ToList();

        /// <summary>
        /// Groups every anchor bookmark by End and sorts each group by descending Start. For
        /// example, bookmarks spanning 10–50 and 20–50 share key 50 and come out as 20–50 then
        /// 10–50, so the later-starting bookmark comes first.
        /// </summary>
        private static IDictionary<DocumentLogPosition, IReadOnlyCollection<Bookmark>> CreateTagBookmarksByEndPosition(
            IEnumerable<Bookmark> tagBookmarks) =>
            tagBookmarks
                .GroupBy(tb => tb.End)
                .ToDictionary(g => g.Key, g => g.OrderByDescending(tb => tb.Start).ToReadOnly());
    }
}
