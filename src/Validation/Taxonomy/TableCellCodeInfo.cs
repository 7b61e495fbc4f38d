/*
 * Maps table codes (table plus sheet) to a cell code. The map is filled by one of three
 * constructors: a single table, several tables sharing one cell code, or TableCellCode row codes
 * looked up through table references by id. GetCellCode answers with an exact table-and-sheet
 * match, otherwise with a unique cell code among tables whose name starts with the requested
 * table, otherwise with an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Data;
using Data.Interfaces;

namespace Validation.Taxonomy
{
    internal sealed class TableCellCodeInfo
    {
        private readonly IDictionary<TableCode, string> _cellCodesByTableCode = new Dictionary<TableCode, string>();

        public TableCellCodeInfo(TableCode tableCode, string tableCellCode)
        {
            Ensure.That(tableCode, "tableCode")
                .IsNotNull();

            Ensure.That(tableCellCode, "tableCellCode")
                .IsNotNullOrWhiteSpace();

            _cellCodesByTableCode.Add(tableCode, tableCellCode);
        }

        public TableCellCodeInfo(IEnumerable<TableCode> tableCodes, string tableCellCode)
        {
            Ensure.That(tableCodes, "tableCodes")
                .IsNotNull();

            Ensure.That(tableCellCode, "tableCellCode")
                .IsNotNullOrWhiteSpace();

            foreach (var tableCode in tableCodes)
            {
                // Dictionary.Add throws if the same table code appears twice in the input.
                _cellCodesByTableCode.Add(tableCode, tableCellCode);
            }
        }

        public TableCellCodeInfo(IEnumerable<TableCellCode> tableCodes, IEnumerable<ITableReference> tables)
        {
            Ensure.That(tableCodes, "tableCodes")
                .IsNotNull();

            Ensure.That(tables, "tables")
                .IsNotNull();

            // ToDictionary throws on a repeated ReferenceId, and the indexer below throws when a
            // TableId has no matching reference.
            var tableRefsById = tables.ToDictionary(t => t.ReferenceId, t => new TableCode(t.TableCode, t.SheetCode));
            foreach (var tableCode in tableCodes)
            {
                _cellCodesByTableCode.Add(tableRefsById[tableCode.TableId], tableCode.RowCode);
            }
        }

        public string GetCellCode(TableCode tableCode)
        {
            Ensure.That(tableCode, "tableCode")
                .IsNotNull();

            // With keys (C_01.00, "") and (C_01.01, "") both mapped to "010", a request for C_01
            // misses the exact lookup, which also needs the sheet to match. The prefix search then
            // finds both keys, Distinct leaves one code, and "010" is returned; if the two codes
            // differed, the result would be empty.
            return TryGetCellCodeByTableCode(tableCode) ?? TryGetSingleCellCodeByTableAlias(tableCode.Table) ?? string.Empty;
        }

        private string TryGetCellCodeByTableCode(TableCode tableCode)
        {
            string cellCode;
            return _cellCodesByTableCode.TryGetValue(tableCode, out cellCode) ? cellCode : null;
        }

        private string TryGetSingleCellCodeByTableAlias(string tableAlias)
        {
            var cellCodes = GetCellCodesForTablesMatchingAlias(tableAlias);
            // Several tables sharing one cell code count once after Distinct, while differing
            // codes yield null.
            return cellCodes.Count == 1 ? cellCodes.First() : null;
        }

        private IReadOnlyCollection<string> GetCellCodesForTablesMatchingAlias(string tableAlias)
        {
            return _cellCodesByTableCode.Keys
                .Where(tableCode => tableCode.Table.StartsWith(tableAlias))
                .Select(tableCode => _cellCodesByTableCode[tableCode])
                .Distinct()
                .ToList();
        }
    }
}
