/*
 * Paints rich-edit document pages with editor-only decorations: dashed grid lines where table cell
 * borders have no line, arrow images on table cells that carry a suppression bookmark, and
 * bookmark background fills and bracket markers around text. Each per-box draw override fills
 * bookmark backgrounds before the base class draws the box. DrawRow records the vertical extent of
 * the row's text, draws the row, then draws bracket markers on top. Bookmark matching compares
 * against the exporter's piece table, so InitializeExporter has to run before any drawing that
 * examines a bookmark. Colors, pens and marker shapes come from a lazily located service, and
 * printing canvases skip grid lines and use document units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using DevExpress.Office.Utils;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Layout;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Layout.Export;
using EnsureThat;
using CommonServiceLocator;
using Services.Presentation.Contracts;
using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace GalveRia
{
    internal sealed class EditorPagePainter : PagePainter
    {
        /// <summary>
        /// Dashed pen shared by every instance, colored once from application settings in the
        /// static constructor.
        /// </summary>
        private static readonly RichEditPen GridLinesPen;
        /// <summary>
        /// Drawn above a cell for row suppression; the other image is used for every other
        /// suppression type.
        /// </summary>
        private static readonly Bitmap SuppressColumnImage;
        private static readonly Bitmap SuppressRowImage;
        private readonly RichEditControl _editor;
        private readonly IReadOnlyList<BookmarkRenderingInfo> _bookmarkRangesForHighlight;
        /// <summary>
        /// Captured at construction; both bookmark loops run up to this count.
        /// </summary>
        private readonly int _bookmarkRangeForHighlightCount;
        private readonly bool _shouldShowGridLines;
        private readonly ApplicationMode _applicationMode;
        private DocumentLayoutExporter _exporter;
        /// <summary>
        /// Top and bottom of the current row's text in layout units (twips), set by DrawRow and
        /// read by HighlightTagBookmark. A row without plain text boxes leaves the previous row's
        /// values in place.
        /// </summary>
        private int _rowTop;
        private int _rowBottom;
        private IBookmarkHighlightingResolutionService _bookmarkHighlightingResolutionService;
        /// <summary>
        /// Resolved from the service locator on first use and then reused for the painter's
        /// lifetime.
        /// </summary>
        private IBookmarkHighlightingResolutionService BookmarkHighlightingResolutionService =>
            _bookmarkHighlightingResolutionService ?? (_bookmarkHighlightingResolutionService = ServiceLocator.Current.GetInstance<IBookmarkHighlightingResolutionService>());

        /// <summary>
        /// Loads both arrow images from pack resources once per process; a missing resource makes
        /// type initialization fail.
        /// </summary>
        static EditorPagePainter()
        {
            GridLinesPen = new RichEditPen(GetGridLinesColor()) { DashStyle = RichEditDashStyle.Dash };
            SuppressColumnImage = new Bitmap(Application.GetResourceStream(new Uri("/GalveRia.Professional;component/Images/Small/Down Red.png", UriKind.Relative)).Stream);
            SuppressRowImage = new Bitmap(Application.GetResourceStream(new Uri("/GalveRia.Professional;component/Images/Small/Right Red.png", UriKind.Relative)).Stream);
        }

        /// <summary>
        /// Only the reference to the bookmark list is stored, so the caller's list is what later
        /// drawing reads.
        /// </summary>
        public EditorPagePainter(RichEditControl editor,
            IReadOnlyList<BookmarkRenderingInfo> bookmarkRangesForHighlight,
            bool shouldShowGridLines,
            ApplicationMode applicationMode)
        {
            Ensure.That(editor, nameof(editor)).IsNotNull();
            Ensure.That(bookmarkRangesForHighlight, nameof(bookmarkRangesForHighlight)).IsNotNull();
            _editor = editor;
            _bookmarkRangesForHighlight = bookmarkRangesForHighlight;
            _bookmarkRangeForHighlightCount = bookmarkRangesForHighlight.Count;
            _shouldShowGridLines = shouldShowGridLines;
            _applicationMode = applicationMode;
        }

        /// <summary>
        /// Reads the base class's Exporter property by reflection, because its piece table is
        /// needed to tell which document part is being painted.
        /// </summary>
        public void InitializeExporter()
        {
            _exporter = this.GetInstancePropertyValue<DocumentLayoutExporter>("Exporter");
        }

        /// <summary>
        /// Lets the base draw the table first so grid lines and markers sit on top of its borders
        /// and shading.
        /// </summary>
        public override void DrawTable(LayoutTable table)
        {
            base.DrawTable(table);
            if (!_shouldShowGridLines || IsPrintingPage())
            {
                return;
            }

            // Shared edges are drawn once: each cell gets its left and top edges, only the last
            // cell of a row adds a right edge, and only cells in the last row add a bottom edge.
            // In a 2x2 table that gives 4 lefts, 4 tops, 2 rights and 2 bottoms.
            for (int rowIndex = 0; rowIndex < table.TableRows.Count; rowIndex++)
            {
                LayoutTableRow row = table.TableRows[rowIndex];
                bool isLastRow = (rowIndex == (table.TableRows.Count - 1));
                for (int columnIndex = 0; columnIndex < row.TableCells.Count; columnIndex++)
                {
                    LayoutTableCell tableCell = row.TableCells[columnIndex];

                    // Suppression arrows are shown in every mode except AdvancedData.
                    if (_applicationMode != ApplicationMode.AdvancedData)
                    {
                        DrawSuppressionMarker(tableCell);
                    }

                    if (tableCell.Borders.Left.Style.IsLineless())
                    {
                        Canvas.DrawLine(GridLinesPen, new Point(tableCell.Bounds.Left, tableCell.Bounds.Top), new Point(tableCell.Bounds.Left, tableCell.Bounds.Bottom), DocumentLayoutUnit.Twip);
                    }
                    if (tableCell.Borders.Top.Style.IsLineless())
                    {
                        Canvas.DrawLine(GridLinesPen, new Point(tableCell.Bounds.Left, tableCell.Bounds.Top), new Point(tableCell.Bounds.Right, tableCell.Bounds.Top), DocumentLayoutUnit.Twip);
                    }

                    if (columnIndex == row.TableCells.Count - 1)
                    {
                        if (tableCell.Borders.Right.Style.IsLineless())
                        {
                            Canvas.DrawLine(GridLinesPen, new Point(tableCell.Bounds.Right, tableCell.Bounds.Top), new Point(tableCell.Bounds.Right, tableCell.Bounds.Bottom), DocumentLayoutUnit.Twip);
                        }
                    }
                    if (isLastRow)
                    {
                        if (tableCell.Borders.Bottom.Style.IsLineless())
                        {
                            Canvas.DrawLine(GridLinesPen, new Point(tableCell.Bounds.Left, tableCell.Bounds.Bottom), new Point(tableCell.Bounds.Right, tableCell.Bounds.Bottom), DocumentLayoutUnit.Twip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each box override fills the bookmark background before the base draws the glyphs, so the
        /// text stays visible above the fill; brackets are passed false here and drawn later by
        /// DrawRow.
        /// </summary>
        public override void DrawPlainTextBox(PlainTextBox plainTextBox)
        {
            HighlightTagBookmark(plainTextBox, false);
            base.DrawPlainTextBox(plainTextBox);
        }

        public override void DrawSpaceBox(PlainTextBox spaceBox)
        {
            HighlightTagBookmark(spaceBox, false);
            base.DrawSpaceBox(spaceBox);
        }

        public override void DrawLineBreakBox(PlainTextBox lineBreakBox)
        {
            HighlightTagBookmark(lineBreakBox, false);
            base.DrawLineBreakBox(lineBreakBox);
        }

        public override void DrawParagraphMarkBox(PlainTextBox paragraphMarkBox)
        {
            HighlightTagBookmark(paragraphMarkBox, false);
            base.DrawParagraphMarkBox(paragraphMarkBox);
        }

        public override void DrawSectionBreakBox(PlainTextBox sectionBreakBox)
        {
            HighlightTagBookmark(sectionBreakBox, false);
            base.DrawSectionBreakBox(sectionBreakBox);
        }

        public override void DrawPageBreakBox(PlainTextBox pageBreakBox)
        {
            HighlightTagBookmark(pageBreakBox, false);
            base.DrawPageBreakBox(pageBreakBox);
        }

        public override void DrawColumnBreakBox(PlainTextBox columnBreakBox)
        {
            HighlightTagBookmark(columnBreakBox, false);
            base.DrawColumnBreakBox(columnBreakBox);
        }

        public override void DrawHyphenBox(PlainTextBox hyphen)
        {
            HighlightTagBookmark(hyphen, false);
            base.DrawHyphenBox(hyphen);
        }

        public override void DrawSoftHyphenBox(PlainTextBox softHyphen)
        {
            HighlightTagBookmark(softHyphen, false);
            base.DrawSoftHyphenBox(softHyphen);
        }

        public override void DrawNonBreakingHyphenBox(PlainTextBox nonBreakingHyphenBox)
        {
            HighlightTagBookmark(nonBreakingHyphenBox, false);
            base.DrawNonBreakingHyphenBox(nonBreakingHyphenBox);
        }

        public override void DrawTabSpaceBox(PlainTextBox tabSpaceBox)
        {
            HighlightTagBookmark(tabSpaceBox, false);
            base.DrawTabSpaceBox(tabSpaceBox);
        }

        public override void DrawPageNumberBox(PlainTextBox pageNumberBox)
        {
            HighlightTagBookmark(pageNumberBox, false);
            base.DrawPageNumberBox(pageNumberBox);
        }

        public override void DrawRow(LayoutRow row)
        {
            // Materialized once because the list is used for the extents and again after the base
            // draw.
            var plainTextBoxes = row.Boxes.OfType<PlainTextBox>().ToList();
            if (plainTextBoxes.Any())
            {
                _rowTop = plainTextBoxes.Min(b => b.Bounds.Y);
                _rowBottom = plainTextBoxes.Max(b => b.Bounds.Bottom);
            }
            // Brackets are drawn after the base row so they appear above the text rather than
            // under it.
            base.DrawRow(row);
            foreach (var box in plainTextBoxes)
                HighlightTagBookmark(box, true);
        }

        private static Color GetGridLinesColor()
        {
            // Falls back to a fixed blue when the configured hex value is missing or cannot be
            // parsed.
            return 
                MediaColorHelper.TryParseArgbColorInHex(CustomAppSettingsSectionBase<MainAppSettings>.Current.GridLinesColor).OrValue(() => Color.FromRgb(91, 130, 181));
        }

        private void DrawSuppressionMarker(LayoutTableCell tableCell)
        {
            // A marker is drawn only for a suppression bookmark in the same piece table that is
            // collapsed (length 0) exactly at the cell's start position.
            for (int i = 0; i < _bookmarkRangeForHighlightCount; i++)
            {
                var rangeForHighlight = _bookmarkRangesForHighlight[i];
                if (!rangeForHighlight.IsSuppressionBookmark)
                {
                    continue;
                }
                if (rangeForHighlight.PieceTable != _exporter.PieceTable)
                {
                    continue;
                }
                if (rangeForHighlight.FixedRangeStart != tableCell.Range.Start)
                {
                    continue;
                }
                if (rangeForHighlight.FixedRangeLength != 0)
                {
                    continue;
                }
                ContentSuppressionType suppressionMarkerKindResult;
                if (rangeForHighlight.ContentSuppressionType.Match(out suppressionMarkerKindResult))
                {
                    // Row suppression places its image centered horizontally just above the cell's
                    // top edge; any other type places its image just left of the cell, centered
                    // vertically.
                    var suppressionMarkerImage = suppressionMarkerKindResult == ContentSuppressionType.RowSuppression
                        ? SuppressColumnImage
                        : SuppressRowImage;
                    var suppressionMarkerLocation = suppressionMarkerKindResult == ContentSuppressionType.RowSuppression
                        ? new Point(tableCell.Bounds.Left + tableCell.Bounds.Width / 2 - Units.PixelsToTwips(suppressionMarkerImage.Width / 2, _editor.DpiX),
                                tableCell.Bounds.Top - Units.PixelsToTwips(suppressionMarkerImage.Height, _editor.DpiY))
                        : new Point(tableCell.Bounds.Left - Units.PixelsToTwips(suppressionMarkerImage.Width, _editor.DpiX),
                                tableCell.Bounds.Bottom - tableCell.Bounds.Height / 2 -
                                Units.PixelsToTwips(suppressionMarkerImage.Height / 2, _editor.DpiY));
                    // Image pixel sizes are turned into twips with the editor's DPI; a 16-pixel
                    // image at 96 DPI becomes 16 * 1440 / 96 = 240 twips.
                    var suppressionMarkerSize = new Rectangle(
                        suppressionMarkerLocation,
                        new Size(Units.PixelsToTwips(suppressionMarkerImage.Width, _editor.DpiX),
                            Units.PixelsToTwips(suppressionMarkerImage.Height, _editor.DpiY)));
                    Canvas.DrawImage(
                        suppressionMarkerImage,
                        suppressionMarkerSize,
                        DevExpress.XtraPrinting.ImageSizeMode.Squeeze);
                }
            }
        }

        /// <summary>
        /// Finds the bookmarks touching this box, then for each one either fills its background or
        /// draws its opening and closing brackets, clipped to the characters the bookmark covers.
        /// </summary>
        private void HighlightTagBookmark(PlainTextBox plainTextBox, bool shouldDrawBrackets)
        {
            // Printing canvases work in document units, screen canvases in pixels; the rectangle
            // below is converted to match.
            var unit = IsPrintingPage() ? DocumentLayoutUnit.Document : DocumentLayoutUnit.Pixel;
            var highlingtableBookmarkRangeInfos = new List<BookmarkRenderingInfo>();
            FixedRange range = plainTextBox.Range;
            int textRangeStart = range.Start;
            // Inclusive end position: a box starting at 10 with length 5 ends at 14.
            int textRangeEnd = textRangeStart + range.Length - 1;

            for (int i = 0; i < _bookmarkRangeForHighlightCount; i++)
            {
                var rangeForHighlight = _bookmarkRangesForHighlight[i];

                // Suppression bookmarks are drawn by DrawSuppressionMarker and are skipped here.
                if (rangeForHighlight.IsSuppressionBookmark)
                {
                    continue;
                }
                if (rangeForHighlight.PieceTable != _exporter.PieceTable)
                {
                    continue;
                }
                bool highlightable = false;
                // The bookmark overlaps the box if it covers the box's first position, covers its
                // last position, or lies wholly inside it. For a box 10..14 and a bookmark from 12
                // to 20, the second clause holds.
                if ((rangeForHighlight.FixedRangeStart <= textRangeStart && rangeForHighlight.FixedRangeEnd >= textRangeStart) ||
                    (rangeForHighlight.FixedRangeStart <= textRangeEnd && rangeForHighlight.FixedRangeEnd >= textRangeEnd) ||
                    (textRangeStart <= rangeForHighlight.FixedRangeStart && textRangeEnd >= rangeForHighlight.FixedRangeEnd))
                {
                    if (rangeForHighlight.FixedRangeLength > 0)
                    {
                        highlightable = true;
                    }
                }
                // A collapsed bookmark counts only when it sits exactly at the box's start
                // position.
                if (rangeForHighlight.FixedRangeStart == textRangeStart && rangeForHighlight.FixedRangeLength == 0)
                {
                    highlightable = true;
                }

                if (highlightable)
                {
                    highlingtableBookmarkRangeInfos.Add(rangeForHighlight);
                }
            }

            int highlingtableBookmarkCount = highlingtableBookmarkRangeInfos.Count;
            for (int i = 0; i < highlingtableBookmarkCount; i++)
            {
                var info = highlingtableBookmarkRangeInfos[i];
                // The box is split into single-character boxes so the drawn area can start and end
                // at the bookmark's own boundaries.
                var splittedCharacterBoxes = _editor.DocumentLayout.Split(plainTextBox);
                int splittedBoxesCount = splittedCharacterBoxes.Count;
                // Defaults cover the whole box, for bookmarks that begin before or end after it;
                // the loop narrows them to the character whose start matches the bookmark start
                // and the one whose end matches the bookmark end.
                CharacterBox leftMostCharacterBox = splittedCharacterBoxes[0];
                CharacterBox rightMostCharacterBox = splittedCharacterBoxes[splittedCharacterBoxes.Count - 1];

                for (int j = 0; j < splittedBoxesCount; j++)
                {
                    var splitCharacterBox = splittedCharacterBoxes[j];
                    FixedRange splitRange = splitCharacterBox.Range;
                    int splitBoxStart = splitRange.Start;

                    if (splitBoxStart == info.FixedRangeStart)
                    {
                        leftMostCharacterBox = splitCharacterBox;
                    }
                    if (splitBoxStart + splitRange.Length == info.FixedRangeStart + info.FixedRangeLength)
                    {
                        rightMostCharacterBox = splitCharacterBox;
                    }
                }

                // Horizontal edges come from the chosen character boxes and vertical edges from
                // the row extents, so highlights span the full row height. Values are floored
                // after conversion from twips.
                var rect = IsPrintingPage() ?
                    Rectangle.FromLTRB(ToDocumentUnits(leftMostCharacterBox.Bounds.X), ToDocumentUnits(_rowTop),
                        ToDocumentUnits(rightMostCharacterBox.Bounds.Right), ToDocumentUnits(_rowBottom)) :
                    Rectangle.FromLTRB(ToPixelUnits(leftMostCharacterBox.Bounds.X, _editor.DpiX), ToPixelUnits(_rowTop, _editor.DpiY),
                        ToPixelUnits(rightMostCharacterBox.Bounds.Right, _editor.DpiX), ToPixelUnits(_rowBottom, _editor.DpiY));

                if (shouldDrawBrackets)
                {

                    // An opening bracket is drawn only in the box where the bookmark starts. A
                    // collapsed bookmark gets both brackets at the same x and stops there.
                    if (leftMostCharacterBox.Range.Start == info.FixedRangeStart)
                    {
                        DrawLeftMarker(rect, unit, info);
                        if (info.FixedRangeLength == 0)
                        {
                            DrawRightMarker(rect, unit, info);
                            continue;
                        }
                    }


                    // A closing bracket is drawn only in the box where the bookmark ends.
                    if (rightMostCharacterBox.Range.Start + rightMostCharacterBox.Range.Length == info.FixedRangeStart + info.FixedRangeLength)
                    {
                        DrawRightMarker(rect, unit, info);
                        continue;
                    }
                }
                else //highlight
                {
                    string resultBackgroundColorInHex;
                    Color backgroundColor;
                    // The fill is skipped when the service returns no color or the hex string does
                    // not parse.
                    if (BookmarkHighlightingResolutionService.GetBackgroundColor(info).Match(out resultBackgroundColorInHex) &&
                        MediaColorHelper.TryParseArgbColorInHex(resultBackgroundColorInHex).Match(out backgroundColor))
                    {
                        Canvas.FillRectangle(new RichEditBrush(backgroundColor), rect, unit);
                    }
                }
            }
        }

        private bool IsPrintingPage()
        {
            return Canvas is PrintingPageCanvas;
        }

        private static int ToDocumentUnits(int value)
        {
            return (int)Math.Floor(Units.TwipsToDocumentsF(value));
        }
        private static int ToPixelUnits(int value, float dpi)
        {
            return (int)Math.Floor(Units.TwipsToPixelsF(value, dpi));
        }

        /// <summary>
        /// Marker type None draws nothing. The thickness is set on the pen object the service
        /// returns, not on a copy.
        /// </summary>
        private void DrawLeftMarker(Rectangle rect, DocumentLayoutUnit unit, BookmarkRenderingInfo renderingInfo)
        {
            if (GetBookmarkMarkerType(renderingInfo) == BookmarkMarkerType.None)
            {
                return;
            }

            var pen = GetBookmarkMarkerPen(renderingInfo);
            pen.Thickness = GetBookmarkMarkerWeight(renderingInfo);
            Canvas.DrawLines(pen, GetBookmarkMarkerLinePoints(renderingInfo, rect, -1), unit);
        }

        private void DrawRightMarker(Rectangle rect, DocumentLayoutUnit unit, BookmarkRenderingInfo renderingInfo)
        {
            if (GetBookmarkMarkerType(renderingInfo) == BookmarkMarkerType.None)
            {
                return;
            }

            var pen = GetBookmarkMarkerPen(renderingInfo);
            pen.Thickness = GetBookmarkMarkerWeight(renderingInfo);
            Canvas.DrawLines(pen, GetBookmarkMarkerLinePoints(renderingInfo, rect, 1), unit);
        }

        private BookmarkMarkerType GetBookmarkMarkerType(BookmarkRenderingInfo renderingInfo)
        {
            return BookmarkHighlightingResolutionService.GetBookmarkMarkerType(renderingInfo);
        }

        private RichEditPen GetBookmarkMarkerPen(BookmarkRenderingInfo renderingInfo)
        {
            return BookmarkHighlightingResolutionService.GetBookmarkMarkerPen(renderingInfo);
        }

        private int GetBookmarkMarkerWeight(BookmarkRenderingInfo renderingInfo)
        {
            return BookmarkHighlightingResolutionService.GetBookmarkMarkerWeight(renderingInfo);
        }

        /// <summary>
        /// Direction is -1 for the opening bracket and 1 for the closing one. The closing bracket
        /// of a non-empty bookmark uses the rectangle's right edge; all other cases use its left
        /// edge.
        /// </summary>
        private Point[] GetBookmarkMarkerLinePoints(BookmarkRenderingInfo info, Rectangle rect, int markerLeftOrRightLocation)
        {
            var points = new List<Point>();
            var markerType = GetBookmarkMarkerType(info);
            int x =  markerLeftOrRightLocation > 0 && info.FixedRangeLength > 0 ? rect.Right : rect.Left;

            // A brace adds 4-unit horizontal ticks pointing into the range at the top and bottom.
            // For an opening brace with Left = 100 the points are (104, top), (100, top), (100,
            // bottom) and (104, bottom); other marker types give only the vertical line.
            if (markerType == BookmarkMarkerType.Brace)
            {
                points.Add(new Point(x - markerLeftOrRightLocation * 4, rect.Top));
            }
            points.Add(new Point(x, rect.Top));
            points.Add(new Point(x, rect.Bottom));
            if (markerType == BookmarkMarkerType.Brace)
            {
                points.Add(new Point(x - markerLeftOrRightLocation * 4, rect.Bottom));
            }

            return points.ToArray();
        }
    }
}
