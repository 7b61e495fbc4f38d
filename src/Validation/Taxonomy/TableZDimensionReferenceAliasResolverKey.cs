/*
 * Picks the table meant by a z-dimension cell reference using its z-code. The constructor rejects
 * a reference without a z-code and builds the cache key from the alias plus that code.
 * IsMatchingTable accepts a table when any header cell on its z-axis has a constraint labelled
 * with the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal sealed class TableZDimensionReferenceAliasResolverKey : ITableAliasResolverKey
    {
        /// <summary>
        /// Set once in the constructor and never empty afterwards, because an empty z-code throws
        /// before the key is built.
        /// </summary>
        private readonly string _zCode;

        public TableZDimensionReferenceAliasResolverKey(TableZDimensionReference zDimensionReference)
        {
            Ensure.That(zDimensionReference, "zDimensionReference")
                .IsNotNull();

            _zCode = zDimensionReference.ZCode;
            // A key without a z-code could not match any z-axis constraint.
            if (string.IsNullOrEmpty(_zCode))
            {
                throw new InvalidOperationException("A Z-dimension reference without z-code.");
            }

            // Alias and z-code together, so one alias with different z-codes caches separately,
            // e.g. "C01, X1".
            Key = zDimensionReference.TableAlias + ", " + _zCode;
        }

        public bool IsMatchingTable(ITableLayoutDefinition table)
        {
            Ensure.That(table, "table")
                .IsNotNull();

            return HasMatchingZCode(table);
        }

        public string Key { get; }

        private bool HasMatchingZCode(ITableLayoutDefinition table)
        {
            // A table whose z-axis has no headers or header cells never matches.
            return GetHeaderCells(table.ZAxis)
                .Any(headerCell => HasConstraintWithCellCode(headerCell, _zCode));
        }

        private IEnumerable<TableHeaderCellDefinition> GetHeaderCells(IEnumerable<TableHeaderDefinition> axis)
        {
            // Flattens all headers of the axis, so the z-code can sit on any of its header cells.
            return axis.SelectMany(header => header.HeaderCells);
        }

        private bool HasConstraintWithCellCode(TableHeaderCellDefinition headerCell, string cellCode)
        {
            // Z-codes are compared to constraint labels ignoring case.
            return headerCell.Constraints.Any(c => string.Equals(c.Label, cellCode, StringComparison.OrdinalIgnoreCase));
        }
    }
}
