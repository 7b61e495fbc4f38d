/*
 * Deletes every table column touched by the selected cells. It gives DeleteTableVectorsCommandBase
 * the undo group text, the document editor command name and the column removal step, and passes
 * all constructor services to the base. DeleteVectors hands the current document editor, the table
 * and the computed column indices to the vector removal service.
 */
namespace GalveRia.Commands.Tables
{
	using GalveRia.Commands.Contracts;
	using System.Collections.Generic;
	using System.Linq;
	using Common.Extensions;
	using JetBrains.Annotations;
	using Services.Contracts;
	using Services.Contracts.CurrentDocument;
	using Services.Presentation.Contracts;
	using Services.Presentation.Contracts.DocumentTables;
	using Telerik.Windows.Documents.Model;

	internal sealed class DeleteTableColumnsCommand : DeleteTableVectorsCommandBase, IDeleteTableColumnsCommand
	{
		protected override string UndoGroupDisplayText { get; } = GalveRia.Properties.Resources.DeleteTableColumnsCommandUndoGroupDisplayText;

		protected override string DocumentEditorCommandName { get; } = "DeleteTableColumnCommand";

		public DeleteTableColumnsCommand([NotNull] ICurrentDocumentService currentDocumentService,
										 [NotNull] ICurrentDocumentEditorService currentDocumentEditorService,
										 [NotNull] IDocumentEditorState documentEditorState,
										 [NotNull] IDocumentEditorTypeService documentEditorTypeService,
										 [NotNull] IDocumentTableSelectionService tableSelectionService,
										 [NotNull] ITableSelectionStatusService tableSelectionStatusService,
										 [NotNull] ITableVectorRemovalService tableVectorRemovalService,
										 [NotNull] Services.Application.Contracts.IUndoRedoService undoRedoService)
		: base(currentDocumentService, currentDocumentEditorService, documentEditorState, documentEditorTypeService, tableSelectionService, tableSelectionStatusService, tableVectorRemovalService, undoRedoService)
		{
		}

		protected override void DeleteVectors(Table table, IReadOnlyCollection<TableCell> cells)
		{
			TableVectorRemovalService.RemoveColumns(CurrentDocumentEditorService.CurrentDocumentEditor, table, GetColumnIndicesToDelete(cells));
		}

		/// <summary>
		/// Each cell contributes every grid column it spans. A cell at GridColumnIndex 2 with
		/// ColumnSpan 3 yields 2, 3 and 4, and a second cell at 3 with span 1 adds a duplicate 3
		/// that Distinct drops. Indices keep first-seen order rather than sorted order; no cells
		/// yields an empty collection.
		/// </summary>
		private static IReadOnlyCollection<int> GetColumnIndicesToDelete(IEnumerable<TableCell> cells)
		{
			return cells.SelectMany(c => Enumerable.Range(c.GridColumnIndex, c.ColumnSpan))
						.Distinct()
						.ToReadOnly();
		}
	}
}
