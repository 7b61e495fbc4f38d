/*
 * Clones a table data cell item.
 */
namespace Data.Interfaces
{
    public interface ITableDataCellItemFactory
    {
        ITableDataCellItem Clone(ITableDataCellItem tableDataCellItem);
    }
}
