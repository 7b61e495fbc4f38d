using Data.Interfaces;

namespace Data.Extensions
{
    public static class TableDataCellItemExtensions
    {
        /// <summary>
        /// The name of the cell's range in a table's Excel sheet, made of its row and column codes,
        /// e.g. "_r010_c020"; the leading underscore keeps the name from reading as a cell address.
        /// </summary>
        public static string GetNamedRangeValue(this ITableDataCellItem cell)
        {
            return $"_{cell.CellCodes.GetRowCodeDisplayValue()}_{cell.CellCodes.GetColumnCodeDisplayValue()}";
        }
    }
}
