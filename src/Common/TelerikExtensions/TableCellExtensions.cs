/*
 * Checks on a table cell: whether its layout shows nothing but the end-of-cell symbol, and whether
 * it is the first or last cell of its table as given by TableExtensions.
 */
using System.Linq;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class TableCellExtensions
    {
        public static bool IsEmpty(this TableCell cell)
        {
            // Empty means exactly one paragraph layout box holding exactly one formatting-symbol
            // box whose text is the end-of-cell symbol. Any other shape gives false.
            if (cell.Children.Count == 1 &&
                cell.Children.First is ParagraphLayoutBox paragraphLayoutBox &&
                paragraphLayoutBox.Children.Count == 1 &&
                paragraphLayoutBox.Children.First() is FormattingSymbolLayoutBox formattingSymbolLayoutBox)
            {
                return formattingSymbolLayoutBox.Text == FormattingSymbolLayoutBox.END_OF_CELL_SYMBOL_VISUAL;
            }

            return false;
        }

        public static bool IsFirstTableCell(this TableCell cell)
        {
            return TableExtensions.GetFirstTableCell(cell.Row.Table) == cell;
        }

        public static bool IsLastTableCell(this TableCell cell)
        {
            return TableExtensions.GetLastTableCell(cell.Row.Table) == cell;
        }
    }
}
