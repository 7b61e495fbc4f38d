/*
 * Edits one table cell through a RadDocumentEditor whose caret is first moved into the cell, so
 * the editor's paragraph and cell commands act there. Align gives each paragraph a single decimal
 * tab stop, measured back from the column's right edge, plus a leading tab. It then left-aligns
 * the cell and sets its right padding to zero. Remove clears the stops and leading tabs,
 * right-aligns the cell and restores DefaultRightPadding. RemoveLeadingTabs only strips leading
 * tabs and can optionally right-align the cell; Align throws for a cell whose column width is not
 * fixed.
 */
using System;
using System.Linq;
using EnsureThat;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Services.Presentation.DocumentTables
{
    internal sealed class TableCellDecimalTabStopService :
        ITableCellDecimalTabStopService
    {
        /// <summary>
        /// Right padding that Remove restores after Align has set it to zero.
        /// </summary>
        public const int DefaultRightPadding = 5;

        public void Align(TableCell cell, double decimalTabStopValue)
        {
            Ensure.That(cell, nameof(cell)).IsNotNull();

            var editor = InitializeEditor(cell);
            var columnWidth = GetColumnWidth(cell);

            foreach (var paragraph in cell.Blocks.OfType<Paragraph>())
            {
                // Tab stops belong to paragraphs, so the caret must sit in each paragraph before
                // its stops are replaced.
                MoveCaretToParagraphStart(editor, paragraph);

                // Example: a 200-point column, a 30-point value and 5-point left padding give 200
                // - 30 - 5 = 165 from the paragraph's left edge, which is 30 points from the
                // column's right edge.
                ReplaceTabStopsWithSingleDecimalTabStop(editor, columnWidth - decimalTabStopValue - cell.Padding.Left);

                AddLeadingTabIfMissing(editor, paragraph);
            }

            // These cell-level commands act on the cell holding the caret, which is still inside
            // this cell after the loop.
            SetTextAlignment(editor, RadTextAlignment.Left);
            SetRightPadding(editor, cell, paddingValue:0);
        }

        public void Remove(TableCell cell)
        {
            Ensure.That(cell, nameof(cell)).IsNotNull();

            var editor = InitializeEditor(cell);

            foreach (var paragraph in cell.Blocks.OfType<Paragraph>())
            {
                MoveCaretToParagraphStart(editor, paragraph);

                RemoveTabStops(editor);

                RemoveLeadingTabIfExist(editor, paragraph);
            }

            SetTextAlignment(editor, RadTextAlignment.Right);
            SetRightPadding(editor, cell, paddingValue:DefaultRightPadding);
        }

        public void RemoveLeadingTabs(TableCell cell, bool shouldRightAlignCell)
        {
            Ensure.That(cell, nameof(cell)).IsNotNull();

            var editor = InitializeEditor(cell);

            foreach (var paragraph in cell.Blocks.OfType<Paragraph>())
            {
                RemoveLeadingTabIfExist(editor, paragraph);
            }

            // When the cell is not right-aligned, its alignment and padding stay as they were.
            if (!shouldRightAlignCell) return;

            SetTextAlignment(editor, RadTextAlignment.Right);
        }

        // Private methods

        private static RadDocumentEditor InitializeEditor(TableCell cell)
        {
            var document = cell.GetRootDocument();

            // Putting the caret in the cell before creating the editor keeps cell commands aimed
            // at this cell even if the paragraph loops do nothing.
            document.CaretPosition.MoveToStartOfDocumentElement(cell.Children.First());

            return new RadDocumentEditor(document);
        }

        private static Table GetTable(TableCell cell) => cell.Parent.Parent as Table;

        private static double GetColumnWidth(TableCell cell)
        {
            var table = GetTable(cell);
            var width = table.GetGridColumnWidth(cell.GridColumnIndex);

            // Only a fixed width gives a point value to measure the stop from;
            // DecimalTabStopService passes only cells that meet this.
            if (width == null || width.Type != TableWidthUnitType.Fixed)
            {
                throw new InvalidOperationException("The TableCellTabStopService was called for a cell not from a fixed column.");
            }

            return width.Value;  
        }
        private static void ReplaceTabStopsWithSingleDecimalTabStop(RadDocumentEditor editor, double decimalTabStopValue)
        {
            // Clearing first leaves each paragraph with exactly one stop, whatever stops it had
            // before.
            RemoveTabStops(editor);

            AddTabStop(editor, decimalTabStopValue);
        }

        private static void MoveCaretToParagraphStart(RadDocumentEditor editor, Paragraph paragraph)
        {
            editor.Document.CaretPosition.MoveToStartOfDocumentElement(paragraph);
        }

        private static void RemoveTabStops(RadDocumentEditor editor)
        {
            editor.ClearTabStops();
        }

        private static void AddTabStop(RadDocumentEditor editor, double position)
        {
            var stop = new TabStop(TabStopType.Decimal, position, TabStopLeader.None);

            editor.AddTabStop(stop);
        }

        private static void AddLeadingTabIfMissing(RadDocumentEditor editor, Paragraph paragraph)
        {
            if (HasLeadingTab(paragraph))
                return;

            AddLeadingTab(editor, paragraph);
        }

        private static bool HasLeadingTab(Paragraph paragraph)
        {
            var firstInline = paragraph.Inlines.First as Span;

            // False when the paragraph has no inlines or starts with a non-Span inline.
            return firstInline?.Text.StartsWith(FormattingSymbolLayoutBox.TAB) ?? false;
        }

        private static void AddLeadingTab(RadDocumentEditor editor, Paragraph paragraph)
        {
            // The caret is placed again so the tab is inserted as the paragraph's first inline.
            paragraph.GetRootDocument().CaretPosition.MoveToStartOfDocumentElement(paragraph);
            editor.InsertInline(new Span(FormattingSymbolLayoutBox.TAB));
        }

        private static void RemoveLeadingTabIfExist(RadDocumentEditor editor, Paragraph paragraph)
        {
            if (!HasLeadingTab(paragraph))
                return;

            RemoveLeadingTab(editor, paragraph);
        }

        private static void RemoveLeadingTab(RadDocumentEditor editor, Paragraph paragraph)
        {
            var position = editor.Document.CaretPosition;
            position.MoveToStartOfDocumentElement(paragraph);

            // Stepping past the tab and deleting backwards removes only that tab.
            position.MoveToNext();
            editor.Delete(true);
        }

        private static void SetTextAlignment(RadDocumentEditor editor, RadTextAlignment textAlignment)
        {
            editor.ChangeTableCellHorizontalContentAlignment(textAlignment);
        }

        private static void SetRightPadding(RadDocumentEditor editor, TableCell cell, int paddingValue)
        {
            // Only the right side changes; the other sides keep the cell's current values, and the
            // change is applied through the editor.
            var padding = cell.Padding;
            padding.Right = paddingValue;
            editor.ChangeTableCellPadding(padding);
        }
    }
}
