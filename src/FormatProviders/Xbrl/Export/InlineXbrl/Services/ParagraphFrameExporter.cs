/*
 * Writes a paragraph frame as a div element whose inline style carries the frame's box and
 * borders. TryExport first checks whether the frame's first row is a table cell row. If it is,
 * TryExport finds the outermost enclosing cell, gets that cell's bounds from the table context,
 * and writes nothing when the frame starts past the cell's right edge. CreateParagraphFrameStyle
 * looks up the frame's paragraph in the context's piece table and computes adjusted bounds. It
 * then lets the block style service append position and size relative to the parent rectangle, and
 * adds a CSS border property for each side whose width is nonzero. The writer, piece table,
 * document model and unit conversion all come from the shared exporting context.
 */
using System;
using System.Drawing;
using System.Text;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using SuccincT.Options;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    internal sealed class ParagraphFrameExporter : IParagraphFrameExporter
    {
        private readonly IBlockStyleDefinitionService _blockStyleDefinitionService;
        private readonly InlineXbrlExportingContext _context;

        public ParagraphFrameExporter(Func<InlineXbrlExportingContext, IBlockStyleDefinitionService> blockStyleDefinitionServiceFactory, InlineXbrlExportingContext context)
        {
            Ensure.That(blockStyleDefinitionServiceFactory, nameof(blockStyleDefinitionServiceFactory)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            // The factory receives the same exporting context this exporter keeps, so the style
            // service is built against it once, for the exporter's lifetime.
            _blockStyleDefinitionService = blockStyleDefinitionServiceFactory(context);
            _context = context;
        }

        public void TryExport(ParagraphFrameBox paragraphFrame, Rectangle parentRect, TableContext tableContext)
        {
            // Stays None for frames outside tables, which leaves the frame's own width unclipped
            // later.
            var cellBounds = Option.None<Rectangle>();
            var paragraphFrameCell = paragraphFrame.FirstRow as TableCellRow;
            if (paragraphFrameCell != null)
            {
                // For a nested table, the outermost cell is used, so the table context is always
                // queried with a top-level cell.
                var cell = paragraphFrameCell.CellViewInfo.Cell.GetTopLevelParentCell();
                cellBounds = tableContext.GetFirstCellRow(cell).GetCellBounds(); 

                // A frame starting beyond the cell's right edge is skipped entirely; e.g. a cell
                // at X=100 with Width=200 ends at 300, so a frame at X=310 writes nothing.
                if (paragraphFrame.ContentBounds.X > cellBounds.Value.X + cellBounds.Value.Width)
                {
                    return;
                }
            }

            _context.Writer.StartTag("div");
            _context.Writer.AddAttribute("style", CreateParagraphFrameStyle(paragraphFrame, parentRect, cellBounds));
            _context.Writer.EndFullTag();
        }

        private string CreateParagraphFrameStyle(ParagraphFrameBox paragraphFrame, Rectangle parentRect, Option<Rectangle> cellBounds)
        {
            var styleDescription = new StringBuilder();
            var paragraph = _context.PieceTable.Paragraphs[paragraphFrame.ParagraphIndex];
            var bounds = CalculateParagraphFrameBounds(paragraphFrame, paragraph, cellBounds);

            _blockStyleDefinitionService.AppendBlockProperties(styleDescription, bounds, parentRect);
            TryAddBorder(styleDescription, paragraph.TopBorder, "border-top");
            TryAddBorder(styleDescription, paragraph.RightBorder, "border-right");
            TryAddBorder(styleDescription, paragraph.BottomBorder, "border-bottom");
            TryAddBorder(styleDescription, paragraph.LeftBorder, "border-left");

            return styleDescription.ToString();
        }

        private static Rectangle CalculateParagraphFrameBounds(ParagraphFrameBox paragraphFrame, Paragraph paragraph, Option<Rectangle> cellBounds)
        {
            //bounds of content differs from bounds of border
            var bounds = paragraphFrame.ContentBounds;

            var effectiveLeftBorderWidth = paragraph.LeftBorder.GetBorderWidth();
            var effectiveRighBorderWidth = paragraph.RightBorder.GetBorderWidth();
            var effectiveTopBorderWidth = paragraph.TopBorder.GetBorderWidth();
            var effectiveBottomBorderWidth = paragraph.BottomBorder.GetBorderWidth();

            // Border widths are subtracted only when the effective width differs from the declared
            // Width, so a matching border leaves the content coordinate unchanged.
            var x = bounds.X - ((effectiveLeftBorderWidth != paragraph.LeftBorder.Width) ? effectiveLeftBorderWidth : 0) - ((effectiveRighBorderWidth != paragraph.RightBorder.Width) ? effectiveRighBorderWidth : 0) + Math.Max(paragraph.TopBorder.Offset, paragraph.BottomBorder.Offset);
            var y = bounds.Y - ((effectiveTopBorderWidth != paragraph.TopBorder.Width) ? effectiveTopBorderWidth : 0) - ((effectiveBottomBorderWidth != paragraph.BottomBorder.Width) ? effectiveBottomBorderWidth : 0);

            Rectangle actualCellBounds;
            // Inside a cell the width is clipped to the cell's right edge; e.g. a cell ending at
            // 300 and a frame at X=250 with width 80 gives min(50, 80) = 50.
            var width = cellBounds.Match(out actualCellBounds) ? Math.Min(actualCellBounds.X + actualCellBounds.Width - bounds.X, bounds.Width) : bounds.Width; 

            return new Rectangle(x, y, width, bounds.Height);
        }

        private void TryAddBorder(StringBuilder styleDefinition, IBorderInfo border, string borderPropertyName)
        {
            var borderWidth = border.GetBorderWidth();
            // Sides with zero width contribute no property, so absent borders add nothing to the
            // style string.
            if (borderWidth == 0)
            {
                return;
            }

            // Border width is held in model units and converted to pixels before it is written
            // into the shorthand of width, color and style.
            var converedWidth = _context.ConvertModelUnitsToPixels(borderWidth);
            styleDefinition.AppendProperty(borderPropertyName, $"{converedWidth} {border.GetHtmlColor(_context.DocumentModel)} {border.GetHtmlStyle()}");
        }
    }
}
