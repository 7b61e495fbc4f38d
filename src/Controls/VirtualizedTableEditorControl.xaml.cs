/*
 * Splits a table definition's cells into three virtualized panes (row headers, column headers and
 * data cells), sizes rows and columns from measured label text, and keeps the panes' scroll
 * viewers in step. When the DataContext becomes a TableEditorViewModel, RegenerateTable sorts the
 * cells by ColumnOffset and RowOffset and fills the view model's RowHeights and ColumnWidths
 * through GenerateSizeCaches. It then adds a TableVirtualChild per cell plus placeholder children,
 * and sets the scroll viewers' and splitters' sizes from those caches. Scroll handlers copy
 * offsets between the cell pane and the two header panes. Two splitters resize the row-header
 * width and column-header height by mouse drag, and selection changes are passed to the view model
 * through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using log4net;
using Controls.VirtualCanvas;
using Data;
using Data.Interfaces;
using Services;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using GalveRia;

namespace Controls
{
	public partial class VirtualizedTableEditorControl
	{
		/// <summary>
		/// Offsets and viewport sizes are doubles, so differences below 0.01 count as equal in the
		/// scroll handlers.
		/// </summary>
		private const double Tolerance = 0.01;
		private const double RowHeight = 28;
		private const double MaxColumnWidth = 150;
		private const double Mincolumnwidth = 33;
		private const double BorderPadding = 3;
		/// <summary>
		/// A column-header label shorter than this is given a fixed row height instead of being
		/// measured; see GetRowHeaderHeight.
		/// </summary>
		private const int CharactersPerColumn = 22;
		
		/// <summary>
		/// Drag state per splitter: the flag is set on mouse down and cleared on mouse up, and the
		/// start point is moved on every mouse move, so each move applies only the delta since the
		/// previous one.
		/// </summary>
		private bool _horizontalSplitterResizing;
		private Point _horizontalSplitterResizeStart;
		private bool _verticalSplitterResizing;
		private Point _verticalSplitterResizeStart;

		private TableEditorViewModel _vm;

		private readonly Dictionary<string, SolidColorBrush> _solidColorBrushCache;
		/// <summary>
		/// Refilled on every RegenerateTable. A typed dimension header in the column-header rows
		/// lands in both _columnHeaders and _cells.
		/// </summary>
		private readonly ICollection<ITableCellData> _rowHeaders = new List<ITableCellData>();
		private readonly ICollection<ITableCellData> _columnHeaders = new List<ITableCellData>();
		private readonly ICollection<ITableCellData> _cells = new List<ITableCellData>();
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ICellToolTipProvider _cellToolTipProvider;
		private static readonly ILog Log = LogManager.GetLogger(typeof (VirtualizedTableEditorControl));
		public VirtualizedTableEditorControl()
		{
			InitializeComponent();

			MouseLeftButtonUp += MouseLeftButtonUpHandler;

			// Adds the thickness of the cell pane's vertical and horizontal scroll bars to the
			// header extents, so the header panes can scroll to the same end offset as the cell
			// pane.
			ColumnHeadersContentContainer.Margin = new Thickness(0, 0, SystemParameters.VerticalScrollBarWidth, 0);
			RowHeadersContentContainer.Margin = new Thickness(0, 0, 0, SystemParameters.HorizontalScrollBarHeight);

			// Links each virtual container to its ScrollViewer so scroll requests and extent
			// changes pass between them.
			ColumnHeadersContentContainer.ScrollOwner = ColumnHeadersScroll;
			RowHeadersContentContainer.ScrollOwner = RowHeadersScroll;
			CellsContentContainer.ScrollOwner = CellsScroll;

			_solidColorBrushCache = new Dictionary<string, SolidColorBrush>();

			// Both services come from the global service locator, so it must be configured before
			// this control is constructed.
			_currentDocumentService = CommonServiceLocator.ServiceLocator.Current.GetInstance<ICurrentDocumentService>();
			_cellToolTipProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<ICellToolTipProvider>();
		} 

		/// <summary>
		/// Guards RegenerateTable against re-entry and stops HorizontalSplitter_IsVisibleChanged
		/// from acting during a rebuild.
		/// </summary>
		private bool IsGeneratingTable { get; set; }

		private void Cells_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// ScrollChanged bubbles, so events whose viewport size differs from CellsScroll's,
			// such as ones from a scroll viewer nested in a cell, do not move the headers;
			// e.Handled stops further bubbling.
			if(Math.Abs(e.ViewportHeight - CellsScroll.ViewportHeight) < Tolerance
			   && Math.Abs(e.ViewportWidth - CellsScroll.ViewportWidth) < Tolerance)
			{
				ColumnHeadersScroll.ScrollToHorizontalOffset(e.HorizontalOffset);
				RowHeadersScroll.ScrollToVerticalOffset(e.VerticalOffset);
			}
			e.Handled = true;
		}

		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Detaching from the previous view model first stops a replaced model from rebuilding
			// this control. A DataContext that is not a TableEditorViewModel leaves the panes as
			// they are.
			if(_vm != null)
			{
				_vm.RefreshTableLayout -= vm_RefreshTableLayout;
				_vm.SelectCell -= vm_SelectCell;
			}

			_vm = DataContext as TableEditorViewModel;
			if(_vm != null)
			{
				_vm.RefreshTableLayout += vm_RefreshTableLayout;
				_vm.SelectCell += vm_SelectCell;
				RegenerateTable();
			}
		}

		private void vm_SelectCell(object sender, SelectCellEventArgs e)
		{
			SelectCells(e.AnchorIds, e.ScrollToCells);
		}

		/// <summary>
		/// Scrolls to the smallest X and smallest Y among the matched children, the top-left of
		/// their bounding box; for children at (120, 56) and (40, 84) it scrolls to (40, 56). With
		/// no match nothing scrolls, but the selection still changes.
		/// </summary>
		private void SelectCells(List<string> anchorIds, bool scrollToCells)
		{
			var selectedCells = CellsContentContainer.VirtualChildren.Where(cell => anchorIds.Contains(cell.UniqueId)).ToList();
			var yOffsets = selectedCells.Select(cell => cell.Bounds.Y).ToList();
			var xOffsets = selectedCells.Select(cell => cell.Bounds.X).ToList();
			
			if(scrollToCells)
			{
				if(xOffsets.Any())
				{
					var minimalOffset = xOffsets.Min();
					CellsScroll.ScrollToHorizontalOffset(minimalOffset);
				}

				if(yOffsets.Any())
				{
					var minimalOffset = yOffsets.Min();
					CellsScroll.ScrollToVerticalOffset(minimalOffset);
				}
			}

			// scrolling needs to happen first, then selection changed to avoid flicking in/out of edit mode
			Dispatcher.BeginInvoke(() => _vm.ChangeSelection(anchorIds));
		}

		/// <summary>
		/// The clear is queued after current input handling, and _vm is checked because a click can
		/// arrive before any view model is attached.
		/// </summary>
		private void MouseLeftButtonUpHandler(object o, MouseButtonEventArgs e)
		{
			// click happens, but mouse up may or may not happen on cell, ensure we clear the selection when we didn't hit one
			Dispatcher.BeginInvoke(() => { if(_vm != null) _vm.ChangeSelection(new List<string>());});
			e.Handled = true;
		}

		private void vm_RefreshTableLayout(object sender, EventArgs e)
		{
			RegenerateTable();
		}

		private void RegenerateTable()
		{
			// Needs a non-null _vm; both callers run only while one is attached.
			if(IsGeneratingTable) return;

			IsGeneratingTable = true;

			controlBorder.Visibility = Visibility.Hidden;
			_rowHeaders.Clear();
			_columnHeaders.Clear();
			_cells.Clear();
			RowHeadersContentContainer.ClearVirtualChildren();
			ColumnHeadersContentContainer.ClearVirtualChildren();
			CellsContentContainer.ClearVirtualChildren();

			// With ColumnOffset 2 and RowOffset 3, a cell at (1, 4) is a row header, (5, 0) a
			// column header and (5, 4) a data cell when IsDataPoint. Because && binds tighter than
			// ||, a typed dimension header goes to the cell pane wherever it sits.
			foreach(var cell in _vm.Definition.CellData)
			{
				if(cell.X < _vm.Definition.ColumnOffset
					&& cell.Y >= _vm.Definition.RowOffset
					&& !cell.IsTypedDimensionHeader)
				{
					_rowHeaders.Add(cell);
				}
				if(cell.X >= _vm.Definition.ColumnOffset
					&& cell.Y < _vm.Definition.RowOffset)
				{
					_columnHeaders.Add(cell);
				}
				if(cell.X >= _vm.Definition.ColumnOffset
					&& cell.Y >= _vm.Definition.RowOffset
					&& cell.IsDataPoint
					|| cell.IsTypedDimensionHeader)
				{
					_cells.Add(cell);
				}
			}

			// Must run before the sizing steps below, which read ColumnWidths and RowHeights.
			GenerateSizeCaches(RowHeight,MaxColumnWidth);

			foreach(var cell in _rowHeaders)
			{
				RowHeadersContentContainer.AddVirtualChild(new TableVirtualChild(cell, 
																				 null, 
																				 MaxColumnWidth,
																				 Mincolumnwidth, 
																				 TableVirtualChildType.RowHeader,
																				 _vm, 
																				 _currentDocumentService, 
																				 _cellToolTipProvider));
			}
			foreach(var cell in _columnHeaders)
			{
				ColumnHeadersContentContainer.AddVirtualChild(new TableVirtualChild(cell, 
																					null, 
																					MaxColumnWidth,
																					Mincolumnwidth, 
																					TableVirtualChildType.ColumnHeader, 
																					_vm,
																					_currentDocumentService,
																					_cellToolTipProvider));
			}
			foreach(var cell in _cells)
			{
				// Only data-pane children get document cell data, looked up by the view model's
				// reference id; header children receive null.
				var cellData =
					_currentDocumentService.CurrentDocument.TableCells.GetCellByCellData(_vm.Reference.ReferenceId,
					                                                                     cell);
				var child = new TableVirtualChild(cell, 
															 cellData,
															 MaxColumnWidth,
															 Mincolumnwidth,
															 cell.IsDataPoint ? TableVirtualChildType.Datapoint : TableVirtualChildType.RowHeader, // Handle Typed Case where potentially the leftwidth cell is required.
															 _vm,
															 _currentDocumentService,
															 _cellToolTipProvider);

				CellsContentContainer.AddVirtualChild(child);
			}

			// When the last column holds no cell, a placeholder at the last column and row still
			// gives the cell pane a child at its bottom-right position.
			if(_cells.Count > 1 && !_cells.ToList().Where(cell => cell.X == _vm.Definition.Columns - 1).Any())
			{
				var lastColumCell = new TableVirtualChild(new TableCellData
				                                          	{
				                                          		X = _vm.Definition.Columns - 1,
				                                          		Y = _vm.Definition.Rows - 1,
				                                          		ColSpan = 1,
				                                          		RowSpan = 1
				                                          	}, null,
				                                          MaxColumnWidth,
				                                          Mincolumnwidth,
				                                          TableVirtualChildType.Placeholder,
				                                          _vm,
				                                          _currentDocumentService,
				                                          _cellToolTipProvider);

				CellsContentContainer.AddVirtualChild(lastColumCell);
			}

			// Spacer element
			// Needed so splitter jumps back on drag beyond limits
			var spacerCellsCell = new TableVirtualChild(new TableCellData
				{
					X = 0,
					Y = _vm.Definition.Rows-1,
					ColSpan = 1,
					RowSpan = 1
				}, 
				null,
				MaxColumnWidth,
				Mincolumnwidth, 
				TableVirtualChildType.Placeholder, 
				_vm,
				_currentDocumentService,
				_cellToolTipProvider);

			CellsContentContainer.AddVirtualChild(spacerCellsCell);

            // The row-header and column-header panes get matching placeholders at the last row and
            // last column, so each pane's children also reach the full row and column count.
            var spacerRowHeaderCell = new TableVirtualChild(new TableCellData
            {
                X = 0,
                Y = _vm.Definition.Rows - 1,
                ColSpan = 1,
                RowSpan = 1
            },
                null,
                MaxColumnWidth,
                Mincolumnwidth,
                TableVirtualChildType.Placeholder,
                _vm,
                _currentDocumentService,
                _cellToolTipProvider);

            RowHeadersContentContainer.AddVirtualChild(spacerRowHeaderCell);

            var spacerColumnHeaderCell = new TableVirtualChild(new TableCellData
			{
				X = _vm.Definition.Columns - 1,
				Y = 0,
				ColSpan = 1,
				RowSpan = 1
			},
				null,
				MaxColumnWidth,
				Mincolumnwidth,
				TableVirtualChildType.Placeholder,
				_vm,
				_currentDocumentService,
				_cellToolTipProvider);

            ColumnHeadersContentContainer.AddVirtualChild(spacerColumnHeaderCell);

			// Assign Row Header Sizes
			// Horizontal Splitter visibility handled here since RowHeadersScroll width watchers cannot be shared between TableViewer Instances.
			if (_vm.Definition.IsTypedDimensional && !_vm.Definition.IsTypedSheet)
			{
				RowHeadersScroll.MinWidth = 0;
				RowHeadersScroll.Width = 0;
			}
			else
			{
				// Header columns of 120 and 90 give width and MaxWidth 211 and MinWidth 150. An
				// 80-wide header keeps MinWidth 80.
				RowHeadersScroll.Width = RowHeadersScroll.MaxWidth = GetRowHeadersWidth();
				RowHeadersScroll.MinWidth = RowHeadersScroll.Width > MaxColumnWidth ? MaxColumnWidth : RowHeadersScroll.Width;
			}
			
			// Assign Row Header Details
			// If we don't have the exact height, the scrollbar will not appear and the column header won't update consistently.  	
			RowHeadersScroll.MaxHeight = GetRowHeadersHeight() + SystemParameters.HorizontalScrollBarHeight;
			RowHeadersScroll.ScrollToLeftEnd();

			// Assign Column Header Details
			VerticalSplitter.Width = GetCellsWidth();
			HorizontalSplitter.Height = GetRowHeadersHeight();
			ColumnHeadersScroll.MaxWidth = GetCellsWidth() + SystemParameters.VerticalScrollBarWidth;
			// The header pane starts at the full height of the header rows and can be dragged down
			// to one row (RowHeight).
			ColumnHeadersScroll.MaxHeight = ColumnHeadersScroll.Height = GetColumnHeadersHeight();
			ColumnHeadersScroll.MinHeight = RowHeight;

			// Assign Cells sizes
			CellsScroll.MaxWidth = GetCellsWidth();
			CellsScroll.MaxWidth += SystemParameters.VerticalScrollBarWidth;
			CellsScroll.MaxHeight = GetRowHeadersHeight();
			CellsScroll.MaxHeight += SystemParameters.HorizontalScrollBarHeight;

			// Scroll positions are reset while the border is collapsed. ScrollToBottom keeps the
			// lowest header row, the one next to the data, in view when the header pane is shorter
			// than its content.
			controlBorder.Visibility = Visibility.Collapsed;
			CellsScroll.ScrollToHome();
			ColumnHeadersScroll.ScrollToLeftEnd();
			ColumnHeadersScroll.ScrollToBottom();
			controlBorder.Visibility = Visibility.Visible;
			IsGeneratingTable = false;
		}

		/// <summary>
		/// Sums widths of columns ColumnOffset to Columns - 1; with offset 1 and widths 40, 60, 70
		/// this gives 130.
		/// </summary>
		private double GetCellsWidth()
		{
			double width = 0;
			for(var i = 0; i < _vm.Definition.Columns; i++)
			{
				if(i >= _vm.Definition.ColumnOffset)
				{
					width += _vm.ColumnWidths[i];
				}
			}
			return width;
		}

		/// <summary>
		/// Sums widths of columns 0 to ColumnOffset - 1 plus one; with ColumnOffset 0 it returns 1.
		/// </summary>
		private double GetRowHeadersWidth()
		{
			double width = 0;
			for(var i = 0; i < _vm.Definition.ColumnOffset; i++)
			{
				width += _vm.ColumnWidths[i];
			}
			width++; // Allow for border
			return width;
		}

		/// <summary>
		/// Every column starts at Mincolumnwidth and every row at -1, so any measured height
		/// replaces the start value. A row in which no cell starts keeps -1, and that value enters
		/// the height sums below. Each cell raises the height of its first row only, so a row span
		/// adds nothing to later rows.
		/// </summary>
		private void GenerateSizeCaches(double rowHeight, double columnWidth)
		{
			_vm.RowHeights.Clear();
			_vm.ColumnWidths.Clear();

			var cells = _vm.Definition.CellData;

			for(var i = 0; i < _vm.Definition.Columns; i++)
			{
				_vm.ColumnWidths.Add(i, Mincolumnwidth);
			}
			for(var i = 0; i < _vm.Definition.Rows; i++)
			{
				_vm.RowHeights.Add(i, -1);
			}

			foreach(var cell in cells)
			{
				var size = GetRowHeaderHeight(cell, columnWidth, rowHeight);

				_vm.RowHeights[cell.Y] = Math.Max(_vm.RowHeights[cell.Y], size.Height);
				if(cell.ColSpan == 1)
				{
					// Single-column cells add BorderPadding to their measured width; a 120-wide
					// label makes its column at least 123.
					_vm.ColumnWidths[cell.X] = Math.Max(_vm.ColumnWidths[cell.X], size.Width + BorderPadding);
				}
				else
				{
					// A spanning cell shares its width plus padding evenly; width 150 over two
					// columns gives (150 + 6) / 2 = 78 per column, applied only where larger than
					// the current width.
					var newWidth = (size.Width + BorderPadding * cell.ColSpan) / cell.ColSpan;
					for(var i = cell.X; i < cell.X + cell.ColSpan; i++)
					{
						_vm.ColumnWidths[i] = Math.Max(_vm.ColumnWidths[i], newWidth);
					}
				}
			}
		}

		/// <summary>
		/// Returns the size a cell needs. Data points and typed headers take the bounds as they are
		/// (RowHeight by MaxColumnWidth). Cells in the row-header area measure each label. Cells in
		/// the column-header area use fixed sizes for short labels and measured heights otherwise.
		/// </summary>
		private Size GetRowHeaderHeight(ITableCellData cellData, double boundsWidth, double boundsHeight)
		{
			double cellHeight = 0;
			double cellWidth = 0;

			if(!cellData.IsDataPoint && !cellData.IsTypedDimensionHeader) // Size for datacell will be one
			{
				if(cellData.Y >= _vm.Definition.RowOffset)
				{
					foreach(var label in cellData.Labels)
					{
						// DesiredSize includes the 5-unit margin on each side, so every measured
						// label adds 10 to both height and width.
						var textBlock = new TextBlock
							{
								Text = label,
								TextWrapping = TextWrapping.NoWrap,
								Margin = new Thickness(5),
								TextTrimming = TextTrimming.CharacterEllipsis,
								ToolTip = label
							};
						textBlock.Measure(new Size(boundsWidth*cellData.ColSpan, 4000));
						// Labels stack, so both height and width are sums; two labels measuring 60
						// and 40 wide give width 100.
						cellHeight += textBlock.DesiredSize.Height;
						cellWidth += textBlock.DesiredSize.Width;

					}
				}
				else
				{
					// For example, a single label of 10 characters with ColSpan 2 gets height 28
					// and width 300 without measuring.
					if(cellData.RowSpan > 1 && cellData.Labels.All(label => label.Length < CharactersPerColumn)
						||(cellData.ColSpan >= 1 && cellData.Labels.Count == 1 && cellData.Labels.All(label => label.Length < CharactersPerColumn)))
					{
						cellHeight = boundsHeight * cellData.Labels.Count;
						cellWidth = boundsWidth * cellData.ColSpan;
					}
					else
					{
						// The height cap applies only with several labels or a row span and no
						// label over 22 characters. A label of exactly 22 characters fails the
						// short test above but does not remove the cap. Three short labels with
						// RowSpan 1 cap at 28 * 3 = 84.
						var maxheight =  (cellData.Labels.Count != 1 || cellData.RowSpan != 1)
							&& !cellData.Labels.Any(label => label.Length > CharactersPerColumn)
							? boundsHeight * Math.Max(cellData.Labels.Count, cellData.RowSpan)
							: double.PositiveInfinity;

						foreach(var label in cellData.Labels)
						{
							var textBlock = new TextBlock
							{
								Text = label,
								TextWrapping = TextWrapping.NoWrap,
								TextTrimming = TextTrimming.CharacterEllipsis,
								Margin = new Thickness(5, 5, 5, 5),
								ToolTip = label
							};
							textBlock.Measure(new Size(boundsWidth * cellData.ColSpan, maxheight));
							cellHeight += textBlock.DesiredSize.Height;

						}
						cellWidth = boundsWidth * cellData.ColSpan;
					}
				}
			}
			else
			{
				cellHeight = boundsHeight;
				cellWidth = boundsWidth;
			}
			
			return new Size{Height = cellHeight, Width = cellWidth};
		}

		private double GetRowHeadersHeight()
		{
			// Sums heights of the data rows (RowOffset onward) plus 2; this is also the horizontal
			// splitter height and the cell pane's content height.
			return _vm.RowHeights.Where(rh => rh.Key >= _vm.Definition.RowOffset).Sum(rh => rh.Value) + 2;
		}

		private double GetColumnHeadersHeight()
		{
			// Sums heights of the header rows above RowOffset plus 1.
			return _vm.RowHeights.Where(rh => rh.Key < _vm.Definition.RowOffset).Sum(rh => rh.Value) + 1;
		}

		private void HorizontalSplitter_MouseEnter(object sender, MouseEventArgs e)
		{
			// Mouse.OverrideCursor applies to the whole application until reset, which the
			// MouseLeave handler does.
			Mouse.OverrideCursor = Cursors.SizeWE;
			Mouse.UpdateCursor();
			e.Handled = true;
		}

		private void HorizontalSplitter_MouseLeave(object sender, MouseEventArgs e)
		{
			Mouse.OverrideCursor = null;
			Mouse.UpdateCursor();
			e.Handled = true;
		}

		private void HorizontalSplitter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if(!_horizontalSplitterResizing)
			{
				// Capturing the mouse keeps move and up events coming to the splitter when the
				// pointer leaves it during a drag. Positions are taken relative to controlBorder.
				HorizontalSplitter.CaptureMouse();
				_horizontalSplitterResizing = true;
				_horizontalSplitterResizeStart = e.GetPosition(controlBorder);
				Log.DebugFormat("Splitter drag started - position {0}", _horizontalSplitterResizeStart);
			}
			e.Handled = true;
		}

		private void HorizontalSplitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			_horizontalSplitterResizing = false;
			HorizontalSplitter.ReleaseMouseCapture();

			// Clearing the start point means the next drag always begins from its own mouse-down
			// position.
			_horizontalSplitterResizeStart = new Point();

			e.Handled = true;
		}

		private void HorizontalSplitter_MouseMove(object sender, MouseEventArgs e)
		{
			if(_horizontalSplitterResizing)
			{
				var resizePoint = e.GetPosition(controlBorder);
				var deltaX = resizePoint.X - _horizontalSplitterResizeStart.X;
				Log.DebugFormat("Moving mouse - deltaX : {0}, Row header width : {1}", deltaX, RowHeadersScroll.ActualWidth);
				// Clamped below at MinWidth only. From ActualWidth 200, a move of 15 left gives
				// 185 if that is not below MinWidth. ScrollToRightEnd keeps the header column next
				// to the data in view.
				if(RowHeadersScroll.ActualWidth + deltaX >= RowHeadersScroll.MinWidth)
				{
					RowHeadersScroll.Width = RowHeadersScroll.ActualWidth + deltaX;
					Log.DebugFormat("Limits check : Add to width : {0}", RowHeadersScroll.ActualWidth);
				}
				else
				{
					RowHeadersScroll.Width = RowHeadersScroll.MinWidth;
					Log.DebugFormat("Limits check : Set to MinWidth : {0}", RowHeadersScroll.ActualWidth);
				}
				_horizontalSplitterResizeStart = resizePoint;
				RowHeadersScroll.ScrollToRightEnd();
			}
			e.Handled = true;
		}
//Vertical Splitter logic
		private void VerticalSplitter_MouseEnter(object sender, MouseEventArgs e)
		{
			Mouse.OverrideCursor = Cursors.SizeNS;
			Mouse.UpdateCursor();
			e.Handled = true;
		}

		private void VerticalSplitter_MouseLeave(object sender, MouseEventArgs e)
		{
			Mouse.OverrideCursor = null;
			Mouse.UpdateCursor();
			e.Handled = true;
		}

		private void VerticalSplitter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if(!_verticalSplitterResizing)
			{
				VerticalSplitter.CaptureMouse();
				_verticalSplitterResizing = true;
				_verticalSplitterResizeStart = e.GetPosition(controlBorder);
				Log.DebugFormat("Splitter drag started - position {0}", _verticalSplitterResizeStart);
			}
			e.Handled = true;
		}

		private void VerticalSplitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			_verticalSplitterResizing = false;
			VerticalSplitter.ReleaseMouseCapture();

			_verticalSplitterResizeStart = new Point();

			e.Handled = true;
		}

		/// <summary>
		/// Same incremental drag as the horizontal splitter, applied to the column-header height
		/// with RowHeight as the lower limit. ScrollToBottom keeps the lowest header row visible.
		/// </summary>
		private void VerticalSplitter_MouseMove(object sender, MouseEventArgs e)
		{
			if(_verticalSplitterResizing)
			{
				var resizePoint = e.GetPosition(controlBorder);
				var deltaY = resizePoint.Y - _verticalSplitterResizeStart.Y;
				Log.DebugFormat("Moving mouse - deltaX : {0}, Column header height : {1}", deltaY, ColumnHeadersScroll.ActualHeight);
				if(ColumnHeadersScroll.ActualHeight + deltaY >= ColumnHeadersScroll.MinHeight)
				{
					ColumnHeadersScroll.Height = ColumnHeadersScroll.ActualHeight + deltaY;
					Log.DebugFormat("Limits check : Add to height : {0}", ColumnHeadersScroll.ActualHeight);
				}
				else
				{
					ColumnHeadersScroll.Height = ColumnHeadersScroll.MinHeight;
					Log.DebugFormat("Limits check : Set to MinHeight : {0}", ColumnHeadersScroll.ActualHeight);
				}
				_verticalSplitterResizeStart = resizePoint;
				ColumnHeadersScroll.ScrollToBottom();
			}
			e.Handled = true;
		}

		private void RowHeadersScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Pushes the header offset to the cell pane, then sets the header from the cell pane's
			// offset so both use the cell pane's value. Once they agree within Tolerance, no
			// further scroll is issued and the exchange stops.
			if(Math.Abs(RowHeadersScroll.VerticalOffset - CellsScroll.VerticalOffset) > Tolerance)
			{
				CellsScroll.ScrollToVerticalOffset(RowHeadersScroll.VerticalOffset);
				RowHeadersScroll.ScrollToVerticalOffset(CellsScroll.VerticalOffset);
			}
			e.Handled = true;
		}

		private void ColumnHeadersScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if(Math.Abs(ColumnHeadersScroll.HorizontalOffset - CellsScroll.HorizontalOffset) > Tolerance)
			{
				CellsScroll.ScrollToHorizontalOffset(ColumnHeadersScroll.HorizontalOffset);
				ColumnHeadersScroll.ScrollToHorizontalOffset(CellsScroll.HorizontalOffset);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Subscribes a handler that detaches itself, so each call acts on at most one later
		/// visibility change.
		/// </summary>
		internal void EnsureSplitterVisible()
		{
			HorizontalSplitter.IsVisibleChanged += HorizontalSplitter_IsVisibleChanged;
		}

		private void HorizontalSplitter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only when the splitter becomes hidden outside a rebuild on a non-typed table is the
			// row-header pane reset to MaxColumnWidth and the layout invalidated. The handler
			// detaches on any change, including ones that do nothing.
			if(!IsGeneratingTable && !HorizontalSplitter.IsVisible && _vm != null && !_vm.Definition.IsTypedDimensional)
			{
				RowHeadersScroll.Width = MaxColumnWidth;

				InvalidateMeasure();
				InvalidateArrange();
				InvalidateVisual();
			}
			HorizontalSplitter.IsVisibleChanged -= HorizontalSplitter_IsVisibleChanged;
		}
	}
}
