/*
 * Deletes whole table rows for the current selection. The base command gathers the selected cells,
 * or the caret's cell when nothing is selected, inside one undo group. It then passes them with
 * their table to DeleteVectors, which maps the cells to distinct rows and hands those rows to the
 * removal service for the current editor. This subclass supplies only the undo text, the event
 * command name and that cell-to-row mapping.
 */
using System.Collections.Generic;
using System.Linq;
using GalveRia.Commands.Contracts;
using Common.Extensions;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.DocumentTables;
using static GalveRia.Properties.Resources;

namespace GalveRia.Commands.Tables
{
    /// <summary>
    /// Deletes every row that holds at least one selected cell or the caret cell.
    /// </summary>
    internal sealed class DeleteTableRowsCommand : DeleteTableVectorsCommandBase, IDeleteTableRowsCommand
    {
        protected override string UndoGroupDisplayText { get; } = DeleteTableRowsCommandUndoGroupDisplayText;
        /// <summary>
        /// This name is carried by the executing event that the base raises before the deletion, so
        /// tag synchronisation knows which command ran.
        /// </summary>
        protected override string DocumentEditorCommandName { get; } = "DeleteTableRowCommand";

        /// <summary>
        /// Every dependency goes straight to the base, which rejects null for each one before
        /// wiring the execute and can-execute delegates.
        /// </summary>
        public DeleteTableRowsCommand(
            ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            IDocumentEditorState documentEditorState,
            IDocumentEditorTypeService documentEditorTypeService,
            IDocumentTableSelectionService tableSelectionService,
            ITableSelectionStatusService tableSelectionStatusService,
            ITableVectorRemovalService tableVectorRemovalService,
            IUndoRedoService undoRedoService)
            : base(currentDocumentService,
                currentDocumentEditorService,
                documentEditorState,
                documentEditorTypeService,
                tableSelectionService,
                tableSelectionStatusService,
                tableVectorRemovalService,
                undoRedoService)
        {
        }

        protected override void DeleteVectors(Telerik.Windows.Documents.Model.Table table, IReadOnlyCollection<Telerik.Windows.Documents.Model.TableCell> cells)
        {
            // The rows all come from the one table passed in, so the removal service works on a
            // single table per call.
            TableVectorRemovalService.RemoveRows(
                CurrentDocumentEditorService.CurrentDocumentEditor,
                table,
                GetTableRowsToDelete(cells));
        }

        private static IReadOnlyCollection<Telerik.Windows.Documents.Model.TableRow> GetTableRowsToDelete(IEnumerable<Telerik.Windows.Documents.Model.TableCell> cells)
        {
            // Selecting several cells in one row must delete that row only once, so duplicate rows
            // are removed here; selecting cells in rows 2 and 4 of the same table yields two rows.
            return cells.Select(c => c.Row).Distinct().ToReadOnly();
        }
    }
}
