/*
 * Applies a border preset chosen from a ribbon gallery to the selected cells of one table in the
 * rich text editor. Execute parses the gallery item's tag into a TableBorderStyle and passes it to
 * ExecuteApplyBorder. ExecuteApplyBorder restyles white borders, builds a grid map of which cell
 * covers each row and column slot, runs Process for the style, then refreshes the editor layout
 * and marks the document dirty. Process sets borders on selected cells through the ProcessTop,
 * ProcessBottom, ProcessLeft and ProcessRight helpers, and copies the same line onto the facing
 * side of unselected neighbours through the ApplyStyleTo...NeighbourCell helpers. All of these
 * read NeighbourCellInfoCollection and Settings, so both must be filled before Process runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Data;
using Services.Presentation.Contracts.DocumentTables;
using Unity;
using log4net;
using EnsureThat;

namespace GalveRia.Commands
{
	/// <summary>
	/// Gallery command for table border presets; the ShowBordersAndShadingDialog preset is handed
	/// to the inherited dialog command, and every other preset is applied directly to the cell
	/// model.
	/// </summary>
	public class ApplyBorderCommand : ShowTableBordersDialogCommand, System.Windows.Input.ICommand
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(ApplyBorderCommand));
		private IUnityContainer _container;
		/// <summary>
		/// Supplies the current document, its table settings, the window-closing flag and the
		/// editor whose caret locates the table.
		/// </summary>
		private ApplicationMenuViewModel _avm;
		/// <summary>
		/// Used only by CanExecute to read the caret and selection of the view's active editor.
		/// </summary>
		private EditorViewModel _evm;
		private readonly IDocumentTableSelectionService _tableSelectionService;
		/// <summary>
		/// Holds the line colour used for every border this command draws; it is rebuilt from the
		/// current document on each execution.
		/// </summary>
		private IQuickTableSettings Settings { get; set; }
		/// <summary>
		/// Grid map with one entry per covered slot, mapping a row and column to the cell that
		/// occupies it. A cell spanning 2 columns and 2 rows therefore has 4 entries, which lets
		/// helpers find neighbours across merged cells.
		/// </summary>
		private ObservableCollection<TableCellNeighbourInfo> NeighbourCellInfoCollection { get; set; }

		public ApplyBorderCommand(IUnityContainer container, RadRichTextBox editor, IDocumentTableSelectionService tableSelectionService)
			: base(editor)
		{
			// Guards run before any field is set, so a null argument fails construction instead of
			// failing later inside a command call.
			EnsureThat.Ensure.That(container, "container").IsNotNull();
			EnsureThat.Ensure.That(editor, "editor").IsNotNull();
			EnsureThat.Ensure.That(tableSelectionService, "tableSelectionService").IsNotNull();
			_container = container;
			_tableSelectionService = tableSelectionService;
			// The view models are resolved once here, so the command keeps the instances the
			// container returned at construction time.
			_avm = _container.Resolve<ApplicationMenuViewModel>();
			_evm = _container.Resolve<EditorViewModel>();
		}

		/// <summary>
		/// Enables the command only when a document is open and not closing, the caret is in a
		/// table, and the selection is non-empty with its first and last ranges starting in cells
		/// of the same table.
		/// </summary>
		bool System.Windows.Input.ICommand.CanExecute(object parameter)
		{
			bool result = false;

			if (!_avm.IsInWindowClosingProcess && _avm.CurrentDocument != null)
			{
				var caretPosition = _evm.View.Editor.ActiveDocumentEditor.Document.CaretPosition;
				if (caretPosition.IsPositionInsideTable)
				{
					var selection = _evm.View.Editor.ActiveDocumentEditor.Document.Selection;
					if (!selection.IsEmpty && selection.Ranges.First != null)
					{
						// Only the start positions of the first and last ranges are checked, and
						// either can be outside a cell, which gives a null box and disables the
						// command.
						TableCellLayoutBox firstBox = selection.Ranges.First.StartPosition.GetCurrentTableCellBox();
						TableCellLayoutBox lastBox = selection.Ranges.Last.StartPosition.GetCurrentTableCellBox();

						if (firstBox != null && lastBox != null)
						{
							// A cell's parent is its row and the row's parent is its table, so
							// this compares table instances by reference.
							Table firstParent = (Table)firstBox.AssociatedTableCell.Parent.Parent;
							Table lastParent = (Table)lastBox.AssociatedTableCell.Parent.Parent;
							if (firstParent == lastParent)
							{
								result = true;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Parameters that are not gallery items are ignored. The item's Tag must hold the exact
		/// name of a TableBorderStyle member, otherwise Enum.Parse throws.
		/// </summary>
		void System.Windows.Input.ICommand.Execute(object parameter)
		{
			Log.Info("Apply table border");
			RadGalleryItem item = parameter as RadGalleryItem;
			if (item != null)
			{
				String val = item.Tag.ToString();
				TableBorderStyle style = (TableBorderStyle)Enum.Parse(typeof(TableBorderStyle), val);
				ExecuteApplyBorder(style, parameter);
			}
		}

		/// <summary>
		/// Rewrites every side whose colour is exactly White as a Single-style white border of the
		/// same thickness, and leaves every other side unchanged. This runs on the whole table, not
		/// only the selection.
		/// </summary>
		private void ClearWhiteBorders(Table parentTable)
		{
			foreach (TableRow row in parentTable.Rows)
			{
				foreach (TableCell cell in row.Cells)
				{
					bool topBorderWhite = false;
					bool bottomBorderWhite = false;
					bool leftBorderWhite = false;
					bool rightBorderWhite = false;
					Border whiteleftstyle = null;
					Border whiterightstyle = null;
					Border whitetopstyle = null;
					Border whitebottomstyle = null;

					if (cell.Borders.Top.Color == System.Windows.Media.Colors.White)
					{
						topBorderWhite = true;
						whitetopstyle = new Border(cell.Borders.Top.Thickness, Telerik.Windows.Documents.Model.BorderStyle.Single, System.Windows.Media.Colors.White);
					}
					if (cell.Borders.Bottom.Color == System.Windows.Media.Colors.White)
					{
						bottomBorderWhite = true;
						whitebottomstyle = new Border(cell.Borders.Bottom.Thickness, Telerik.Windows.Documents.Model.BorderStyle.Single, System.Windows.Media.Colors.White);
					}
					if (cell.Borders.Left.Color == System.Windows.Media.Colors.White)
					{
						leftBorderWhite = true;
						whiteleftstyle = new Border(cell.Borders.Left.Thickness, Telerik.Windows.Documents.Model.BorderStyle.Single, System.Windows.Media.Colors.White);
					}
					if (cell.Borders.Right.Color == System.Windows.Media.Colors.White)
					{
						rightBorderWhite = true;
						whiterightstyle = new Border(cell.Borders.Right.Thickness, Telerik.Windows.Documents.Model.BorderStyle.Single, System.Windows.Media.Colors.White);
					}

					// Borders are replaced as a whole object because each side is set through a
					// new TableCellBorders built from four sides.
					cell.Borders = new TableCellBorders(leftBorderWhite ? whiteleftstyle : cell.Borders.Left, topBorderWhite ? whitetopstyle : cell.Borders.Top, rightBorderWhite ? whiterightstyle : cell.Borders.Right, bottomBorderWhite ? whitebottomstyle : cell.Borders.Bottom);
				}
			}
		}

		/// <summary>
		/// Fills NeighbourCellInfoCollection from scratch. The grid width comes from the first
		/// row's column spans, so a first row of spans 2 and 1 gives 3 columns. Each row is then
		/// walked column by column, and each slot records the cell that starts there or covers it
		/// through a column or row span.
		/// </summary>
		private void GetMergedCellIndexes(Table parentTable) //has column span is > 1
		{
			//add table rows index and andd count of its columns,
			int noOfRows = parentTable.Rows.Count();
			var totalColumns = 0;
			foreach (var cell in parentTable.Rows.First().Cells)
			{
				totalColumns += cell.ColumnSpan;
			}
			NeighbourCellInfoCollection = new ObservableCollection<TableCellNeighbourInfo>(); //clear all

			for (var rowIndex = 0; rowIndex < noOfRows; rowIndex++)
			{
				var currentRow = parentTable.Rows.ElementAt(rowIndex);
				var noOfCols = currentRow.Cells.Count;
				// Counts real cells found at slots that were already filled. Once it reaches the
				// row's cell count, the remaining columns of that row are skipped.
				var spanval = 0;
				for (var colIndex = 0; colIndex < totalColumns; colIndex++)
				{
					if (noOfCols != spanval)
					{
						TableCell cellinfo = null;
						var intermidiate = new TableCellNeighbourInfo();
						intermidiate.Row = rowIndex;
						intermidiate.Column = colIndex;
						// The last cell whose grid column equals this slot wins; when no cell
						// starts here, cellinfo stays null.
						currentRow.Cells.Where(cell => cell.GridColumnIndex == colIndex).ToList().ForEach(cell => cellinfo = cell);
						if (cellinfo == null)
						{
							bool foundCell = false;
							NeighbourCellInfoCollection.ToList().Where(cell => cell.Row == rowIndex && cell.Column == colIndex).ToList().ForEach(foundcell => foundCell = true);
							// A slot with no starting cell and no entry yet inherits the cell
							// recorded directly above it, which covers cells that span down into
							// this row. Row 0 has nothing above and is left without an entry.
							if (!foundCell && (rowIndex - 1) >= 0)
							{
								List<TableCellNeighbourInfo> abovecellCell = NeighbourCellInfoCollection.Where(cellInfo => cellInfo.Row == (rowIndex - 1) && cellInfo.Column == colIndex).ToList();
								if (abovecellCell != null && abovecellCell.Count > 0)
								{
									var cell = abovecellCell.First();
									var structval = new TableCellNeighbourInfo();
									structval.Column = colIndex;
									structval.Row = rowIndex;
									structval.Cell = cell.Cell;
									NeighbourCellInfoCollection.Add(structval);
								}
							}
						}
						else
						{
							bool foundCell = false;
							NeighbourCellInfoCollection.ToList().Where(cell => cell.Row == rowIndex && cell.Column == colIndex).ToList().ForEach(foundcell => foundCell = true);
							if (!foundCell)
							{
								intermidiate.Cell = cellinfo;
								NeighbourCellInfoCollection.Add(intermidiate);

								// Example: a cell at column 1 with ColumnSpan 3 also gets entries
								// at columns 2 and 3 of this row.
								var columnSpan = cellinfo.ColumnSpan;
								if (columnSpan > 1)
								{
									var newcolIndex = colIndex;
									for (var index = 0; index < columnSpan - 1; index++)
									{
										newcolIndex = newcolIndex + 1;
										var currentCell = new TableCellNeighbourInfo();
										currentCell.Row = rowIndex;
										currentCell.Column = newcolIndex;
										currentCell.Cell = cellinfo;
										NeighbourCellInfoCollection.Add(currentCell);
									}
								}
								// For each further row the cell covers, entries are added for its
								// whole column span, so a 2×2 merged cell at (0,0) pre-fills (1,0)
								// and (1,1) before row 1 is visited.
								var rowSpan = cellinfo.RowSpan;

								if (rowSpan > 1)
								{
									var newrowIndex = rowIndex;
									for (var index = 0; index < rowSpan - 1; index++)
									{
										newrowIndex = newrowIndex + 1;
										var newcolIndex = colIndex;
										for (var index1 = 0; index1 < columnSpan; index1++)
										{
											var currentCell = new TableCellNeighbourInfo();
											currentCell.Row = newrowIndex;
											currentCell.Column = newcolIndex;
											currentCell.Cell = cellinfo;
											NeighbourCellInfoCollection.Add(currentCell);
											if (cellinfo.ColumnSpan > 1)
											{
												newcolIndex = newcolIndex + 1;
											}
										}
									}
								}
							}
							else
							{
								spanval++;
							}
						}
					}
				}
 			}
		}

		/// <summary>
		/// Builds the settings and the grid map before Process, because Process and all its helpers
		/// read them. The table is found from the caret's cell box, whose grandparent is the table
		/// layout box.
		/// </summary>
		private void ExecuteApplyBorder(TableBorderStyle style, object parameter)
		{
			Settings = new QuickTableSettings(_avm.CurrentDocument.TableSettings);
			NeighbourCellInfoCollection = new ObservableCollection<TableCellNeighbourInfo>();
			if (style != TableBorderStyle.ShowBordersAndShadingDialog)
			{
				List<TableCell> selectedtable = _tableSelectionService.GetSelectedTableCells(base.AssociatedRichTextBox.ActiveDocumentEditor.Document.Selection).ToList<TableCell>();
				var firstParent = ((TableLayoutBox)_avm.Editor.ActiveDocumentEditor.Document.CaretPosition.GetCurrentTableCellBox().Parent.Parent).AssociatedTable;
				// White borders are restyled before the map is built; the map depends only on
				// spans, so these two steps could run in either order, but both must run before
				// Process.
				ClearWhiteBorders(firstParent);
				GetMergedCellIndexes(firstParent);
				Process(selectedtable, style);

				// Runs synchronously at Send priority so that layout invalidation and update
				// finish before the document is marked dirty.
				this.AssociatedRichTextBox.Dispatcher.Invoke(new Action(() =>
				{
					selectedtable.ForEach(cell => cell.InvalidateAssociatedBoxesLayout());
					this.AssociatedRichTextBox.InvalidateEditorLayout();
					this.AssociatedRichTextBox.UpdateEditorLayout();
				}), System.Windows.Threading.DispatcherPriority.Send);
				_avm.CurrentDocument.IsDirty = true;
				return;
			}

			// Only the dialog preset reaches here; it opens the inherited borders-and-shading
			// dialog.
			base.Execute(parameter);
		}


		/// <summary>
		/// Collects the distinct sorted starting row and column indexes of the selection and
		/// applies the requested style. Spans are not included, so a selected cell at row 1 with
		/// RowSpan 2 contributes only 1. An empty selection makes First, Last, Min and Max throw
		/// for the styles that use them.
		/// </summary>
		public void Process(List<TableCell> selectedtable, TableBorderStyle styleToApply)
		{
			// The table is looked up again here and used only by the AllBorder case.
			Table parentTable = ((TableLayoutBox)_avm.Editor.ActiveDocumentEditor.Document.CaretPosition.GetCurrentTableCellBox().Parent.Parent).AssociatedTable;
			List<int> lstrowIndexes = new List<int>();
			List<int> lstColumnIndexes = new List<int>();
			var rowIndex = 0;
			Border border;
			foreach (var c in selectedtable)
			{
				lstColumnIndexes.Add(c.GridColumnIndex);
				lstrowIndexes.Add(c.GridRowIndex);
			}

			lstColumnIndexes = lstColumnIndexes.OrderBy(index => { return index; }).Distinct().ToList();
			lstrowIndexes = lstrowIndexes.OrderBy(index => { return index; }).Distinct().ToList();
			//Apply styles
			switch (styleToApply)
			{
				// Outside uses a width-1 bottom line, while TopAndThickBottom uses width 2. The top
				// line in both cases comes from ProcessTop.
				case TableBorderStyle.Outside:
					rowIndex = lstrowIndexes.First();
					ProcessTop(selectedtable, rowIndex, Telerik.Windows.Documents.Model.BorderStyle.Thick);  //First Row
					rowIndex = lstrowIndexes.Last();
					border = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
					ProcessBottom(selectedtable, rowIndex, border); //Last Row

					break;

				case TableBorderStyle.ThickBottom:
					rowIndex = lstrowIndexes.Last();
					border = new Border(2, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
					ProcessBottom(selectedtable, rowIndex, border); //Last Row

					break;

				case TableBorderStyle.TopAndThickBottom:
					rowIndex = lstrowIndexes.First();
					ProcessTop(selectedtable, rowIndex, Telerik.Windows.Documents.Model.BorderStyle.Thick);  //First Row
					rowIndex = lstrowIndexes.Last();
					border = new Border(2, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
					ProcessBottom(selectedtable, rowIndex, border); //Last Row

					break;

				// Draws the inside lines of the selection. A cell gets a bottom line when the cell
				// directly below its span is selected, and a right line when another selected cell
				// starts further right in the same row. Cells in the last selected row or column
				// are skipped for that side.
				case TableBorderStyle.vbOutsideVertical:
					foreach (TableCell cell in selectedtable)
					{
						if (cell.GridRowIndex != lstrowIndexes.Last())
						{
							border = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
							bool nextIsSelection = false;
							// Looks up the slot just below the cell's span; for a cell at row 2
							// with RowSpan 2, that is row 4 in the cell's starting column.
							NeighbourCellInfoCollection.Where(cellToSeek => cellToSeek.Column == cell.GridColumnIndex && cellToSeek.Row == (cell.GridRowIndex + cell.RowSpan)).ToList().ForEach(cellToSeek =>
							{
								if (!nextIsSelection)
								{
									selectedtable.Where(cellToSeekinSelection => cellToSeekinSelection == cellToSeek.Cell).ToList().ForEach(cellToSeekinSelection =>
									{
										nextIsSelection = true;
									});
								}
							});
							if (nextIsSelection)
							{
								border = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
								cell.Borders = new TableCellBorders(cell.Borders.Left, cell.Borders.Top, cell.Borders.Right, border);
							}
						}
						if (cell.GridColumnIndex != lstColumnIndexes.Last())
						{
							bool nextIsSelection = false;
							selectedtable.Where(cellToSeek => cellToSeek.GridColumnIndex > cell.GridColumnIndex && cellToSeek.GridRowIndex == cell.GridRowIndex).ToList().ForEach(cellToSeek =>
							{
								if (!nextIsSelection)
								{
									nextIsSelection = true;
								}
							});
							if (nextIsSelection)
							{
								Border bord = new Border(Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
								cell.Borders = new TableCellBorders(cell.Borders.Left, cell.Borders.Top, bord, cell.Borders.Bottom);
							}
						}
					}
					break;

				// Same inside-bottom rule as the vbOutsideVertical case, without the vertical
				// lines.
				case TableBorderStyle.vbOutsideHorizontal:
					foreach (TableCell cell in selectedtable)
					{
						if (cell.GridRowIndex != lstrowIndexes.Last())
						{
							bool nextIsSelection = false;
							NeighbourCellInfoCollection.Where(cellToSeek => cellToSeek.Column == cell.GridColumnIndex && cellToSeek.Row == (cell.GridRowIndex + cell.RowSpan)).ToList().ForEach(cellToSeek =>
							{
								if (!nextIsSelection)
								{
									selectedtable.Where(cellToSeekinSelection => cellToSeekinSelection == cellToSeek.Cell).ToList().ForEach(cellToSeekinSelection =>
									{
										nextIsSelection = true;
									});
								}
							});
							if (nextIsSelection)
							{
								border = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
								cell.Borders = new TableCellBorders(cell.Borders.Left, cell.Borders.Top, cell.Borders.Right, border);
							}
						}
					}
					break;

				// Only the vertical inside lines: a right line on each cell that has a selected
				// cell starting further right in the same row.
				case TableBorderStyle.InsideVertical:
					foreach (TableCell cell in selectedtable)
					{
						if (cell.GridColumnIndex != lstColumnIndexes.Last())
						{
							bool nextIsSelection = false;
							selectedtable.Where(cellToSeek => cellToSeek.GridColumnIndex > cell.GridColumnIndex && cellToSeek.GridRowIndex == cell.GridRowIndex).ToList().ForEach(cellToSeek =>
							{
								if (!nextIsSelection)
								{
									nextIsSelection = true;
								}
							});
							if (nextIsSelection)
							{
								Border bord = new Border(Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
								cell.Borders = new TableCellBorders(cell.Borders.Left, cell.Borders.Top, bord, cell.Borders.Bottom);
							}
						}
					}
					break;

				// Sets all four sides of every selected cell to a width-1 Thick line in the line
				// colour, and gives unselected neighbours the same line on their facing side.
				case TableBorderStyle.None:
					selectedtable.ForEach(cellInSelection =>
					{
						Border emptyBorstyle = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
						cellInSelection.Borders = new TableCellBorders(emptyBorstyle);
						ApplyStyleToTopNeighbourCell(selectedtable, cellInSelection, emptyBorstyle);
						ApplyStyleToBottomNeighbourCell(selectedtable, cellInSelection, emptyBorstyle);
						ApplyStyleToLeftNeighbourCell(selectedtable, cellInSelection, emptyBorstyle);
						ApplyStyleToRightNeighbourCell(selectedtable, cellInSelection, emptyBorstyle);
					});

					break;

				// fullsum counts the real cells of every row, so selection count equals it only
				// when the whole table is selected. In that case the table's own borders are made
				// width-0 transparent, leaving the cell borders to draw the grid.
				case TableBorderStyle.AllBorder:
					int fullsum = 0;
					foreach (var row in parentTable.Rows)
					{
						fullsum += row.Cells.Count;
					}
					if (selectedtable.Count == fullsum)
					{
						parentTable.Borders = new TableBorders(new Border(0, Telerik.Windows.Documents.Model.BorderStyle.Single, System.Windows.Media.Colors.Transparent));
					}
					selectedtable.ForEach(cellInSelection =>
					{
						// Each selected cell and its unselected neighbours get width-0 Single
						// lines in the line colour.
						Border colour = new Border(0, Telerik.Windows.Documents.Model.BorderStyle.Single, Settings.LineColour);
						cellInSelection.Borders = new TableCellBorders(colour);
						ApplyStyleToTopNeighbourCell(selectedtable, cellInSelection, colour);
						ApplyStyleToBottomNeighbourCell(selectedtable, cellInSelection, colour);
						ApplyStyleToLeftNeighbourCell(selectedtable, cellInSelection, colour);
						ApplyStyleToRightNeighbourCell(selectedtable, cellInSelection, colour);
					});

					break;

				case TableBorderStyle.Bottom:
					rowIndex = lstrowIndexes.Last();
					border = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
					ProcessBottom(selectedtable, rowIndex, border); //Last Row
					break;

				case TableBorderStyle.Top:
					rowIndex = lstrowIndexes.First();
					ProcessTop(selectedtable, rowIndex, Telerik.Windows.Documents.Model.BorderStyle.Thick);  //First Row
					break;

				// For Left and Right, rowIndex carries a column index: the smallest or largest
				// starting column of the selection.
				case TableBorderStyle.Left:
					rowIndex = lstColumnIndexes.First();
					ProcessLeft(selectedtable, rowIndex, Telerik.Windows.Documents.Model.BorderStyle.Thick);  //First Column
					break;

				case TableBorderStyle.Right:
					rowIndex = lstColumnIndexes.Last();
					ProcessRight(selectedtable, rowIndex, Telerik.Windows.Documents.Model.BorderStyle.Thick);  //Last Column
					break;

				// Draws only the outline of the selection with width-1 Thick lines. Each edge pass
				// also updates the facing sides of unselected neighbours.
				case TableBorderStyle.All:

					Border borderStylee = new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Thick, Settings.LineColour);
					int firstRowIndex = lstrowIndexes.Min();
					int lastRowIndex = lstrowIndexes.Max();
					int firstColumnIndex = lstColumnIndexes.Min();
					int lastColumnIndex = lstColumnIndexes.Max();
					selectedtable.Where(cell => cell.GridRowIndex == firstRowIndex).ToList().ForEach(cellInSelection =>
					{
						cellInSelection.Borders = new TableCellBorders(cellInSelection.Borders.Left, borderStylee, cellInSelection.Borders.Right, cellInSelection.Borders.Bottom);
						ApplyStyleToTopNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToLeftNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToRightNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToBottomNeighbourCell(selectedtable, cellInSelection, borderStylee);
					});
					// A cell counts as bottom edge if its span reaches the last selected row.
					// Example: lastRowIndex 3 and a cell at row 2 with RowSpan 2 gives 1 + 2 = 3,
					// which is not less than 3, so it is included.
					selectedtable.Where(cell => cell.GridRowIndex == lastRowIndex || !((cell.RowSpan - 1) + cell.GridRowIndex < lastRowIndex)).ToList().ForEach(cellInSelection =>
					{
						cellInSelection.Borders = new TableCellBorders(cellInSelection.Borders.Left, cellInSelection.Borders.Top, cellInSelection.Borders.Right, borderStylee);
						ApplyStyleToBottomNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToLeftNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToRightNeighbourCell(selectedtable, cellInSelection, borderStylee);
					});
					selectedtable.Where(cell => cell.GridColumnIndex == firstColumnIndex).ToList().ForEach(cellInSelection =>
					{
						cellInSelection.Borders = new TableCellBorders(borderStylee, cellInSelection.Borders.Top, cellInSelection.Borders.Right, cellInSelection.Borders.Bottom);
						ApplyStyleToLeftNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToRightNeighbourCell(selectedtable, cellInSelection, borderStylee);
					});
					// Same span rule for the right edge: a cell at column 1 with ColumnSpan 2
					// reaches lastColumnIndex 2 and gets a right line.
					selectedtable.Where(cell => cell.GridColumnIndex == lastColumnIndex || !((cell.ColumnSpan - 1) + cell.GridColumnIndex < lastColumnIndex)).ToList().ForEach(cellInSelection =>
					{
						cellInSelection.Borders = new TableCellBorders(cellInSelection.Borders.Left, cellInSelection.Borders.Top, borderStylee, cellInSelection.Borders.Bottom);
						ApplyStyleToRightNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToLeftNeighbourCell(selectedtable, cellInSelection, borderStylee);
						ApplyStyleToTopNeighbourCell(selectedtable, cellInSelection, borderStylee);
					});

					break;
			}
		}

		/// <summary>
		/// Copies the border onto the left side of unselected cells just past this cell's right
		/// edge, at column GridColumnIndex + ColumnSpan. For a row-spanning cell every covered row
		/// is checked. For a single-row cell only neighbours with RowSpan 1 are changed.
		/// </summary>
		private void ApplyStyleToRightNeighbourCell(List<TableCell> selectedtable, TableCell cellInSelection, Border borderStyle)
		{
			//cellInSelection can have span value, get neighbounts with respect to rowspan or colspan
			var getRightColumnIndex = (cellInSelection.GridColumnIndex + cellInSelection.ColumnSpan);
			if (cellInSelection.RowSpan > 1)  //Consider row span a factor
			{
				var copyGridRowIndex = cellInSelection.GridRowIndex;
				for (var spanVal = 0; spanVal < cellInSelection.RowSpan; spanVal++) //again loop through the row span, for every span change column 
				{
					NeighbourCellInfoCollection.Where(cellRight => cellRight.Row == copyGridRowIndex && cellRight.Column == getRightColumnIndex).ToList().ForEach(cellRight =>
					{
						var IsInSelection = false;
						// Selection membership is by reference. Selected neighbours are left
						// alone, since their own sides are set by Process.
						selectedtable.Where(cellToFind => cellToFind == cellRight.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
						if (!IsInSelection)
						{
							cellRight.Cell.Borders = new TableCellBorders(borderStyle, cellRight.Cell.Borders.Top, cellRight.Cell.Borders.Right, cellRight.Cell.Borders.Bottom);
						}
					});
					copyGridRowIndex++;
				}
			}
			else
			{
				NeighbourCellInfoCollection.Where(cellRight => cellRight.Row == cellInSelection.GridRowIndex && cellRight.Column == getRightColumnIndex).ToList().ForEach(cellLeft =>
				{
					var IsInSelection = false;
					selectedtable.Where(cellToFind => cellToFind == cellLeft.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
					if (!IsInSelection && cellLeft.Cell.RowSpan == 1)
					{
						cellLeft.Cell.Borders = new TableCellBorders(borderStyle, cellLeft.Cell.Borders.Top, cellLeft.Cell.Borders.Right, cellLeft.Cell.Borders.Bottom);
					}
				});
			}
		}

		/// <summary>
		/// Copies the border onto the right side of unselected cells in the column left of this
		/// cell; in column 0 that index is -1, which matches no entry. Only neighbours with RowSpan
		/// 1, or no taller than this cell, are changed.
		/// </summary>
		private void ApplyStyleToLeftNeighbourCell(List<TableCell> selectedtable, TableCell cellInSelection, Border borderStyle)
		{
			//cellInSelection can have span value, get neighbounts with respect to rowspan or colspan
			var getLeftColumnIndex = (cellInSelection.GridColumnIndex - 1);
			if (cellInSelection.RowSpan > 1)  //Consider row span a factor
			{
				var copyGridRowIndex = cellInSelection.GridRowIndex;
				for (var spanVal = 0; spanVal < cellInSelection.RowSpan; spanVal++) //again loop through the row span, for every span change column 
				{
					NeighbourCellInfoCollection.Where(cellLeft => cellLeft.Row == copyGridRowIndex && cellLeft.Column == getLeftColumnIndex).ToList().ForEach(cellLeft =>
					{
						var IsInSelection = false;
						selectedtable.Where(cellToFind => cellToFind == cellLeft.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
						if (!IsInSelection && cellLeft.Cell.RowSpan == 1)
						{
							cellLeft.Cell.Borders = new TableCellBorders(cellLeft.Cell.Borders.Left, cellLeft.Cell.Borders.Top, borderStyle, cellLeft.Cell.Borders.Bottom);
						}
					});
					copyGridRowIndex++;
				}
			}
			else
			{
				NeighbourCellInfoCollection.Where(cellLeft => cellLeft.Row == cellInSelection.GridRowIndex && cellLeft.Column == getLeftColumnIndex).ToList().ForEach(cellLeft =>
				{
					var IsInSelection = false;
					selectedtable.Where(cellToFind => cellToFind == cellLeft.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
					if (!IsInSelection && (cellLeft.Cell.RowSpan <= cellInSelection.RowSpan))
					{
						cellLeft.Cell.Borders = new TableCellBorders(cellLeft.Cell.Borders.Left, cellLeft.Cell.Borders.Top, borderStyle, cellLeft.Cell.Borders.Bottom);
					}
				});
			}
		}

		/// <summary>
		/// Copies the border onto the top side of unselected cells in the row below this cell's
		/// span, checking every column the cell covers. A neighbour covering several of those
		/// columns is set once per column, with the same result each time.
		/// </summary>
		private void ApplyStyleToBottomNeighbourCell(List<TableCell> selectedtable, TableCell cellInSelection, Border borderStyle)
		{
			//cellInSelection can have span value, get neighbours with respect to rowspan or colspan
			var getBottomRowIndex = (cellInSelection.GridRowIndex + cellInSelection.RowSpan);

			if (cellInSelection.RowSpan > 1)  //Consider row span a factor
			{
				var copyGridColumnIndex = cellInSelection.GridColumnIndex;
				for (var spanVal = 0; spanVal < cellInSelection.ColumnSpan; spanVal++) //loop through the column span
				{
					NeighbourCellInfoCollection.Where(cellBottom => cellBottom.Row == getBottomRowIndex && cellBottom.Column == copyGridColumnIndex).ToList().ForEach(cellBottom =>
					{
						var IsInSelection = false;
						selectedtable.Where(cellToFind => cellToFind == cellBottom.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
						// For a row-spanning cell, only neighbours that end within this cell's
						// columns are changed. Example: selected cell at column 2 with span 2,
						// neighbour at column 3 with span 1: 1 + 3 − 2 = 2 ≤ 2, so it is updated;
						// with span 2 it gives 3 and is skipped.
						if (!IsInSelection && ((cellBottom.Cell.ColumnSpan + cellBottom.Cell.GridColumnIndex) - cellInSelection.GridColumnIndex) <= cellInSelection.ColumnSpan)
						{
							cellBottom.Cell.Borders = new TableCellBorders(cellBottom.Cell.Borders.Left, borderStyle, cellBottom.Cell.Borders.Right, cellBottom.Cell.Borders.Bottom);
						}
					});
					copyGridColumnIndex++;  //Check with next column
				}
			}
			else
			{
				for (var spanVal = 0; spanVal < cellInSelection.ColumnSpan; spanVal++)
				{
					NeighbourCellInfoCollection.Where(cellBottom => cellBottom.Row == getBottomRowIndex && cellBottom.Column == (cellInSelection.GridColumnIndex + spanVal)).ToList().ForEach(cellBottom =>
					{
						var IsInSelection = false;
						selectedtable.Where(cellToFind => cellToFind == cellBottom.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
						// Neighbours starting left of this cell, which extend past its left edge,
						// are not changed.
						if (!IsInSelection && cellBottom.Cell.GridColumnIndex >= cellInSelection.GridColumnIndex)
						{
							cellBottom.Cell.Borders = new TableCellBorders(cellBottom.Cell.Borders.Left, borderStyle, cellBottom.Cell.Borders.Right, cellBottom.Cell.Borders.Bottom);
						}
					});
				}
			}
		}

		/// <summary>
		/// Copies the border onto the bottom side of unselected cells in the row above. Because map
		/// entries for spanned rows point to their cell, a cell that starts higher but spans down
		/// into that row is found. Under a column-spanning cell, only neighbours no wider than it
		/// are changed.
		/// </summary>
		private void ApplyStyleToTopNeighbourCell(List<TableCell> listOfTableCells, TableCell cellInSelection, Border borderStyle)
		{
			var getTopRowIndex = (cellInSelection.GridRowIndex - 1);
			if (cellInSelection.ColumnSpan > 1)  //Consider column span a factor
			{
				var copyGridColumnIndex = cellInSelection.GridColumnIndex;
				for (var spanVal = 0; spanVal < cellInSelection.ColumnSpan; spanVal++) //loop through the column span
				{
					NeighbourCellInfoCollection.Where(cellTop => cellTop.Row == getTopRowIndex && cellTop.Column == copyGridColumnIndex).ToList().ForEach(cellTop =>
					{
						var IsInSelection = false;
						listOfTableCells.Where(cellToFind => cellToFind == cellTop.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
						if (!IsInSelection && cellTop.Cell.ColumnSpan <= cellInSelection.ColumnSpan)
						{
							cellTop.Cell.Borders = new TableCellBorders(cellTop.Cell.Borders.Left, cellTop.Cell.Borders.Top, cellTop.Cell.Borders.Right, borderStyle);
						}
					});
					copyGridColumnIndex++;
				}
			}
			else
			{
				NeighbourCellInfoCollection.Where(cellTop => cellTop.Row == getTopRowIndex && cellTop.Column == cellInSelection.GridColumnIndex).ToList().ForEach(cellTop =>
				{
					var IsInSelection = false;
					listOfTableCells.Where(cellToFind => cellToFind == cellTop.Cell).ToList().ForEach(cellToFind => { IsInSelection = true; });
					if (!IsInSelection)
					{
						cellTop.Cell.Borders = new TableCellBorders(cellTop.Cell.Borders.Left, cellTop.Cell.Borders.Top, cellTop.Cell.Borders.Right, borderStyle);
					}
				});
			}
		}

		/// <summary>
		/// Sets the right border on selected cells that cover the given column in any row. Cells
		/// that start further left but span into the column are included through their map entries.
		/// </summary>
		private void ProcessRight(List<TableCell> selectedTable, int indexToProcess, Telerik.Windows.Documents.Model.BorderStyle borderStyle)
		{
			var right = NeighbourCellInfoCollection.Where(cells => cells.Column == indexToProcess);
			if (right != null)
			{
				Border rightBorder = new Border(borderStyle, Settings.LineColour);
				foreach (var cellInfo in right)
				{
					var fetchedCell = cellInfo.Cell;
					selectedTable.Where(cell => cell == fetchedCell).ToList().ForEach(cell => { cell.Borders = new TableCellBorders(cell.Borders.Left, cell.Borders.Top, rightBorder, cell.Borders.Bottom); });
				}
			}
		}

		/// <summary>
		/// Sets the left border on selected cells that cover the given column, found through the
		/// grid map in any row.
		/// </summary>
		private void ProcessLeft(List<TableCell> selectedTable, int indexToProcess, Telerik.Windows.Documents.Model.BorderStyle borderStyle)
		{
			var left = NeighbourCellInfoCollection.Where(cells => cells.Column == indexToProcess);
			if (left != null)
			{
				Border leftBorder = new Border(borderStyle, Settings.LineColour);
				foreach (var cellInfo in left)
				{
					var fetchedCell = cellInfo.Cell;
					selectedTable.Where(cell => cell == fetchedCell).ToList().ForEach(cell => { cell.Borders = new TableCellBorders(leftBorder, cell.Borders.Top, cell.Borders.Right, cell.Borders.Bottom); });
				}
			}
		}

		/*
		 1. Select a single cell 
		 2. Get row count and column counts 
		 3. if selected starting row == 1, apply border
		 4. if selected starting row > 1, get the top cell from neighbors, if not mentioned apply border, 
		 5. apply border to top cell selected, begin with row span

		 */

		private void ProcessTop(List<TableCell> selectedTable, int indexToProcess, Telerik.Windows.Documents.Model.BorderStyle borderStyle)
		{
			// indexToProcess is not read. Every selected cell whose slot above holds no selected
			// cell gets the top line, including cells in row 0, where there is no entry above.
			selectedTable.ForEach(cell =>
			{
				int rowindex = (cell.GridRowIndex - 1);
				int colindex = cell.GridColumnIndex;
				var topCell = NeighbourCellInfoCollection.Where(cellinfo => cellinfo.Row == rowindex && cellinfo.Column == colindex);
				bool topCellIsInSelectionRange = false;
				Border topBorder = new Border(borderStyle, Settings.LineColour);
				// The flag takes the result from the last entry found, so with one entry per slot
				// it reflects the single cell directly above.
				topCell.ToList().ForEach(topcell => { topCellIsInSelectionRange = selectedTable.Contains(topcell.Cell); });
				if (!topCellIsInSelectionRange)
				{
					cell.Borders = new TableCellBorders(cell.Borders.Left, topBorder, cell.Borders.Right, cell.Borders.Bottom);
				}
			});
		}

		/// <summary>
		/// Sets the bottom border on selected cells that cover the given row. Example: with last
		/// row 3, a selected cell at row 2 with RowSpan 2 has a map entry at row 3 and gets the
		/// line.
		/// </summary>
		private void ProcessBottom(List<TableCell> selectedTable, int indexToProcess, Border borderStyle)
		{
			var bottom = NeighbourCellInfoCollection.Where(cells => cells.Row == indexToProcess);
			if (bottom != null)
			{
				foreach (var cellInfo in bottom)
				{
					var fetchedCell = cellInfo.Cell;
					selectedTable.Where(cell => cell == fetchedCell).ToList().ForEach(cell => { cell.Borders = new TableCellBorders(cell.Borders.Left, cell.Borders.Top, cell.Borders.Right, borderStyle); });
				}
			}
		}
	}
}
