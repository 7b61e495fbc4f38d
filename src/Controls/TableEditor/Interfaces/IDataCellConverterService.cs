/*
 * Turns the cell index and layout definition into a sequence of row view models holding data
 * cells.
 */
using System.Collections.Generic;

using Controls.TableEditor.ViewModels.DataCells;

using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface IDataCellConverterService
    {
        IEnumerable<CellRowViewModel> GetDataCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition);
    }
}
