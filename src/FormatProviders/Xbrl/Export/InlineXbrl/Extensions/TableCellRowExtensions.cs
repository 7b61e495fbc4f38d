using DevExpress.XtraRichEdit.Layout;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class TableCellRowExtensions
    {
        public static System.Drawing.Rectangle GetCellBounds(this TableCellRow cellRow)
        {
            return cellRow.CellViewInfo.TableViewInfo.GetCellBounds(cellRow.CellViewInfo);
        }

        /// <summary>
        /// Because of cell margins xbrl viewer makes wrong confrol elements coordinates.
        /// So we have to make correction for widths and top property of result CSS block.
        /// </summary>
        public static int CalculateWidthCorrection(this TableCellRow cellRow)
        {
            return -(cellRow.CellViewInfo.Cell.GetActualLeftMargin().Value +
                cellRow.CellViewInfo.Cell.GetActualRightMargin().Value);
        }

        /// <summary>
        /// Because of cell margins xbrl viewer makes wrong confrol elements coordinates.
        /// So we have to make correction for widths and top property of result CSS block.
        /// </summary>
        /// <param name="tableContext">
        /// Need because of for a row that is the only one in cell actually we shold use vertical margins
        /// in two directions.
        /// </param>
        public static int CalculateHeightCorrection(this TableCellRow cellRow, TableContext tableContext)
        {
            // Only the first row loses the top margin and only the last loses the bottom one; a
            // single row loses both.
            if (!tableContext.IsSingleRowInCell(cellRow))
            {
                if (tableContext.IsFirstRow(cellRow))
                {
                    return -cellRow.CellViewInfo.Cell.GetActualTopMargin().Value;
                }

                if (tableContext.IsLastRow(cellRow))
                {
                    return -cellRow.CellViewInfo.Cell.GetActualBottomMargin().Value;
                }

                return 0;
            }

            return -(cellRow.CellViewInfo.Cell.GetActualTopMargin().Value +
                cellRow.CellViewInfo.Cell.GetActualBottomMargin().Value);
        }
    }
}
