/*
 * Removes whole tables, rows or columns from a Telerik rich-text document through an
 * IDocumentEditor. Row and column removal delete the entire table when asked to remove as many
 * rows or columns as it has, and otherwise delete from the highest index down so that indices
 * still pending do not shift.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.TelerikExtensions;
using MoreLinq;
using Services.Contracts;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;

namespace Services
{
    internal sealed class TableVectorRemovalService : ITableVectorRemovalService
    {
        public void RemoveTable(IDocumentEditor editor, Table table)
        {
            editor.DeleteTable(table);
        }

        public void RemoveRows(IDocumentEditor editor, Table table, IEnumerable<int> rowIndices)
        {
            // Each index is mapped to its row first; an index outside the table makes ElementAt
            // throw before anything is deleted.
            RemoveRows(editor, table, rowIndices.Select(i => table.Rows.ElementAt(i)).ToReadOnly());
        }

        public void RemoveRows(IDocumentEditor editor, Table table, IReadOnlyCollection<TableRow> rows)
        {
            if (rows.Count == table.Rows.Count)
            {
                editor.DeleteTable(table);
                return;
            }

            foreach (TableRow rowToDelete in rows.OrderByDescending(r => r.GridRowIndex))
            {
                editor.DeleteTableRow(rowToDelete);
            }
        }

        public void RemoveColumns(IDocumentEditor editor, Table table, IReadOnlyCollection<int> columnIndices)
        {
            if (columnIndices.Count == table.Grid.Columns.Count)
            {
                editor.DeleteTable(table);
                return;
            }

            foreach (TableCell cell in GetFirstRowCellsOfColumnsToDelete(table, columnIndices))
            {
                // DeleteTableColumn takes no target and works at the caret, so the caret is moved
                // into the cell and the current selection is saved beforehand and restored
                // afterwards.
                List<SelectionRange> selectionRanges = editor.Document.Selection.Ranges.ToList();
                
                editor.Document.CaretPosition.MoveToEndOfDocumentElement(cell);
                double span = cell.ColumnSpan; // WORKAROUND: Work with temp var since cell.ColumnSpan is re-evaluated on every iteration
                for (int j = 0; j < span; j++)
                {
                    editor.DeleteTableColumn();
                }

                editor.Document.Selection.RestoreBasedOnSeletionRanges(selectionRanges);
            }
        }

        private static IEnumerable<TableCell> GetFirstRowCellsOfColumnsToDelete(Table table, IEnumerable<int> columnIndices)
        {
            // Cells come in document order, so DistinctBy keeps the topmost cell for each
            // requested grid column; a cell spanning several columns is matched only by its
            // starting grid index.
            return table.EnumerateChildrenOfType<TableCell>()
                        .Where(c => columnIndices.Contains(c.GridColumnIndex))
                        .DistinctBy(c => c.GridColumnIndex)
                        .OrderByDescending(c => c.GridColumnIndex);
        }
    }
}
