/*
 * Keeps bookmarks inside a rich-edit table consistent across table-editing commands, using a pair
 * of events around each command. The executing handler runs first: it finds the table at the first
 * selection's start, records the length of every bookmark in that table, and, depending on the
 * command, records bookmark names to remove, the selected row and row count, or per-cell offsets.
 * The executed handler runs after the command and uses that state to remove bookmarks left over
 * from deleted parts, restore bookmarks the edit lengthened, or move and recreate bookmarks
 * displaced by inserted rows. The state lives in fields between the two calls, so each executed
 * event relies on the executing event of the same command having run just before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using MoreLinq;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using SuccincT.Options;

namespace GalveRia.Handlers
{
    internal sealed class BookmarkRepositionInTableHandler : IHandles<CommandThatRequiresBookmarkRepositionInTableExecutingEvent>,
        IHandles<CommandThatRequiresBookmarkRepositionInTableExecutedEvent>
    {
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        /// <summary>
        /// Per bookmark name: the index of the cell within its row, the row index and the
        /// bookmark's offset from the cell start, captured before an InsertRowBelowInPlace.
        /// </summary>
        private readonly IDictionary<string, (int, int, int)> _bookmarkPositionByName = new Dictionary<string, (int, int, int)>();
        private readonly IList<string> _bookmarkNamesToDelete = new List<string>();

        /// <summary>
        /// These three are set only for InsertRowAbove and InsertRowBelowInPlace, and they are read
        /// after the command, when the table has its new rows.
        /// </summary>
        private Table _table;
        private int _selectedRowIndex;
        private int _tableRowCount;
        /// <summary>
        /// Lengths as they were before the command; the executed handler treats them as the correct
        /// lengths to restore.
        /// </summary>
        private IDictionary<string, int> _bookmarkLengthsByName = new Dictionary<string, int>();

        public BookmarkRepositionInTableHandler(INewCurrentDocumentEditorService currentDocumentEditorService)
            => _currentDocumentEditorService = currentDocumentEditorService;

        public void Handle(CommandThatRequiresBookmarkRepositionInTableExecutingEvent @event)
        {
            // Resets per-command state so names and positions from an earlier command are not
            // applied again; the table, row index and row count fields are overwritten only by the
            // insert-row cases.
            _bookmarkNamesToDelete.Clear();
            _bookmarkLengthsByName.Clear();
            _bookmarkPositionByName.Clear();
            // Every path that returns normally passes this sub-document back to EndUpdateDocument,
            // at the early exit and at the end.
            var subDocument = _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.BeginUpdateDocument();
            var tableCell = subDocument.TryGetTableCell(((NativeDocumentRange)_currentDocumentEditorService.CurrentDocumentEditor.Document.Selections.First()).NormalizedStart.ToInt());
            var table = tableCell?.Table;
            if (table == null)
            {
                _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.EndUpdateDocument(subDocument);
                return;
            }

            // A cell counts as selected when its start lies in any selection; the set removes
            // cells matched by more than one selection.
            var selectedCells = new HashSet<TableCell>(_currentDocumentEditorService.CurrentDocumentEditor.Document.Selections
                .SelectMany(s => table.Rows.SelectMany(r => r.Cells).Where(c => s.Contains(c.Range.Start))));
            // Keeps bookmarks that start at the table start or inside its range, even if they end
            // beyond it.
            var tableBookmarks = subDocument.Bookmarks
                .Where(b => b.Range.Start == table.Range.Start || table.Range.Contains(b.Range.Start))
                .ToList();
            // ToDictionary throws if two of these bookmarks share a name.
            _bookmarkLengthsByName = tableBookmarks.ToDictionary(b => b.Name, b => b.Range.Length);

            // Only queues names; the removal happens after the command, and only for bookmarks
            // that still exist then.
            void RepositionBookmarkInDeletedTable(Func<Bookmark, bool> bookmarkSelector)
            {
                var bookmarkNames = tableBookmarks.Where(bookmarkSelector).Select(b => b.Name).ToList();
                if (bookmarkNames.IsEmpty()) return;
                _bookmarkNamesToDelete.AddRange(bookmarkNames);
            }

            switch (@event.EditTableCommandType)
            {
                case EditTableCommandType.DeleteCells:
                    table.ForEachCell((cell, rowIndex, cellIndex) =>
                    {
                        // The cell holding the selection start is always processed, even when it
                        // is not in the selected set.
                        if (rowIndex != tableCell.Row.Index || cell.Index != tableCell.Index)
                            if (!selectedCells.Contains(cell)) return;
                        // Only bookmarks lying wholly inside the cell's content are queued for
                        // removal.
                        RepositionBookmarkInDeletedTable(b => b.Range.Start >= cell.ContentRange.Start && b.Range.End <= cell.ContentRange.End);
                    });
                    break;

                case EditTableCommandType.DeleteRows:
                    table.ForEachRow((row, rowIndex) =>
                    {
                        if (rowIndex != tableCell.Row.Index)
                            if (!row.Cells.Any(c => selectedCells.Contains(c)))
                                return;

                        // Suppression bookmarks match by starting exactly at the row start; other
                        // bookmarks must lie wholly within the row.
                        RepositionBookmarkInDeletedTable(b => b.IsSuppressionBookmark()
                            ? b.Range.Start == row.Range.Start
                            : b.Range.Start >= row.Range.Start && b.Range.End <= row.Range.End);
                    });
                    break;

                case EditTableCommandType.DeleteTable:
                    _bookmarkNamesToDelete.AddRange(tableBookmarks.Select(b => b.Name));
                    break;

                case EditTableCommandType.DeleteColumns:
                    // Queues bookmarks found in each selected cell's content range, then adds
                    // those in the selection-start cell unless it was already covered.
                    _bookmarkNamesToDelete.AddRange(selectedCells.SelectMany(c => subDocument.Bookmarks.Get(c.ContentRange)).Select(b => b.Name));
                    if (selectedCells.Contains(tableCell)) break;
                    _bookmarkNamesToDelete.AddRange(subDocument.Bookmarks.Get(tableCell.ContentRange).Select(b => b.Name));
                    break;

                case EditTableCommandType.InsertRowAbove:
                case EditTableCommandType.InsertRowBelowInPlace:
                    // Both row-insert commands need the row index and the old row count, so that
                    // the number of inserted rows can be worked out afterwards.
                    _selectedRowIndex = tableCell.Row.Index;
                    _table = table;
                    _tableRowCount = table.Rows.Count;
                    if (@event.EditTableCommandType != EditTableCommandType.InsertRowBelowInPlace)
                        break;

                    // Column indices of the selected cells; the cells in these columns are scanned
                    // in every row, not just the selected ones.
                    var selectedColumnIndices = new HashSet<int>(selectedCells.Select(c => c.Index));
                    table.ForEachCell((cell, rowIndex, cellIndex) =>
                    {
                        if (!selectedColumnIndices.Contains(cell.Index)) return;
                        foreach (var bookmark in subDocument.Bookmarks.Where(b => cell.Range.Contains(b.Range.Start)))
                        {
                            // Example: a cell starting at 120 with a bookmark at 124 stores an
                            // offset of 4, so the bookmark can be placed again at the same spot in
                            // a shifted cell.
                            var positionFromRangeStart = @bookmark.Range.Start.ToInt() - cell.Range.Start.ToInt();
                            _bookmarkPositionByName.Add(@bookmark.Name, (cell.Index, cell.Row.Index, positionFromRangeStart));
                        }
                    });
                    break;

                case EditTableCommandType.InsertRowBelow:
                case EditTableCommandType.InsertRowBelowCopyFormat:
                case EditTableCommandType.InsertColumnToLeft:
                case EditTableCommandType.InsertColumnToRight:
                    // These commands need only the lengths recorded above.
                    break;

                 default:
                     throw new ArgumentOutOfRangeException($"Unknown table editing command type: {@event.EditTableCommandType}");
            }

            _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.EndUpdateDocument(subDocument);
        }

        public void Handle(CommandThatRequiresBookmarkRepositionInTableExecutedEvent @event)
        {
            _currentDocumentEditorService.CurrentDocumentEditor.Document.UpdateCurrentSubDocument(subDocument =>
            {
                // Names whose bookmark no longer exists after the command are dropped here.
                var bookmarksToRecreate = _bookmarkNamesToDelete.Select(bn => subDocument.Bookmarks[bn].ToOption()).Choose().ToList();

                switch (@event.EditTableCommandType)
                {
                    // Remove surviving bookmarks that belonged to the deleted part of the table
                    case EditTableCommandType.DeleteRows:
                    case EditTableCommandType.DeleteColumns:
                    case EditTableCommandType.DeleteCells:
                    case EditTableCommandType.DeleteTable:
                        foreach (var bookmark in bookmarksToRecreate)
                            subDocument.Bookmarks.Remove(bookmark);
                        break;

                    // Reset length for bookmarks that have been incorrectly enlarged
                    case EditTableCommandType.InsertRowBelow:
                    case EditTableCommandType.InsertColumnToLeft:
                    case EditTableCommandType.InsertColumnToRight:
                        foreach (var bookmark in subDocument.Bookmarks.ToList())
                            if (_bookmarkLengthsByName.TryGetValue(bookmark.Name, out var length) && bookmark.Range.Length != length)
                            {
                                // Keeps the end and restores the old length: a bookmark recorded
                                // as 3 long that now spans 10 to 16 is recreated at 13 to 16.
                                var newStart = subDocument.CreatePosition(bookmark.Range.End.ToInt() - length);
                                var bookmarkRange = subDocument.CreateRange(newStart, length);
                                RecreateBookmark(subDocument, bookmark, bookmarkRange);
                            }

                        break;

                    case EditTableCommandType.InsertRowBelowCopyFormat:
                        foreach (var bookmark in subDocument.Bookmarks.ToList())
                            if (_bookmarkLengthsByName.TryGetValue(bookmark.Name, out var length) && bookmark.Range.Length != length 
                                || bookmark.IsSuppressionBookmark())
                            {
                                var cell = subDocument.TryGetTableCell(bookmark.Range.Start.ToInt());
                                // A suppression bookmark outside any table cell that was not
                                // recorded is left alone.
                                if (cell == null && !_bookmarkLengthsByName.ContainsKey(bookmark.Name)) continue;
                                // A suppression bookmark in the last cell of a row that has a
                                // following row moves to the start of that row; otherwise the end
                                // is kept and the old length applied. An unrecorded name gives
                                // length 0.
                                var newStart = bookmark.IsSuppressionBookmark() && cell?.Next == null && cell?.Row.Next != null ? cell.Row.Next.Range.Start.ToInt() : bookmark.Range.End.ToInt() - length;
                                var bookmarkRange = subDocument.CreateRange(newStart, length);
                                RecreateBookmark(subDocument, bookmark, bookmarkRange);
                            }

                        break;

                    // Move bookmarks at the start of the selected row down by the inserted row
                    case EditTableCommandType.InsertRowAbove:
                        foreach (var bookmark in subDocument.Bookmarks.ToList())
                            TryRepositionBookmarkShiftedDown(subDocument, bookmark, _selectedRowIndex, 1);
                        break;

                    // Move bookmarks at the start of the following rows down by the number of inserted rows
                    case EditTableCommandType.InsertRowBelowInPlace:
                        // Example: 5 rows before the command and 7 after gives 2 inserted rows.
                        var rowsInserted = _table.Rows.Count - _tableRowCount;
                        var bookmarksBeforeReposition = subDocument.Bookmarks.ToList();
                        // The shift pass runs only when some recorded bookmark sat in the first
                        // cell of its row.
                        if (_bookmarkPositionByName.Values.Any(p => p.Item1 == 0))
                        {
                            // Each bookmark is tried from the selected row up to the
                            // second-to-last of the original rows, and stops at the first row
                            // whose start it matches.
                            foreach (var bookmark in bookmarksBeforeReposition)
                                for (var newRowIndex = _selectedRowIndex; newRowIndex < _tableRowCount - 1; newRowIndex++)
                                    if (TryRepositionBookmarkShiftedDown(subDocument, bookmark, newRowIndex, rowsInserted))
                                        break;
                        }

                        // Recreate missing bookmarks at their recorded cell positions
                        foreach (var (bn, (newColumnIndex, newRowIndex, textPositionMovedFromRangeStart)) in _bookmarkPositionByName)
                            if (subDocument.Bookmarks[bn] == null)
                            {
                                // Example: recorded (0, 2, 5) with 2 rows inserted places the
                                // bookmark at the start of the cell in row 4, column 0, plus 5.
                                var rangeStart = _table[newRowIndex + rowsInserted, newColumnIndex].Range.Start.ToInt() + textPositionMovedFromRangeStart;

                                var bookmarkRange = subDocument.CreateRange(rangeStart, _bookmarkLengthsByName[bn]);
                                subDocument.Bookmarks.Create(bookmarkRange, bn);
                            }

                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }

        /// <summary>
        /// A bookmark's range is replaced by removing it and creating a new one under the same name
        /// at the new range.
        /// </summary>
        private static void RecreateBookmark(SubDocument subDocument, Bookmark bookmark, DocumentRange bookmarkRange)
        {
            var bookmarkName = bookmark.Name;
            subDocument.Bookmarks.Remove(bookmark);
            subDocument.Bookmarks.Create(bookmarkRange, bookmarkName);
        }


        /// <summary>
        /// Returns true only when the bookmark was moved; the caller uses this to stop trying
        /// further rows.
        /// </summary>
        private bool TryRepositionBookmarkShiftedDown(SubDocument subDocument, Bookmark bookmark, int rowIndex, int insertedRows)
        {
            var row = _table.Rows[rowIndex];
            var isSuppressionCharacter = rowIndex == 0 && bookmark.IsSuppressionBookmark();
            // Only bookmarks starting exactly at the row start, or suppression bookmarks when the
            // row is the first one, are moved.
            if (row.Range.Start != bookmark.Range.Start && !isSuppressionCharacter) return false;

            // The table is read after the insert, so the row at rowIndex plus insertedRows is the
            // row the bookmark is moved to; a first-row suppression bookmark instead goes to the
            // start of the same-indexed cell in that first row.
            var newPosition = isSuppressionCharacter
                ? row[subDocument.TryGetTableCell(bookmark.Range.Start.ToInt()).Index].Range.Start.ToInt()
                : _table.Rows[rowIndex + insertedRows].Range.Start.ToInt();
            // Uses the length recorded before the command; the indexer throws if the bookmark's
            // name was not recorded.
            var bookmarkRange = subDocument.CreateRange(newPosition, _bookmarkLengthsByName[bookmark.Name]);

            RecreateBookmark(subDocument, bookmark, bookmarkRange);
            return true;
        }
    }
}
