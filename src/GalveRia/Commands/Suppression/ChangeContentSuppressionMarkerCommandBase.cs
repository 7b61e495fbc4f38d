/*
 * Shared selection logic for commands that change row or column suppression markers, which are
 * bookmarks kept in a table's first cells. A command is available only when a document is open,
 * its current segment is editable, and the selection sits inside a single table and outside
 * comments and text boxes. Selected cells are collected from the ordered selection ranges and
 * reduced to one first cell per row or per column. Those first cells are then filtered by whether
 * they already hold a bookmark of the requested suppression type. Suppression type, condition and
 * rule data are read from the current document's bookmark registry, keyed by bookmark name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using EnsureThat;
using MoreLinq;
using Common.DevExpressExtensions;
using Common.Extensions;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using SuccincT.Options;

namespace GalveRia.Commands.Suppression
{
    /// <summary>
    /// The command parameter is the suppression type, row or column. Subclasses supply the change
    /// itself and may tighten the availability check.
    /// </summary>
    internal abstract class ChangeContentSuppressionMarkerCommandBase : Common.Commands.AsyncRelayCommand<Common.Enums.ContentSuppressionType>
    {
        protected readonly ICurrentDocumentService CurrentDocumentService;
        protected readonly INewCurrentDocumentEditorService CurrentDocumentEditorService;
        /// <summary>
        /// Used only to check that the current segment is editable.
        /// </summary>
        private readonly IDocumentEditorState _documentEditorState;

        protected ChangeContentSuppressionMarkerCommandBase(ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService currentDocumentEditorService, IDocumentEditorState documentEditorState)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(currentDocumentEditorService, "currentDocumentEditorService").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            CurrentDocumentService = currentDocumentService;
            CurrentDocumentEditorService = currentDocumentEditorService;
            _documentEditorState = documentEditorState;
            // Method groups of virtual methods dispatch virtually, so the registered delegates
            // call the subclass overrides.
            InitializeDelegates(DoChangeContentSuppressionMarker, CanChangeContentSuppressionMarker);
        }

        protected virtual bool CanChangeContentSuppressionMarker(
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // The checks short-circuit, so the editor checks run only when a document is open.
            return
                CurrentDocumentService.CurrentDocument != null &&
                _documentEditorState.IsCurrentSegmentEditable &&
                !CurrentDocumentEditorService.CurrentDocumentEditor.IsSelectionInComment &&
                !CurrentDocumentEditorService.CurrentDocumentEditor.IsSelectionInTextBox &&
                CurrentDocumentEditorService.CurrentDocumentEditor.IsSelectionInsideSingleTable();
        }

        protected abstract void DoChangeContentSuppressionMarker(
            Common.Enums.ContentSuppressionType contentSuppressionType);

        protected IEnumerable<TableCell> GetFirstCellsWithSuppressionBookmarks(
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // ToList runs the lazy query inside the callback, while the current sub-document is
            // supplied, not after the callback returns.
            return CurrentDocumentEditorService.CurrentDocumentEditor.Document.GetFromCurrentSubDocument(
                (sd) => { return GetFirstCellsWithSuppressionBookmarks(sd, contentSuppressionType).ToList(); });
        }

        protected IEnumerable<TableCell> GetFirstCellsWithoutSuppressionBookmarks(
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            return CurrentDocumentEditorService.CurrentDocumentEditor.Document.GetFromCurrentSubDocument(
                (sd) => { return GetFirstCellsWithoutSuppressionBookmarks(sd, contentSuppressionType).ToList(); });
        }

        /// <summary>
        /// This overload takes a sub-document for callers already inside a sub-document callback,
        /// such as the delete command's update.
        /// </summary>
        protected IEnumerable<TableCell> GetFirstCellsWithSuppressionBookmarks(SubDocument subDocument,
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            var (table, cells) = GetSelectedTableContext(subDocument);
            return GetFirstCells((c, st) => { return DoesCellHaveSuppressionBookmark(subDocument, c, st); },
                contentSuppressionType, table, cells);
        }

        protected IEnumerable<TableCell> GetFirstCellsWithoutSuppressionBookmarks(SubDocument subDocument,
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            var (table, cells) = GetSelectedTableContext(subDocument);
            return GetFirstCells((c, st) => { return !DoesCellHaveSuppressionBookmark(subDocument, c, st); },
                contentSuppressionType, table, cells);
        }

        protected Bookmark GetSuppressionBookmark(SubDocument subDocument, TableCell cell,
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // First throws when the cell has no matching bookmark, so callers pass cells that
            // already passed the same test in DoesCellHaveSuppressionBookmark. When a cell holds
            // several matching bookmarks, only the first is returned.
            return subDocument.Bookmarks.Get(cell.ContentRange).First((b) =>
            {
                return DoesSuppressionBookmarkCorrespondToContentSuppressionType(b, contentSuppressionType);
            });
        }

        /// <summary>
        /// The type is resolved from the bookmark's name through the current document's registry
        /// and comes back as an option instead of a throw.
        /// </summary>
        protected Option<Common.Enums.ContentSuppressionType> TryGetContentSuppressionType(Bookmark bookmark)
        {
            return CurrentDocumentService.CurrentDocument.SuppressionBookmarks.TryGetContentSuppressionType(
                bookmark.Name);
        }

        protected Option<Common.Enums.SuppressionConditionType> TryGetSuppressionConditionType(Bookmark bookmark)
        {
            return CurrentDocumentService.CurrentDocument.SuppressionBookmarks.TryGetSuppressionConditionType(
                bookmark.Name);
        }

        protected Option<Guid> GetSuppressionRuleId(Bookmark bookmark)
        {
            return CurrentDocumentService.CurrentDocument.SuppressionBookmarks.TryGetSuppressionRuleId(bookmark.Name);
        }

        /// <summary>
        /// Unlike the Try methods above, this returns the registry's info directly with no option
        /// wrapper.
        /// </summary>
        protected Data.SuppressionBookmarkInfo GetSuppressionRuleBookmarkModel(Bookmark bookmark)
        {
            return CurrentDocumentService.CurrentDocument.SuppressionBookmarks.GetSuppressionBookmarkInfo(
                bookmark.Name);
        }

        private (Table SelectedTable, IEnumerable<TableCell> SelectedTableCells) GetSelectedTableContext(
            SubDocument subDocument)
        {
            var document = CurrentDocumentEditorService.CurrentDocumentEditor.Document;
            // The table comes from the editor's selection, while the cells are looked up in the
            // given sub-document. CanChangeContentSuppressionMarker requires the selection to lie
            // inside one table.
            var table = document.GetTablesFromSelection().First();
            var cells = GetSelectedTableCells(subDocument, table, document.GetOrderedSelectionRanges());
            return (table, cells);
        }

        private static IEnumerable<TableCell> GetSelectedTableCells(SubDocument subDocument,
            Table selectedTable, IEnumerable<NativeDocumentRange> orderedSelectionRanges)
        {
            var selectedCells = new List<TableCell>();
            foreach (var range in orderedSelectionRanges)
            {
                // Only the cell at the range's start is resolved. A position outside any table
                // gives null, and the range is then skipped.
                var cell = subDocument.Tables.GetTableCell(range.NormalizedStart);
                if (cell?.Table == selectedTable)
                {
                    // Only the row holding the range's start is scanned. A cell counts if its
                    // start lies in the range, or, for an empty caret range, if it contains the
                    // caret. A caret inside the second cell selects just that cell.
                    var rowSelectedCells = cell.Row.Cells.Where((c) =>
                    {
                        return range.Contains(c.Range.Start) ||
                               (range.Length == 0 && c.Range.Contains(range.Start));
                    });
                    // Overlapping ranges can add the same cell twice. GetRowFirstCells and
                    // GetColumnFirstCells remove these duplicates.
                    selectedCells.AddRange(rowSelectedCells);
                }
            }

            return selectedCells;
        }

        private static IEnumerable<TableCell> GetFirstCells(
            Func<TableCell, Common.Enums.ContentSuppressionType, bool> doesCellSatisfyCheckOnSuppressionBookmarkPresence,
            Common.Enums.ContentSuppressionType contentSuppressionType,
            Table table, IEnumerable<TableCell> cells)
        {
            // Any type other than row or column throws.
            switch (contentSuppressionType)
            {
                case Common.Enums.ContentSuppressionType.RowSuppression:
                    return GetRowFirstCells(doesCellSatisfyCheckOnSuppressionBookmarkPresence, cells);
                case Common.Enums.ContentSuppressionType.ColumnSuppression:
                    return GetColumnFirstCells(doesCellSatisfyCheckOnSuppressionBookmarkPresence, table, cells);
                default:
                    throw new ArgumentOutOfRangeException(
                        $"Unknown '{contentSuppressionType}' content suppression type");
            }
        }

        private static IEnumerable<TableCell> GetRowFirstCells(
            Func<TableCell, Common.Enums.ContentSuppressionType, bool> doesCellSatisfyCheckOnSuppressionBookmarkPresence,
            IEnumerable<TableCell> cells)
        {
            // A selection of cells in columns 1 and 3 of row 2 collapses to a single entry, row
            // 2's first cell. That cell is kept only if the predicate accepts it.
            return cells.DistinctBy((c) => { return c.Row.Index; })
                .Select((c) => { return c.Row.FirstCell; })
                .Where((c) => { return doesCellSatisfyCheckOnSuppressionBookmarkPresence(c, Common.Enums.ContentSuppressionType.RowSuppression); });
        }

        private static IEnumerable<TableCell> GetColumnFirstCells(
            Func<TableCell, Common.Enums.ContentSuppressionType, bool> doesCellSatisfyCheckOnSuppressionBookmarkPresence,
            Table table, IEnumerable<TableCell> cells)
        {
            // Different column indexes can map to the same merged top cell. If the top cell spans
            // columns 0 and 1, selected cells in both columns give that cell twice, so the final
            // Distinct is needed.
            return cells.DistinctBy((c) => { return c.GetColumnIndexInTable(); })
                .Select((c) => { return GetColumnFirstCell(table, c.GetColumnIndexInTable()); })
                .Where((c) => { return doesCellSatisfyCheckOnSuppressionBookmarkPresence(c, Common.Enums.ContentSuppressionType.ColumnSuppression); })
                .Distinct();
        }

        private static TableCell GetColumnFirstCell(Table table, int targetColumnIndex)
        {
            foreach (var cell in table.Rows.SelectMany((r) => { return r.Cells; }))
            {
                var cellColumnIndex = cell.GetColumnIndexInTable();
                // Cells are visited row by row from the top, so the first cell whose end, index
                // plus span, passes the target is returned. With top-row cells at index 0 (span 2)
                // and index 2, target 1 gives the first cell, because 0 + 2 > 1.
                if (cellColumnIndex == targetColumnIndex ||
                    cellColumnIndex + cell.ColumnSpan > targetColumnIndex)
                {
                    return cell;
                }
            }

            // This is reached only when no cell in any row extends past the target column.
            throw new InvalidOperationException("Column first cell was not found");
        }

        private bool DoesCellHaveSuppressionBookmark(SubDocument subDocument, TableCell cell,
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // Only bookmarks inside the cell's content range are considered.
            return subDocument.Bookmarks.Get(cell.ContentRange).Any((b) =>
            {
                return DoesSuppressionBookmarkCorrespondToContentSuppressionType(b, contentSuppressionType);
            });
        }

        private bool DoesSuppressionBookmarkCorrespondToContentSuppressionType(Bookmark bookmark,
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // A bookmark matches only when it is a suppression bookmark, the registry knows its
            // name, and the registered type equals the requested one.
            return bookmark.IsSuppressionBookmark() &&
                   TryGetContentSuppressionType(bookmark).Match(out Common.Enums.ContentSuppressionType type) &&
                   type == contentSuppressionType;
        }
    }
}
