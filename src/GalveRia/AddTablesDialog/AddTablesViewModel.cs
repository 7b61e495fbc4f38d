/*
 * Lets the user choose which taxonomy table layouts the current document contains, and then
 * applies that choice to the document. Initialise fills a hidden list of every taxonomy table
 * definition and a selected list from the document's existing table references. The Add, Add-all
 * and Remove commands move entries between these lists. A table with several Z members goes
 * through a secondary Z-dimension dialog, or gets one reference per Z combination. Save runs
 * BeginSaveTables off the UI thread: it confirms removals, removes deselected tables, then adds
 * and tags new ones while updating BusyMessage. EndSaveTables then resets IsBusy on the dispatcher
 * and raises RequestClose.
 */
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Prism.Logging;
using Common;
using Data;
using Data.Interfaces;
using FixedFormatTables.Contracts;
using Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Telerik.Windows.Controls;
using GalveRia.TaggingInfrastructure;
using Tagging.Contracts;
using Common.Extensions;
using GalveRia.CustomSecondaryTags;
using Calculations.Contracts;
using ValidationMode = Tagging.Contracts.ValidationMode;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System;

namespace GalveRia.AddTablesDialog
{
	public class AddTablesViewModel : Common.ViewModelInfrastructure.ViewModel
	{
		/// <summary>
		/// Raised with Value true after a save finishes. Raised with false on cancel, or when the
		/// Z-dimension dialog asks to add a typed domain.
		/// </summary>
		public event EventHandler<RequestCloseEventArgs> RequestClose = null;

		/// <summary>
		/// Gives BeginSaveTables a delegate type so it can run by asynchronous delegate invocation,
		/// with EndSaveTables as the completion callback.
		/// </summary>
		private delegate void TableLoader();

		private readonly IUnityContainer _container;
		private readonly ApplicationMenuViewModel _avm;
		private readonly IMessageService _messageService;
		private readonly ILoggerFacade _logger;
		private readonly ITaxonomyService _taxonomyService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ITableDefinitionProcessorFactory _tableDefinitionTaggingProcessorFactory;
		private readonly ITableReferenceGenerationService _tableReferenceGenerationService;
		private readonly ITableZDimensionsProcessingService _tableZDimensionsProcessingService;
		private readonly ICellCodeFactory _cellCodeFactory;
		private readonly ITableCalculationAddingService _tableCalculationAddingService;
		private readonly ITableCalculationRemovalService _tableCalculationRemovalService;

		/// <summary>
		/// Resolved from the container on the first save that needs it, then reused.
		/// </summary>
		private TablesDocumentEditorViewModel _tdevm;

		/// <summary>
		/// Holds every taxonomy table definition loaded by Initialise and never shrinks.
		/// AvailableTables filters it against SelectedTables.
		/// </summary>
		private IList<TableLayoutDefinition> _availableTables;
		private bool _initialiseDataPoints;
		private string _busyMessage;

		public ObservableCollection<TableLayoutDefinition> AvailableTables
		{
			get
			{
				// A selected table's definition is hidden when it is not multi-dimensional or its
				// Z axis is static, because it can only be added once. Multi-member Z tables stay
				// listed so further combinations can be added. Each selected reference's
				// DefinitionId must exist in _availableTables, or the lookup throws.
				var tableIdsToExclude = SelectedTables
					.Where(reference => !reference.IsMultiDimensional || IsStaticZDimensionTable(reference))
					.Select(reference => reference.DefinitionId)
					.ToList();

				// A new collection is built on each read, so raising "AvailableTables" makes the
				// list box rebind to the current filtered set.
				return new ObservableCollection<TableLayoutDefinition>(
					_availableTables.Where(table => !tableIdsToExclude.Contains(table.DefinitionId)));
			}
		}

