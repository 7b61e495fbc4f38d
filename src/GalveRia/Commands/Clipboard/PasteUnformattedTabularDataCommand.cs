/*
 * Pastes a single clipboard table into the table holding the caret, cell by cell, starting at the
 * caret's cell and growing the target table as needed. Inside one undo group it adds rows, builds
 * a RowPastingMetadata for each target row paired with a clipboard row, adds columns for the
 * widest need and clears the target cells. It then puts each non-empty clipboard cell alone on the
 * clipboard and pastes it at the start of its target cell. Because the clipboard is the channel
 * for every cell, the original fragment is saved first and put back afterwards.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Commands;
using Common.Extensions;
using Common.TelerikExtensions;
using EnsureThat;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;
using Common.Events;
using Services.Contracts.Events;

namespace GalveRia.Commands.Clipboard
{
    internal sealed class PasteUnformattedTabularDataCommand : AsyncRelayCommand, IPasteUnformattedTabularDataCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IUndoRedoService _undoRedoService;

        public PasteUnformattedTabularDataCommand(ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            IUndoRedoService undoRedoService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(undoRedoService, nameof(undoRedoService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _currentDocumentEditorService = currentDocumentEditorService;
            _undoRedoService = undoRedoService;
            InitializeDelegates(DoPasteUnformattedTabularData, CanPasteUnformattedTabularData);
        }

        private void DoPasteUnformattedTabularData()
        {
            // CanPasteUnformattedTabularData enables the command only when this returns a table,
            // so a null here would fail at Rows below.
            var tableFromClipboard = TryGetSingleTableFromClipboard();
            var (firstCell, row, table) = GetCaretPositionLocation();
            // Captured before the per-cell loop overwrites the clipboard, then restored at the
            // end, outside the undo group.
            var clipboardDocumentFragment = ClipboardService.TryGetDocument();
            using (_undoRedoService.GetUndoRedoToken(GalveRia.Properties.Resources.PasteUnformattedTabularDataCommandUndoGroupDisplayText))
            {
                // Rows are added before the metadata is built because ZipRows stops at the shorter
                // side, so missing rows would drop clipboard rows.
                AddNewRowsToTableIfNeeded(table, row, tableFromClipboard.Rows.Count);
                var metadata = GetMetadataUsedForPaste(firstCell, row, table, tableFromClipboard).ToReadOnly();
                AddNewColumnsToTableIfNeeded(metadata);
                ClearCellsBeforeInsertion(metadata);
                InsertNewDataInCellsWithTagsSynchronization(metadata);
            }
            ClipboardService.TrySetDocument(clipboardDocumentFragment);
        }

        private static Telerik.Windows.Documents.Model.Table TryGetSingleTableFromClipboard()
        {
            var document = ClipboardService.TryGetDocument()?.ToDocument();
            var tables = document?.EnumerateChildrenOfType<Table>().ToList();
            // A null document also makes the count comparison true, so no clipboard document, no
            // table, or more than one table all return null.
            if (tables?.Count != 1)
                return null;
            return tables.First();
        }

        private (TableCell selectedCell, TableRow selectedRow, Table selectedTable) GetCaretPositionLocation()
        {
            var selectedCell = _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.GetCurrentTableCellBox().AssociatedTableCell;
            return (selectedCell, selectedCell.Row, selectedCell.Row.Table);
        }

        private void AddNewRowsToTableIfNeeded(Table table, TableRow selectedRow, int requiredRowCount)
        {
            // This counts the rows from the caret row to the end. With 5 rows and the caret in
            // grid row 3, 2 rows are available, so a 4-row clipboard table gives newRowCount 2. A
            // zero or negative count adds none.
            var startingRowIndex = table.Rows.Count - selectedRow.GridRowIndex;
            var newRowCount = requiredRowCount - startingRowIndex;
            for (int i = 0; i < newRowCount; i++)
                _currentDocumentEditorService.CurrentDocumentEditor.InsertTableRow();
        }

        private static IEnumerable<(RowPastingMetadata, int)> GetMetadataUsedForPaste(
            TableCell selectedCell, TableRow selectedRow, Table selectedTable, Table tableFromClipboard)
        {
            // The caret cell's grid column is used as a position in each row's Cells, and a
            // shorter row falls back to its last cell. With 4 cells and a match at grid column 1,
            // 3 cells remain, so a 5-cell clipboard row needs 2 columns. Negative needs are
            // clamped to 0.
            var index = selectedCell.GridColumnIndex;
            foreach (var (row, rowFromClipboard) in ZipRows(selectedTable, selectedRow, tableFromClipboard))
            {
                int cellCountFromClipboard = rowFromClipboard.Cells.Count;
                var cell = row.Cells.ElementAtOrDefault(index) ?? row.Cells.Last;
                int cellCountRemainingAfterCellAtIndex = row.Cells.Count - cell.GridColumnIndex;
                var columnsNeeded = cellCountFromClipboard - cellCountRemainingAfterCellAtIndex;
                var metadata = new RowPastingMetadata(row, rowFromClipboard, cell.GridColumnIndex, cellCountFromClipboard);
                yield return (metadata, columnsNeeded >= 0 ? columnsNeeded : 0);
            }
        }

        private static IEnumerable<(TableRow, TableRow)> ZipRows(Table selectedTable, TableRow selectedRow, Table tableFromClipboard)
        {
            // Target rows start at the caret row, and Zip pairs them in order with clipboard rows,
            // stopping at whichever list ends first.
            return selectedTable.Rows
                .SkipWhile(r => r != selectedRow)
                .Zip(tableFromClipboard.Rows, (r, rfc) => (r, rfc));
        }

        private void AddNewColumnsToTableIfNeeded(IEnumerable<(RowPastingMetadata, int)> metadata)
        {
            // A single count, the largest per-row need, drives all column inserts rather than one
            // count per row.
            var max = metadata.Select(t => t.Item2).Max(c => c);
            for (int i = 0; i < max; i++)
                _currentDocumentEditorService.CurrentDocumentEditor.InsertTableColumn();
        }

        private void ClearCellsBeforeInsertion(IEnumerable<(RowPastingMetadata, int)> metadata)
        {
            // The editor's selection is replaced by every target cell of every row, so a single
            // DeleteCommand clears their content before anything is pasted.
            var selection = _currentDocumentEditorService.CurrentDocumentEditor.Document.Selection;
            selection.Clear();
            foreach (var (row, _) in metadata)
            {
                foreach (var c in row.GetCells())
                    selection.AddTableCellToSelection(c);
            }
            _currentDocumentEditorService.Commands.DeleteCommand.Execute(null);
        }

        private void InsertNewDataInCellsWithTagsSynchronization(IEnumerable<(RowPastingMetadata, int)> metadata)
        {
            // The two events bracket the whole loop of cell pastes, not each individual paste.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutingEvent("PasteCommand"));

            InsertNewDataInCells(metadata);

            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
        }

        private void InsertNewDataInCells(IEnumerable<(RowPastingMetadata, int)> metadata)
        {
            // The same caret position object is moved to the start of each target cell, so each
            // Paste lands in that cell.
            var position = _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition;
            foreach (var (row, _) in metadata)
            {
                // Empty clipboard cells are skipped, which leaves their target cells as
                // ClearCellsBeforeInsertion left them.
                foreach (var (cell, cellFromClipboard) in row.GetCellsWithNonEmptyCellsFromClipboard())
                {
                    position.MoveToStartOfDocumentElement(cell);
                    SetCellToClipboard(cellFromClipboard);
                    _currentDocumentEditorService.CurrentDocumentEditor.Paste();
                }
            }
        }

        private static void SetCellToClipboard(TableCell cell)
        {
            // The selection changed here belongs to the document built from the clipboard, not the
            // editor's. The fragment made from it holds only this one cell.
            var doc = cell.GetRootDocument();
            doc.Selection.Clear();
            doc.Selection.AddTableCellToSelection(cell);
            ClipboardService.TrySetDocument(new DocumentFragment(doc.Selection));
        }

        private bool CanPasteUnformattedTabularData()
        {
            return _currentDocumentService.CurrentDocument?.IsDPMDocument == false &&
                _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.IsPositionInsideTable &&
                TryGetSingleTableFromClipboard() is { };
        }
    }

    /// <summary>
    /// Pairs one target row with its clipboard row. FirstCellIndex is the grid column of the first
    /// target cell, and CellCount is the clipboard row's cell count.
    /// </summary>
    internal sealed class RowPastingMetadata
    {
        public RowPastingMetadata(TableRow row, TableRow rowFromClipboard, int firstCellIndex, int cellCount)
        {
            Ensure.That(row, nameof(row)).IsNotNull();
            Ensure.That(rowFromClipboard, nameof(rowFromClipboard)).IsNotNull();

            Row = row;
            RowFromClipboard = rowFromClipboard;
            FirstCellIndex = firstCellIndex;
            CellCount = cellCount;
        }

        public TableRow Row { get; }
        public TableRow RowFromClipboard { get; }
        public int FirstCellIndex { get; }
        public int CellCount { get; }

        /// <summary>
        /// Cells are skipped until the grid column matches FirstCellIndex, then CellCount cells are
        /// taken. Fewer remaining cells yield fewer, and no match yields none.
        /// </summary>
        public IEnumerable<TableCell> GetCells() => Row.Cells.SkipWhile(c => c.GridColumnIndex != FirstCellIndex).Take(CellCount);

        public IEnumerable<(TableCell, TableCell)> GetCellsWithNonEmptyCellsFromClipboard() => GetCellsWithCellsFromClipboard().Where(p => !p.Item2.IsEmpty());

        /// <summary>
        /// Zip pairs target and clipboard cells in order and stops at the shorter list, so extra
        /// clipboard cells are not pasted.
        /// </summary>
        private IEnumerable<(TableCell, TableCell)> GetCellsWithCellsFromClipboard() => GetCells().Zip(RowFromClipboard.Cells, (c, cfc) => (c, cfc));
    }
}
