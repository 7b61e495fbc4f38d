/*
 * Identifies a formula cell reference by its table alias, row code and column code, and tests
 * whether a table layout contains those codes. A reference that has neither a row code nor a
 * column code is rejected. A missing code matches any table, and all code comparisons ignore case.
 * A column code also matches a constraint label on a Y-axis header cell, but only when the table
 * has typed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
	internal sealed class TableCellReferenceAliasResolverKey : ITableAliasResolverKey
	{
		private readonly string _rowCode;
		private readonly string _columnCode;

		public TableCellReferenceAliasResolverKey(TableCellReference tableCellReference)
		{
			Ensure.That(tableCellReference).IsNotNull();

			_rowCode = tableCellReference.Row.Code;
			_columnCode = tableCellReference.Column.Code;

			if (string.IsNullOrEmpty(_rowCode) && string.IsNullOrEmpty(_columnCode))
			{
				throw new InvalidOperationException("A formula cell reference without row and column codes.");
			}

			// A missing code adds nothing to the key. For example, alias "A" with row "r010" and
			// column "c020" gives "A, r010c020", and with only the row code it gives "A, r010".
			Key = tableCellReference.TableAlias + ", " + _rowCode + _columnCode;
		}

		public string Key { get; }

		public bool IsMatchingTable(ITableLayoutDefinition table)
		{
			Ensure.That(table).IsNotNull();

			// The column check runs first, and both checks must pass.
			return HasMatchingColumnCode(table) && HasMatchingRowCode(table);
		}

		private bool HasMatchingRowCode(ITableLayoutDefinition table)
		{
			return string.IsNullOrEmpty(_rowCode) || GetHeaderCells(table.YAxis).Any(headerCell => HasRcCode(headerCell, _rowCode));
		}

		private bool HasMatchingColumnCode(ITableLayoutDefinition table)
		{
			return string.IsNullOrEmpty(_columnCode) || HasMatchingColumnHeader(table) || HasMatchingColumnHeaderForTypedDomainRowContraint(table);
		}

		private bool HasMatchingColumnHeader(ITableLayoutDefinition table)
		{
			return GetHeaderCells(table.XAxis).Any(headerCell => HasRcCode(headerCell, _columnCode));
		}

		private bool HasMatchingColumnHeaderForTypedDomainRowContraint(ITableLayoutDefinition table)
		{
			return table.IsTypedRows && GetHeaderCells(table.YAxis).Any(headerCell => HasTypedConstraintWithCellCode(headerCell, _columnCode));
		}

		private IEnumerable<TableHeaderCellDefinition> GetHeaderCells(IList<TableHeaderDefinition> axis)
		{
			return axis.SelectMany(header => header.HeaderCells);
		}

		private bool HasRcCode(TableHeaderCellDefinition headerCell, string cellCode)
		{
			return string.Equals(headerCell.CellCode, cellCode, StringComparison.OrdinalIgnoreCase);
		}

		private bool HasTypedConstraintWithCellCode(TableHeaderCellDefinition headerCell, string cellCode)
		{
			return headerCell.Constraints.Any(c => string.Equals(c.Label, cellCode, StringComparison.OrdinalIgnoreCase));
		}
	}
}
