/*
 * Looks up table cell codes by table IDs on an axis, by row or column for one table and sheet, or
 * by sheet for one table.
 */
using Data;
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface ITableCellCodesCache
    {
        IEnumerable<TableCellCodeInfo> GetCellCodesForTables(IEnumerable<string> tableIds, Axis axis);
        IEnumerable<TableCellCodeInfo> GetRowOrColumnCellCodesForTableCode(string tableCode, TableCellReferenceCode sheetCode, Axis axis);
        IEnumerable<TableCellCodeInfo> GetSheetCellCodesForTableCode(string tableCode);
    }
}
