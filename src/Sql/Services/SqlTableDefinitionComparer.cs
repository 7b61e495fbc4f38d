/*
 * Value equality for table header definitions and their cells. Two cells match when their codes
 * match and their labels match in order. Two headers match when label, cell count and ordered
 * cells match, with cells compared by the cell comparer.
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Sql.Services
{
    public sealed class TableHeaderCellDefinitionComparer : IEqualityComparer<TableHeaderCellDefinition>
    {
        /// <summary>
        /// Shared instance; the header comparer uses it to compare cell sequences.
        /// </summary>
        public static IEqualityComparer<TableHeaderCellDefinition> Instance { get; } = new TableHeaderCellDefinitionComparer();

        public TableHeaderCellDefinitionComparer()
        { }

        public bool Equals(TableHeaderCellDefinition? x, TableHeaderCellDefinition? y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x is null || y is null)
            {
                return false;
            }

            return x.CellCode == y.CellCode
                   && x.Labels.SequenceEqual(y.Labels);
        }

        /// <summary>
        /// The hash uses only the code's hash and the label count, both part of equality, so equal
        /// cells hash alike; a null code adds 0.
        /// </summary>
        public int GetHashCode(TableHeaderCellDefinition obj)
        {
            return (obj.CellCode?.GetHashCode() ?? 0)
                   + obj.Labels.Count;
        }
    }

    public sealed class TableHeaderDefinitionComparer : IEqualityComparer<TableHeaderDefinition>
    {
        public static IEqualityComparer<TableHeaderDefinition> Instance { get; } = new TableHeaderDefinitionComparer();

        public TableHeaderDefinitionComparer()
        { }

        public bool Equals(TableHeaderDefinition? x, TableHeaderDefinition? y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x is null || y is null)
            {
                return false;
            }

            return x.Label == y.Label 
                   && x.CellCount == y.CellCount
                   && x.HeaderCells.SequenceEqual(y.HeaderCells, TableHeaderCellDefinitionComparer.Instance);
        }

        public int GetHashCode(TableHeaderDefinition obj)
        {
            // Uses the label's hash, or the cell count when the label is null. Equal headers share
            // both values, so they always hash alike.
            return obj.Label?.GetHashCode() ?? obj.CellCount;
        }
    }
}
