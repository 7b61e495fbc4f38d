/*
 * Sorts a layout cell by where it sits against the table's ColumnOffset and RowOffset. Rows above
 * RowOffset hold header cells, rows from RowOffset down hold data cells, and cells left of
 * ColumnOffset are neither.
 */
namespace Controls.TableEditor.Services
{
    using Controls.TableEditor.Interfaces;

    using Data.Interfaces;

    using EnsureThat;

    internal sealed class CellFilterService : ICellFilterService
    {
        public bool IsHeaderCell(ITableCellData cellData, ITableLayoutDefinition tableDefinition)
        {
            Ensure.That(cellData).IsNotNull();
            Ensure.That(tableDefinition).IsNotNull();

            // With ColumnOffset 1 and RowOffset 2, a cell at X 3, Y 1 is a header cell.
            return cellData.X >= tableDefinition.ColumnOffset && cellData.Y < tableDefinition.RowOffset;
        }

        public bool IsDataCell(ITableCellData cellData, ITableLayoutDefinition tableDefinition)
        {
            Ensure.That(cellData).IsNotNull();
            Ensure.That(tableDefinition).IsNotNull();

            return cellData.X >= tableDefinition.ColumnOffset && cellData.Y >= tableDefinition.RowOffset && cellData.IsDataPoint;
        }
    }
}
