/*
 * Finds a document's table cells in three steps: it turns a sheet code and a variable's row and
 * column codes into a cell-code key, looks up the tag anchor under that key, and fetches the cell
 * by the anchor's id. The Get methods use an anchor map supplied by the caller and throw when the
 * key is absent. The Try forms instead take the map stored for the variable's table in the
 * document's table cell reference cache, with an empty sheet code, and return an empty Option when
 * either the table or the key is missing.
 */
using System.Collections.Generic;
using Calculations.Contracts;
using Calculations.Models;
using Common.Extensions;
using Data;
using Data.Interfaces;
using SuccincT.Functional;
using SuccincT.Options;

namespace Calculations.SearchEngines
{
    internal sealed class CellSearchEngine : ICellSearchEngine
    {
        #region ICellSearchEngine Members

        public ITagAnchor GetTagAnchorByCellCode(IDictionary<string, ITagAnchor> tagAnchorsByCellCode, string sheetCode, Variable variable)
        {
            var keyValue = GetCellCode(sheetCode, variable.CellAddress.RowCode, variable.CellAddress.ColumnCode);
            // Throws KeyNotFoundException when no anchor has this cell code.
            return tagAnchorsByCellCode[keyValue];
        }

        public Option<ITagAnchor> TryGetTagAnchorByRcCode(IRatDocument document, Variable variable)
        {
            if (!document.TableCellReferenceCache.TryGetValue(variable.CellAddress.TableCode, out var results))
            {
                return Option<ITagAnchor>.None();
            }
            // Uses an empty sheet code, so it matches only keys built without a sheet part.
            return TryGetTagAnchorByCellCode(results, string.Empty, variable);
        }

        public ITableDataCellItem GetCellByCode(IRatDocument document, IDictionary<string, ITagAnchor> tagAnchorsByCellCode, string sheetCode, Variable variable)
        {
            return GetTagAnchorByCellCode(tagAnchorsByCellCode, sheetCode, variable).Into(ta => FindCell(document, ta));
        }

        public Option<ITableDataCellItem> TryGetCellByRcCode(IRatDocument document, Variable variable)
        {
            return TryGetTagAnchorByRcCode(document, variable).FastMap(ta => FindCell(document, ta));
        }

        public string GetCellCode(string sheetCode, string rowCode, string columnCode)
        {
            // Every key is built through this one helper with the same flag, so keys from both
            // lookup paths are formatted alike.
            return CellCodeStringHelper.GetCodesString(sheetCode, rowCode, columnCode, true);
        }

        #endregion

        private Option<ITagAnchor> TryGetTagAnchorByCellCode(IDictionary<string, ITagAnchor> tagAnchorsByCellCode, string sheetCode, Variable variable)
        {
            var keyValue = GetCellCode(sheetCode, variable.CellAddress.RowCode, variable.CellAddress.ColumnCode);

            return tagAnchorsByCellCode.TryGetValue(keyValue).ToOption();
        }

        private static ITableDataCellItem FindCell(IRatDocument document, ITagAnchor tagAnchor)
        {
            return document.TableCells.GetCellByAnchorRef(tagAnchor.Id);
        }
    }
}
