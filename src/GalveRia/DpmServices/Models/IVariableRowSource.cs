/*
 * Describes a source of variable rows by name, start index and count, and creates a context for
 * each row.
 */
namespace GalveRia.DpmServices.Models;

public interface IVariableRowSource
{
    string SourceName { get; }
    int RowStartIndex { get; }
    int RowCount { get; }

    IVariableRowContext CreateContext(int row, int column, bool shouldUseDimensionNames);

    IDataCellNameProvider GetDataCellNameProvider(CellPosition startCell, int xOffset);
}
