/*
 * Builds rows of typed-dimension cell view models from the cell index and layout definition, and
 * also takes the table reference that the data-cell conversion does without.
 */
using System.Collections.Generic;

using Controls.TableEditor.ViewModels.DataCells;

using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface ITypedDimensionCellConverterService
    {
        IEnumerable<CellRowViewModel> GetTypedDimensionCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition, ITableReference tableReference);
    }
}
