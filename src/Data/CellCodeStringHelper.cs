using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Data.Interfaces;

namespace Data
{
    /// <summary>
    /// Builds the text forms of cell codes. A full cell code reads sheet, row and column, e.g.
    /// "r010 c020", so the row code is its first part and the column code its last when there is
    /// no sheet.
    /// </summary>
    public static class CellCodeStringHelper
    {
        private const string TypedDimensionConstraintType = "typed-dimension";
        private const string ZCodeSeparator = ", ";

        public static string GetCodesString(string sheetCode, string rowCode, string columnCode, bool skipEmptyCodes)
        {
            var codes = new[] { sheetCode, rowCode, columnCode };
            return string.Join(" ", skipEmptyCodes ? codes.Where(code => !string.IsNullOrEmpty(code)) : codes);
        }

        public static string GetCodesString(IEnumerable<CellCode> cellCodes, bool skipEmptyCodes)
        {
            var codes = cellCodes.ToList();
            return GetCodesString(GetSheetCodeString(codes), codes.GetRowCodeDisplayValue(), codes.GetColumnCodeDisplayValue(), skipEmptyCodes);
        }

        public static string GetSheetCodeString(IEnumerable<CellCode> cellCodes)
        {
            return GetConsolidatedZCodeDisplayString(cellCodes.Where(code => code.Axis == Axis.Sheet).Select(code => code.ToString()));
        }

        /// <summary>
        /// The Z axis members of a table, e.g. "EUR, Total", as used in its short name.
        /// </summary>
        public static string GetConsolidatedZCodeDisplayString(IEnumerable<string> zCodes)
        {
            return string.Join(ZCodeSeparator, zCodes);
        }

        public static string GetRowCodeDisplayValue(this IEnumerable<CellCode> cellCodes)
        {
            return GetDisplayValue(cellCodes, Axis.Row);
        }

        public static string GetColumnCodeDisplayValue(this IEnumerable<CellCode> cellCodes)
        {
            return GetDisplayValue(cellCodes, Axis.Column);
        }

        /// <summary>
        /// The code of the generated row with the given one-based index, numbered as the default
        /// codes of a table are: 1 gives "r010", 12 gives "r120".
        /// </summary>
        public static string GetRowCode(int rowIndex)
        {
            return "r" + (rowIndex * 10).ToString("D3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The code of the column whose header holds the typed dimension of the item, or an empty
        /// string when no column of the table does.
        /// </summary>
        public static string GetColumnCodeForTypedDomainItem(ITypedDomainItem typedDomainItem, ITableLayoutDefinition tableDefinition)
        {
            var headerCell = tableDefinition.XAxis
                .SelectMany(header => header.HeaderCells)
                .FirstOrDefault(cell => !string.IsNullOrEmpty(cell.CellCode) && cell.Constraints.Any(c => c.Type == TypedDimensionConstraintType && c.Value == typedDomainItem.DimensionId));

            return headerCell == null ? string.Empty : new CellCode(Axis.Column, headerCell.CellCode, headerCell.CellCodeSchema).ToString();
        }

        private static string GetDisplayValue(IEnumerable<CellCode> cellCodes, Axis axis)
        {
            return cellCodes.FirstOrDefault(code => code.Axis == axis)?.ToString() ?? string.Empty;
        }
    }
}
