/*
 * Reports whether the caret and the selection in the active editor lie inside tables, reading live
 * state from the current-document and editor services on every property access. The single-table
 * check builds on the caret check, then requires either an empty selection or every range to start
 * and end inside a table, with all ranges resolving to one distinct table.
 */
using System.Linq;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;

namespace Services.Presentation
{
	internal sealed class TableSelectionStatusService : ITableSelectionStatusService
	{
		private readonly ICurrentDocumentService _currentDocumentService;

		private readonly ICurrentDocumentEditorService _currentDocumentEditorService;

		public TableSelectionStatusService(ICurrentDocumentService currentDocumentService, ICurrentDocumentEditorService currentDocumentEditorService)
		{
			Ensure.That(currentDocumentService, "currentDocumentService");
			Ensure.That(currentDocumentEditorService, "currentDocumentEditorService");

			_currentDocumentService = currentDocumentService;
			_currentDocumentEditorService = currentDocumentEditorService;
		}

		/// <summary>
		/// False when no document or no editor is open, so callers need no null checks of their
		/// own.
		/// </summary>
		public bool IsCaretPositionInsideTable => _currentDocumentService.CurrentDocument != null && _currentDocumentEditorService.CurrentDocumentEditor != null &&
			_currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.IsPositionInsideTable;

		/// <summary>
		/// The caret check guards the later editor dereferences; &amp;&amp; binds tighter than ||,
		/// so the range checks run only for a non-empty selection.
		/// </summary>
		public bool IsSelectionInsideSingleTable => IsCaretPositionInsideTable &&
			(_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.IsEmpty || AreAllSelectionRangesInsideTable() && AreAllSelectionRangesInsideSingleTable());

		private bool AreAllSelectionRangesInsideTable()
		{
			// Both the start and end position of each range are tested.
			return _currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Ranges.All(range => range.StartPosition.IsPositionInsideTable && range.EndPosition.IsPositionInsideTable);
		}

		private bool AreAllSelectionRangesInsideSingleTable()
		{
			// Two ranges ending in different tables give a count of 2 and so false.
			return GetUniqueTablesFromSelection().Count() == 1;
		}

		private IEnumerable<Table> GetUniqueTablesFromSelection()
		{
			// Only each range's end position picks its table.
			return _currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Ranges.Select(r => r.EndPosition.GetCurrentTable()).Distinct();
		}
	}
}
