/*
 * Follows each table's parent cell upward until reaching a cell whose table has no parent cell,
 * and returns that outermost cell.
 */
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class TableCellExtensions
    {
        public static TableCell GetTopLevelParentCell(this TableCell cell)
        {
            return cell.Table.ParentCell != null ? cell.Table.ParentCell.GetTopLevelParentCell() : cell;
        }
    }
}
