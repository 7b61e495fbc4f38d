/*
 * Decides, given the layout definition, whether a cell counts as a header cell or a data cell.
 */
using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface ICellFilterService
    {
        bool IsHeaderCell(ITableCellData cellData, ITableLayoutDefinition tableDefinition);
        bool IsDataCell(ITableCellData cellData, ITableLayoutDefinition tableDefinition);
    }
}
