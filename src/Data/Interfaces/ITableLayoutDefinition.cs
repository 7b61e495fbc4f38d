/*
 * Describes a table layout: its identity, row and column counts with offsets, blocked column
 * indices, cell lists, the three header axes, and flags for multi-dimensional and typed layouts.
 * Explicit dimension constraint values are read per axis through the one method.
 */
namespace Data.Interfaces
{
	using System.Collections.Generic;
	using Common.ViewModelInfrastructure;

    public interface ITableLayoutDefinition
	{
		string TableName { get; }
		string TableCode { get; }
		string DefinitionId { get; }

		int Rows { get; }
		int Columns { get; }
		int RowOffset { get; }
		int ColumnOffset { get; }
		IReadOnlyCollection<int> BlockedColumnIndices { get; }
		IList<ITableCellData> CellData { get; }
		IReadOnlyCollection<ITableCellData> DataCells { get; }
		IList<TableCellDefinition> Cells { get; }

		IList<TableHeaderDefinition> XAxis { get; }
		IList<TableHeaderDefinition> YAxis { get; }
		IList<TableHeaderDefinition> ZAxis { get; }

        bool IsMultiDimensional { get; }
        bool IsTypedRows { get; }
        bool IsTypedSheet { get; }
        bool IsTypedDimensional { get; }
        string HypercubeRole { get; }

        /// <summary>
        /// Returns a read-only map for the given axis from a string key to a collection of
        /// constraint value strings.
        /// </summary>
        IReadOnlyDictionary<string, IReadOnlyCollection<string>> GetExplicitDimensionConstraintValuesByType(Axis axis);
	}
}
