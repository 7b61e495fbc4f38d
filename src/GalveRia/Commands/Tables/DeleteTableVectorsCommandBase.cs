/*
 * Base for undoable commands that delete parts of one table, chosen by the current selection or
 * the caret. On execution it opens an undo group, raises a tag-synchronization executing event,
 * collects the selected cells and passes them with their table to the subclass's DeleteVectors. It
 * then raises the executed event and clears the selection. CanDeleteTableVectors decides
 * availability from the document, segment, editor-type and selection state, and subclasses reach
 * the editor and removal services through the protected properties.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using GalveRia.Commands.Contracts;
using Common;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using Common.TelerikExtensions;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.DocumentTables;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.UI;
using static EnsureThat.Ensure;

namespace GalveRia.Commands.Tables
{
    internal abstract class DeleteTableVectorsCommandBase : AsyncRelayCommand
    {
        #region Fields

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly IDocumentEditorTypeService _documentEditorTypeService;
        private readonly IDocumentTableSelectionService _tableSelectionService;
        private readonly ITableSelectionStatusService _tableSelectionStatusService;
        private readonly IUndoRedoService _undoRedoService;

        #endregion

        #region Properties

        /// <summary>
        /// Display text passed to the undo-redo service for the group opened around each deletion.
        /// </summary>
        protected abstract string UndoGroupDisplayText { get; }
        /// <summary>
        /// Name sent with the executing event that is raised before the deletion.
        /// </summary>
        protected abstract string DocumentEditorCommandName { get; }
        protected ICurrentDocumentEditorService CurrentDocumentEditorService { get; }
        protected ITableVectorRemovalService TableVectorRemovalService { get; }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Receives the table of the first collected cell and the whole read-only cell collection;
        /// it runs inside the undo group, between the two tag-synchronization events.
        /// </summary>
        protected abstract void DeleteVectors(Table table, IReadOnlyCollection<TableCell> cells);

        #endregion

        #region Constructors

        protected DeleteTableVectorsCommandBase(
            ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            IDocumentEditorState documentEditorState,
            IDocumentEditorTypeService documentEditorTypeService,
            IDocumentTableSelectionService tableSelectionService,
            ITableSelectionStatusService tableSelectionStatusService,
            ITableVectorRemovalService tableVectorRemovalService,
            IUndoRedoService undoRedoService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(documentEditorTypeService, nameof(documentEditorTypeService)).IsNotNull();
            Ensure.That(tableSelectionService, nameof(tableSelectionService)).IsNotNull();
            Ensure.That(tableSelectionStatusService, nameof(tableSelectionStatusService)).IsNotNull();
            Ensure.That(tableVectorRemovalService, nameof(tableVectorRemovalService)).IsNotNull();
            Ensure.That(undoRedoService, nameof(undoRedoService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            CurrentDocumentEditorService = currentDocumentEditorService;
            _documentEditorState = documentEditorState;
            _documentEditorTypeService = documentEditorTypeService;
            _tableSelectionService = tableSelectionService;
            _tableSelectionStatusService = tableSelectionStatusService;
            TableVectorRemovalService = tableVectorRemovalService;
            _undoRedoService = undoRedoService;

            // Wires DeleteTableVectors as the action and CanDeleteTableVectors as its availability
            // check.
            InitializeDelegates(DeleteTableVectors, CanDeleteTableVectors);
        }

        #endregion

        #region Methods

        protected void DeleteTableVectors()
        {
            // The token is disposed when the block exits, even on an exception; if DeleteVectors
            // throws, the executed event and the selection clear are skipped.
            using (_undoRedoService.GetUndoRedoToken(UndoGroupDisplayText))
            {
                DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutingEvent(DocumentEditorCommandName));

                var tableCells = GetSelectedTableCells(CurrentDocumentEditorService.CurrentDocumentEditor.Document)
                    .ToReadOnly();

                // First requires at least one cell, and the table comes only from that cell's row,
                // so every cell is handed over as part of that one table; the guard demands a
                // selection inside a single table.
                DeleteVectors(tableCells.First().Row.Table, tableCells);

                DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

                // Clearing afterwards drops the selection that covered the deleted cells.
                CurrentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Clear();
            }
        }

        protected virtual bool CanDeleteTableVectors()
        {
            // With no current document, ?. yields null and null == false is false, so the command
            // stays disabled; it is also disabled in ActiveDocument and Snapshot editors.
            return _currentDocumentService.CurrentDocument?.IsDPMDocument == false &&
                   _documentEditorState.IsCurrentSegmentEditable &&
                   _documentEditorTypeService.EditorType != DocumentEditorType.ActiveDocument &&
                   _documentEditorTypeService.EditorType != DocumentEditorType.Snapshot &&
                   _tableSelectionStatusService.IsSelectionInsideSingleTable;
        }

        private IEnumerable<TableCell> GetSelectedTableCells(RadDocument document)
        {
            // A non-empty selection is turned into cells by the table selection service; with
            // nothing selected, only the cell holding the caret is used, as a one-item sequence.
            return !document.Selection.IsEmpty
                ? _tableSelectionService.GetSelectedTableCells(document.Selection)
                : document.CaretPosition.GetAssociatedTableCell().Yield();
        }

        #endregion
    }
}
