/*
 * Bundles into one contract the conversions that turn a table layout definition and cell index
 * into header and row view models. Its members match the separate column-header, row-header,
 * data-cell and typed-dimension converter interfaces.
 */
using System.Collections.Generic;

using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;

using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface ICellConverterService
    {
        IEnumerable<BasicHeaderViewModelBase> GetColumnHeaders(ITableLayoutDefinition tableDefinition);
        IEnumerable<BasicHeaderViewModelBase> GetRowHeaders(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition);
        /// <summary>
        /// This is the only conversion that also takes the table reference.
        /// </summary>
        IEnumerable<CellRowViewModel> GetTypedDimensionCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition, ITableReference tableReference);
        IEnumerable<CellRowViewModel> GetDataCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition);
    }
}