		/// <summary>
		/// Shown only in testing mode. CanExecuteAddAllTablesCommand also checks this value, so the
		/// command is disabled whenever the button is hidden.
		/// </summary>
		public Visibility CanAddAllTables
		{
			get
			{
				if (MainAppSettings.Current.TestingMode)
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}
		public RadListBox AvailableTablesListBox
		{
			get;
			set;
		}

		public TableLayoutDefinition SelectedAvailableTable
		{
			get
			{
				TableLayoutDefinition result;

				if (this.AvailableTablesListBox.SelectedValue != null)
				{
					result = (TableLayoutDefinition)this.AvailableTablesListBox.SelectedValue;
				}
				else
				{
					result = null;
				}

				return result;
			}
		}

		public ObservableCollection<ITableReference> SelectedTables
		{
			get;
			private set;
		}

		public RadListBox SelectedTablesListBox
		{
			get;
			set;
		}

		/// <summary>
		/// The selected value is cast to the concrete TableReference type. CanExecuteRemoveCommand
		/// uses this to enable removal.
		/// </summary>
		public TableReference SelectedSelectedTable
		{
			get
			{
				TableReference result;

				if (this.SelectedTablesListBox.SelectedValue != null)
				{
					result = (TableReference)this.SelectedTablesListBox.SelectedValue;
				}
				else
				{
					result = null;
				}

				return result;
			}
		}

		/// <summary>
		/// Passed to each tagging processor during save as ShouldInitialiseDataPoints.
		/// </summary>
		public bool InitialiseDataPoints
		{
			get
			{
				return _initialiseDataPoints;
			}
			set
			{
				_initialiseDataPoints = value;
				OnPropertyChanged("InitialiseDataPoints");
			}
		}
		
#region Commands

		public ICommand AddCommand
		{
			get;
			private set;
		}

		public ICommand AddAllTablesCommand
		{
			get;
			private set;
		}

		public ICommand RemoveCommand
		{
			get;
			private set;
		}

		public ICommand SaveCommand
		{
			get;
			private set;
		}

		public ICommand CancelCommand
		{
			get;
			private set;
		}
#endregion Commands

		public ApplicationTaxonomy Taxonomy
		{
			get;
			set;
		}

		public string BusyMessage
		{
			get
			{
				return _busyMessage;
			}
			set
			{
				_busyMessage = value;
				OnPropertyChanged("BusyMessage");
			}
		}

		public TimeSpan DisplayAfter
		{
			get
			{
				return TimeSpan.FromMilliseconds(100);
			}
		}

		public AddTablesViewModel(
			IUnityContainer container,
			ApplicationMenuViewModel avm,
			IMessageService messageService,
			ILoggerFacade logger,
			ITaxonomyService taxonomyService,
			ICurrentDocumentService currentDocumentService,
			ITableDefinitionProcessorFactory tableDefinitionTaggingProcessorFactory,
			ITableReferenceGenerationService tableReferenceGenerationService,
			ITableZDimensionsProcessingService tableZDimensionsProcessingService,
			ICellCodeFactory cellCodeFactory,
			ITableCalculationAddingService tableCalculationAddingService,
			ITableCalculationRemovalService tableCalculationRemovalService
			)
		{
			// Every injected dependency is required; a null argument throws before any field is
			// assigned.
			Ensure.That(container, "container").IsNotNull();
			Ensure.That(avm, "avm").IsNotNull();
			Ensure.That<IMessageService>(messageService, "messageService").IsNotNull<IMessageService>();
			Ensure.That(logger, "logger").IsNotNull();
			Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull<ICurrentDocumentService>();
			Ensure.That(tableDefinitionTaggingProcessorFactory, "tableDefinitionTaggingProcessorFactory").IsNotNull<ITableDefinitionProcessorFactory>();
			Ensure.That(tableReferenceGenerationService, "tableReferenceGenerationService").IsNotNull<ITableReferenceGenerationService>();
			Ensure.That(tableZDimensionsProcessingService, "tableZDimensionsProcessingService").IsNotNull<ITableZDimensionsProcessingService>();
			Ensure.That(cellCodeFactory, "cellCodeFactory").IsNotNull<ICellCodeFactory>();
			Ensure.That(tableCalculationAddingService, "tableCalculationAddingService").IsNotNull<ITableCalculationAddingService>();
			Ensure.That(tableCalculationRemovalService, "tableCalculationRemovalService").IsNotNull<ITableCalculationRemovalService>();

			_container = container;
			_avm = avm;
			_messageService = messageService;
			_logger = logger;
			_taxonomyService = taxonomyService;
			_currentDocumentService = currentDocumentService;
			_tableDefinitionTaggingProcessorFactory = tableDefinitionTaggingProcessorFactory;
			_tableReferenceGenerationService = tableReferenceGenerationService;
			_tableZDimensionsProcessingService = tableZDimensionsProcessingService;
			_cellCodeFactory = cellCodeFactory;
			_tableCalculationAddingService = tableCalculationAddingService;
			_tableCalculationRemovalService = tableCalculationRemovalService;
			// Each command pairs its Execute handler with a CanExecute predicate that reads the
			// current list box selections.
			AddCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);
			AddAllTablesCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteAddAllTablesCommand, CanExecuteAddAllTablesCommand);
			RemoveCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteRemoveCommand, CanExecuteRemoveCommand);
			SaveCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
			CancelCommand = new Common.ViewModelInfrastructure.DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
			// Both lists start empty; Initialise must be called after Taxonomy is set to fill
			// them.
			_availableTables = new List<TableLayoutDefinition>();
			SelectedTables = new ObservableCollection<ITableReference>();
		}

		/// <summary>
		/// Requires all three: the window is not closing, testing mode is on, and at least one
		/// selected available table has a Z axis.
		/// </summary>
		private bool CanExecuteAddAllTablesCommand(object parameter)
		{
			if (!(_avm.IsInWindowClosingProcess) && CanAddAllTables == Visibility.Visible && SelectionContainsAtleastOneDimensionalTable())
			{
				return true;
			}
			return false;
		}
		private bool SelectionContainsAtleastOneDimensionalTable()
		{
			return AvailableTablesListBox.SelectedItems.Cast<TableLayoutDefinition>().ToList().Any(tableDefinition =>
					{
						return (tableDefinition.ZAxis).Count() > 0;
					})
					;
		}
		/// <summary>
		/// Static tables yield one reference each; other tables yield one reference per Z-member
		/// combination from the generation service. The work runs synchronously on the UI thread
		/// between the IsBusy changes.
		/// </summary>
		private void ExecuteAddAllTablesCommand(object parametr)
		{
			IsBusy = true;
			var selectedAvailableTables = AvailableTablesListBox.SelectedItems.Cast<TableLayoutDefinition>().ToList();
			var tableReferences = new List<ITableReference>();
			foreach (var availableTable in selectedAvailableTables)
			{
				if (_tableReferenceGenerationService.IsStaticTable(availableTable))
				{
					tableReferences.Add(GetTableReference(availableTable));
				}
				else
				{
					tableReferences.AddRange(GetTableReferencesForAllZDimensionCombinations(availableTable));
				}
			}
			AddTablesToListOfSelectedTables(tableReferences);
			OnPropertyChanged("AvailableTables");
			IsBusy = false;
		}
		private void AddTablesToListOfSelectedTables(IEnumerable<ITableReference> tableReferences)
		{
			// The inner Where is re-evaluated for each candidate after earlier adds, so a name
			// already selected, or repeated within this batch, is added only once.
			foreach(var tableReference in tableReferences.Where(t=>!(SelectedTables.Where(tab=>tab.Name == t.Name).Any())))
			{
				SelectedTables.Add(tableReference);
			}
			ForceSelectedTablesUpdate();
		}

		/// <summary>
		/// The combination is reversed, then a Z-axis cell code is built for each member whose code
		/// is non-empty. Example: [A "1", B ""] becomes [B, A], giving one code, for "1".
		/// </summary>
		internal List<CellCode> GetSelectedCellCodes(IEnumerable<TableZDimensionMember> combination)
		{
			var result = new List<CellCode>();
			var dimensions = combination.ToList();
			dimensions.Reverse();
			foreach (var dimension in dimensions)
			{
				if (!string.IsNullOrEmpty(dimension.CellCode.Code))
				{
					result.Add(_cellCodeFactory.GetCellCode(Axis.Z, dimension.CellCode.Code,
					                                        dimension.CellCode.CodeSchema));
				}
			}
			return result;
		}

		/// <summary>
		/// Member names are reversed in the same way as GetSelectedCellCodes before the helper
		/// consolidates them into one display string.
		/// </summary>
		internal string GetSelectedMemberNames(IEnumerable<TableZDimensionMember> combination)
		{
			var dimensions = combination.ToList();
			dimensions.Reverse();
			return CellCodeStringHelper.GetConsolidatedZCodeDisplayString(dimensions.Select(dim => dim.Name));
		}

		/// <summary>
		/// Unlike the two methods above, the constraints keep the combination's original member
		/// order.
		/// </summary>
		internal List<TableAxisConstraint> GetSelectedConstraints(IEnumerable<TableZDimensionMember> combination)
		{
			var constraints = new List<TableAxisConstraint>();
			foreach (var dimension in combination)
			{
				constraints.AddRange(dimension.Constraints.Clone());
			}
			return constraints;
		}

		/// <summary>
		/// With exactly one selection, any table may be added, since a Z table can prompt for its
		/// combination. With several, at least one must need no Z information. With none selected,
		/// both tests are false.
		/// </summary>
		private bool CanExecuteAddCommand(object parameter)
		{
			if (!(_avm.IsInWindowClosingProcess))
			{
				var availableTables = AvailableTablesListBox.SelectedItems.Cast<TableLayoutDefinition>().ToList();
				return (availableTables.Count == 1) || availableTables.Any(tableDefinition => CanAddWithoutExtraZDimensionalInfo(tableDefinition));
			}
			return false;
		}

		private void ExecuteAddCommand(object parameter)
		{
			var selectedAvailableTables =
				AvailableTablesListBox.SelectedItems.Cast<TableLayoutDefinition>().ToList();

			// The scroll position is captured first, because rebinding AvailableTables below would
			// otherwise lose it.
			var scrollViewer = AvailableTablesListBox.ChildrenOfType<ScrollViewer>().FirstOrDefault();
			var offset = 0.0;
			if (scrollViewer != null)
			{
				offset = scrollViewer.VerticalOffset;
			}

			// The selection is cleared because the rebinding replaces the bound collection; the
			// loop at the end reselects items that are still listed.
			AvailableTablesListBox.SelectionHelper.ClearSelection();
			var addSingleTable = selectedAvailableTables.Count == 1;

			foreach (var availableTable in selectedAvailableTables)
			{
				ITableReference tableReference = null;
				// A static table already present in SelectedTables is skipped, which prevents a
				// duplicate reference. In a multi-selection, non-static tables are skipped
				// entirely because the Z dialog is shown only for single adds.
				if (_tableReferenceGenerationService.IsStaticTable(availableTable) &&
					!(SelectedTables.Any(t => t.DefinitionId == availableTable.DefinitionId)))
				{
					tableReference = GetTableReference(availableTable);
				}
				else if (addSingleTable)
				{
					TableZDimensionsCombination zDimensionsCombination =
						GetZDimensionConstraintsFromUser(availableTable);
					// A null combination means the user cancelled the Z dialog, so nothing is
					// added.
					if (zDimensionsCombination != null)
					{
						tableReference = GetZDimensionalTableReference(availableTable, zDimensionsCombination);
					}
				}
				if (tableReference != null)
				{
					SelectedTables.Add(tableReference);
					// Runs after each add, so SelectedTables is re-sorted and replaced once per
					// added table.
					ForceSelectedTablesUpdate();
				}
			}
			OnPropertyChanged("AvailableTables");
			// Tables that the filter now hides are not reselected; multi-member Z tables stay
			// visible and are reselected, and the saved scroll offset is restored.
			foreach (var previousSelectedItem in selectedAvailableTables)
			{
				if (AvailableTables.Contains(previousSelectedItem))
				{
					AvailableTablesListBox.SelectedItems.Add(previousSelectedItem);
					if (scrollViewer != null)
					{
						scrollViewer.ScrollToVerticalOffset(offset);
					}
				}
			}
		}

		/// <summary>
		/// Static references are built with the document's typed domain items; the Z-dimensional
		/// variant below uses the user's chosen combination instead.
		/// </summary>
		private ITableReference GetTableReference(TableLayoutDefinition tableDefinition)
		{
			return _tableReferenceGenerationService.CreateTableReference(tableDefinition, Taxonomy,
			                                                             _avm.CurrentDocument.TypedDomainItems);
		}

		private ITableReference GetZDimensionalTableReference(TableLayoutDefinition tableDefinition,
		                                                      TableZDimensionsCombination selectedZMembersCombination)
		{
			return _tableReferenceGenerationService.CreateZDimensionalTableReference(
				tableDefinition, selectedZMembersCombination, Taxonomy);
		}

		private IEnumerable<ITableReference> GetTableReferencesForAllZDimensionCombinations(
			TableLayoutDefinition tableDefinition)
		{
			// The generation service builds one reference per Z-member combination from the
			// taxonomy and the document's typed domain items.
			return _tableReferenceGenerationService.CreateTableReferencesForAllZDimensionCombinations(tableDefinition,
			                                                                                           Taxonomy,
			                                                                                           _avm.CurrentDocument.
			                                                                                           	TypedDomainItems);
		}

		/// <summary>
		/// The ZAxis count test also admits typed sheets that have no Z axis, which
		/// IsStaticZDimensionTable alone rejects.
		/// </summary>
		private bool CanAddWithoutExtraZDimensionalInfo(TableLayoutDefinition tableDefinition)
		{
			//Return true if we have no Z dimension - OR we do have Z dimensions - and they are all static tables
			return (tableDefinition.ZAxis.Count == 0) || IsStaticZDimensionTable(tableDefinition);
		}

		/// <summary>
		/// Typed sheets are never static. All returns true for an empty Z axis, so a non-typed
		/// table without Z headers counts as static.
		/// </summary>
		private bool IsStaticZDimensionTable(TableLayoutDefinition tableDefinition)
		{
			//Return true if all the Z Dimensions encompass only 1 member
			return !tableDefinition.IsTypedSheet &&
				   tableDefinition.ZAxis.All(headerDefinition => IsStaticHeaderDefinition(headerDefinition));
		}

		/// <summary>
		/// Matches the definition ignoring case; First throws InvalidOperationException when no
		/// definition matches.
		/// </summary>
		private bool IsStaticZDimensionTable(ITableReference tableReference)
		{
			var tableDefiniton = _availableTables.First(table =>
				string.Equals(table.DefinitionId, tableReference.DefinitionId, StringComparison.OrdinalIgnoreCase));
			return IsStaticZDimensionTable(tableDefiniton);
		}

		private bool IsStaticHeaderDefinition(TableHeaderDefinition headerDefinition)
		{
			//Return true if all the Z Dimension contain only 1 member
			return headerDefinition.HeaderCells.Count == 1;
		}

		/// <summary>
		/// OrderBy is stable, so references with equal order values keep their insertion order.
		/// Code holding the previous collection instance will not see later changes.
		/// </summary>
		internal void ForceSelectedTablesUpdate()
		{
			//To get WPF/Telerik to update the UI - we have to fake a change to the underlying list bound to
			//The UI item. (any property change should work here)
			SelectedTables = new ObservableCollection<ITableReference>(SelectedTables.OrderBy(item => TaggingHelper.GetTableOrderValue(item, _taxonomyService)));
			OnPropertyChanged("SelectedTables");
		}

		/// <summary>
		/// The modal dialog is owned by the main window. Only a true dialog result builds a
		/// combination; false or null returns null.
		/// </summary>
		private TableZDimensionsCombination GetZDimensionConstraintsFromUser(TableLayoutDefinition tableDefinition)
		{
			TableZDimensionsCombination returnValue = null;

			//Display the popup where we select the z dimension constraints
			var selectZDimensionsVM = GetInitializedSelectZDimensionsViewModel(tableDefinition);
			_logger.Info("Show 'Select Z-Dimensions' Dialog");
			var selectZDimensionsDlg = _container.Resolve<SelectZDimensionsDialog>();
			selectZDimensionsDlg.Owner = Application.Current.MainWindow;
			selectZDimensionsDlg.DataContext = selectZDimensionsVM;
			selectZDimensionsVM.AddTableDimension += SelectZDimensionsViewModel_AddTableDimension;
			selectZDimensionsVM.RequestClose += selectZDimensionsDlg.SelectZDimensionsViewModel_RequestClose;
			bool? result = selectZDimensionsDlg.ShowDialog();
			if (result.HasValue && result.Value)
			{
				returnValue = GetZDimensionsSelectionResult(selectZDimensionsVM);
			}
			// The handler is detached after the dialog closes, so the resolved view model stops
			// calling back into this instance.
			selectZDimensionsVM.AddTableDimension -= SelectZDimensionsViewModel_AddTableDimension;
			return returnValue;
		}

		/// <summary>
		/// Initialise is called last, after the Z dimensions, existing references, parent and table
		/// definition have been set.
		/// </summary>
		private SelectZDimensionsViewModel GetInitializedSelectZDimensionsViewModel(TableLayoutDefinition tableDefinition)
		{
			var selectZDimensionVM = _container.Resolve<SelectZDimensionsViewModel>();
			selectZDimensionVM.TableZDimensions = GetZDimensionsFromHeaders(tableDefinition);
			selectZDimensionVM.ExistingTableReferences = GetExistingReferences(tableDefinition.DefinitionId);
			selectZDimensionVM.ParentViewModel = this;
			selectZDimensionVM.TableDefinition = tableDefinition;
			selectZDimensionVM.Initialise();
			return selectZDimensionVM;
		}

		/// <summary>
		/// Packages the Z dialog's chosen constraints, member names and cell codes, together with
		/// the definition's table code, for the reference generation service.
		/// </summary>
		private TableZDimensionsCombination GetZDimensionsSelectionResult(SelectZDimensionsViewModel viewModel)
		{
			return new TableZDimensionsCombination
			{
				Constraints = new List<TableAxisConstraint>(viewModel.SelectedConstraints.Clone()),
				CombinationName = viewModel.SelectedMemberNames,
				CellCodes = viewModel.SelectedCellCodes,
				TableCode = viewModel.TableDefinition.TableCode
			};
		}

		/// <summary>
		/// Moves focus to the custom secondary tags panel, asks its view model to add the typed
		/// domain, then closes this dialog with false so nothing is saved.
		/// </summary>
		private void SelectZDimensionsViewModel_AddTableDimension(object sender, TypedDomainEventArgs e)
		{
			_avm.SetFocusCommand.Execute("CustomSecondaryTags");
			_container.Resolve<CustomSecondaryTagsViewModel>().OnAddTypedDomain(e.TaxonomyId, e.TypedDimensionId);
			OnRequestClose(false);
		}

		internal List<ITableReference> GetExistingReferences(string tableDefinitionId)
		{
			//Ensure we match the appropriate table (and only that table) when considering what combinations we can still add tables for.
			return SelectedTables.Where(reference => reference.DefinitionId == tableDefinitionId).ToList();
		}

		/// <summary>
		/// Each typed dimension gets one extra member from
		/// TableZDimensionMember.AddDimensionMember, appended after the members the service
		/// created.
		/// </summary>
		private List<TableZDimension> GetZDimensionsFromHeaders(ITableLayoutDefinition tableDefinition)
		{
			var zDimensions = _tableZDimensionsProcessingService.CreateZDimensionsFromHeaders(tableDefinition, Taxonomy,
			                                                                                  _avm.CurrentDocument.
			                                                                                  	TypedDomainItems).ToList();
			foreach (var zDimension in zDimensions.Where(d => d.IsTypedDimension))
			{
				zDimension.Members.Add(TableZDimensionMember.AddDimensionMember());
			}
			return zDimensions;
		}

		private bool CanExecuteRemoveCommand(object parameter)
		{
			return (SelectedSelectedTable != null);
		}

		private void ExecuteRemoveCommand(object parameter)
		{
			// The selection is copied to a list first, because removing entries changes the list
			// box's selected items during the loop.
			var selectedTables = SelectedTablesListBox.SelectedItems.Cast<TableReference>().ToList();
			foreach (var selectedTable in selectedTables)
			{
				SelectedTables.Remove(selectedTable);
			}

			// Removals already notify through the observable collection; only AvailableTables
			// needs refreshing, so removed static tables reappear.
			OnPropertyChanged("AvailableTables");
		}

		private bool CanExecuteSaveCommand(object parameter)
		{
			// Disabled while busy, which covers both the background save and the Add-all work.
			return !IsBusy;
		}

		private void ExecuteSaveCommand(object parameter)
		{
			IsBusy = true;
			BusyMessage = Properties.Resources.AddTablesViewModelSaveInitialBusyMessage;

			var loader = new TableLoader(BeginSaveTables);
			// BeginSaveTables runs off the UI thread, and EndSaveTables is invoked when it
			// completes or throws.
			loader.BeginInvoke(EndSaveTables, null);
		}

		private void BeginSaveTables()
		{
			var promtUserResult = PromptUserForConfirmationOfTablesChange();
			// When the user declines, nothing changes, but EndSaveTables still runs and raises
			// RequestClose with true.
			if (!promtUserResult)
			{
				return;
			}

			var ratdoc = _currentDocumentService.CurrentDocument;
			// Marked dirty up front, even when nothing ends up being removed or added.
			ratdoc.IsDirty = true;

			// remove
			var tablesToBeRemoved = GetDocumentTablesWithoutSelectedTables();
			var totalRemoved = tablesToBeRemoved.Count;
			// The counter starts at 1 so the message shows a one-based position. Percent uses
			// integer division: 1 of 3 gives 100 / 3 = 33. An empty list skips the loop, so there
			// is no division by zero.
			var removedTables = 1;
			if (_tdevm == null)
			{
				_tdevm = _container.Resolve<TablesDocumentEditorViewModel>();
			}
			foreach (var tableRef in tablesToBeRemoved)
			{
				// The editor's current table is cleared before its reference disappears from the
				// document.
				if (_tdevm.SelectedTable != null && tableRef == _tdevm.SelectedTable.Reference)
				{
					_tdevm.SelectedTable = null;
				}
				
				_logger.Info("Table '" + tableRef.Name + "' removed from DPM.");
				// remove the reference and all tagged custom secondary tags
				ratdoc.RemoveTable(tableRef.ReferenceId, false);
				// Calculations that depend on the table, and its typed domain references, are
				// removed after the table itself.
				_tableCalculationRemovalService.RemoveCalculationsDependentOnTable(ratdoc, tableRef);
				_tdevm.RemoveReferencesFromTypedDomainItems(tableRef.ReferenceId);
				decimal progressPercentage = removedTables *100 / totalRemoved;
				BusyMessage = string.Format(Properties.Resources.AddTablesViewModelSaveDeleteBusyMessage,
											removedTables, totalRemoved, progressPercentage);
				removedTables++;
			}

			// add 
			// we prepare collection of tables to be added first
			// because the list can be big and the following operations can extend the method execution time
			var notAddedTableReferences = GetNewTableReferences(ratdoc);
			// GetNumberOrDefault raises a zero cell total to 1, so the percentage division never
			// divides by zero.
			var totalCellCount = GetNumberOrDefault(GetCellsCount(notAddedTableReferences));
			var startTime = DateTime.Now;
			var totalTables = notAddedTableReferences.Count;
			var addedTable = 0;
			var processedCells = 0;
			foreach (var tableReference in notAddedTableReferences)
			{
				var tableLayoutDefinition = TryFindTableLayoutDefinition(tableReference);
				// References whose DefinitionId has no taxonomy definition are skipped without
				// being added or counted.
				if (tableLayoutDefinition != null)
				{
					_logger.Info("Table '" + tableReference.Name + "' added to DPM.");
					ratdoc.TableReferences.Add(tableReference);
					// Changes are saved right after each add, before tagging processes the new
					// reference.
					ratdoc.TableReferences.SaveChanges();
					// A fresh processor is created per table, with dimensional validation off and
					// data point initialisation taken from InitialiseDataPoints.
					CreateTableTaggingProcessor(InitialiseDataPoints).ProcessTable(tableReference, tableLayoutDefinition, ValidationMode.Other, false);
					_tableCalculationAddingService.AddCalculationsToTable(ratdoc, tableReference, false);
					_avm.UpdateInlineTagsInternal(
						ratdoc.TagAnchors.GetAnchorsByTableId(tableReference.ReferenceId).Select(ta => ta.Id), false, true);
					processedCells += tableLayoutDefinition.DataCells.Count;
					// The pre-increment makes the reported table number one-based.
					UpdateBusyMessageWhenAddingTable(startTime, processedCells, totalCellCount, ++addedTable, totalTables);
				}
			}
		}

		private IReadOnlyCollection<ITableReference> GetNewTableReferences(ITablesContainer document)
		{
			// Except uses the references' default equality to drop those already in the document.
			return SelectedTables.Except(document.TableReferences.GetAllTableReferences()).ToReadOnly();
		}

		private int GetCellsCount(IEnumerable<ITableReference> tableReferences)
		{
			// A reference with no matching definition contributes zero cells.
			return tableReferences.Select(TryFindTableLayoutDefinition).Sum(tableLayoutDefinition => tableLayoutDefinition != null ? tableLayoutDefinition.DataCells.Count : 0);

		}

		private ITableLayoutDefinition TryFindTableLayoutDefinition(ITableReference tableReference)
		{
			// This comparison is case-sensitive, unlike the lookup in
			// IsStaticZDimensionTable(ITableReference).
			return Taxonomy.TableDefinitions.FirstOrDefault(tableLayout => tableLayout.DefinitionId == tableReference.DefinitionId);
		}

		private void UpdateBusyMessageWhenAddingTable(DateTime startTime, int processedCellsCount, int allCellsCount, int currentTableNumber, int allTablesCount)
		{
			var elapsedTime = DateTime.Now - startTime;
			var processedCellsNumber = GetNumberOrDefault(processedCellsCount);
			// Integer division truncates the percentage; 250 of 1000 cells gives 25.
			decimal progressPercentage = processedCellsNumber * 100 / allCellsCount;
			// The estimated remaining time is the average time per cell times the total cells,
			// minus the time elapsed. Example: 5000 ms for 250 of 1000 cells gives 20 × 1000 −
			// 5000 = 15000 ms, shown as 0:0:15.
			var estimatedTime = TimeSpan.FromMilliseconds(Convert.ToDouble(Convert.ToDecimal(Convert.ToDecimal(elapsedTime.TotalMilliseconds / processedCellsNumber) * allCellsCount - Convert.ToDecimal(elapsedTime.TotalMilliseconds)))); 
			BusyMessage = string.Format(Properties.Resources.AddTablesViewModelSaveBusyMessage,
				currentTableNumber, allTablesCount, progressPercentage, estimatedTime.Hours, estimatedTime.Minutes, estimatedTime.Seconds);
		}

		private int GetNumberOrDefault(int number)
		{			
			// Maps zero to 1 so that callers can divide by the result safely.
			return number != 0 ? number : 1; 
		}

		private ITableDefinitionProcessor CreateTableTaggingProcessor(bool initialiseDataPoints)
		{
			var result = _tableDefinitionTaggingProcessorFactory.CreateTaggingProccessor(Taxonomy);
			result.ShouldForceDimensionalValidation = false;
			result.ShouldInitialiseDataPoints = initialiseDataPoints;
			return result;
		}

		private void EndSaveTables(IAsyncResult result)
		{
			// EndInvoke rethrows any exception raised in BeginSaveTables. It is logged here so the
			// Dispatcher call below still runs and IsBusy is reset.
			var call = (TableLoader)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
			try
			{
				call.EndInvoke(result);
			}
			catch (Exception ex)
			{
				_logger.Error("Saving tables failed: " + ex);
			}

			// The busy flag and the close request are raised on the UI thread, because this
			// callback runs on the background thread.
			Dispatcher.Invoke((Action)(() =>
			{
				IsBusy = false;
				OnRequestClose(true);
			}));
		}

		private bool PromptUserForConfirmationOfTablesChange()
		{
			bool userResult = true;
			var tableRefs = GetDocumentTablesWithoutSelectedTables();
			// The question is asked only when at least one document table would be removed; a save
			// that only adds proceeds without a prompt.
			if (tableRefs.Count > 0)
			{
				// Only an OK answer lets the save continue.
				userResult = _messageService.ShowWarningQuestion(Properties.Resources.AddTablesViewModelPromptUserForConfirmationOfTablesChangeMessage, Properties.Resources.AddTablesViewModelPromptUserForConfirmationOfTablesChangeCaption, false) == MessageBoxResult.OK;
			}

			return userResult;
		}

		private IReadOnlyCollection<ITableReference> GetDocumentTablesWithoutSelectedTables()
		{
			var documentTableReferences = GetDocumentTableReferences();
			var selectedTableReferenceIds = GetTableReferenceIds(SelectedTables);
			// Document tables are matched to the selection by ReferenceId, not by DefinitionId.
			return documentTableReferences.Where(documentTableReference =>
				!selectedTableReferenceIds.Contains(documentTableReference.ReferenceId)).ToReadOnly();
		}

		private IReadOnlyCollection<string> GetTableReferenceIds(IEnumerable<ITableReference> tableReferences)
		{
			return tableReferences.Select(tableReference => tableReference.ReferenceId).ToReadOnly();
		}

		private static bool CanExecuteCancelCommand(object parameter)
		{
			return true;
		}

		private void ExecuteCancelCommand(object parameter)
		{
			OnRequestClose(false);
		}

		public void Initialise()
		{
			// The available tables are filled before the selected ones, because the
			// AvailableTables filter looks up selected references' definitions in
			// _availableTables.
			foreach (var table in Taxonomy.TableDefinitions)
			{
				_availableTables.Add(table);
			}
			OnPropertyChanged(() => AvailableTables);

			foreach (var tr in GetDocumentTableReferences())
			{
				SelectedTables.Add(tr);
			}

			ForceSelectedTablesUpdate();
		}

		private void OnRequestClose(bool value)
		{
			RequestClose.Raise(this, new RequestCloseEventArgs { Value = value });
		}

		private IEnumerable<ITableReference> GetDocumentTableReferences()
		{
			// Reads the current document on each call rather than keeping a copy.
			return _currentDocumentService.CurrentDocument.TableReferences.GetAllTableReferences();
		}
	}
}
