/*
 * Gathers the four table-editor conversions behind one entry point. Each public method checks its
 * arguments with EnsureThat and hands them unchanged to one injected converter, then returns that
 * converter's sequence as is. The class keeps no state beyond the four converters set in the
 * constructor, so the methods can be called in any order. A null argument throws before any
 * converter is reached.
 */
namespace Controls.TableEditor.Services
{
    using System.Collections.Generic;

    using Controls.TableEditor.Interfaces;
    using Controls.TableEditor.ViewModels.DataCells;
    using Controls.TableEditor.ViewModels.Headers;

    using Data.Interfaces;

    using EnsureThat;

    internal sealed class CellConverterService : ICellConverterService
    {
        private readonly IColumnHeaderConverterService _columnHeaderConverterService;
        private readonly IRowHeaderConverterService _rowHeaderConverterService;
        private readonly ITypedDimensionCellConverterService _typedDimensionCellConverterService;
        private readonly IDataCellConverterService _dataCellConverterService;

        /// <summary>
        /// All four converters are required, so a null one fails here at construction rather than
        /// on the first call that needs it.
        /// </summary>
        public CellConverterService(IColumnHeaderConverterService columnHeaderConverterService, IRowHeaderConverterService rowHeaderConverterService, ITypedDimensionCellConverterService typedDimensionCellConverterService, IDataCellConverterService dataCellConverterService)
        {
            Ensure.That(columnHeaderConverterService).IsNotNull();
            Ensure.That(rowHeaderConverterService).IsNotNull();
            Ensure.That(typedDimensionCellConverterService).IsNotNull();
            Ensure.That(dataCellConverterService).IsNotNull();

            this._columnHeaderConverterService = columnHeaderConverterService;
            this._rowHeaderConverterService = rowHeaderConverterService;
            this._typedDimensionCellConverterService = typedDimensionCellConverterService;
            this._dataCellConverterService = dataCellConverterService;
        }

        /// <summary>
        /// Column headers come from the layout alone, so unlike the other methods this one takes no
        /// cell index.
        /// </summary>
        public IEnumerable<BasicHeaderViewModelBase> GetColumnHeaders(ITableLayoutDefinition tableDefinition)
        {
            Ensure.That(tableDefinition).IsNotNull();

            return this._columnHeaderConverterService.GetColumnHeaders(tableDefinition);
        }

        public IEnumerable<BasicHeaderViewModelBase> GetRowHeaders(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition)
        {
            Ensure.That(cellIndex).IsNotNull();
            Ensure.That(tableDefinition).IsNotNull();

            return this._rowHeaderConverterService.GetRowHeaders(cellIndex, tableDefinition);
        }

        /// <summary>
        /// The table reference is checked for null like the other arguments and is forwarded along
        /// with the cell index and layout.
        /// </summary>
        public IEnumerable<CellRowViewModel> GetTypedDimensionCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition, ITableReference tableReference)
        {
            Ensure.That(cellIndex).IsNotNull();
            Ensure.That(tableDefinition).IsNotNull();
            Ensure.That(tableReference).IsNotNull();

            return this._typedDimensionCellConverterService.GetTypedDimensionCellRows(cellIndex, tableDefinition, tableReference);
        }

        /// <summary>
        /// Produces data cell rows from the cell index, which maps each cell's layout data to its
        /// data item; both arguments must be non-null.
        /// </summary>
        public IEnumerable<CellRowViewModel> GetDataCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition)
        {
            Ensure.That(cellIndex).IsNotNull();
            Ensure.That(tableDefinition).IsNotNull();

            return this._dataCellConverterService.GetDataCellRows(cellIndex, tableDefinition);
        }
    }
}
