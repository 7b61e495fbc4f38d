/*
 * Caches row, column and sheet cell codes for tables, resolving tables through the tables
 * container. Each public lookup builds a string key, computes the codes on first request and
 * stores them in one of two concurrent dictionaries. Lookups by table code first turn the code
 * into reference ids, then go through the id-based lookup, so a single call can fill both
 * dictionaries. Row codes for several tables are intersected by typed domain item, column codes
 * are read from the first table found, and sheet codes come only from multi-dimensional tables.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Collections;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
	internal sealed class TableCellCodesCache : ITableCellCodesCache
	{
	    private readonly ITablesContainer _tablesContainer;
        /// <summary>
        /// Keys here have the form "tableCode sheetCode:axis" for row and column lookups, or
        /// "tableCode:axis" for sheet lookups.
        /// </summary>
        private readonly ConcurrentDictionary<string, IEnumerable<TableCellCodeInfo>> _axisCellCodesByTableCode;
        /// <summary>
        /// Keys here have the form "id1,id2:axis", with the ids in first-occurrence order, so the
        /// same ids given in a different order produce a different key.
        /// </summary>
        private readonly ConcurrentDictionary<string, IEnumerable<TableCellCodeInfo>> _axisCellCodesByTableId;

        public TableCellCodesCache(ITablesContainer tablesContainer)
	    {
			Ensure.That(tablesContainer).IsNotNull();

	        _tablesContainer = tablesContainer;
            _axisCellCodesByTableCode = new ConcurrentDictionary<string, IEnumerable<TableCellCodeInfo>>();
	        _axisCellCodesByTableId = new ConcurrentDictionary<string, IEnumerable<TableCellCodeInfo>>();
	    }

        public IEnumerable<TableCellCodeInfo> GetCellCodesForTables(IEnumerable<string> tableIds, Axis axis)
	    {
			Ensure.That(tableIds).IsNotNull();

	        // Distinct keeps the first occurrence of each id; for example, ["T1","T2","T1"]
	        // becomes ["T1","T2"] and the key "T1,T2:Row".
	        var distinctTableIds = tableIds.Distinct().ToList();

	        string cacheKey = GetCacheKeyByTableIdsAndAxis(distinctTableIds, axis);
            if (!_axisCellCodesByTableId.ContainsKey(cacheKey))
            {
                // The codes are materialized with ToList, so the cached value is computed once
                // instead of being re-queried each time it is enumerated.
                _axisCellCodesByTableId.TryAdd(cacheKey, GetCellCodes(distinctTableIds, axis).ToList());   
            }

            return _axisCellCodesByTableId[cacheKey];
        }

        public IEnumerable<TableCellCodeInfo> GetRowOrColumnCellCodesForTableCode(string tableCode, TableCellReferenceCode sheetCode, Axis axis)
        {
			Ensure.That(tableCode).IsNotNull();
			Ensure.That(sheetCode).IsNotNull();

            string cacheKey = GetCacheKeyByTableCodeAndAxis(tableCode, axis, sheetCode);
            if (!_axisCellCodesByTableCode.ContainsKey(cacheKey))
            {
                // The stored value is the list taken from the id-keyed dictionary, so the same
                // codes end up cached under both keys.
                _axisCellCodesByTableCode.TryAdd(cacheKey, GetRowOrColumnCellCodes(tableCode, sheetCode, axis));   
            }

            return _axisCellCodesByTableCode[cacheKey];
        }

        public IEnumerable<TableCellCodeInfo> GetSheetCellCodesForTableCode(string tableCode)
        {
            string cacheKey = GetCacheKeyByTableCodeAndAxis(tableCode, Axis.Sheet);
            if (!_axisCellCodesByTableCode.ContainsKey(cacheKey))
            {
                _axisCellCodesByTableCode.TryAdd(cacheKey, GetSheetCellCodes(tableCode));
            }

            return _axisCellCodesByTableCode[cacheKey];
        }

        private string GetCacheKeyByTableIdsAndAxis(IEnumerable<string> tableIds, Axis axis)
        {
            string joinedIds = string.Join(",", tableIds);
            return $"{joinedIds}:{axis}";
		}

        private string GetCacheKeyByTableCodeAndAxis(string tableCode, Axis axis, TableCellReferenceCode sheetCode)
        {
            return $"{tableCode} {sheetCode}:{axis}";
        }

        private string GetCacheKeyByTableCodeAndAxis(string tableCode, Axis axis)
        {
            return $"{tableCode}:{axis}";
        }

        private IEnumerable<TableCellCodeInfo> GetCellCodes(IEnumerable<string> tableIds, Axis axis)
        {
            // Ids that the container cannot find are dropped. If none are found, the result is
            // empty whatever the axis.
            var tables = GetTables(tableIds);
            if (tables.Count == 0)
            {
                return Enumerable.Empty<TableCellCodeInfo>();
            }

            switch (axis)
            {
                case Axis.Row:
                    return GetRowCodes(tables);

                case Axis.Column:
                    // Only the first found table supplies column codes; any other tables are not
                    // consulted.
                    return GetRowOrColumnCodes(tables.First(), axis);

                case Axis.Sheet:
                    return GetSheetCodes(tables);

                default:
                    throw new ArgumentOutOfRangeException($"Unknown Axis value {axis}");
            }
        }

        private IReadOnlyCollection<ITableReference> GetTables(IEnumerable<string> tableIds)
        {
            return tableIds.Select(id => _tablesContainer.TableReferences.TryFindById(id))
                    .Where(reference => reference != null)
                    .ToReadOnly();
        }

        private IEnumerable<TableCellCodeInfo> GetRowCodes(IReadOnlyCollection<ITableReference> tables)
        {
            // With a single table, its row codes are read straight from its cells; typed domain
            // items are only used when there are several tables.
            if (tables.Count == 1)
            {
                return GetRowOrColumnCodes(tables.First(), Axis.Row);
            }

			var typedDomainItems = GetTypedDomainItems(tables.First());
			foreach (var table in tables.Skip(1))
			{
			    // The sets compare items by Id, so only items whose Id appears in every table
			    // survive, and the surviving instances are the ones from the first table.
			    typedDomainItems.IntersectWith(GetTypedDomainItems(table));
			}

			return typedDomainItems.SelectMany(i => CreateTableCellCodes(i, tables));
		}

		private ISet<ITypedDomainItem> GetTypedDomainItems(ITableReference table)
		{
		    var typedDomainItemComparer = new GenericEqualityComparer<ITypedDomainItem>(i => i.Id);

            return new HashSet<ITypedDomainItem>(_tablesContainer.GetTypedDomainItemsByTable(table.ReferenceId), typedDomainItemComparer);
		}

		private IEnumerable<TableCellCodeInfo> CreateTableCellCodes(ITypedDomainItem item, IReadOnlyCollection<ITableReference> tables)
		{
			// The item's codes are restricted to the given tables and grouped by table. If any
			// table has no code for this item, the item yields nothing. For example, with tables A
			// and B and codes A:r1, A:r2 and B:r5, there are two groups, and each combination that
			// CartesianProduct returns becomes one TableCellCodeInfo.
			var codes = GetCodesForTables(item.TableCellCodes, tables).GroupBy(c => c.TableId).ToList();
			if (codes.Count != tables.Count)
			{
			    return Enumerable.Empty<TableCellCodeInfo>();
			}

		    return codes.CartesianProduct().Select(combination => new TableCellCodeInfo(combination, tables));
		}

        private IEnumerable<TableCellCode> GetCodesForTables(IEnumerable<TableCellCode> cellCodes, IEnumerable<ITableReference> tablesList)
		{
            var tablesIds = new HashSet<string>(tablesList.Select(t => t.ReferenceId));
			return cellCodes.Where(c => tablesIds.Contains(c.TableId));
		}

	    private IEnumerable<TableCellCodeInfo> GetRowOrColumnCodes(ITableReference table, Axis axis)
	    {
	        // Blank codes are skipped, and the rest are sorted by code before each is paired with
	        // the table's code and sheet code.
	        return GetCellCodesFromTable(table, axis)
                .Where( c => !string.IsNullOrWhiteSpace(c.Code))
                .OrderBy(c => c.Code)
                .Select(c => new TableCellCodeInfo(new TableCode(table.TableCode, table.SheetCode), c.Code));
	    }

        private IEnumerable<TableCellCodeInfo> GetSheetCodes(IReadOnlyCollection<ITableReference> tables)
        {
            var multiSheetTables = FilterMultiSheetTables(tables);
            if (!multiSheetTables.Any())
            {
                return Enumerable.Empty<TableCellCodeInfo>();
            }

            var sheetCodes = multiSheetTables.Select(t => new {Table = t.TableCode, Code = t.SheetCode}).ToList();
            // If every multi-dimensional table has the same sheet code, a single info covers all
            // of those tables; if not, each table gets its own. For example, T1:s1 and T2:s1 give
            // one info, while T1:s1 and T2:s2 give two.
            if (AreAllSheetCodesEqual(sheetCodes.Select(c => c.Code).ToList()))
            {
                return new TableCellCodeInfo(multiSheetTables.Select(t => new TableCode(t.TableCode)), sheetCodes.First().Code)
                    .Yield();
            }

            return sheetCodes.Select(code => new TableCellCodeInfo(new TableCode(code.Table), code.Code));
        }

	    private static IReadOnlyCollection<ITableReference> FilterMultiSheetTables(IReadOnlyCollection<ITableReference> tables)
	    {
	        return tables.Where(t => t.IsMultiDimensional).ToList();
	    }

        private bool AreAllSheetCodesEqual(IReadOnlyCollection<string> codes)
	    {
	        return codes.All(c => c == codes.First());
	    }

        private IEnumerable<CellCode> GetCellCodesFromTable(ITableReference table, Axis axis)
	    {
	        // All codes on the requested axis are collected from every cell of the table, and
	        // duplicates are removed.
	        return _tablesContainer.TableCells.GetCellsByTableId(table.ReferenceId)
                .SelectMany(cell => cell.CellCodes, (cell, code) => new { cell, code })
                .Where(a => a.code.Axis == axis)
                .Select(a => a.code)
                .Distinct();
        }

        private IEnumerable<TableCellCodeInfo> GetRowOrColumnCellCodes(string tableCode, TableCellReferenceCode sheetCode, Axis axis)
        {
            // Tables that are not multi-dimensional are always kept. A multi-dimensional table is
            // kept only when the sheet code is "all", is empty, or equals the table's own sheet
            // code.
            var tableIds = GetTableReferencesByCode(tableCode)
                .Where(t => !t.IsMultiDimensional || DoesSatisfySheetCode(t, sheetCode))
                .Select(t => t.ReferenceId);

            return GetCellCodesForTables(tableIds, axis);
        }

        private IEnumerable<ITableReference> GetTableReferencesByCode(string tableCode)
        {
            return _tablesContainer.TableReferences.FindByTableCode(tableCode);
        }

        private static bool DoesSatisfySheetCode(ITableReference table, TableCellReferenceCode sheetCode)
        {
            return sheetCode.IsAll || sheetCode == TableCellReferenceCode.Empty || table.SheetCode == sheetCode.Code;
        }

        private IEnumerable<TableCellCodeInfo> GetSheetCellCodes(string tableCode)
        {
            // Every table with this code is passed on, with no sheet filter, and tables that are
            // not multi-dimensional are filtered out later in GetSheetCodes.
            var tableIds = GetTableReferencesByCode(tableCode).Select(t => t.ReferenceId);
            return GetCellCodesForTables(tableIds, Axis.Sheet);
        }
	}
}
