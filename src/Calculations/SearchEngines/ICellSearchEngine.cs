/*
 * Contract for finding the tag anchor or table cell for a calculation variable. Lookups work
 * either by cell code, through a map of anchors keyed by cell code for a sheet, or by RC code
 * within a document.
 */
namespace Calculations.SearchEngines {
    using System.Collections.Generic;
    using Calculations.Models;
    using Data;
    using Data.Interfaces;
    using SuccincT.Options;

    internal interface ICellSearchEngine {
        ITagAnchor GetTagAnchorByCellCode(IDictionary<string, ITagAnchor> tagAnchorsByCellCode, string sheetCode, Variable variable);

        /// <summary>
        /// The Try methods return an Option rather than a value, so callers must handle the case
        /// with no value.
        /// </summary>
        Option<ITagAnchor> TryGetTagAnchorByRcCode(IRatDocument document, Variable variable);

        ITableDataCellItem GetCellByCode(
            IRatDocument document,
            IDictionary<string, ITagAnchor> tagAnchorsByCellCode,
            string sheetCode,
            Variable variable);

        Option<ITableDataCellItem> TryGetCellByRcCode(IRatDocument document, Variable variable);

        string GetCellCode(string sheetCode, string rowCode, string columnCode);
    }
}
