/*
 * Formats the table row that holds the caret as a plain, subtotal or grand total row, using the
 * current document's table settings. Execute parses the command parameter into a
 * QuickTableRowStyle and passes it to GetRowAndApplyFormatting. That method first selects the
 * whole row to set font weight and style, then selects each cell on its own to replace its top and
 * bottom borders while keeping its left and right ones. All these edits sit inside one undo group,
 * so one undo reverts the row, and afterwards the document is marked dirty.
 */
using System;
using System.Linq;
using System.Windows.Media;

using EnsureThat;
using Prism.Logging;

using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;

using Telerik.Windows.Documents.Model;

namespace GalveRia.Commands
{
	public class ApplyTableRowFormattingCommand : Command
	{
		#region Fields

		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
		private readonly ITableSelectionStatusService _tableSelectionStatusService;
		private readonly ITaxonomyTaggingModeService _taxonomyTaggingModeService;
		private readonly IDocumentEditorState _documentEditorState;
		private readonly ILoggerFacade _logger;

		#endregion Fields

		#region Constructor

		public ApplyTableRowFormattingCommand(
			ICurrentDocumentService currentDocumentService,
			ICurrentDocumentEditorService currentDocumentEditorService,
			ITableSelectionStatusService tableSelectionStatusService,
			ITaxonomyTaggingModeService taxonomyTaggingModeService,
			IDocumentEditorState documentEditorState,
			ILoggerFacade logger)
		{
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(currentDocumentEditorService, "currentDocumentEditorService").IsNotNull();
			Ensure.That(tableSelectionStatusService, "tableSelectionStatusService").IsNotNull();
			Ensure.That(taxonomyTaggingModeService, "taxonomyTaggingModeService").IsNotNull();
			Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
			Ensure.That(logger, "logger").IsNotNull();

			_currentDocumentService = currentDocumentService;
			_currentDocumentEditorService = currentDocumentEditorService;
			_tableSelectionStatusService = tableSelectionStatusService;
			_taxonomyTaggingModeService = taxonomyTaggingModeService;
			_documentEditorState = documentEditorState;
			_logger = logger;
		}

		#endregion Constructor

		#region Public Methods

		public override bool CanExecute(object parameter)
		{
			// The caret check matters because GetRowAndApplyFormatting reads the table cell box at
			// the caret position to find the row.
			return _documentEditorState.IsCurrentSegmentEditable && _tableSelectionStatusService.IsCaretPositionInsideTable;
		}

		public override void Execute(object parameter)
		{
			// The parameter's string form must match a QuickTableRowStyle member name, since
			// Enum.Parse throws on any other text.
			var type = (QuickTableRowStyle)Enum.Parse(typeof(QuickTableRowStyle), parameter.ToString());
			_logger.Info($"Apply table row formatting command : {type}");
			GetRowAndApplyFormatting(type);
		}

		#endregion Public Methods

		#region Private Methods

