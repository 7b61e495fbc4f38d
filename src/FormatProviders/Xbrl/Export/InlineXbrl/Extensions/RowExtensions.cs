/*
 * Measures a layout row for export: its height, the paragraph spacing before and after it, and the
 * largest font size among its boxes. Content height is the row height minus both spacings. Spacing
 * before is dropped when the row ignores it, or when its first run is raised but already matches
 * the row's largest font.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Layout;
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class RowExtensions
    {
        public static Box GetPenultimateBox(this Row row)
        {
            // A single-box row returns that box; otherwise the one before the last, e.g. index 3
            // of five boxes.
            return row.BoxesLogicalOrder.Count != 1
                ? row.BoxesLogicalOrder[row.BoxesLogicalOrder.Count - 2]
                : row.BoxesLogicalOrder[0];
        }

        public static IReadOnlyCollection<Box> GetContentBoxes(this Row row)
        {
            return row.BoxesLogicalOrder.Where(b => !b.IsLineBreak).ToList();
        }

        public static float CalculateMaxFontSizeInRow(this Row row, XtraModel.PieceTable pieceTable)
        {
            return CalculateMaxFontSizeInRow(row, r => r.GetContentBoxes(), pieceTable);
        }

        public static float CalculateMaxFontSizeInRowTextWithoutSpaces(this Row row, XtraModel.PieceTable pieceTable)
        {
            return CalculateMaxFontSizeInRow(row, r => r.BoxesLogicalOrder.OfType<TextBox>().ToList(), pieceTable);
        }

        public static bool ShouldRecalculateRowTop(this Row row, XtraModel.PieceTable pieceTable)
        {
            // Only the first box is checked, and a run that is not a text run makes the result
            // false.
            var textRun = row.Boxes.First.GetRun(pieceTable) as XtraModel.TextRunBase;

            // True when that run is raised in normal script and its size matches the row maximum
            // within 0.001, e.g. a 10 pt run in a row whose largest font is 10 pt.
            return textRun is { VerticalOffset: > 0, Script: DevExpress.Office.CharacterFormattingScript.Normal } &&
                Math.Abs((textRun.DoubleFontSize / 2f) - row.CalculateMaxFontSizeInRow(pieceTable)) < 0.001;
        }

        public static int CalculateRowHeight(this Row row, XtraModel.PieceTable pieceTable)
        {
            if (row.IsTabelCellRow)
            {
                // A cell row with any spacing to export uses its tallest box bounds instead of the
                // row height.
                return row.CalculateSpacingBefore(pieceTable) == 0 &&
                       row.CalculateSpacingAfter() == 0
                    ? row.Height
                    : row.Boxes.Max(b => b.Bounds.Height);
            }

            return row.Height;
        }

        public static int CalculateRowContentHeight(this Row row, int rowHeight, XtraModel.PieceTable pieceTable)
        {
            // Example: height 30, spacing before 4 and spacing after 6 give 20.
            return rowHeight - row.CalculateSpacingBefore(pieceTable) - row.CalculateSpacingAfter();
        }

        public static int CalculateSpacingBefore(this Row row, XtraModel.PieceTable pieceTable)
        {
            return row.ShouldNotExportSpacingBefore(pieceTable)
                    ? 0
                    : row.SpacingBefore;
        }

        public static int CalculateSpacingAfter(this Row row)
        {
            // Spacing after counts only on the paragraph's last row, and it is dropped under
            // contextual spacing.
            return !row.IsLastParagraphRow || row.Paragraph.ContextualSpacing
                ? 0
                : row.Paragraph.SpacingAfter;
        }

        private static float CalculateMaxFontSizeInRow(
            Row row, Func<Row, IReadOnlyCollection<Box>> selectBoxes, XtraModel.PieceTable pieceTable)
        {
            var rowBoxes = selectBoxes(row);
            // Falls back to every box when the selector finds none, e.g. a row holding only spaces
            // in the text-only variant.
            var boxes = rowBoxes.IsNotEmpty() ? rowBoxes : (IEnumerable<Box>)row.BoxesLogicalOrder;
            return boxes.Max(b => b.GetRun(pieceTable).DoubleFontSize / 2f);
        }

        private static bool ShouldNotExportSpacingBefore(this Row row, XtraModel.PieceTable pieceTable)
        {
            return row.ShouldIgnoreParagraphSpacingBefore ||
                   row.ShouldRecalculateRowTop(pieceTable);
        }
    }
}
