/*
 * Decides whether a set of selected table cells forms a continuous, rectangular block, and
 * supplies the column helpers it relies on. SelectedCellsContext maps each cell to the rows it
 * spans, taken from its row index and the RowSpan from a TableInfo over the model table. It also
 * maps each cell to the grid columns it covers, found by summing the ColumnSpan of earlier cells
 * in the row. It then builds inverse maps from each index to the cells covering it, and both
 * checks read only these maps, built once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using DevExpress.XtraRichEdit.Internal;
using JetBrains.Annotations;
using ModelTableCell = DevExpress.XtraRichEdit.Model.TableCell;

namespace Common.DevExpressExtensions;

[PublicAPI]
internal sealed class SelectedCellsContext
{
    private readonly IReadOnlyCollection<TableCell> _cells;

    private readonly Dictionary<TableCell, IReadOnlyCollection<int>> _rowIndicesByCell = new();
    private readonly Dictionary<TableCell, IReadOnlyCollection<int>> _columnIndicesByCell = new();

    private readonly IReadOnlyDictionary<int, IReadOnlyCollection<TableCell>> _cellsByRowIndex;
    private readonly IReadOnlyDictionary<int, IReadOnlyCollection<TableCell>> _cellsByColumnIndex;

    public SelectedCellsContext(IReadOnlyCollection<TableCell> cells, Table table)
    {
        var madeTable = new TableInfo(((NativeTable)table).ModelTable);
        foreach (var cell in cells)
        {
            // Example: a cell in row 2 with RowSpan 3 gets rows 2, 3 and 4. A cell passed twice
            // makes Dictionary.Add throw ArgumentException.
            _rowIndicesByCell.Add(cell, Enumerable.Range(cell.Row.Index, madeTable.GetMergedCellProperties(cell.GetInnerCell()).RowSpan).ToReadOnly());
            // Columns are counted by the table-wide grid column plus the column span, not by the
            // cell index within the row.
            _columnIndicesByCell.Add(cell, cell.GetCoveredColumnIndicesInTable().ToReadOnly());
        }

        _cells = cells;
        _cellsByRowIndex = GetCellsByIndex(_rowIndicesByCell);
        _cellsByColumnIndex = GetCellsByIndex(_columnIndicesByCell);
    }

    public bool IsSelectionContinuous() => 
        IsSelectionContinuous(c => _rowIndicesByCell[c]) && IsSelectionContinuous(c => _columnIndicesByCell[c]);

    public bool DoCellsFormRectangularArray() => 
        DoCellsFormRectangularArray(_cellsByRowIndex.Values, c => _columnIndicesByCell[c]) && DoCellsFormRectangularArray(_cellsByColumnIndex.Values, c => _rowIndicesByCell[c]);

    private static IReadOnlyDictionary<int, IReadOnlyCollection<TableCell>> GetCellsByIndex(IDictionary<TableCell, IReadOnlyCollection<int>> indicesByCell)
    {
        // Flattens the maps to (cell, index) pairs and groups them by index; Distinct keeps each
        // cell once per index.
        return indicesByCell.SelectMany(p => p.Value.Select(i => (Cell: p.Key, Index: i))).GroupBy(x => x.Index, g => g.Cell).ToDictionary(g => g.Key, g => g.Distinct().ToReadOnly());
    }

    private bool IsSelectionContinuous(Func<TableCell, IReadOnlyCollection<int>> getIndices)
    {
        // Example: rows {1, 2, 4} fail because 2 is followed by 4; an empty or single-index
        // selection passes.
        return IsArithmeticProgression(_cells.SelectMany(getIndices).Distinct().OrderBy(i => i).ToList(), 1);
    }

    private static bool DoCellsFormRectangularArray(IEnumerable<IReadOnlyCollection<TableCell>> axis, Func<TableCell, IReadOnlyCollection<int>> getIndices)
    {
        var axisList = axis.ToList();
        if (axisList.Count <= 1)
            return true;

        var indices = axisList.First().SelectMany(getIndices).Distinct().ToHashSet();
        // Equal count plus superset means each row's (or column's) covered indices match the first
        // one's set exactly. Example: row 0 covering columns {0, 1} and row 1 covering {0} give
        // false.
        return axisList.Skip(1).Select(cs => cs.SelectMany(getIndices).Distinct().ToList()).All(x => indices.Count == x.Count && indices.IsSupersetOf(x));
    }

    /// <summary>
    /// Checks if list is arithmetic progression of given difference.
    /// </summary>
    /// <seealso href="http://mathworld.wolfram.com/ArithmeticProgression.html"/>
    private static bool IsArithmeticProgression(IReadOnlyList<int> numbers, int progressionDifference)
    {
        // The loop stops one short of the end, so lists with zero or one element count as
        // progressions.
        for (int i = 0; i < numbers.Count - 1; i++)
        {
            if (numbers[i] + progressionDifference != numbers[i + 1])
                return false;
        }

        return true;
    }
}

[PublicAPI]
public static class TableCellExtensions
{
    public static ModelTableCell GetInnerCell(this TableCell cell) => ((NativeTableCell)cell).ModelCell;

    public static int GetColumnIndexInTable(this TableCell cell)
    {
        // Example: with column spans 2, 1 and 3 in the row, the cell at index 2 starts at grid
        // column 3.
        var originalColumnIndex = cell.Index;
        var row = cell.Row;
        int result = 0;
        for (int i = 0; i < originalColumnIndex; i++)
        {
            result += row.Cells[i].ColumnSpan;
        }

        return result;
    }

    public static IEnumerable<int> GetCoveredColumnIndicesInTable(this TableCell cell)
    {
        int tableColumnIndex = cell.GetColumnIndexInTable();
        // Example: start column 3 with ColumnSpan 3 yields columns 3, 4 and 5.
        return Enumerable.Range(tableColumnIndex, cell.ColumnSpan);
    }
}
