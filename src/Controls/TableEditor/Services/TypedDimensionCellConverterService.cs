/*
 * Builds one row of typed-dimension header cells for each data row. Data cells are reduced to one
 * per row, and the typed-dimension names are read from the first Y-axis header cell. Each matching
 * Y constraint on the row's cell is resolved against the current document's typed domain items to
 * get its displayed value. Rows come back sorted by their position below the row offset.
 */
namespace Controls.TableEditor.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Controls.TableEditor.Interfaces;
    using Controls.TableEditor.ViewModels.DataCells;
    using Controls.TableEditor.ViewModels.Headers;

    using Data.Interfaces;

    using EnsureThat;

    using global::Services.Contracts.CurrentDocument;

    internal sealed class TypedDimensionCellConverterService : ITypedDimensionCellConverterService
    {
        private readonly ICurrentDocumentService  _currentDocumentService;
        private readonly ICellFilterService _cellFilterService;

        public TypedDimensionCellConverterService(ICurrentDocumentService currentDocumentService, ICellFilterService cellFilterService)
        {
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(cellFilterService).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _cellFilterService = cellFilterService;
        }

        public IEnumerable<CellRowViewModel> GetTypedDimensionCellRows(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition, ITableReference tableReference)
        {
            var dataCells = this.FilterDataCells(cellIndex, tableDefinition);
            // First throws if there is no Y axis or no header cell on it. The values of
            // constraints of type typed-dimension give the constraint types to pick from each
            // cell.
            var typedDimensions = tableDefinition.YAxis.First().HeaderCells.First().Constraints
                .Where(c => c.Type == "typed-dimension")
                .Select(c => c.Value);
            var list = new List<CellRowViewModel>();
            
            foreach (var dataCell in dataCells)
            {
                var typedDomainConstraints = dataCell.CellData.YConstraints
                    .Where(c => typedDimensions.Contains(c.Type))
                    .ToList();
                // Rows are counted from the first data row, so Y 5 with RowOffset 2 gives row 3.
                var row = dataCell.CellData.Y - tableDefinition.RowOffset;
                var column = 0;
                var vm = new CellRowViewModel(typedDomainConstraints.Count)
                {
                    Row = row
                };

                foreach (var typedDomainConstraint in typedDomainConstraints)
                {
                    // The constraint value must parse as a GUID or the constructor throws. The
                    // item's ElementValue fills both view model arguments, and column runs 0, 1, 2
                    // in constraint order.
                    var tdi = this._currentDocumentService.CurrentDocument.TypedDomainItems.Find(new Guid(typedDomainConstraint.Value));
                    vm.AddCell(new TypedDimensionHeaderViewModel(column++, tdi.ElementValue, tdi.ElementValue));
                }

                list.Add(vm);
            }

            return list.OrderBy(cr => cr.Row);
        }

        private IReadOnlyCollection<ITableDataCellItem> FilterDataCells(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition)
        {
            // Keeps only data cells, groups them by Y and takes the leftmost cell of each group,
            // so each row is represented by one cell.
            return cellIndex
                .Where(kvp => this._cellFilterService.IsDataCell(kvp.Key, tableDefinition))
                .Select(kvp => kvp.Value)
                .GroupBy(c => c.CellData.Y)
                .Select(g => g.OrderBy(c => c.CellData.X).First())            
                .ToList();
        }
    }
}
