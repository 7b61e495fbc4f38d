/*
 * Tags table cells by drag and drop. Each drag-over event looks at what lies under the pointer: a
 * data cell, a row or column header, or a typed-dimension header. It sets the drag cue text and
 * action, then rebuilds the selection across the four collections it shares with the editor. A
 * drop applies the dragged item's primary tag to whatever data cells the drag-over steps left
 * selected, so drag-over must run before drop for the tag to reach the intended cells.
 */
using System.Linq;
using System.Windows.Input;
using Controls.TableEditor.Infrastructure.DragDrop;
using Controls.TableEditor.Interfaces;
using Controls.TableEditor.Properties;
using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;
using GalaSoft.MvvmLight.Command;
using Common.ViewModelInfrastructure;

namespace Controls.TableEditor.ViewModels
{
	internal sealed class DragDropViewModel : ViewModel
	{
		private readonly HeaderCollectionViewModel _columnHeaderCollection;
		private readonly HeaderCollectionViewModel _rowHeaderCollection;
		private readonly TypedDimensionHeaderCollectionViewModel _typedDimensionHeaderCollection;
		private readonly DataCellCollectionViewModel _dataCellCollection;
		private readonly IApplyTag _applyTag;

		public DragDropViewModel(HeaderCollectionViewModel columnHeaderCollection,
		                         HeaderCollectionViewModel rowHeaderCollection,
		                         TypedDimensionHeaderCollectionViewModel typedDimensionHeaderCollection,
		                         DataCellCollectionViewModel dataCellCollection, IApplyTag applyTag)
		{
			_columnHeaderCollection = columnHeaderCollection;
			_rowHeaderCollection = rowHeaderCollection;
			_typedDimensionHeaderCollection = typedDimensionHeaderCollection;
			_dataCellCollection = dataCellCollection;
			_applyTag = applyTag;

			InitializeCommands();
		}

		private void InitializeCommands()
		{
			// Both commands accept any non-null payload, and the routing below decides what
			// actually happens.
			this.DragOverCommand = new RelayCommand<DragDropPayload>(this.DoDragOver, this.CanDragOver);
			this.DropCommand = new RelayCommand<DragDropPayload>(this.DoDrop, this.CanDrop);
		}

		public ICommand DragOverCommand { get; private set; }
		public ICommand DropCommand { get; private set; }

		private void DoDragOver(DragDropPayload payload)
		{
			// The checks run in a fixed order, so a payload that carries both a data cell and a
			// header is handled as a cell drag.
			if (payload.DataCell != null)
			{
				this.ProcessCellDragOver(payload);
				return;
			}

			if (payload.Header != null)
			{
				this.ProcessHeaderDragOver(payload);
				return;
			}

			if(payload.TypedDimensionHeader != null)
			{
				this.ProcessTypedDimensionHeaderDragOver(payload);
				return;
			}

			// Nothing recognised lies under the pointer, so the selection is cleared and the cue
			// is blanked.
			this.ProcessUnsupportedDragOver(payload);
		}

		private bool CanDragOver(DragDropPayload payload)
		{
			return payload != null;
		}

		private void DoDrop(DragDropPayload payload)
		{
			// The targets are the selected anchor ids, not the payload's cell, which relies on
			// drag-over having selected them; DragItem must be set.
			_applyTag.ApplyTag(payload.DragItem.PrimaryTag, _dataCellCollection.SelectedAnchorIds, payload.DragItem.UpdateValue);
		}

		private bool CanDrop(DragDropPayload payload)
		{
			return payload != null;
		}

		private void ProcessCellDragOver(DragDropPayload payload)
		{
			payload.DragItem.DragCueText = Resources.TagSingleCellDragCueText;
			payload.DragItem.DragCueAction = Data.TaxonomyViewDragCueAction.TagTableCell;

			// Drag-over fires repeatedly while the pointer stays on one cell. Once the cell is
			// flagged, the selection is kept rather than cleared and rebuilt on every event,
			// though the cue above is still reset.
			if (payload.DataCell.IsDraggedOver)
			{
				return;
			}

			// Clearing first makes the new target replace the earlier selection instead of adding
			// to it.
			ClearHeaderAndCellSelection();
			SelectDraggedOverCell(payload.DataCell);
		}

		private void ProcessHeaderDragOver(DragDropPayload payload)
		{
			payload.DragItem.DragCueText = Resources.TagMultipleCellsDragCueText;
			payload.DragItem.DragCueAction = Data.TaxonomyViewDragCueAction.TagMultipleTableCells;

			if (payload.Header.IsDraggedOver)
			{
				return;
			}

			ClearHeaderAndCellSelection();
			SelectDraggedOverHeader(payload.Header);
		}

		private void ProcessTypedDimensionHeaderDragOver(DragDropPayload payload)
		{
			payload.DragItem.DragCueText = Resources.TagMultipleCellsDragCueText;
			payload.DragItem.DragCueAction = Data.TaxonomyViewDragCueAction.TagMultipleTableCells;

			if (payload.TypedDimensionHeader.IsDraggedOver)
			{
				return;
			}

			ClearHeaderAndCellSelection();
			SelectDraggedOverTypedDimensionCell(payload.TypedDimensionHeader);
		}

		private void ProcessUnsupportedDragOver(DragDropPayload payload)
		{
			ClearHeaderAndCellSelection();
			payload.DragItem.DragCueText = string.Empty;
			payload.DragItem.DragCueAction = Data.TaxonomyViewDragCueAction.NotSet;
		}

		private void SelectDraggedOverCell(DataCellViewModel dataCell)
		{
			dataCell.IsDraggedOver = true;
			_dataCellCollection.SelectCell(dataCell);
		}

		private void SelectDraggedOverHeader(HeaderViewModelBase header)
		{
			header.IsDraggedOver = true;

			var columnViewModel = header as ColumnHeaderViewModel;
			var rowViewModel = header as RowHeaderViewModel;

			// A header that is neither a column nor a row header only gets its IsDraggedOver flag
			// set.
			if (columnViewModel != null)
			{
				_columnHeaderCollection.SelectHeader(columnViewModel);
				_dataCellCollection.SelectCells(columnViewModel);
			}

			if (rowViewModel != null)
			{
				_rowHeaderCollection.SelectHeader(rowViewModel);
				_dataCellCollection.SelectCells(rowViewModel);
			}
		}

		private void SelectDraggedOverTypedDimensionCell(TypedDimensionHeaderViewModel typedDimensionHeader)
		{
			// Every typed-dimension header under the same parent is flagged and selected together,
			// but data cells are selected only for the header under the pointer.
			var typedDimensionHeaders = typedDimensionHeader.Parent.Cells.OfType<TypedDimensionHeaderViewModel>();

			foreach (var item in typedDimensionHeaders)
			{
				item.IsDraggedOver = true;
				_typedDimensionHeaderCollection.SelectCell(item);
			}

			_dataCellCollection.SelectCells(typedDimensionHeader);
		}

		private void ClearHeaderAndCellSelection()
		{
			// All four collections are cleared so that no earlier drag target stays highlighted.
			_columnHeaderCollection.ClearSelection();
			_rowHeaderCollection.ClearSelection();
			_dataCellCollection.ClearSelection();
			_typedDimensionHeaderCollection.ClearSelection();
		}
	}
}
