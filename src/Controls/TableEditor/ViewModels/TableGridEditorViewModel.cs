/*
 * Serves as the table grid editor's root view model. Construction creates the column, row,
 * typed-dimension and data-cell collections once and hands the same instances to the drag-drop and
 * header-selection helpers, so every helper edits one shared selection. LoadTable empties all four
 * collections, refills them from the cell converter service and recomputes the typed-dimension
 * description. Selection changes in the data-cell collection are re-raised as this object's own
 * SelectedCellsChanged event, and tagging is passed on to the IApplyTag service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Controls.TableEditor.Infrastructure;
using Controls.TableEditor.Interfaces;
using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;
using Data.Interfaces;
using GalaSoft.MvvmLight.Command;
using Common.ViewModelInfrastructure;
using IContext = Common.IContext;
using ILoggerFacade = Prism.Logging.ILoggerFacade;
using IMessageService = Services.Application.Contracts.MessageService.IMessageService;

namespace Controls.TableEditor.ViewModels
{
	internal sealed class TableGridEditorViewModel : ViewModel, ITableGridEditor
	{
		private string _tableName;
		private readonly IAddCustomValidationRule _addCustomValidationRule;
		private readonly IApplyTag _applyTag;
		private readonly ICellConverterService _cellConverterService;
		private readonly ITypedDimensionNameService _typedDimensionNameService;
		private readonly IMessageService _messageService;
		public TableGridEditorViewModel(IAddCustomValidationRule addCustomValidationRule, IApplyTag applyTag, ICellConverterService cellConverterService,
			ITypedDimensionNameService typedDimensionNameService, IMessageService messageService, IContext context, ILoggerFacade logger)
		{
			_addCustomValidationRule = addCustomValidationRule;
			_applyTag = applyTag;
			_cellConverterService = cellConverterService;
			_typedDimensionNameService = typedDimensionNameService;
			_messageService = messageService;

			// The members must exist before AttachHandlers subscribes to DataCellCollection, so
			// this call order matters.
			this.InitializeMembers(context, logger);
			this.InitializeCommands();

			this.AttachHandlers();
		}

		private void InitializeMembers(IContext context, ILoggerFacade logger)
		{
			this.ColumnHeaderCollection = new HeaderCollectionViewModel(context);
			this.RowHeaderCollection = new HeaderCollectionViewModel(context);
			this.TypedDimensionHeaderCollection = new TypedDimensionHeaderCollectionViewModel(context);
			this.DataCellCollection = new DataCellCollectionViewModel(context);
			// The helpers receive the collections created just above, which is why those
			// collections are built first.
			this.DragDrop = new DragDropViewModel(ColumnHeaderCollection, RowHeaderCollection, TypedDimensionHeaderCollection, DataCellCollection, _applyTag);
			// The context menu receives this editor while its constructor is still running.
			this.ContextMenu = new ContextMenuViewModel(this, _addCustomValidationRule, _messageService, logger);
			this.HeaderSelection = new HeaderSelectionViewModel(ColumnHeaderCollection, RowHeaderCollection, TypedDimensionHeaderCollection, DataCellCollection);
		}

		private void InitializeCommands()
		{
			this.ApplyTagToSelectionCommand = new RelayCommand(DoApplyTagToSelection);
		}

		private void AttachHandlers()
		{
			// WeakEventManager keeps no strong reference from the collection to this handler, and
			// the event name string must match the event declared on DataCellCollectionViewModel.
			WeakEventManager<DataCellCollectionViewModel, SelectedCellsChangedEventArgs>.AddHandler(this.DataCellCollection, "SelectedCellsChanged", OnSelectedCellsChanged);
		}

		public ICommand ApplyTagToSelectionCommand { get; private set; }
		private void DoApplyTagToSelection()
		{
			// Tags the selection as IApplyTag sees it; no anchor ids are passed from here.
			_applyTag.ApplyTagToSelection();
		}

		#region ITableGridEditor Implementation

		public HeaderCollectionViewModel ColumnHeaderCollection { get; private set; }
		public HeaderCollectionViewModel RowHeaderCollection { get; private set; }
		public TypedDimensionHeaderCollectionViewModel TypedDimensionHeaderCollection { get; private set; }
		public DataCellCollectionViewModel DataCellCollection { get; private set; }
		public DragDropViewModel DragDrop { get; private set; }
		public ContextMenuViewModel ContextMenu { get; private set; }
		public HeaderSelectionViewModel HeaderSelection { get; private set; }

		public string TypedDimensionsDescription { get; private set; }


		public void SelectCells(IEnumerable<string> anchorIds, bool scrollToSelection = false)
		{
			// Clearing first makes the given anchor ids replace the previous selection rather than
			// add to it.
			this.DataCellCollection.ClearSelection();
			this.DataCellCollection.SelectCells(anchorIds, scrollToSelection);
		}

		public IEnumerable<string> GetSelectedAnchorIds()
		{
			return this.DataCellCollection.SelectedAnchorIds;
		}

		public void LoadTable(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition, ITableReference tableReference)
		{
			// Every collection is emptied before conversion so that headers or rows from a
			// previously loaded table do not mix with the new one.
			this.ColumnHeaderCollection.Clear();
			this.RowHeaderCollection.Clear();
			this.TypedDimensionHeaderCollection.Clear();
			this.DataCellCollection.Clear();

			var columnHeaders = _cellConverterService.GetColumnHeaders(tableDefinition);
			var rowHeaders = _cellConverterService.GetRowHeaders(cellIndex, tableDefinition);
			var typedDimensionCellRows = _cellConverterService.GetTypedDimensionCellRows(cellIndex, tableDefinition, tableReference);
			var dataRowCells = _cellConverterService.GetDataCellRows(cellIndex, tableDefinition);

			this.ColumnHeaderCollection.AddHeaderRange(columnHeaders);
			this.RowHeaderCollection.AddHeaderRange(rowHeaders);
			this.TypedDimensionHeaderCollection.AddCellRowRange(typedDimensionCellRows);
			this.DataCellCollection.AddDataCellRowRange(dataRowCells);

			// This runs last and raises a TypedDimensionsDescription change even when the text is
			// unchanged.
			this.UpdateTypedDimenionsDescription(tableDefinition);
		}

		public void RefreshCellValues(IEnumerable<string> anchorIds)
		{
			this.DataCellCollection.RefreshCellValues(anchorIds);
		}

		public string TableName
		{
			get
			{
				return this._tableName;
			}
			set
			{
				// Assigning the same name raises no PropertyChanged.
				if (value == this._tableName)
				{
					return;
				}
				this._tableName = value;
				this.OnPropertyChanged("TableName");
			}
		}

		#endregion

		#region Event Handling

		public event SelectedCellsChangedHandler SelectedCellsChanged;

		private void OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			// Copying the delegate to a local first means a subscriber that unsubscribes between
			// the check and the call cannot cause a null invocation.
			var handler = this.SelectedCellsChanged;
			if (handler != null)
			{
				// The event is re-raised with this editor as the sender, and the original
				// arguments are passed through unchanged.
				handler(this, e);
			}
		}

		#endregion

		private void UpdateTypedDimenionsDescription(ITableLayoutDefinition tableDefinition)
		{
			// Only the first cell data flagged as a typed-dimension header is used, so ids on any
			// later flagged entries are ignored.
			var typedDimensionCellData = tableDefinition.CellData.FirstOrDefault(cd => cd.IsTypedDimensionHeader);

			if (typedDimensionCellData == null)
			{
				this.TypedDimensionsDescription = string.Empty;
				this.OnPropertyChanged("TypedDimensionsDescription");
				return;
			}

			// For example, ids that resolve to the names Region and Segment give "Region,
			// Segment", which is then placed into the resource format string.
			var typedDimensionNames = string.Join(", ", typedDimensionCellData.TypedDimensionIds.Select(tdid => _typedDimensionNameService.GetTypedDimensionName(tdid)));
			this.TypedDimensionsDescription = string.Format(Properties.Resources.TypedDimensionDescriptionFormat, typedDimensionNames);
			this.OnPropertyChanged("TypedDimensionsDescription");
		}
	}
}
