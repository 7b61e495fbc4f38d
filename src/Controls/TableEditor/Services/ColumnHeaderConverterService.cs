/*
 * Turns the layout's header cells into view models for the column header grid. Cells above the row
 * offset are picked by the filter service, checked by the validator and mapped to header view
 * models. Each header that reaches the bottom edge of the header area gets a resize grip. Headers
 * spanning several rows are flagged when another header starts inside their area. The result lists
 * all headers first, then all grips.
 */
namespace Controls.TableEditor.Services
{
    using System.Collections.Generic;
    using System.Linq;

    using Controls.TableEditor.Interfaces;
    using Controls.TableEditor.ViewModels.Headers;

    using Data.Interfaces;

    using EnsureThat;

    internal sealed class ColumnHeaderConverterService : IColumnHeaderConverterService
    {
        private readonly ICellFilterService _cellFilterService;
        private readonly ICellValidatorService _cellValidatorService;

        public ColumnHeaderConverterService(ICellFilterService cellFilterService, ICellValidatorService cellValidatorService)
        {
            Ensure.That(cellFilterService).IsNotNull();
            Ensure.That(cellValidatorService).IsNotNull();

            this._cellFilterService = cellFilterService;
            this._cellValidatorService = cellValidatorService;
        }

        public IEnumerable<BasicHeaderViewModelBase> GetColumnHeaders(ITableLayoutDefinition tableDefinition)
        {
            var columnHeaderCells = this.FilterColumnHeaderCells(tableDefinition);
            // Max in GetResizeGrips throws on an empty sequence, so an empty header area returns
            // early.
            if (!columnHeaderCells.Any())
            {
                return Enumerable.Empty<BasicHeaderViewModelBase>();
            }

            var columnHeaders = this.GetColumnHeaders(columnHeaderCells);
            // Grips copy only position, span and tooltip, so building them before the overlap
            // flags are set does not change them.
            var resizeGrips = this.GetResizeGrips(columnHeaders);
            this.ProcessOverlaps(columnHeaders);
            return columnHeaders.Cast<BasicHeaderViewModelBase>().Concat(resizeGrips).ToList();
        }

        private IReadOnlyCollection<ITableCellData> FilterColumnHeaderCells(ITableLayoutDefinition tableDefinition)
        {
            return tableDefinition.CellData
                .Where(cd => this._cellFilterService.IsHeaderCell(cd, tableDefinition))
                .ToList();
        }

        private IReadOnlyCollection<ColumnHeaderViewModel> GetColumnHeaders(IEnumerable<ITableCellData> columnHeaderCells)
        {
            var result = new List<ColumnHeaderViewModel>();
            foreach (var cellData in columnHeaderCells)
            {
                this._cellValidatorService.ValidateHeaderCell(cellData);
                // Column is X minus one because X 0 is the hidden row header, and spans of 0
                // become 1. For example, X 3 with ColSpan 0 gives column 2 with span 1. A
                // validation failure stops the whole conversion.
                result.Add(new ColumnHeaderViewModel
                    {
                        Header = cellData.Labels.FirstOrDefault(),
                        AdditionalLabel = cellData.Labels.Count > 1 ? cellData.Labels.Skip(1).FirstOrDefault() : null,
                        Column = cellData.X - 1,
                        ColumnSpan = cellData.ColSpan > 0 ? cellData.ColSpan : 1,
                        Row = cellData.Y,
                        RowSpan = cellData.RowSpan > 0 ? cellData.RowSpan : 1
                    });
            }

            return result;
        }

        private void ProcessOverlaps(IReadOnlyCollection<ColumnHeaderViewModel> columnHeaders)
        {
            // Only headers covering more than one row are checked; the others keep whatever
            // IsOverlapped value their view model starts with.
            foreach (var columnHeader in columnHeaders.Where(ch => ch.RowSpan > 1))
            {
                columnHeader.IsOverlapped = columnHeaders
                    .Where(ch => ch != columnHeader)
                    .Any(ch => this.IsOverlapped(columnHeader, ch));
            }
        }

        /// <summary>
        /// True when the second header's top-left corner falls inside the first header's rows and
        /// columns. For example, a first header at Row 0, RowSpan 2, Column 3, ColumnSpan 2 covers
        /// rows 0 to 1 and columns 3 to 4, so a second header at Row 1, Column 4 overlaps it.
        /// </summary>
        private bool IsOverlapped(ColumnHeaderViewModel columnHeader1, ColumnHeaderViewModel columnHeader2)
            => 
                (columnHeader2.Row >= columnHeader1.Row && columnHeader2.Row <= columnHeader1.Row + columnHeader1.RowSpan - 1)
                && (columnHeader2.Column >= columnHeader1.Column && !(columnHeader2.Column > columnHeader1.Column + columnHeader1.ColumnSpan - 1));

        private IReadOnlyCollection<ColumnResizeGripViewModel> GetResizeGrips(IReadOnlyCollection<ColumnHeaderViewModel> columnHeaders)
        {
            // The bottom edge is the largest Row plus RowSpan. A header at Row 0 with span 2 and
            // one at Row 1 with span 1 both end at 2, so both get grips.
            var bottomRow = columnHeaders.Max(ch => ch.Row + ch.RowSpan);
            return columnHeaders
                .Where(ch => ch.Row + ch.RowSpan == bottomRow)
                .ToList().Select(ch => new ColumnResizeGripViewModel
                    {
                        Row = ch.Row,
                        RowSpan = ch.RowSpan,
                        Column = ch.Column,
                        ColumnSpan = ch.ColumnSpan,
                        ToolTip = ch.ToolTip
                    }).ToList();
        }
    }
}
