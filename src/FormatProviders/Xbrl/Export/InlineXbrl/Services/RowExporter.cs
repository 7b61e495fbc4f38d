/*
 * Converts one layout row of a rich-edit document into HTML: an absolutely or relatively
 * positioned div holding spans, tab blocks, drawing objects and note separators, with tag
 * annotations opened and closed where anchor bookmarks fall. ExportRow writes the wrapper div or
 * divs and their style, then ExportRowContent walks the row's boxes in logical order. Text of
 * consecutive boxes with equal run style collects in a buffer that ExportSpan flushes when the
 * style changes, a non-text box or bookmark intervenes, or the row ends. Bookmark starts and ends
 * sit in per-row stacks with the lowest position on top and are consumed as box positions advance.
 * Tags spanning several rows are reopened at each page-body row start and closed at its end. The
 * current run and offset into it can be carried to another instance through GetContext and
 * Initialize.
 */
using Common.Collections;
using Common.Enums;
using Common.Extensions;
using Data.Enums;
using DevExpress.Office.Layout;
using DevExpress.Office.Utils;
using DevExpress.Utils.Graphics;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Behaviors;
using DevExpress.XtraRichEdit.API.Internal;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Layout;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using SpacingBox = DevExpress.XtraRichEdit.Layout.SpacingBox;
using SuccincT.Functional;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using static MoreLinq.Extensions.SkipLastExtension;
using VerticalAlignment = DevExpress.XtraRichEdit.Model.VerticalAlignment;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    internal sealed class RowExporter : IRowExporter
    {
        private readonly IBlockStyleDefinitionService _blockStyleDefinitionService;
        private readonly IParagraphStyleDefinitionService _paragraphStyleDefinitionService;
        private readonly ITableCellStyleDefinitionService _tableCellStyleDefinitionService;
        private readonly ISpanStyleDefinitionService _spanStyleDefinitionService;
        private readonly ITagAnnotationExporter _tagAnnotationExporter;
        private readonly IDrawingObjectExporter _drawingObjectExporter;
        private readonly IContinuousTagResolver _continuousTagResolver;
        private readonly ITextFilteringService _textFilteringService;
        private readonly IHtmlWriter _writer;
        private readonly InlineXbrlExportingContext _context;

        /// <summary>
        /// Holds characters of consecutive boxes that share a style; ExportSpan clears it only
        /// after writing a non-empty span.
        /// </summary>
        private readonly StringBuilder _textBuffer = new StringBuilder();

        /// <summary>
        /// Per-row state set by ExportRowContent and read by ExportSpan, which has no row
        /// parameter.
        /// </summary>
        private RowWrapper _currentRowWrapper;
        private float _maxFontSizeInRow;
        /// <summary>
        /// Largest font size among the row's non-space text; ExportSpan uses it in place of the
        /// style's own size for whitespace-only spans.
        /// </summary>
        private float _maxFontSizeInRowTextWithoutSpaces;
        /// <summary>
        /// Passed to GetSpanStyle; true until the first span of the current row has been written.
        /// </summary>
        private bool _isFirstSpan;
        /// <summary>
        /// Style of the text now in _textBuffer; it is not reset between rows, so it is only null
        /// before the first box this instance sees.
        /// </summary>
        private TextRunStyleContainer _currentSpanStyleContainer;
        /// <summary>
        /// Run of the last box seen and the index within that run where the next box's characters
        /// begin; ExportText reads characters through both.
        /// </summary>
        private TextRunBase _currentTextRunBase;
        private int _currentTextRunBaseOffset;

        public RowExporter(
            Func<InlineXbrlExportingContext, IBlockStyleDefinitionService> blockStyleDefinitionServiceFactory,
            Func<InlineXbrlExportingContext, IParagraphStyleDefinitionService> paragraphStyleDefinitionServiceFactory,
            Func<InlineXbrlExportingContext, ITableCellStyleDefinitionService> tableCellStyleDefinitionServiceFactory,
            Func<InlineXbrlExportingContext, ISpanStyleDefinitionService> spanStyleDefinitionServiceFactory,
            Func<InlineXbrlExportingContext, ITagAnnotationExporter> tagAnnotationExporterFactory,
            Func<InlineXbrlExportingContext, IDrawingObjectExporter> drawingObjectExporterFactory,
            Func<InlineXbrlExportingContext, IContinuousTagResolver> continuousTagResolverFactory,
            ITextFilteringService textFilteringService,
            InlineXbrlExportingContext context)
        {
            // Every factory and the context are checked before any factory is called, so a null
            // argument fails before any service is built.
            blockStyleDefinitionServiceFactory.EnsureThat(nameof(blockStyleDefinitionServiceFactory)).IsNotNull();
            paragraphStyleDefinitionServiceFactory.EnsureThat(nameof(paragraphStyleDefinitionServiceFactory)).IsNotNull();
            tableCellStyleDefinitionServiceFactory.EnsureThat(nameof(tableCellStyleDefinitionServiceFactory)).IsNotNull();
            spanStyleDefinitionServiceFactory.EnsureThat(nameof(spanStyleDefinitionServiceFactory)).IsNotNull();
            tagAnnotationExporterFactory.EnsureThat(nameof(tagAnnotationExporterFactory)).IsNotNull();
            drawingObjectExporterFactory.EnsureThat(nameof(drawingObjectExporterFactory)).IsNotNull();
            continuousTagResolverFactory.EnsureThat(nameof(continuousTagResolverFactory)).IsNotNull();
            textFilteringService.EnsureThat(nameof(textFilteringService)).IsNotNull();
            context.EnsureThat(nameof(context)).IsNotNull();

            // Each service is created from the same context, so they share its writer, CSS class
            // registry and tag state with this exporter.
            _blockStyleDefinitionService = blockStyleDefinitionServiceFactory(context);
            _paragraphStyleDefinitionService = paragraphStyleDefinitionServiceFactory(context);
            _tableCellStyleDefinitionService = tableCellStyleDefinitionServiceFactory(context);
            _spanStyleDefinitionService = spanStyleDefinitionServiceFactory(context);
            _tagAnnotationExporter = tagAnnotationExporterFactory(context);
            _drawingObjectExporter = drawingObjectExporterFactory(context);
            _continuousTagResolver = continuousTagResolverFactory(context);
            _textFilteringService = textFilteringService;
            _writer = context.Writer;
            _context = context;
        }

        /// <summary>
        /// For a table cell row an outer div carries the cell style and an inner div the row style;
        /// other rows get only the row div, absolutely placed in the column.
        /// </summary>
        public void ExportRow(RowWrapper rowWrapper, TableContext tableContext, bool isPageBody)
        {
            var row = rowWrapper.Row;
            var rowHeight = row.CalculateRowHeight(_context.PieceTable);
            var cellRowBounds = new Rectangle();
            if (row.IsTabelCellRow)
            {
                _writer.StartTag("div");
                // GetTableCellStyle also returns the cell's bounds, whose height drives the
                // vertical-alignment offset in CalculateRowTopProperties.
                _writer.AddAttribute("style", _tableCellStyleDefinitionService.GetTableCellStyle((TableCellRow)row, rowHeight,
                    rowWrapper.Column.Bounds, tableContext, out cellRowBounds));
            }

            _writer.StartTag("div");

            var (rowTop, shouldAddTopProperty) = CalculateRowTopProperties(row, rowHeight, cellRowBounds, tableContext);
            // The row starts at the right edge of its numbering box when it has one, so the text
            // div does not overlap the bullet or number.
            var rowBounds = new Rectangle(row.NumberingListBox?.Bounds.Right ?? row.Bounds.Left, rowTop, CalculateRowWidth(rowWrapper, tableContext), rowHeight);

            // Cell rows flow inside the cell div and only get width, height and an optional
            // relative top; other rows get full absolute block positioning against the column
            // bounds.
            var styleDefinition = row.IsTabelCellRow
                ? StyleHelper.GetStyleDefinition(
                    sd => AddTopPropertyForTableCellRowIfNeeded(sd, rowTop, shouldAddTopProperty),
                    sd => _blockStyleDefinitionService.AppendWidthAndHeightProperties(sd, rowBounds, 0, 0))
                : StyleHelper.GetStyleDefinition(
                    sd => _blockStyleDefinitionService.AppendBlockProperties(sd, rowBounds, rowWrapper.Column.Bounds, 0f,
                        0f, "absolute", Constants.ZIndex.Default),
                    sd => AddTopPropertyForRowIfNeeded(sd, row, rowBounds, rowWrapper.Column.Bounds));

            _writer.AddAttribute("style", styleDefinition);
            // Classes are added while the div's start tag is still open, before any child content
            // is written.
            TryWriteRowClasses(rowWrapper);

            ExportRowContent(rowWrapper, isPageBody);

            // Runs after the content is written, with the final row width in model units.
            _context.AddScaleClassIfNeeded(rowWrapper.Row, rowBounds.Width);

            _writer.EndFullTag();

            // Closes the outer cell div opened at the start of this method.
            if (rowWrapper.Row.IsTabelCellRow)
            {
                _writer.EndFullTag();
            }
        }

        /// <summary>
        /// Captures the run and offset reached so far, for a later Initialize to continue reading
        /// the same run from that point.
        /// </summary>
        public RowExporterContext GetContext()
        {
            return new RowExporterContext(_currentTextRunBase, _currentTextRunBaseOffset);
        }

        public void Initialize(RowExporterContext context)
        {
            _currentTextRunBase = context.TextRunBase;
            _currentTextRunBaseOffset = context.TextRunBaseOffset;
        }

        /// <summary>
        /// Returns the row's top in model units and whether a top property must be written. For a
        /// cell with height 600, spacing 40 before and 20 after and a row height of 300, the free
        /// space is 240: bottom alignment gives 240, a lone centered row 120, the first of several
        /// 240, the last 0 without a property, and a middle row 40 + 120 = 160.
        /// </summary>
        private (int rowTop, bool shouldAddTopProperty) CalculateRowTopProperties(Row row, int rowHeight,
            Rectangle cellRowBounds, TableContext tableContext)
        {
            if (!(row is TableCellRow tableCellRow))
            {
                // When the layout asks for it, the largest top among the row's boxes is used
                // instead of the row's own top.
                return row.ShouldRecalculateRowTop(_context.PieceTable)
                    ? (row.Boxes.Max(b => b.Bounds.Top), false)
                    : (row.Bounds.Top, false);
            }

            var cell = tableCellRow.CellViewInfo.Cell;
            if (cell.VerticalAlignment == VerticalAlignment.Top)
            {
                // Top-aligned cells need no offset; the row stays where the cell flow puts it.
                return (0, false);
            }

            var spacingBefore = row.CalculateSpacingBefore(_context.PieceTable);
            var spacingAfter = row.CalculateSpacingAfter();
            var verticalOffset = cellRowBounds.Height - spacingBefore - spacingAfter - rowHeight;
            // No free space, or too little for the content, leaves the row at the top with no
            // property written.
            if (verticalOffset <= 0)
            {
                return (0, false);
            }

            if (cell.VerticalAlignment == VerticalAlignment.Bottom)
            {
                return (verticalOffset, true);
            }
            if (tableContext.IsSingleRowInCell(tableCellRow))
            {
                return (verticalOffset / 2, true);
            }
            if (tableContext.IsFirstRow(tableCellRow))
            {
                // The first of several rows has a box from the cell's top to its own bottom, so all
                // the room above it is the layout's middle offset.
                return (verticalOffset, true);
            }
            return tableContext.IsLastRow(tableCellRow)
                ? (0, false)
                : (spacingBefore + verticalOffset / 2, true);
        }

        /// <summary>
        /// The content width replaces the layout width for justified unscaled rows and for non-cell
        /// rows narrower than their boxes. For example, a left-aligned non-cell row starting at the
        /// column edge with width 1000, content 1200, left indent 100 and right indent 50 yields
        /// 1200 + 100 + 50 = 1350.
        /// </summary>
        private static int CalculateRowWidth(RowWrapper rowWrapper, TableContext tableContext)
        {
            var (row, paragraph, contentWidth) = (rowWrapper.Row, rowWrapper.Row.Paragraph, rowWrapper.BoxesWidth);
            var rowWidth = paragraph.Alignment.IsJustify() && !rowWrapper.Scale.HasValue || row.Width < contentWidth && !row.IsTabelCellRow
                ? contentWidth
                : row.Width;
            var leftIndent = paragraph.Alignment == ParagraphAlignment.Left && (row.IsTabelCellRow || row.Bounds.Left <= rowWrapper.Column.Bounds.Left) ? paragraph.LeftIndent : 0;
            // Right indent counts for left-aligned paragraphs, or in a cell when it is negative
            // and every paragraph in the cell has the same one.
            var rightIndent = paragraph.Alignment == ParagraphAlignment.Left || (row.IsTabelCellRow && row.Paragraph.RightIndent < 0 && tableContext.DoAllParagraphsInCellHaveSameRightIndent((TableCellRow)rowWrapper.Row)) ? paragraph.RightIndent : 0;
            return rowWidth + leftIndent + rightIndent;
        }

        /// <summary>
        /// Writes nothing unless CalculateRowTopProperties asked for it; the top is relative to
        /// where the row would otherwise sit in the cell.
        /// </summary>
        private void AddTopPropertyForTableCellRowIfNeeded(StringBuilder styleDefinition, int rowTop, bool shouldAddTopProperty)
        {
            if (!shouldAddTopProperty) return;

            StyleHelper.AppendProperty(styleDefinition, "position", "relative");
            StyleHelper.AppendProperty(styleDefinition, "top", _context.ConvertModelUnitsToPixels(rowTop));
        }

        private void AddTopPropertyForRowIfNeeded(StringBuilder styleDefinition, Row row, Rectangle rowBounds, Rectangle parentRect)
        {
            // Only rows placed exactly at the top of their parent rectangle get a corrective top.
            if (rowBounds.Top != parentRect.Top) return;

            var rowContentHeight = row.CalculateRowContentHeight(rowBounds.Height, _context.PieceTable);

            // Reason for the custom top calculations might be DevExPress issues in calculating both rowBounds.Height and rowContentHeight.
            // When the row contains a range with very large font size, both DevExPress calculations return the same values.
            if (rowBounds.Height != rowContentHeight ||
                row.Paragraph.LineSpacingType != ParagraphLineSpacing.Exactly ||
                row.Boxes.Where(b => b.IsSpanBox()).Any(b => b.CalculateBoxHeight(_context) > rowContentHeight)) return;

            // The min value is calculated based on the row boxes because DevExPress calculates incorrectly spacing and other non core boxes
            var minTopOfBox = row.Boxes.Min(b => b.CalculateBoxHeight(_context) - rowContentHeight);
            StyleHelper.AppendProperty(styleDefinition, "top", _context.ConvertModelUnitsToPixels(minTopOfBox));
        }

        private void TryWriteRowClasses(RowWrapper rowWrapper)
        {
            // Justified, scaled rows other than the paragraph's last get a fresh scale class name
            // of their own, kept on the context for later use.
            if (rowWrapper.Scale.HasValue && rowWrapper.Row.Paragraph.Alignment.IsJustify() && !rowWrapper.Row.IsLastParagraphRow)
            {
                _context.CurrentRowScaleClassName = _context.CssClasses.GenerateUniqueScaleClassName();

                var paragraphStyledefinition = _paragraphStyleDefinitionService.GetParagraphStyle(rowWrapper);
                Option<string> paragraphClassName = string.IsNullOrWhiteSpace(paragraphStyledefinition)
                    ? Option<string>.None()
                    : _context.CssClasses.GetOrAddClassNameByClassDefinition(paragraphStyledefinition, "p");

                // Yields "paragraphClass scaleClass" when the paragraph has style, or the scale
                // class alone.
                _writer.AddAttribute("class", 
                    paragraphClassName.Match(out var namePart) 
                        ? namePart + " " + _context.CurrentRowScaleClassName.Value 
                        : _context.CurrentRowScaleClassName.Value);
            }
            else
            {
                // Cleared here so a later row does not pick up the scale class name of an earlier
                // justified row.
                _context.CurrentRowScaleClassName = Option<string>.None();

                _context.TryWriteDocumentElementClass(
                    _paragraphStyleDefinitionService.GetParagraphStyle(rowWrapper), 
                    "p");
            }
        }

        /// <summary>
        /// Order per box: flush on style change, track the run, export bookmarks at the box start,
        /// export the box content, advance the run offset, then export bookmarks at the box end.
        /// </summary>
        private void ExportRowContent(RowWrapper rowWrapper, bool isPageBody)
        {
            _currentRowWrapper = rowWrapper;
            _maxFontSizeInRow = rowWrapper.Row.CalculateMaxFontSizeInRow(_context.PieceTable);
            _maxFontSizeInRowTextWithoutSpaces = rowWrapper.Row.CalculateMaxFontSizeInRowTextWithoutSpaces(_context.PieceTable);
            _isFirstSpan = true;
            // Tags spanning rows are reopened inside this row's div only in the page body;
            // EndExportingContinuousTagsInsideBlock closes them again at the end.
            if (isPageBody) StartExportingContinuousTagsInsideBlock(rowWrapper);
            var tagBookmarkStarts = GetTagBookmarkStarts(rowWrapper.Row);
            var tagBookmarkEnds = GetTagBookmarkEnds(rowWrapper.Row);
            var textToExportLastPosition = CalculateTextToExportLastPosition(rowWrapper.Row);
            // Logical order keeps positions ascending, which the bookmark stacks depend on because
            // only the top group is compared.
            foreach (var box in rowWrapper.Row.BoxesLogicalOrder)
            {
                var textRunBase = (TextRunBase)box.GetRun(_context.PieceTable);
                var spanStyleContainer = new TextRunStyleContainer(textRunBase, _context.DocumentModel);
                if (_currentSpanStyleContainer == null)
                {
                    _currentSpanStyleContainer = spanStyleContainer;
                }
                else if (!_currentSpanStyleContainer.Equals(spanStyleContainer))
                {
                    ExportSpan();
                    _currentSpanStyleContainer = spanStyleContainer;
                }

                // A new run starts reading at its first character; a box of the same run continues
                // from the offset left by earlier boxes.
                if (!ReferenceEquals(_currentTextRunBase, textRunBase))
                {
                    _currentTextRunBase = textRunBase;
                    _currentTextRunBaseOffset = 0;
                }

                var boxStartPosition = box.GetFirstPosition(_context.PieceTable).LogPosition.ToInt();
                var boxEndPosition = box.GetLastPosition(_context.PieceTable).LogPosition.ToInt();
                // Positions are inclusive, so a box spanning 10 to 14 has length 5.
                var boxLength = boxEndPosition - boxStartPosition + 1;

                ExportTagBookmarks(boxStartPosition, tagBookmarkStarts, tagBookmarkEnds, isPageBody);

                switch (box)
                {
                    case TextBox _:
                    case SingleSpaceBox _:
                    case SpaceBoxa _:
                        ExportText(box, boxStartPosition, boxLength, textToExportLastPosition, tagBookmarkStarts, tagBookmarkEnds, isPageBody);
                        break;
                    case TabSpaceBox tabSpaceBox:
                        ExportTab(tabSpaceBox, isPageBody);
                        break;
                    case DrawingObjectBox drawingObjectBox:
                        ExportDrawingObject(drawingObjectBox, rowWrapper.Row, isPageBody);
                        break;
                    case NoteSeparatorBox noteSeparatorBox:
                        ExportNoteSeparator(noteSeparatorBox, rowWrapper.Row);
                        break;
                }

                // Advanced for every box, including kinds the switch ignores, so run indexes stay
                // aligned with positions.
                _currentTextRunBaseOffset += boxLength;

                ExportTagBookmarks(boxEndPosition, tagBookmarkStarts, tagBookmarkEnds, isPageBody);
            }

            // Writes the text left in the buffer before the row's div is closed.
            ExportSpan();
            // Ends just past the row's last position are closed here; the empty start stack keeps
            // any new tag from opening at that point.
            ExportTagBookmarks(rowWrapper.Row.GetLastPosition(_context.PieceTable).LogPosition.ToInt() + 1, EmptyTagBookmarkStarts, tagBookmarkEnds, isPageBody);

            // When a line break follows a gap, e.g. the previous box ends at 20 and the break
            // starts at 23, ends at position 21 are closed, since no box loop iteration reached
            // it.
            if (rowWrapper.Row.BoxesLogicalOrder.Count > 1 && rowWrapper.Row.BoxesLogicalOrder.Last.IsLineBreak)
            {
                var penultimateBoxEndPosition = rowWrapper.Row.GetPenultimateBox().GetLastPosition(_context.PieceTable).LogPosition.ToInt();
                var lastBoxStartPosition = rowWrapper.Row.BoxesLogicalOrder.Last.GetFirstPosition(_context.PieceTable).LogPosition.ToInt();
                if (penultimateBoxEndPosition + 1 < lastBoxStartPosition)
                {
                    ExportTagBookmarks(penultimateBoxEndPosition + 1, EmptyTagBookmarkStarts, tagBookmarkEnds, isPageBody);
                }
            }

            if (isPageBody)
            {
                // Ends of tags finishing at the next row's first position are closed here, before
                // the continuous tags of this row are closed.
                ExportTagBookmarksEndingOnNextRow(rowWrapper);
                EndExportingContinuousTagsInsideBlock();
            }
        }

        /// <summary>
        /// A tag with no continuation beyond this row is started without the continuation flag and
        /// removed from the context's open list; otherwise it is started with the flag unless its
        /// start tags are already written.
        /// </summary>
        private void StartExportingContinuousTagsInsideBlock(RowWrapper rowWrapper)
        {
            foreach (var continuousTagContext in GetContinuousTagContextsNotWrappingBlocks())
            {
                if (!_continuousTagResolver.DoTagsHaveContinuations(rowWrapper, continuousTagContext.TagBookmark))
                {
                    _tagAnnotationExporter.ExportContinuousTagStart(continuousTagContext.TagBookmark, false);
                    _context.PopContinuousTagContext(continuousTagContext.TagBookmark.GetTagAnchorId());
                }
                else if (!_tagAnnotationExporter.WereStartTagsAlreadyExported(continuousTagContext.TagBookmark))
                {
                    _tagAnnotationExporter.ExportContinuousTagStart(continuousTagContext.TagBookmark, true);
                }
            }
        }

        private IEnumerable<TagExportingContext> GetContinuousTagContextsNotWrappingBlocks() =>
            _context.GetContinuousTagContexts().Where(m => m.BlockContainer == null).ToList();

        /// <summary>
        /// Shared by all rows and never pushed to, because ExportTagBookmarks pops only from a
        /// non-empty stack.
        /// </summary>
        private static readonly Stack<(int logPosition, List<Bookmark> bookmarks)> EmptyTagBookmarkStarts
            = new Stack<(int, List<Bookmark>)>();
        /// <summary>
        /// Sorting descending and pushing in that order leaves the smallest start on top. Within
        /// one position the longer bookmark comes first, so the outer tag opens before the inner
        /// one; starts at 5 ending at 30 and 12, plus one at 9, give a top entry of 5 holding the
        /// one ending at 30 and then the one ending at 12.
        /// </summary>
        private Stack<(int logPosition, List<Bookmark> bookmarks)> GetTagBookmarkStarts(Row row)
        {
            return row.BookmarkBoxes.OfType<BookmarkStartBox>()
                .Select(b => (Bookmark)b.Interval)
                .Where(b => b.IsAnchorBookmark() && !_context.TagBookmarkStartIdsToIgnore.Contains(b.Name))
                .OrderByDescending(b => b.NormalizedStart)
                .GroupBy(b => b.NormalizedStart)
                .Select(g => (g.Key.ToInt(), g.OrderByDescending(b => b.NormalizedEnd).ToList()))
                .Into(en => new Stack<(int, List<Bookmark>)>(en));
        }

        /// <summary>
        /// Mirrors the start stack: the smallest end is on top, and among equal ends the
        /// later-started bookmark comes first, so inner tags close before outer ones.
        /// </summary>
        private Stack<(int logPosition, List<Bookmark> bookmarks)> GetTagBookmarkEnds(Row row)
        {
            return row.BookmarkBoxes.OfType<BookmarkEndBox>()
                .Select(b => (Bookmark)b.Interval)
                .Where(b => b.IsAnchorBookmark() && !_context.TagBookmarkEndIdsToIgnore.Contains(b.Name))
                .OrderByDescending(b => b.NormalizedEnd)
                .GroupBy(b => b.NormalizedEnd)
                .Select(g => (g.Key.ToInt(), g.OrderByDescending(b => b.NormalizedStart).ToList()))
                .Into(en => new Stack<(int, List<Bookmark>)>(en));
        }

        /// <summary>
        /// Returns the last position of the row's text, excluding trailing line-break boxes and
        /// whitespace before them. For a word at 0 to 2, a space at 3 and a break at 4, the result
        /// is 2. If the row holds no other boxes, or no whitespace sits before the breaks, the last
        /// box's position is used.
        /// </summary>
        private int CalculateTextToExportLastPosition(Row row)
        {
            var reversedRowBoxes = Enumerable.Reverse(row.BoxesLogicalOrder).ToList();
            var boxesAtTheEndOfRow = reversedRowBoxes.TakeWhile(b => b.IsLineBreak).ToList();
            var whiteSpaceBoxesAfterTextBoxes = reversedRowBoxes.Skip(boxesAtTheEndOfRow.Count).TakeWhile(b => b.IsWhiteSpaceBox).ToList();
            return (whiteSpaceBoxesAfterTextBoxes.Any() && row.BoxesLogicalOrder.Count != whiteSpaceBoxesAfterTextBoxes.Count + boxesAtTheEndOfRow.Count ? row.BoxesLogicalOrder.SkipLast(boxesAtTheEndOfRow.Count + whiteSpaceBoxesAfterTextBoxes.Count).Last() : Enumerable.Last(row.BoxesLogicalOrder)).GetLastPosition(_context.PieceTable).LogPosition.ToInt();
        }

        private void ExportTagBookmarks(int position, Stack<(int logPosition, List<Bookmark> bookmarks)> tagBookmarkStarts,
            Stack<(int logPosition, List<Bookmark> bookmarks)> tagBookmarkEnds, bool isPageBody)
        {
            // Ends are handled before starts, so a tag ending at a position closes before one
            // starting there opens.
            if (tagBookmarkEnds.IsNotEmpty() && tagBookmarkEnds.Peek().logPosition == position)
            {
                foreach (var endTagBookmark in tagBookmarkEnds.Pop().bookmarks)
                {
                    ExportBookmarkEnd(endTagBookmark);
                }
            }

            if (tagBookmarkStarts.IsNotEmpty() && tagBookmarkStarts.Peek().logPosition == position)
            {
                foreach (var startTagBookmark in tagBookmarkStarts.Pop().bookmarks)
                {
                    ExportTagBookmarkStart(startTagBookmark, isPageBody);
                }
            }
        }

        private void ExportBookmarkEnd(Bookmark tagBookmark)
        {
            // An end already written, or marked to be skipped, is not written again.
            if (_context.TagBookmarkEndIdsToIgnore.Contains(tagBookmark.GetTagAnchorId()))
                return;

            // Buffered text is flushed first so it lands inside the tag being closed, even when
            // the tag turns out not to be open.
            ExportSpan();
            
            if (_context.GetNestedTags().All(tb => tb.GetTagAnchorId() != tagBookmark.GetTagAnchorId()))
            {
                return;
            }

            // Continuous tags opened inside this one are closed first to keep the HTML nesting
            // balanced, then the tag's range end is written and marked as done.
            CloseNestedContinuousTags(tagBookmark);
            _tagAnnotationExporter.ExportTagAnnotationRangeEnd(tagBookmark);
            _context.TagBookmarkEndIdsToIgnore.Add(tagBookmark.GetTagAnchorId());
            _context.PopContinuousTagContext(tagBookmark.GetTagAnchorId());
            // Tags that continue past this end on the same end row are reopened so their remaining
            // content is still wrapped.
            ContinueExportingContinuousTags(_context.GetBookmarkEndRowsById(tagBookmark.Name), tagBookmark);
        }

        private void ExportSpan()
        {
            // Text is filtered for XML before the emptiness check, so a buffer of only invalid
            // characters writes no span.
            var plainText = _textFilteringService.RemoveInvalidForXmlCharacters(_textBuffer.ToString());
            if (string.IsNullOrEmpty(plainText))
            {
                return;
            }

            _writer.StartTag("span");
            AddDirectionAttributeIfNeeded(_currentRowWrapper.Row.Paragraph);
            float fontSize = _currentSpanStyleContainer.FontSize;
            // Whitespace-only spans temporarily take the largest font size of the row's non-space
            // text; the original is restored after the row box has cloned the style.
            if (string.IsNullOrWhiteSpace(plainText))
            {
                _currentSpanStyleContainer.FontSize = _maxFontSizeInRowTextWithoutSpaces;
            }

            _context.TryWriteDocumentElementClass(
                _spanStyleDefinitionService.GetSpanClass(
                    _currentRowWrapper.Row.Paragraph,
                    _currentSpanStyleContainer,
                    _maxFontSizeInRow),
                "s");

            _context.TryWriteDocumentElementStyle(
                _spanStyleDefinitionService.GetSpanStyle(_currentRowWrapper, _currentSpanStyleContainer, plainText, _isFirstSpan));

            // The clone is taken while the temporary font size is still set, so the recorded box
            // matches what was written.
            _context.AddCurrentRowBoxIfNeeded(() => new SpanBox(plainText, _currentSpanStyleContainer.Clone()));
            _currentSpanStyleContainer.FontSize = fontSize;
            _writer.WriteSpanValue(plainText);
            _writer.EndTag();
            _textBuffer.Clear();
            _isFirstSpan = false;
        }

        private void AddDirectionAttributeIfNeeded(Paragraph paragraph)
        {
            if (!paragraph.RightToLeft) return;

            _writer.AddAttribute("dir", "rtl");
        }

        /// <summary>
        /// Closes the continuous tags that GetNestedTags yields before the one being ended,
        /// skipping those tied to a block container.
        /// </summary>
        private void CloseNestedContinuousTags(Bookmark tagBookmark)
        {
            foreach (var continuousTagContext in _context.GetNestedTags()
                                                         .TakeWhile(tb => tb.GetTagAnchorId() != tagBookmark.GetTagAnchorId())
                                                         .Into(_context.FindContinuousTagContexts)
                                                         .Where(c => c.BlockContainer == null).ToList())
            {
                _tagAnnotationExporter.ExportContinuousTagEnd(continuousTagContext.TagBookmark);
            }
        }

        /// <summary>
        /// Candidates are continuation bookmarks ending after this one whose end row is the same,
        /// that have not ended and that overlap another tag anchor; each is restarted unless its
        /// start tags were already written.
        /// </summary>
        private void ContinueExportingContinuousTags(RowWrapper row, Bookmark tagBookmark)
        {
            var tagBookmarkEndIds = _context.ContinuationBookmarksOrderedByEndPosition
                .SkipWhile(tb => tb.NormalizedEnd <= tagBookmark.NormalizedEnd)
                .TakeWhile(tb => _context.GetBookmarkEndRowsById(tb.Name) == row)
                .Where(tb => !_context.TagBookmarkEndIdsToIgnore.Contains(tb.Name) && _context.IsOverlappingTagAnchor(tb.GetTagAnchorId()))
                .Select(tb => tb.GetTagAnchorId())
                .ToHashSet();

            foreach (var continuousTagContext in _context.GetContinuousTagContexts().Where(c => tagBookmarkEndIds.Contains(c.TagBookmark.GetTagAnchorId())))
            {
                if (!_tagAnnotationExporter.WereStartTagsAlreadyExported(continuousTagContext.TagBookmark))
                {
                    // Continuation bookmarks that start after this end and end before the
                    // restarted tag's end; if any overlaps another anchor, the restarted tag is
                    // flagged as having continuations.
                    var potentialNestedTagsOnNextLines = _context.ContinuationBookmarksOrderedByEndPosition
                        .SkipWhile(tb => tb.NormalizedEnd <= tagBookmark.NormalizedEnd)
                        .TakeWhile(tb => tb.NormalizedEnd < continuousTagContext.TagBookmark.NormalizedEnd)
                        .Where(tb => tb.NormalizedStart > tagBookmark.NormalizedEnd && tb.NormalizedStart < continuousTagContext.TagBookmark.NormalizedEnd)
                        .ToList();

                    _tagAnnotationExporter.ExportContinuousTagStart(continuousTagContext.TagBookmark, potentialNestedTagsOnNextLines.Any(tb => _context.IsOverlappingTagAnchor(tb.GetTagAnchorId())));
                }
            }
        }

        private void ExportTagBookmarkStart(Bookmark tagBookmark, bool isPageBody)
        {
            // Ignored starts, and starts inside a non-text nested tag, produce nothing.
            if (_context.TagBookmarkStartIdsToIgnore.Contains(tagBookmark.GetTagAnchorId()) || IsInsideNonContinuationTag(isPageBody))
            {
                return;
            }

            ExportSpan();

            // Continuations are judged from the row where the bookmark starts; only a written
            // start that has continuations is pushed as an open continuous tag, with no block
            // container.
            var startTagWithClosingTag = _continuousTagResolver.DoTagsHaveContinuations(_context.BookmarkStartRowsById[tagBookmark.Name], tagBookmark);
            if (_tagAnnotationExporter.TryExportTagAnnotationRangeStart(tagBookmark, _currentRowWrapper, startTagWithClosingTag) && startTagWithClosingTag)
            {
                _context.PushContinuousTagContext(null, tagBookmark);
            }
        }

        /// <summary>
        /// True only in the page body with a nested tag whose data type is not text;
        /// content inside such a tag is dropped from the output.
        /// </summary>
        private bool IsInsideNonContinuationTag(bool isPageBody)
        {
            // Only the innermost nested tag, as returned by PeekNestedTag, decides.
            if (!isPageBody || !_context.GetNestedTags().Any()) return false;

            var type = _context.DataTypesByTagBookmark[_context.PeekNestedTag()];
            return !type.IsTextType();
        }

        private void ExportText(
            Box box,
            int boxStartPosition,
            int boxLength,
            int textLastPosition,
            Stack<(int logPosition, List<Bookmark> bookmarks)> tagBookmarkStarts,
            Stack<(int logPosition, List<Bookmark> bookmarks)> tagBookmarkEnds,
            bool isPageBody)
        {
            // Boxes with calculated text append it whole, with no per-character bookmark handling.
            if (box is LayoutDependentTextBox layoutDependentTextBox)
            {
                if (!IsInsideNonContinuationTag(isPageBody))
                {
                    _textBuffer.Append(layoutDependentTextBox.CalculatedText);
                }
            }
            else
            {
                // Reads characters one at a time so a bookmark falling inside the box splits its
                // text there. With offset 3 and length 4, run indexes 3 to 6 are read at positions
                // boxStart to boxStart + 3.
                var textRunBaseLastIndex = _currentTextRunBaseOffset + boxLength;
                for (var textRunBaseIndex = _currentTextRunBaseOffset; textRunBaseIndex < textRunBaseLastIndex; textRunBaseIndex++)
                {
                    ExportTagBookmarks(boxStartPosition, tagBookmarkStarts, tagBookmarkEnds, isPageBody);

                    // Characters beyond the row's last text position are dropped, which trims
                    // whitespace before trailing line breaks.
                    if (!IsInsideNonContinuationTag(isPageBody) && boxStartPosition <= textLastPosition)
                    {
                        _textBuffer.Append(_currentTextRunBase.GetText(_context.PieceTable.TextBuffer, textRunBaseIndex, textRunBaseIndex));
                    }

                    boxStartPosition++;
                }
            }
        }

        /// <summary>
        /// A tab becomes an empty inline-block div of the tab's width, styled by its leader,
        /// underline and background.
        /// </summary>
        private void ExportTab(TabSpaceBox tabSpaceBox, bool isPageBody)
        {
            if (IsInsideNonContinuationTag(isPageBody)) return;

            ExportSpan();

            _writer.StartTag("div");
            var widthValue = _context.ConvertModelUnitsToPixels(tabSpaceBox.Bounds.Width);
            var tabRun = tabSpaceBox.GetRun(_context.PieceTable);

            _writer.AddAttribute("style", StyleHelper.GetStyleDefinition(
                    sd => StyleHelper.AppendProperty(sd, "display", "inline-block"),
                    sd => StyleHelper.AppendProperty(sd, "width", widthValue),
                    sd => AppendHeightIfNeeded(sd, tabSpaceBox, tabRun),
                    sd => AppendBackgroundColorIfNeeded(sd, tabRun),
                    sd => AppendBorderPropertyIfNeeded(sd, tabSpaceBox, tabRun)));

            _writer.EndFullTag();
        }

        private void AppendHeightIfNeeded(StringBuilder styleDefinition, TabSpaceBox tabSpaceBox, IRunVisual tabRun)
        {
            // Height and a 2px shift are needed only when something is drawn: a visible
            // background, or an underline not already replaced by a leader border.
            if (tabRun.BackColor.A == 0 && (TryGetBorderStyle(tabSpaceBox.TabInfo).HasValue ||
                    tabRun.UnderlineType == UnderlineType.None))
                return;

            StyleHelper.AppendProperty(styleDefinition, "position", "relative");
            StyleHelper.AppendProperty(styleDefinition, "top", "2px");
            StyleHelper.AppendProperty(styleDefinition, "height", _context.ConvertModelUnitsToPixels(tabSpaceBox.Bounds.Height));
        }

        private static void AppendBackgroundColorIfNeeded(StringBuilder styleDefinition, IRunVisual tabRun)
        {
            if (tabRun.BackColor.A == 0) return;

            StyleHelper.AppendProperty(styleDefinition, "background-color", HtmlConvert.ToHtml(tabRun.BackColor));
        }

        private static void AppendBorderPropertyIfNeeded(StringBuilder styleDefinition, TabSpaceBox tabSpaceBox, IRunVisual tabRun)
        {
            // A leader border takes precedence over the run's underline style.
            if (TryGetBorderStyle(tabSpaceBox.TabInfo).Match(out var borderStyle))
            {
                StyleHelper.AppendProperty(styleDefinition, "border-bottom", "1px " + borderStyle);
            }
            else if (tabRun.UnderlineType != UnderlineType.None)
            {
                StyleHelper.AppendProperty(styleDefinition, "border-bottom", "1px " + HtmlHelper.ToTextDecorationLineStyle(tabRun.UnderlineType));
            }
        }

        /// <summary>
        /// Dots map to a dotted border, underline and thick line leaders to solid; any other leader
        /// gives no border.
        /// </summary>
        private static Option<string> TryGetBorderStyle(TabInfo tabInfo)
        {
            switch (tabInfo.Leader)
            {
                case TabLeaderType.Dots:
                    return "dotted";
                case TabLeaderType.Underline:
                case TabLeaderType.ThickLine:
                    return "solid";
                default:
                    return Option<string>.None();
            }
        }

        private void ExportDrawingObject(DrawingObjectBox drawingObjectBox, Row row, bool isPageBody)
        {
            if (IsInsideNonContinuationTag(isPageBody)) return; 
            
            // Buffered text is written first so it precedes the drawing object in the output.
            ExportSpan();
            _drawingObjectExporter.ExportDrawingObject(drawingObjectBox, row.Bounds);
        }

        private void ExportNoteSeparator(NoteSeparatorBox separatorBox, Row row)
        {
            ExportSpan();

            // The outer div places the separator box relative to the row; the inner div draws the
            // line as a top border at its offset within that box.
            _writer.StartTag("div");
            _writer.AddAttribute("style", 
                _blockStyleDefinitionService.GetBlockStyleDefinition(separatorBox.Bounds, row.Bounds, "absolute", Constants.ZIndex.Default));
            _context.AddCurrentRowBoxIfNeeded(() => new DivBox(separatorBox));

            _writer.StartTag("div");
            // The line's vertical position is made relative to the box's own top, matching the
            // outer div's origin.
            var topValue = _context.ConvertModelUnitsToPixels(separatorBox.GetVerticalPosition(separatorBox.Bounds) - separatorBox.Bounds.Top);
            var widthValue = _context.ConvertModelUnitsToPixels(separatorBox.Bounds.Width);
            var thicknessValue = _context.ConvertModelUnitsToPixels(separatorBox.GetLineThickness(separatorBox.Bounds));
            _writer.AddAttribute("style", StyleHelper.GetStyleDefinition(
                sb => StyleHelper.AppendProperty(sb, "position", "absolute"),
                sb => StyleHelper.AppendProperty(sb, "top", topValue),
                sb => StyleHelper.AppendProperty(sb, "width", widthValue),
                sb => StyleHelper.AppendProperty(sb, "border-top", thicknessValue + " solid")));

            _writer.EndFullTag();
            _writer.EndFullTag();
        }

        /// <summary>
        /// Bookmarks whose end equals the next row's first position are closed at the end of this
        /// row; SkipWhile and TakeWhile rely on the list being ordered by end position.
        /// </summary>
        private void ExportTagBookmarksEndingOnNextRow(RowWrapper rowWrapper)
        {
            var nextRowWrapper = rowWrapper.TryFindNextRow();
            if (nextRowWrapper == null) return;

            var nextParagraphStartPosition = nextRowWrapper.Row.GetFirstPosition(_context.PieceTable).LogPosition;
            var finishingEndTagBookmarksOnNextRow =
                _context.ContinuationBookmarksOrderedByEndPosition
                    .SkipWhile(tb => tb.NormalizedEnd != nextParagraphStartPosition)
                    .TakeWhile(tb => tb.NormalizedEnd == nextParagraphStartPosition);
            
            foreach (var tagBookmark in finishingEndTagBookmarksOnNextRow)
            {
                ExportBookmarkEnd(tagBookmark);
            }
        }

        /// <summary>
        /// Closes every open continuous tag not tied to a block container, balancing the starts
        /// written at the beginning of the row.
        /// </summary>
        private void EndExportingContinuousTagsInsideBlock()
        {
            foreach (var continuousTagContext in GetContinuousTagContextsNotWrappingBlocks())
            {
                _tagAnnotationExporter.ExportContinuousTagEnd(continuousTagContext.TagBookmark);
            }
        }
    }
}
