/*
 * Turns a cell index keyed by coordinates into row view models for the data grid. Entries are
 * first filtered to data cells through the filter service. Each remaining cell is then validated,
 * grouped by its Y coordinate into a CellRowViewModel and wrapped in a DataCellViewModel with a
 * zero-based column. The rows are returned sorted by their relative row number.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Controls.TableEditor.Interfaces;
using Controls.TableEditor.ViewModels.DataCells;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;

namespace Controls.TableEditor.Services {
    /// <summary>
    ///     Provides the conversion from data cell indexed data to a row and cell structured content.
    /// </summary>
    internal sealed class DataCellConverterService : IDataCellConverterService {
        private readonly ICellFilterService _cellFilterService;
        private readonly ICellValidatorService _cellValidatorService;
        private readonly ICellToolTipProvider _cellToolTipProvider;

        public DataCellConverterService(ICellFilterService cellFilterService,
            ICellValidatorService cellValidatorService,
            ICellToolTipProvider cellToolTipProvider) {
            // A missing dependency makes construction fail, so the methods below never need null
            // checks.
            Ensure.That(cellFilterService, nameof(cellFilterService)).IsNotNull();
            Ensure.That(cellValidatorService, nameof(cellValidatorService)).IsNotNull();
            Ensure.That(cellToolTipProvider, nameof(cellToolTipProvider)).IsNotNull();

            _cellFilterService = cellFilterService;
            _cellValidatorService = cellValidatorService;
            _cellToolTipProvider = cellToolTipProvider;
        }

        /// <summary>
        ///     Returns the data cells used for the data grid control.
        /// </summary>
        public IEnumerable<CellRowViewModel> GetDataCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex,
            ITableLayoutDefinition tableDefinition) {
            // Rows are keyed by absolute Y so every cell of one row lands in the same view model;
            // empty input yields an empty list.
            var result = new Dictionary<int, CellRowViewModel>();

            IReadOnlyDictionary<ITableCellData, ITableDataCellItem> dataCellIndex = FilterDataCells(cellIndex, tableDefinition);
            // The row size passed is one less than the layout's column count; a layout with 5
            // columns makes rows built with 4.
            ProcessDataCellRows(result, dataCellIndex, tableDefinition.RowOffset, tableDefinition.Columns - 1);

            // Sorting uses the relative Row, and ToList materializes the result so it is not
            // re-sorted on each enumeration.
            return result
                .Values
                .OrderBy(dcr => dcr.Row)
                .ToList();
        }

        /// <summary>
        ///     Filters all data cells among the complete set of cell data.
        /// </summary>
        private IReadOnlyDictionary<ITableCellData, ITableDataCellItem> FilterDataCells(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex,
            ITableLayoutDefinition tableDefinition) {
            return cellIndex
                .Where(kvp => _cellFilterService.IsDataCell(kvp.Key, tableDefinition))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        /// <summary>
        ///     Processes the rows of the specified data cells.
        /// </summary>
        private void ProcessDataCellRows(IDictionary<int, CellRowViewModel> result,
            IReadOnlyDictionary<ITableCellData, ITableDataCellItem> dataCellIndex,
            int rowOffset,
            int columns) {
            foreach (KeyValuePair<ITableCellData, ITableDataCellItem> kvp in dataCellIndex) {
                var (key, value) = kvp;

                // Each cell is validated before it is placed; an exception from the validator
                // escapes GetDataCellRows and discards the rows built so far.
                _cellValidatorService.ValidateDataCell(key);

                if (!result.ContainsKey(key.Y)) {
                    // Row is relative to the layout's offset: Y = 7 with RowOffset = 3 gives Row
                    // 4.
                    result[key.Y] = new CellRowViewModel(columns) {Row = key.Y - rowOffset};
                }

                // X is shifted down by one, so X = 1 becomes column 0 and X = 3 becomes 2.
                result[key.Y].AddCell(new DataCellViewModel(value, _cellToolTipProvider, key.X - 1));
            }
        }
    }
}