		private void GetRowAndApplyFormatting(QuickTableRowStyle type)
		{
			// The row is captured before any selection change, so the selection work below cannot
			// change which row is formatted.
			var rowToBeFormatted = _currentDocumentEditorService.CurrentDocumentEditor.Document.CaretPosition.GetCurrentTableCellBox().AssociatedTableCell.Row;

			// Clearing first makes the row selection replace whatever the user had selected; the
			// font changes below act on this row selection.
			_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Clear();
			_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.SelectTableRow(rowToBeFormatted);

			// Opens the undo group that is closed at the end, so every editor change made in
			// between undoes as a single step.
			_currentDocumentEditorService.CurrentDocumentEditor.Document.History.BeginUndoGroup();

			// In note column creation mode the second cell also counts as a leading label cell
			// (see deselectFirstTwoCells).
			var omitFirstTwoCells = _taxonomyTaggingModeService.IsNoteColumnInCreationMode;
			var borderLine = _currentDocumentService.CurrentDocument.TableSettings.LineColour;
			// The line style is only read for Subtotal and GrandTotal, so this default does not
			// affect other styles.
			var lineStyle = QuickTableLineStyle.Single;
			// When lines span only the numeric columns, the leading label cells are left without
			// any border change.
			var spaceFirstTwoCells = _currentDocumentService.CurrentDocument.TableSettings.LineSpan == QuickTableLineSpan.NumericColumns;
			var lineAbove = false;
			var isBold = false;
			var isItalics = false;

			// For any style other than GrandTotal or Subtotal the defaults stay: no line above,
			// and no font change.
			if (type == QuickTableRowStyle.GrandTotal)
			{
				lineStyle = _currentDocumentService.CurrentDocument.TableSettings.GrandTotalLineStyle;
				lineAbove = _currentDocumentService.CurrentDocument.TableSettings.GrandTotalLineAbove;
				isBold = _currentDocumentService.CurrentDocument.TableSettings.GrandTotalIsBold;
				isItalics = _currentDocumentService.CurrentDocument.TableSettings.GrandTotalIsItalics;
			}
			if (type == QuickTableRowStyle.Subtotal)
			{
				lineStyle = _currentDocumentService.CurrentDocument.TableSettings.SubtotalLineStyle;
				lineAbove = _currentDocumentService.CurrentDocument.TableSettings.SubtotalLineAbove;
				isBold = _currentDocumentService.CurrentDocument.TableSettings.SubtotalIsBold;
				isItalics = _currentDocumentService.CurrentDocument.TableSettings.SubtitalIsItalics;
			}

			// Weight and italics are set both ways for totals, so a bold row restyled as a total
			// whose setting is not bold returns to normal weight; other styles keep their existing
			// font.
			if (type == QuickTableRowStyle.GrandTotal || type == QuickTableRowStyle.Subtotal)
			{
				_currentDocumentEditorService.CurrentDocumentEditor.ChangeFontWeight(isBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal);
				_currentDocumentEditorService.CurrentDocumentEditor.ChangeFontStyle(isItalics ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal);
			}
			// Drops the whole-row selection so that each cell can be selected alone below.
			_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Clear();

			var cellIndex = 0;
			foreach (var cell in rowToBeFormatted.Cells)
			{
				// cellIndex is 1-based because it is incremented before use: normally only cell 1
				// is a label cell (cellIndex < 2), and in note column creation mode cells 1 and 2
				// are (cellIndex < 3).
				cellIndex++;

				var deselectFirstTwoCells = omitFirstTwoCells ? cellIndex < 3 : cellIndex < 2;

				// Label cells are skipped only when lines span numeric columns; otherwise every
				// cell gets new borders.
				if (deselectFirstTwoCells && spaceFirstTwoCells)
				{
					continue;
				}

				// Without a line above, the top border is actively set to none rather than kept as
				// it was.
				var topBorder = new Border(BorderStyle.None, Colors.Transparent);

				if (lineAbove)
				{
					topBorder = new Border(1, BorderStyle.Single, borderLine);
				}

				// Stays null for styles other than Subtotal and GrandTotal, and for any line style
				// the switch does not match.
				Border bottomBorder = null;

				if (type == QuickTableRowStyle.Subtotal || type == QuickTableRowStyle.GrandTotal)
				{
					switch (lineStyle)
					{
						case QuickTableLineStyle.None:
							bottomBorder = new Border(BorderStyle.None, Colors.Transparent);
							break;
						case QuickTableLineStyle.Single:
							bottomBorder = new Border(1, BorderStyle.Single, borderLine);
							break;
						case QuickTableLineStyle.Thick:
							// A thick line is drawn as a single border of width 2.
							bottomBorder = new Border(2, BorderStyle.Single, borderLine);
							break;
					}
				}

				// Each cell is selected alone before ChangeTableCellBorders; left and right
				// borders are read from the cell itself so that only top and bottom change.
				_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Clear();
				_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.AddTableCellToSelection(cell);
				_currentDocumentEditorService.CurrentDocumentEditor.ChangeTableCellBorders(new TableCellBorders(cell.Borders.Left, topBorder, cell.Borders.Right, bottomBorder));
			}
			_currentDocumentEditorService.CurrentDocumentEditor.Document.Selection.Clear();
			// Closes the undo group opened before the formatting, under the label shown for undo.
			_currentDocumentEditorService.CurrentDocumentEditor.Document.History.EndUndoGroup("Undo Row Formatting");
			_currentDocumentService.CurrentDocument.IsDirty = true;
		}

		#endregion Private Methods
	}
}
