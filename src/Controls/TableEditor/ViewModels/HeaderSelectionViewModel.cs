/*
 * Handles clicks on row, column and typed-dimension headers. Both commands update the header
 * collections first and then the data cells under the clicked header. SelectHeaderCommand replaces
 * the current selection, while AddHeaderToSelectionCommand adds to it. The header kind is found by
 * casting the parameter, so null or any other type selects nothing, although SelectHeaderCommand
 * still clears the data-cell selection.
 */
using System.Linq;
using System.Windows.Input;
using Controls.TableEditor.Infrastructure;
using Controls.TableEditor.Interfaces;
using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;
using GalaSoft.MvvmLight.Command;
using Common.ViewModelInfrastructure;

namespace Controls.TableEditor.ViewModels
{
	internal sealed class HeaderSelectionViewModel : ViewModel
	{
		private readonly HeaderCollectionViewModel _columnHeaderCollection;
		private readonly HeaderCollectionViewModel _rowHeaderCollection;
		private readonly TypedDimensionHeaderCollectionViewModel _typedDimensionHeaderCollection;
		private readonly DataCellCollectionViewModel _dataCellCollection;

		public HeaderSelectionViewModel(HeaderCollectionViewModel columnHeaderCollection, HeaderCollectionViewModel rowHeaderCollection,
			TypedDimensionHeaderCollectionViewModel typedDimensionHeaderCollection, DataCellCollectionViewModel dataCellCollection)
		{
			_columnHeaderCollection = columnHeaderCollection;
			_rowHeaderCollection = rowHeaderCollection;
			_typedDimensionHeaderCollection = typedDimensionHeaderCollection;
			_dataCellCollection = dataCellCollection;

			InitializeCommands();
		}

		private void InitializeCommands()
		{
			// No CanExecute delegate is given, so both commands can always execute.
			SelectHeaderCommand = new RelayCommand<ISelectableCell>(this.DoSelectHeader);
			AddHeaderToSelectionCommand = new RelayCommand<ISelectableCell>(this.DoAddHeaderToSelection);
		}

		public ICommand SelectHeaderCommand { get; private set; }
		public ICommand AddHeaderToSelectionCommand { get; private set; }

		private void DoSelectHeader(ISelectableCell parameter)
		{
			// Passing true clears the existing header and data-cell selections before the clicked
			// header's own selection is applied.
			SelectColumnsOrRows(parameter, true);
			SelectCells(parameter, true);
		}

		private void DoAddHeaderToSelection(ISelectableCell parameter)
		{
			SelectColumnsOrRows(parameter);
			SelectCells(parameter);
		}

		private void SelectColumnsOrRows(ISelectableCell selectedHeader, bool clearSelection = false)
		{
			var selectedColumn = selectedHeader as ColumnHeaderViewModel;
			var selectedRow = selectedHeader as RowHeaderViewModel;
			var selectedTypedDimensionHeader = selectedHeader as TypedDimensionHeaderViewModel;

			if (selectedColumn != null)
			{
				SelectColumns(selectedColumn, clearSelection);
			}

			if (selectedRow != null)
			{
				SelectRows(selectedRow, clearSelection);
			}

			if (selectedTypedDimensionHeader != null)
			{
				SelectTypedDimensionHeaders(selectedTypedDimensionHeader, clearSelection);
			}
		}

		private void SelectColumns(ColumnHeaderViewModel selectedColumn, bool clearSelection)
		{
			// Only a replacing select clears, and for a column it clears all three header
			// collections.
			if (clearSelection)
			{
				_rowHeaderCollection.ClearSelection();
				_columnHeaderCollection.ClearSelection();
				_typedDimensionHeaderCollection.ClearSelection();
			}

			_columnHeaderCollection.SelectHeader(selectedColumn);
		}

		private void SelectRows(RowHeaderViewModel selectedRow, bool clearSelection)
		{
			// Selecting a row clears the row and column selections but leaves the typed-dimension
			// header selection in place.
			if (clearSelection)
			{
				_rowHeaderCollection.ClearSelection();
				_columnHeaderCollection.ClearSelection();
			}

			_rowHeaderCollection.SelectHeader(selectedRow);
		}

		private void SelectTypedDimensionHeaders(TypedDimensionHeaderViewModel selectedTypedDimensionHeader, bool clearSelection = false)
		{
			// Here the row header selection is kept, while the typed-dimension and column
			// selections are cleared.
			if (clearSelection)
			{
				_typedDimensionHeaderCollection.ClearSelection();
				_columnHeaderCollection.ClearSelection();
			}

			// All typed-dimension headers that share the clicked header's parent are selected, not
			// only the clicked one.
			var typedDimensionHeaders = selectedTypedDimensionHeader.Parent.Cells.OfType<TypedDimensionHeaderViewModel>();

			foreach (var item in typedDimensionHeaders)
			{
				_typedDimensionHeaderCollection.SelectCell(item);
			}
		}

		private void SelectCells(ISelectableCell selectedCell, bool clearSelection = false)
		{
			// Data cells are cleared only on a replace, so adding to a selection keeps the cells
			// chosen earlier and adds this header's cells.
			if (clearSelection)
			{
				_dataCellCollection.ClearSelection();
			}

			var selectedColumn = selectedCell as ColumnHeaderViewModel;
			var selectedRow = selectedCell as RowHeaderViewModel;
			var selectedTypedDimensionHeader = selectedCell as TypedDimensionHeaderViewModel;

			if (selectedColumn != null)
			{
				_dataCellCollection.SelectCells(selectedColumn);
			}

			if (selectedRow != null)
			{
				_dataCellCollection.SelectCells(selectedRow);
			}

			if(selectedTypedDimensionHeader != null)
			{ 
				_dataCellCollection.SelectCells(selectedTypedDimensionHeader);
			}
		}
	}
}
