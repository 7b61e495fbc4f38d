/*
 * Builds the inline CSS declarations for one row of a table cell's layout, and returns through an
 * out parameter the rectangle used for that cell row. GetTableCellStyle appends to one
 * StringBuilder in a fixed order: position and size, horizontal padding, background colour,
 * no-wrap and overflow. Position and size come from the layout view info together with the
 * TableContext, which says whether the row is the first, last or only row in its cell. Writing the
 * block properties is left to a block style service that the constructor creates from the same
 * exporting context this class keeps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Common.Extensions;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Layout.TableLayout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class TableCellStyleDefinitionService : ITableCellStyleDefinitionService
    {
        /// <summary>
        /// A fraction of a pixel added to the height correction before it is passed on, so the
        /// written height is nudged slightly upward.
        /// </summary>
        private const float CorrectionInPxToEliminateRoundingErrors = 0.01f;

        private readonly IBlockStyleDefinitionService _blockStyleDefinitionService;
        private readonly InlineXbrlExportingContext _context;

        public TableCellStyleDefinitionService(
            Func<InlineXbrlExportingContext, IBlockStyleDefinitionService> blockStyleDefinitionServiceFactory,
            InlineXbrlExportingContext context)
        {
            Ensure.That(blockStyleDefinitionServiceFactory, nameof(blockStyleDefinitionServiceFactory)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            // The factory is called once, so every style built by this instance shares one block
            // style service bound to the same context.
            _blockStyleDefinitionService = blockStyleDefinitionServiceFactory(context);
            _context = context;
        }

        public string GetTableCellStyle(TableCellRow cellRow, int rowHeight, Rectangle parentRect, TableContext tableContext,
            out Rectangle cellRowBounds)
        {
            var styleDefinition = new StringBuilder();
            var cell = cellRow.CellViewInfo.Cell;

            // The returned bounds are the rectangle handed to the block service, enlarged by the
            // width and height corrections in model units.
            cellRowBounds = AddBlockProperties(styleDefinition, cellRow, parentRect, tableContext);
            AddPadding(styleDefinition, cellRow);
            AddBackgroundIfNeeded(styleDefinition, cell);
            CustomizeDisplayOfWhiteSpacesIfNeeded(styleDefinition, cell);
            AddOverflowPropertyIfNeeded(styleDefinition, cellRow, rowHeight);

            return styleDefinition.ToString();
        }

        private Rectangle AddBlockProperties(StringBuilder styleDefinition, TableCellRow cellRow, Rectangle parentRect, TableContext tableContext)
        {
            var cellBounds = cellRow.CellViewInfo.TableViewInfo.GetCellBounds(cellRow.CellViewInfo);
            // Only the first row of a cell may have its top moved to a neighbouring border; later
            // rows start at their own layout Y.
            var top = tableContext.IsFirstRow(cellRow) ? RecalculateCellTop(cellRow.CellViewInfo, cellBounds) : cellRow.Bounds.Y;
            // A single row reaches the cell's bottom, the last of several rows takes the height
            // the context reports, and any other row ends at its own bottom. For example, top 100
            // and cell bottom 400 give a height of 300.
            var height = tableContext.IsSingleRowInCell(cellRow)
                ? cellBounds.Bottom - top
                : tableContext.IsLastRow(cellRow)
                    ? tableContext.GetLastCellHeight(cellRow)
                    : cellRow.Bounds.Bottom - top;

            var cellBoundsWithoutBorders = new Rectangle(cellBounds.X, top, cellBounds.Width, height);

            var widthCorrection = cellRow.CalculateWidthCorrection();
            var heightCorrection = cellRow.CalculateHeightCorrection(tableContext);
            // The corrections go to the block service in pixels, while the rectangle itself stays
            // in model units.
            _blockStyleDefinitionService.AppendBlockProperties(
                styleDefinition,
                cellBoundsWithoutBorders,
                parentRect,
                _context.ModelUnitsToPixelsF(widthCorrection),
                _context.ModelUnitsToPixelsF(heightCorrection) + CorrectionInPxToEliminateRoundingErrors);

            // These corrections are added only after the CSS is written, so they affect just the
            // bounds returned to the caller.
            cellBoundsWithoutBorders.Width += widthCorrection;
            cellBoundsWithoutBorders.Height += heightCorrection;

            return cellBoundsWithoutBorders;
        }

        /// <summary>
        /// A cell whose own top border is present keeps its top. Otherwise the method looks for a
        /// cell in the same row that has a top border whose top plus width equals this cell's top,
        /// and takes that cell's top. Failing that, it looks for a cell in the previous row whose
        /// bottom plus bottom-border width equals this top, and takes that cell's bottom. For
        /// example, a neighbour at top 90 with a border of width 10 matches a cell top of 100,
        /// giving 90.
        /// </summary>
        private static int RecalculateCellTop(TableCellViewInfo cellView, Rectangle cellBounds)
        {
            if (!cellView.Cell.GetActualTopCellBorder()
                .IsMissing())
            {
                return cellBounds.Top;
            }

            // The cell itself is excluded so that it cannot match its own bounds.
            var prevCellView = cellView.GetTableRow()
                .Cells.Except(cellView.Yield())
                .ToList()
                .FirstOrDefault(cv =>
                {
                    var topBorder = cv.Cell.GetActualTopCellBorder();

                    return !topBorder.IsMissing() &&
                           cv.TableViewInfo.GetCellBounds(cv)
                               .Top + topBorder.Width == cellBounds.Top;
                });

            if (prevCellView != null)
            {
                return prevCellView.TableViewInfo.GetCellBounds(prevCellView)
                    .Top;
            }

            var prevRowView = cellView.GetTableRow()
                .Previous;
            var newTopCellView = prevRowView?.Cells.FirstOrDefault(cv =>
            {
                var bottomBorder = cv.Cell.GetActualBottomCellBorder();

                return !bottomBorder.IsMissing() &&
                       cv.TableViewInfo.GetCellBounds(cv)
                           .Bottom + bottomBorder.Width == cellBounds.Top;
            });

            // If there is no previous row or no cell matches, the original top is kept.
            return newTopCellView != null
                ? newTopCellView.TableViewInfo.GetCellBounds(newTopCellView).Bottom
                : cellBounds.Top;
        }

        private void AddPadding(StringBuilder styleDefinition, TableCellRow cellRow)
        {
            StyleHelper.AppendProperty(styleDefinition, "padding", string.Join(" ", GetPaddings(cellRow)));
        }

        private IEnumerable<string> GetPaddings(TableCellRow cellRow)
        {
            var cell = cellRow.CellViewInfo.Cell;

            // The values follow the CSS shorthand order of top, right, bottom and left, so
            // vertical padding is always zero and only the cell's right and left margins are
            // converted to pixels.
            yield return "0px";
            yield return _context.ConvertModelUnitsToPixels(cell.GetActualRightMargin()
                .Value);
            yield return "0px";
            yield return _context.ConvertModelUnitsToPixels(cell.GetActualLeftMargin()
                .Value);
        }

        private void AddBackgroundIfNeeded(StringBuilder styleDefinition, TableCell cell)
        {
            var documentModel = _context.DocumentModel;
            // The colour is resolved through the document's shading cache using the cell's index,
            // and an empty colour writes no background.
            var color = documentModel.Cache.ShadingInfoCache[cell.ShadingInfoIndex]
                .CalculateActualColor(documentModel);

            if (DXColor.IsEmpty(color))
            {
                return;
            }

            var htmlColor = HtmlConvert.ToHtml(color);
            StyleHelper.AppendProperty(styleDefinition, "background-color", htmlColor);
        }

        private static void CustomizeDisplayOfWhiteSpacesIfNeeded(StringBuilder styleDefinition, TableCell cell)
        {
            if (!cell.NoWrap)
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "white-space", "nowrap");
        }

        private void AddOverflowPropertyIfNeeded(StringBuilder styleDefinition, Row row, int rowHeight)
        {
            var rowContentHeight = row.CalculateRowContentHeight(rowHeight, _context.PieceTable);

            // Overflow is hidden only when every box fits within the row's content height. If any
            // box is taller, no overflow property is written.
            if (row.Boxes.Any(b => b.CalculateBoxHeight(_context) > rowContentHeight))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "overflow", "hidden");
        }
    }
}
