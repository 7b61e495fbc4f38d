/*
 * Validation entry points, one for header cells and one for data cells.
 */
using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface ICellValidatorService
    {
        void ValidateHeaderCell(ITableCellData cellData);
        void ValidateDataCell(ITableCellData cellData);
    }
}
