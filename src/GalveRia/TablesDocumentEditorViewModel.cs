/*
 * Drives the tables panel of the document editor. It builds one table editor per table reference
 * of the current document, keeps the editors in Tables in the taxonomy's table order, and mirrors
 * them into the TablesView tree. Document, add-tables and migration events reload the editors on a
 * background task, and UpdateAfterTablesLoaded then returns to the dispatcher to raise Tables;
 * that change rebuilds the tree and restores the saved selection. Picking a tree item flows
 * through SwitchTableInternal into SelectedTable, whose change handler clears cell selection,
 * re-picks the source connection and refreshes tags. Commands cover navigation, clearing, template
 * import, copying adaptors and dropping taxonomy nodes onto cells; most of them act only on DPM
 * documents.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using log4net;
using Unity;
using SuccincT.Options;
using Common;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.Interfaces;
using Common.Reactive;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using FlexCel.XlsAdapter;
using Kent.Boogaart.HelperTrinity.Extensions;
using Prism.Interactivity.InteractionRequest;
using GalveRia.AddTablesDialog;
using GalveRia.Commands;
using GalveRia.Commands.Contracts;
using GalveRia.CopyDataAdaptorsDialog;
using GalveRia.CustomSecondaryTags;
using GalveRia.SecondaryTagging;
using Data;
using Data.Enums;
using Data.Events;
using Data.Interfaces;
using GalveRia.DpmServices;
using GalveRia.DpmServices.Models;
using Dialogs.NewDocumentWizard.Events;
using FixedFormatTables.Contracts;
using GalveRia.NominateConnectionDialog;
using GalveRia.Properties;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Events;
using Services.Contracts.MessagePanel;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts.Events;
using Sql.Models;
using Tagging.Contracts;
using Tagging.Contracts.Scales;
using Tagging.Contracts.Units;
using GalveRia.TaggingInfrastructure;
using TaxonomyData;
using TaxonomyData.Enums;
using GalveRia.ViewModelInfrastructure;


namespace GalveRia
{
    public partial class TablesDocumentEditorViewModel : ViewModel
        , ITablesDocumentEditor
        , ITableCellsSelector
        , IHandles<CurrentDocumentChangedEvent>
        , IHandles<AddTablesRequestedEvent>
        , IHandles<TableMigrationFinishedEvent>
        , IHandles<RefreshLinksCompletedEvent>
        , IHandles<SelectedTableCellsUpdatedEvent>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TablesDocumentEditorViewModel));

        #region Public Properties

        /// <summary>
        /// Raised from the SelectedTable change handler whenever the newly selected table is not
        /// null, so the view can reset its scroll position.
        /// </summary>
        public event System.EventHandler<EventArgs> ScrollToTop;

        /// <summary>
        /// Raised at the start of SwitchTableInternal, before the busy indicator starts and the new
        /// table is assigned.
        /// </summary>
        public event System.EventHandler<EventArgs> CloseTheTablesCombobox;

        /// <summary>
        /// Set by AssignTaxonomy. It stays null unless the current document is a DPM document, and
        /// LoadTables, drop tagging and the Add Tables dialog all read it.
        /// </summary>
        public ApplicationTaxonomy Taxonomy { get; private set; }

        /// <summary>
        /// LoadTables replaces this collection with a reordered copy rather than editing it in
        /// place, so bindings only see the new instance once UpdateAfterTablesLoaded raises the
        /// Tables change.
        /// </summary>
        public ObservableCollection<ITableEditor> Tables { get; private set; }

        /// <summary>
        /// Refilled by LoadConnections with the document's Excel connections first and its SQL
        /// connections second. Refresh-links imports and the nominate dialog look up connections
        /// here by UniqueId.
        /// </summary>
        public ObservableCollection<IGenericDataConnection> SourceConnections { get; private set; }

        /// <summary>
        /// Assigning this property also stores the connection's UniqueId on the selected table's
        /// reference, or an empty string for null; the write happens in the OnPropertyChanged
        /// override.
        /// </summary>
        public IGenericDataConnection SelectedSourceConnection 
        { 
            get
            {
                return _selectedSourceConnection;
            }
            set
            {
                SetValue(ref _selectedSourceConnection, value, nameof(SelectedSourceConnection));
            }
        }

        /// <summary>
        /// True only when a table with a typed-dimension-driven reference is selected and at least
        /// one source connection is loaded. The nominate-connection command is enabled from this
        /// value.
        /// </summary>
        public bool SourceConnectionsEnabled => SelectedTable?.Reference != null && SelectedTable.Reference.IsTypedDimensionDriven && SourceConnections.Count() > 0;

        /// <summary>
        /// Rebuilt in full by ConstructTablesTree. SelectThisTable searches it three levels deep to
        /// find the tree item for a table reference.
        /// </summary>
        public ObservableCollection<TablesTreeItem> TablesView { get; private set; }

        /// <summary>
        /// The change is raised before the tree is synced, so the handler's side effects (cleared
        /// cells, connection, tags) run first. SelectThisTable then sets SelectedTableViewItem,
        /// which calls back into SelectedTable. The loop stops because that setter ignores an item
        /// equal to the one already held.
        /// </summary>
        public ITableEditor SelectedTable
        {
            get
            {
                return _selectedTable;
            }
            set
            {
                _selectedTable = value;
                OnPropertyChanged(nameof(SelectedTable));
                if (value?.Reference != null)
                {
                    SelectThisTable(value.Reference);
                }
            }
        }

        /// <summary>
        /// The tree item behind the current table. Setting it to a new selectable item raises the
        /// change, and the OnPropertyChanged override then switches SelectedTable to that item's
        /// table through SwitchTableInternal.
        /// </summary>
        public TablesTreeItem SelectedTableViewItem
        {
            get
            {
                return _selectedTableViewItem;
            }
            set
            {
                // don't allow deselecting (setting to null) unless we're closing the Tables Editor.
                var canSetNull = true;
                // Even when canSetNull stays true, the test below ignores a null value. Null
                // therefore never enters through this setter; SelectDefaultTable and
                // ConstructTablesTree clear the field directly instead.
                if (value == null && SelectedTable != null && _avm.CurrentDocument != null)
                {
                    canSetNull = false;
                }

                if (canSetNull && _selectedTableViewItem != value && value != null)
                {
                    // Only entry, table and multi-dimensional nodes can become the selection. Any
                    // other tree item type is ignored and the previous selection stays.
                    if (value.TableTreeItemType == TablesTreeViewItemType.EntryNode || value.TableTreeItemType == TablesTreeViewItemType.IsTableItem ||
                        value.TableTreeItemType == TablesTreeViewItemType.IsMultiDimensional)
                    {
                        // Clears IsSelected on the old item before the field is overwritten, so at
                        // most one tree item carries the flag.
                        ClearSelectedExistingTable();
                        _selectedTableViewItem = value;
                        OnPropertyChanged(nameof(SelectedTableViewItem));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while IsLoading, because a table load runs its own busy indicator, which
        /// UpdateAfterTablesLoaded ends.
        /// </summary>
        private void EndBusyIndicator()
        {
            if (!IsLoading)
            {
                _avm.EndUILevelBusyIndicator();

                //since changing tables can take a while, this ensures the panel doesn't look frozen
                ForceUIPump();
            }
        }

        /// <summary>
        /// Paired with EndBusyIndicator around the assignment in SwitchTableInternal. It is
        /// likewise skipped during a load so two indicators are never stacked.
        /// </summary>
        private void StartBusyIndicator()
        {
            if (!IsLoading)
            {
                _avm.StartUILevelBusyIndicator("Switching table...", 100);

                //since changing tables can take a while, this ensures the panel doesn't look frozen
                ForceUIPump();
            }
        }

        /// <summary>
        /// Re-raised from the SelectedTable change handler. Without that, the view would not notice
        /// the change, because this property is computed.
        /// </summary>
        public Visibility SelectedTableVisible
        {
            get
            {
                if (SelectedTable != null)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// True from the start of LoadTablesAsync until UpdateAfterTablesLoaded finishes on the
        /// dispatcher. While it is true, the table-switch busy indicator, RaiseSelectedTableChanged
        /// and ForceSelectionChanged are all suppressed.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                SetValue(ref _isLoading, value, nameof(IsLoading));
            }
        }

        /// <summary>
        /// ChangeSelection stores the caller's list by reference. ClearCellSelection empties that
        /// same list in place, then raises the change itself because SetValue is not involved.
        /// </summary>
        public List<string> SelectedCellAnchorIds
        {
            get
            {
                return _selectedCellAnchorIds;
            }
            set
            {
                SetValue(ref _selectedCellAnchorIds, value, nameof(SelectedCellAnchorIds));
            }
        }

        public ICommand RefreshLinksCurrentTableCommand => _avm.RefreshLinksCurrentTableCommand;

        /// <summary>
        /// For a non-DPM document this is true whenever a document is open. For a DPM document it
        /// also needs at least one table editor to exist.
        /// </summary>
        public bool IsEnabledRefreshLinksButton => _avm.CurrentDocument != null && (!_avm.CurrentDocument.IsDPMDocument || this.Tables.Any());

        public ICommand AddTablesCommand { get; }

        public ICommand CreateImportTemplateCommand { get; }

        public ICommand ImportFromTemplateCommand { get; }

        public ICommand ClearTableCommand { get; }

        public ICommand NavigateToPreviousTableCommand { get; }

        public ICommand NavigateToNextTableCommand { get; }

        public ICommand CopyDataAdaptorsCommand { get; }

        public ICommand ShowNominateConnectionDialogCommand { get; }

        /// <summary>
        /// Resolved from the container on every read, so each binding evaluation may get its own
        /// command instance.
        /// </summary>
        public ICommand DropRAFileCommand => _container.Resolve<IDropRAFileCommand>();

        public IAsyncCommand ShowManageFilingIndicatorsDialogCommand { get; }

        /// <summary>
        /// These static command holders are shared by every instance. Each constructor call rebinds
        /// them, so they target whichever view model was constructed last.
        /// </summary>
        public static readonly LateBindCommand NextTable = new LateBindCommand();
        public static readonly LateBindCommand PreviousTable = new LateBindCommand();
        public static readonly LateBindCommand AddRemoveTables = new LateBindCommand();
        public static readonly LateBindCommand ShowManageFilingIndicatorsDialog = new LateBindCommand();
        public static readonly LateBindCommand RefreshLinksCurrentTable = new LateBindCommand();
        public static readonly LateBindCommand CopyDataAdaptors = new LateBindCommand();
        public static readonly LateBindCommand ImportFromTemplate = new LateBindCommand();
        public static readonly LateBindCommand ClearTable = new LateBindCommand();
        public static readonly LateBindCommand ShowNominateConnectionDialog = new LateBindCommand();

        public bool TablesEnabled
        {
            get
            {
                // False when there is no document as well as when the document has no table
                // references, because a null result compares unequal to false.
                return _currentDocumentService.CurrentDocument?.TableReferences.IsEmpty() == false;
            }
        }

        /// <summary>
        /// Set by the navigation commands for the length of a switch. Both navigation CanExecute
        /// checks return false while it is set.
        /// </summary>
        public bool RunningTableNavigation { get; set; }

        public bool ShouldAddTable
        {
            get
            {
                // Depends on state of other objects that does not raise this property's change.
                // The merged subscription in the constructor re-raises it when any of those inputs
                // changes.
                return SelectedTable == null && !IsLoading && !_avm.IsWorking && !_avm.IsBusy && !_mainBusyState.IsBusy;
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Resolved by the container. Each dependency is checked with Ensure, and the checks throw
        /// for a null argument before any state is set.
        /// </summary>
        public TablesDocumentEditorViewModel(
            IUnityContainer container,
            ApplicationMenuViewModel avm,
            ITaxonomyService taxonomyService,
            IValidationService validationService,
            IDataService dataService,
            IMessageService messageService,
            ILicensingService licenseService,
            IMessagePanel messagePanel,
            ICustomValidationRuleFactory customValidationRuleFactory,
            ITableDefinitionProcessorFactory tableDefinitionTaggingProcessorFactory,
            IDataObjectScalesService dataObjectScaleService,
            IMonetaryDataObjectScalesUpdater monetaryDataObjectScalesUpdater,
            IGenericDataObjectFactory genericDataObjectFactory,
            ITypedDomainItemFactory typedDomainItemFactory,
            ITableLayoutProcessor tableLayoutProcessor,
            IPathSelectionService pathSelectionService,
            ICurrentDocumentService currentDocumentService,
            IMultiCurrencyService multiCurrencyService,            
            ITaxonomyHypercubesService taxonomyHypercubesService,
            IVariableRowImportTemplateParser variableRowImportTemplateParser,
            Func<IImportVariableRowTemplateService> importVariableRowTemplateServiceFactory,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IClearTableService clearTableService,
            ITypedDomainItemLinkingService typedDomainItemLinkingService,
            Func<TypedDomainMemberRemovalService> deleteUnusedTypedDomainMembersServiceFactory,
            IVariableRowTableRemovalService variableRowTableRemovalService,
            ISqlVariableRowSourceResolver sqlVariableRowSourceResolver,
            ISqlLinkManager sqlLinkManager,
            IBusyService busyService)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(licenseService, nameof(licenseService)).IsNotNull();
            Ensure.That(messagePanel, nameof(messagePanel)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            Ensure.That(tableDefinitionTaggingProcessorFactory, nameof(tableDefinitionTaggingProcessorFactory)).IsNotNull();
            Ensure.That(dataObjectScaleService, nameof(dataObjectScaleService)).IsNotNull();
            Ensure.That(monetaryDataObjectScalesUpdater, nameof(monetaryDataObjectScalesUpdater)).IsNotNull();
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(typedDomainItemFactory, nameof(typedDomainItemFactory)).IsNotNull();
            Ensure.That(tableLayoutProcessor, nameof(tableLayoutProcessor)).IsNotNull();
            Ensure.That(pathSelectionService, nameof(pathSelectionService)).IsNotNull();
            Ensure.That(taxonomyHypercubesService, nameof(taxonomyHypercubesService)).IsNotNull();
            Ensure.That(variableRowImportTemplateParser, nameof(variableRowImportTemplateParser)).IsNotNull();
            Ensure.That(importVariableRowTemplateServiceFactory, nameof(importVariableRowTemplateServiceFactory)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(clearTableService, nameof(clearTableService)).IsNotNull();
            Ensure.That(typedDomainItemLinkingService, nameof(typedDomainItemLinkingService)).IsNotNull();
            Ensure.That(deleteUnusedTypedDomainMembersServiceFactory, nameof(deleteUnusedTypedDomainMembersServiceFactory)).IsNotNull();
            Ensure.That(variableRowTableRemovalService, nameof(variableRowTableRemovalService)).IsNotNull();
            Ensure.That(sqlVariableRowSourceResolver, nameof(sqlVariableRowSourceResolver)).IsNotNull();
            Ensure.That(sqlLinkManager, nameof(sqlLinkManager)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();

            _container = container;
            _avm = avm;
            _taxonomyService = taxonomyService;
            _validationService = validationService;
            _dataService = dataService;
            _messageService = messageService;
            _licenseService = licenseService;
            _messagePanel = messagePanel;
            _customValidationRuleFactory = customValidationRuleFactory;            
            _dataObjectScaleService = dataObjectScaleService;
            _genericDataObjectFactory = genericDataObjectFactory;
            _pathSelectionService = pathSelectionService;
            _currentDocumentService = currentDocumentService;
            _multiCurrencyService = multiCurrencyService;
            _taxonomyHypercubesService = taxonomyHypercubesService;
            _importVariableRowTemplateServiceFactory = importVariableRowTemplateServiceFactory;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _clearTableService = clearTableService;
            _typedDomainItemLinkingService = typedDomainItemLinkingService;
            _deleteUnusedTypedDomainMembersServiceFactory = deleteUnusedTypedDomainMembersServiceFactory;
            _variableRowTableRemovalService = variableRowTableRemovalService;
            _sqlVariableRowSourceResolver = sqlVariableRowSourceResolver;
            _sqlLinkManager = sqlLinkManager;
            // The busy state is looked up by name, so it is shared with other users of the same
            // name. Its IsBusy feeds ShouldAddTable.
            _mainBusyState = busyService.GetBusyState("MainBusyState");
            // Starting with an empty list keeps ClearCellSelection from seeing null before the
            // first ChangeSelection call.
            _selectedCellAnchorIds = new List<string>();

            // Any change to the document's connections refreshes SourceConnections and re-raises
            // SourceConnectionsEnabled.
            _avm.ConnectionsChanged += _avm_ConnectionsChanged;

            Tables = new ObservableCollection<ITableEditor>();
            TablesView = new ObservableCollection<TablesTreeItem>();
            SourceConnections = new ObservableCollection<IGenericDataConnection>();
            // Each DelegateCommand pairs an Execute method with its CanExecute check. The
            // CanExecute checks are re-evaluated when CommandManager.InvalidateRequerySuggested is
            // called.
            AddTablesCommand = new DelegateCommand(ExecuteAddTablesCommand, CanExecuteAddTablesCommand);
            CreateImportTemplateCommand = new DelegateCommand(ExecuteCreateImportTemplateCommand, CanExecuteCreateImportTemplateCommand);
            ImportFromTemplateCommand = new DelegateCommand(ExecuteImportFromTemplateCommand, CanExecuteImportFromTemplateCommand);
            ClearTableCommand = new DelegateCommand(ExecuteClearTableCommand, CanExecuteClearTableCommand);
            CopyDataAdaptorsCommand = new DelegateCommand(ExecuteCopyDataAdaptorsCommand, CanExecuteCopyDataAdaptorsCommand);
            NavigateToPreviousTableCommand = new DelegateCommand(ExecuteNavigateToPreviousTableCommand, CanExecuteNavigateToPreviousTableCommand);
            NavigateToNextTableCommand = new DelegateCommand(ExecuteNavigateToNextTableCommand, CanExecuteNavigateToNextTableCommand);
            ShowNominateConnectionDialogCommand = new DelegateCommand(ExecuteShowNominateConnectionDialogCommand, CanExecuteShowNominateConnectionDialogCommand);
            ShowManageFilingIndicatorsDialogCommand = new AsyncRelayCommand(DoShowManageFilingIndicatorsDialog, CanShowManageFilingIndicatorsDialog);            

            // Points the static late-bound commands at this instance's commands, so keyboard or
            // menu bindings declared against the statics reach this view model.
            NextTable.BoundCommand = NavigateToNextTableCommand;
            PreviousTable.BoundCommand = NavigateToPreviousTableCommand;
            AddRemoveTables.BoundCommand = AddTablesCommand;
            ShowManageFilingIndicatorsDialog.BoundCommand = ShowManageFilingIndicatorsDialogCommand;
            RefreshLinksCurrentTable.BoundCommand = RefreshLinksCurrentTableCommand;
            CopyDataAdaptors.BoundCommand = CopyDataAdaptorsCommand;
            ImportFromTemplate.BoundCommand = ImportFromTemplateCommand;
            ClearTable.BoundCommand = ClearTableCommand;
            ShowNominateConnectionDialog.BoundCommand = ShowNominateConnectionDialogCommand;

            // Reassigns Taxonomy after a taxonomy finishes loading, unless a file is being opened
            // at the time.
            _taxonomyService.EndLoadingTaxonomy += _taxonomyService_EndLoadingTaxonomy;

            // Any of the five listed property changes, from this object, the application menu or
            // the main busy state, re-raises ShouldAddTable.
            Observable.Merge(
                this.OnPropertyChanges(nameof(IsLoading)), 
                this.OnPropertyChanges(nameof(SelectedTable)), 
                _avm.OnPropertyChanges(nameof(ApplicationMenuViewModel.IsWorking)), 
                _avm.OnPropertyChanges(nameof(ApplicationMenuViewModel.IsBusy)), 
                _mainBusyState.OnPropertyChanges(nameof(BusyState.IsBusy)) 
                ).Subscribe(_ =>
                    {
                        OnPropertyChanged(nameof(ShouldAddTable));
                    });
        }

        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// The order matters here. LoadTables reads Taxonomy.TableDefinitions and checks
        /// SourceConnections for a SQL connection marked for all tables, so AssignTaxonomy and
        /// LoadConnections must run before LoadTablesAsync. The custom secondary tags view model is
        /// resolved on the first document change only.
        /// </summary>
        public async void Handle(CurrentDocumentChangedEvent @event)
        {
            if (_cstVm == null)
            {
                _cstVm = _container.Resolve<CustomSecondaryTagsViewModel>();
            }

            _cstVm.TypedDomainItemChanged += _cstVm_TypedDomainItemChanged;
            AssignTaxonomy();
            LoadConnections();

            // The await finishes only after LoadTables, including its blocking dispatcher call to
            // UpdateAfterTablesLoaded, so tables and tree are in place before the initialised
            // event is raised.
            await LoadTablesAsync();
            OnPropertyChanged(nameof(IsEnabledRefreshLinksButton));
            DomainEvents.Raise(new DocumentTablesInitializedEvent());
        }

        public void Handle(AddTablesRequestedEvent @event)
        {
            // Going through CanExecute means a request that arrives while the main window is
            // closing is dropped.
            if (AddTablesCommand.CanExecute(null))
            {
                AddTablesCommand.Execute(null);
            }
        }

        public async void Handle(TableMigrationFinishedEvent @event)
        {
            // Reloads after a migration. Editors whose references still exist are kept, and only
            // new references get editors.
            await LoadTablesAsync();
        }

        public void Handle(RefreshLinksCompletedEvent @event)
        {
            // Ignored unless a DPM document is open.
            if (_currentDocumentService.CurrentDocument == null || !_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                return;
            }

            // Only cells whose anchor refs appear in ModifiedAnchors are touched.
            // ForceValueChanged is called on each so their displayed values update.
            foreach (var tableCell in _currentDocumentService.CurrentDocument.TableCells.GetCellsByAnchorRefs(@event.ModifiedAnchors))
            {
                     tableCell.ForceValueChanged();
            }
        }

        public void Handle(SelectedTableCellsUpdatedEvent @event)
        {
            // Refreshes inline tags and visual styles for every anchor of the selected table.
            UpdateTableTags();
        }

        private void _cstVm_TypedDomainItemChanged(object sender, TypedDomainEventArgs e)
        {
            // Acts only on DPM documents that have at least one table editor.
            if ((_avm.CurrentDocument != null && _avm.CurrentDocument.IsDPMDocument) && Tables.Count > 0)
            {
                var domainMember = _avm.CurrentDocument.TypedDomainItems.Find(e.TypedDomainId);
                // Candidates must share the changed item's taxonomy, be multi-dimensional and a
                // typed sheet, and use the member on the Z axis.
                var tablesUsingDomainMember = Tables.Where(tab => tab.Reference.TaxonomyId == e.TaxonomyId && tab.Reference.IsMultiDimensional && tab.Reference.IsTypedSheet)
                                                                                   .Where(t => t.Reference.IsUsingTypedDomainMember(domainMember, Axis.Z))
                                                                                   .ToList();

                foreach (var table in tablesUsingDomainMember)
                {
                    table.Reference.UpdateTypedDomainMember(domainMember, e.OldDisplayName);
                }

                // The tree labels come from the references, so the tree is rebuilt. Save and
                // restore keep the current table selected across the rebuild.
                if (tablesUsingDomainMember.Any())
                {
                    SaveSelectedTable();
                    ConstructTablesTree();
                    RestoreSavedSelectedTable();
                }
            }
        }

        private void _taxonomyService_EndLoadingTaxonomy(object sender, EventArgs e)
        {
            // While a file is opening, the CurrentDocumentChangedEvent handler calls
            // AssignTaxonomy instead.
            if (!_avm.IsOpeningFile)
            {
                AssignTaxonomy();
            }
        }

        private void AssignTaxonomy()
        {
            var currentDocument = _currentDocumentService.CurrentDocument;
            // Taxonomy becomes null for non-DPM documents and when no document is open.
            this.Taxonomy = currentDocument != null && currentDocument.IsDPMDocument ? _documentTaxonomyFinder.GetTaxonomy(currentDocument) : null; ;
        }

        private void _avm_ConnectionsChanged(object sender, EventArgs e)
        {
            LoadConnections();
        }

        #endregion Event Handlers

        #region Command Handlers

        /// <summary>
        /// Enabled only when SourceConnectionsEnabled is true.
        /// </summary>
        public bool CanExecuteShowNominateConnectionDialogCommand(object parameter)
        {
            return SourceConnectionsEnabled;
        }

        private void ExecuteShowNominateConnectionDialogCommand(object parameter)
        {
            var nominateConnectionDialog = _container.Resolve<NominateConnectionDialog.NominateConnectionDialog>();

            nominateConnectionDialog.Owner = Application.Current.MainWindow;
            nominateConnectionDialog.NominateConnectionViewModel.SourceConnections = SourceConnections;
            // Preselects the connection currently nominated for the selected table, or none when
            // nothing is nominated.
            nominateConnectionDialog.NominateConnectionViewModel.SelectExcelConnection(SelectedSourceConnection?.UniqueId);

            bool? result = nominateConnectionDialog.ShowDialog();

            // Cancel or close leaves the nomination unchanged. On OK, SetSelectedSourceConnection
            // stores the choice, which writes its UniqueId onto the table reference.
            if (result.HasValue && result.Value)
            {
                SetSelectedSourceConnection(nominateConnectionDialog.NominateConnectionViewModel.SelectedExcelConnection?.UniqueId);
            }        
        }

        public bool CanExecuteCopyDataAdaptorsCommand(object parameter)
        {
            // Only multi-dimensional, non-typed-dimension-driven tables qualify, and never while
            // the main window is closing.
            return !_avm.IsInWindowClosingProcess && SelectedTable != null && SelectedTable.Reference != null && SelectedTable.Reference.IsMultiDimensional && !SelectedTable.Reference.IsTypedDimensionDriven;
        }

        private void ExecuteCopyDataAdaptorsCommand(object parameter)
        {
            // A count of exactly one means the selected table is the only multi-dimensional table
            // built from its definition, so there is nothing to copy to.
            if (this.Tables.Count(tab => tab.Reference.IsMultiDimensional && tab.Reference.DefinitionId == SelectedTable.Reference.DefinitionId) == 1)
            {
                _messageService.ShowInformation(Resources.TableDocumentEditorViewModelNoTableToCopyDataAdaptorsTo);
                return;
            }

            // Targets share the selected table's definition but have a different reference id. For
            // example, three tables on definition D with ids R1, R2 and R3, with R1 selected,
            // offer R2 and R3.
            List<ITableEditor> tablesWhichCanBeCopiedTo = this.Tables.Where(tab => tab.Reference.DefinitionId == SelectedTable.Reference.DefinitionId
                                                                                && tab.Reference.ReferenceId != SelectedTable.Reference.ReferenceId).ToList();

            Log.Info("Show 'Copy Data Adaptors' Dialog");

            var copydataAdaptorsDialog = _container.Resolve<CopyDataAdaptorsDialog.CopyDataAdaptorsDialog>();
            copydataAdaptorsDialog.Owner = Application.Current.MainWindow;
            copydataAdaptorsDialog.CopyDataAdaptorsViewModel.Initialise(tablesWhichCanBeCopiedTo);
            var result = copydataAdaptorsDialog.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }

            // Started only after the dialog returns OK, so a cancelled dialog never shows the
            // indicator.
            _avm.StartUILevelBusyIndicator(Resources.TableDocumentEditorViewModelCopyingDataAdaptorsBusyMessage, 100);

            var tableNames = new List<string>();
            foreach (ITableEditor tableToCopyTo in copydataAdaptorsDialog.CopyDataAdaptorsViewModel.SelectedTables)
            {
                tableNames.Add(tableToCopyTo.Reference.Name);
                foreach (var cell in SelectedTable.Cells)
                {                    
                    // Cells are paired by displayed coordinates. A source cell at X 2, Y 3 copies
                    // its adaptor into every target cell at X 2, Y 3.
                    foreach (var cellToReceiveProperties in tableToCopyTo.Cells.Where(c => c.DisplayableX == cell.DisplayableX && c.DisplayableY == cell.DisplayableY))
                    {
                        // A non-calculation adaptor is cloned as is, with only the target cell's
                        // tagging context applied. A calculation adaptor refers to other anchors
                        // by id, so those ids must first be moved onto the target table.
                        if (cell.Anchor.Data.AdaptorType != typeof(Services.CalculationAdaptor.CalculationDataAdaptor).ToString())
                        {
                            cellToReceiveProperties.Anchor.Data = CreateCopiedCellData(cell, cellToReceiveProperties);
                        }
                        else
                        {
                            var copiedCellData = CreateCopiedCellData(cell, cellToReceiveProperties);
                            // The calculation rule is parsed from the XML held under the
                            // "Calculation" configuration key of the cloned data.
                            var existingCalculationRule = _customValidationRuleFactory.FromXml(copiedCellData.Configuration["Calculation"]);
                            var existingIds = existingCalculationRule.AnchorIds.ToList();
                            var IdChanges = new Dictionary<string, string>();
                            // For each anchor the rule refers to, this finds the cell it points at
                            // and the target-table cell with the same displayed coordinates. If
                            // the rule names anchor A at X 2, Y 3 and the target's cell there has
                            // anchor B, the map gains A→B. Ids with no matching cell stay
                            // unchanged.
                            foreach (var existingId in existingIds)
                            {
                                var cellsOldIdPointsAt = _avm.CurrentDocument.TableCells.GetCellByAnchorRef(existingId);
                                var cellWithMatchingCoordinatesInCopyTable = tableToCopyTo.Cells.FirstOrDefault(otherCell => otherCell.DisplayableX == cellsOldIdPointsAt.DisplayableX && otherCell.DisplayableY == cellsOldIdPointsAt.DisplayableY);
                                if (cellWithMatchingCoordinatesInCopyTable != null)
                                {
                                    IdChanges.Add(existingId, cellWithMatchingCoordinatesInCopyTable.Anchor.Id);
                                }
                            }

                            foreach (var idChange in IdChanges)
                            {
                                existingCalculationRule.AnchorIds.Remove(idChange.Key);
                                existingCalculationRule.AnchorIds.Add(idChange.Value);
                                // The expression is rewritten by plain text replacement of each
                                // old id with its new id, alongside the AnchorIds swap above it.
                                existingCalculationRule.InvariantExpression = existingCalculationRule.InvariantExpression.Replace(idChange.Key, idChange.Value);
                            }

                            // The rewritten rule is serialised back into the same configuration
                            // key before the data is attached to the target anchor.
                            copiedCellData.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(existingCalculationRule).ToString();

                            cellToReceiveProperties.Anchor.Data = copiedCellData;
                        }

                        // Each target anchor is queued for update here. The two SaveChanges calls
                        // after the loops persist all copied cells in one batch.
                        _avm.CurrentDocument.TagAnchors.Update(cellToReceiveProperties.Anchor);
                    }
                }                
            }

            _avm.CurrentDocument.TagAnchors.SaveChanges();
            _avm.CurrentDocument.TableCells.SaveChanges();
            Log.InfoFormat("Copy adaptors to tables : {0}", string.Join(", ", tableNames));
            _avm.EndUILevelBusyIndicator();

        }

        private bool CanExecuteNavigateToNextTableCommand(object parameter)
        {
            var result = false;

            // Enabled only with more than one table, a selection that is not the last table, and
            // no navigation in progress.
            if (this.Tables != null && this.Tables.Count() > 1 && SelectedTable != null && this.Tables.IndexOf(SelectedTable) != (this.Tables.Count() - 1) && !RunningTableNavigation)
            {
                result = true;
            }

            return result;
        }

        private void ExecuteNavigateToNextTableCommand(object parameter)
        {
            // The flag and requery disable both navigation buttons while the switch runs, so
            // repeated clicks cannot queue overlapping switches.
            RunningTableNavigation = true;
            CommandManager.InvalidateRequerySuggested();

            int selectedTableIndex = this.Tables.IndexOf(SelectedTable) + 1;
            // The next table is selected through the tree rather than by setting SelectedTable.
            // The tree item's change then routes through SwitchTableInternal.
            SelectThisTable(this.Tables[selectedTableIndex].Reference);

            RunningTableNavigation = false;

            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanExecuteNavigateToPreviousTableCommand(object parameter)
        {
            var result = false;

            // Mirrors the next-table check, except the selection must not be the first table.
            if (this.Tables != null && this.Tables.Count() > 1 && SelectedTable != null && this.Tables.IndexOf(SelectedTable) != 0 && !RunningTableNavigation)
            {
                result = true;
            }

            return result;
        }

        private void ExecuteNavigateToPreviousTableCommand(object parameter)
        {
            RunningTableNavigation = true;
            CommandManager.InvalidateRequerySuggested();

            // The CanExecute check guarantees an index of at least 1, so this stays at 0 or above.
            int selectedTableIndex = this.Tables.IndexOf(SelectedTable) - 1;
            SelectThisTable(this.Tables[selectedTableIndex].Reference);

            RunningTableNavigation = false;

            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanExecuteAddTablesCommand(object parameter)
        {
            // Opening is allowed at any time except while the main window is closing.
            return !_avm.IsInWindowClosingProcess;
        }

        private async void ExecuteAddTablesCommand(object parameter)
        {
            Log.InfoFormat("Show 'Add Tables' Dialog");

            var addTablesDialog = _container.Resolve<AddTablesDialog.AddTablesDialog>();
            addTablesDialog.Owner = Application.Current.MainWindow;
            // The dialog works on this view model's Taxonomy, so AssignTaxonomy must already have
            // run for the current document.
            addTablesDialog.AddTablesViewModel.Taxonomy = Taxonomy;
            addTablesDialog.AddTablesViewModel.Initialise();
            var result = addTablesDialog.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }

            // Only a confirmed dialog reloads. New references gain editors and removed ones lose
            // them.
            await LoadTablesAsync();

            // Passing an empty list means no members are excluded from the unused
            // typed-domain-member clean-up.
            _deleteUnusedTypedDomainMembersServiceFactory().DeleteAllUnusedTypedDomainMembers(Enumerable.Empty<string>());
        }

        private bool CanExecuteCreateImportTemplateCommand(object parameter)
        {
            // Limited to a selected table whose definition is typed dimensional.
            return SelectedTable != null && SelectedTable.Definition.IsTypedDimensional;
        }

        private void ExecuteCreateImportTemplateCommand(object parameter)
        {
            // Delegates to the application menu's DPM export, passing the template-creation export
            // type.
            _avm.ExportDPMTablesToExcelCommand.Execute(ExportToExcelType.CreateImportTemplate);
        }

        private bool CanExecuteImportFromTemplateCommand(object parameter)
        {
            // _importFromTemplatesRunning blocks a second import from starting until the first
            // one's finally block clears it.
            return !_importFromTemplatesRunning && !_avm.IsInWindowClosingProcess && SelectedTable != null && SelectedTable.Definition.IsTypedDimensional;
        }

        private async void ExecuteImportFromTemplateCommand(object parameter)
        {
            try
            {
                // Layout is suspended and cell selection cleared before the file prompt, and the
                // finally block undoes both. Exceptions are only logged, so a failed import still
                // ends the busy indicator and resumes layout.
                _importFromTemplatesRunning = true;
                _avm.SuspendEditorLayout();

                ClearCellSelection();

                var excelSource = await GetExcelFile();

                await ImportFromTemplateAsync(new ExcelVariableRowSource(excelSource), SelectedTable, showErrors: true);
            }
            catch (Exception ex)
            {
                Log.Error("Expection during ImportFromTemplateCommand", ex);
            }
            finally
            {
                FinishProgress();
                _avm.ResumeEditorLayout(false);
                _importFromTemplatesRunning = false;
            }
        }

        private Task<IEnumerable<MessageItem>> ImportFromTemplateAsync(IVariableRowSource source, ITableEditor table, bool showErrors)
        {
            // Opens the busy indicator that progress reports update. Callers are responsible for
            // ending it; the template command does so through FinishProgress.
            _avm.StartBusyIndicator(Resources.TablesDocumentEditorViewModelImportFromTemplateStartProgressMessage);

            // Progress reports pass through SampledProgress with a 500 millisecond delay before
            // their message is shown in the busy indicator.
            var progress = new SampledProgress<ProgressReportData>(progressReport =>
            {
                _avm.UpdateBusyIndicator(progressReport.Message);
            }, millisecondsDelay: 500);

            // A service is obtained from the factory on every import rather than kept in a field.
            var importVariableRowTemplateService = _importVariableRowTemplateServiceFactory();

            // Task.Run with an async function returns the inner task, so awaiting this gives the
            // import messages once the import finishes on a pool thread.
            return Task.Run(() => importVariableRowTemplateService.ImportVariableRowTemplateAsync(source, table, progress, showErrors));
        }

        public async Task<XlsFile> GetExcelFile()
        {
            // Opens the busy indicator that the import path keeps in use; FinishProgress ends it
            // in the import command's finally block.
            _avm.StartUILevelBusyIndicator(Resources.TablesDocumentEditorViewModelImportFromTemplateBusyMessage, 100);

            XlsFile xlsFile = new XlsFile();
            await Task.Run(() =>
            {
                string pathToOpen = string.Empty;
                // The file dialog must run on the UI thread, so it is invoked through the
                // dispatcher from the worker, and the worker waits for the chosen path.
                Dispatcher.Invoke(new Action(() =>
                {
                    pathToOpen = GetPathToOpenFromOpenDialog();
                }));

                try
                {
                    xlsFile.Open(pathToOpen);
                }
                catch
                {
                    xlsFile = null;
                }
            });
            return xlsFile;
        }

        /// <summary>
        /// Re-imports tables after a link refresh. Ids are resolved to editors (unknown ids are
        /// dropped) and grouped by the connection their reference nominates. Each group gets a
        /// source per table: the workbook of an Excel connection, or whatever the SQL resolver
        /// returns. Groups whose connection is neither are skipped. The ids should be distinct,
        /// because adding the same editor twice to the dictionary throws.
        /// </summary>
        public async Task<bool> ImportTableForRefreshLinksProcess(List<string> tableIds)
        {
            var importErrorMessages = new List<MessageItem>();
            var sourceByTable = new Dictionary<ITableEditor, IVariableRowSource>();

            // For example, ids T1, T2 and T3, where T1 and T2 nominate Excel connection E and T3
            // nominates SQL connection S, produce two groups keyed by E and S.
            var tableGroups = tableIds.Select(tableId => Tables.FirstOrDefault(editor => editor.Reference.ReferenceId == tableId))
                                        .Where(table => table != null)
                                        .GroupBy(table => table.Reference.ConnectionId)
                                        .ToReadOnly();

            foreach (var tableGroup in tableGroups)
            {
                var sourceConnection = SourceConnections.FirstOrDefault(conn => conn.UniqueId == tableGroup.Key);

                if (sourceConnection is IContainExcelData excelContainer)
                {
                    foreach (var table in tableGroup)
                    {
                        sourceByTable.Add(table, new ExcelVariableRowSource(excelContainer.ExcelWorkbook));
                        // Tables are cleared without the per-table clean-up of unused typed domain
                        // items. A single clean-up pass runs after every table is cleared.
                        await ClearTableAsync(table, false);
                    }
                }
                else if (sourceConnection is SqlDataConnection sqlConnection)
                {
                    foreach ((ITableEditor table, IVariableRowSource source) in _sqlVariableRowSourceResolver.Resolve(sqlConnection, tableGroup.ToReadOnly()))
                    {
                        sourceByTable.Add(table, source);
                        await ClearTableAsync(table, false);
                    }
                }
            }

            _deleteUnusedTypedDomainMembersServiceFactory().DeleteAllUnusedTypedDomainMembers(Enumerable.Empty<string>());

            // Imports run one after another, and each one's messages are collected.
            foreach ((ITableEditor table, IVariableRowSource source) in sourceByTable)
            {
                importErrorMessages.AddRange(await ImportFromTemplateAsync(source, table, showErrors: false));
            }

            _messagePanel.AddMessages(importErrorMessages);

            // The messages are added to the panel, and the method returns true if any of them has
            // Error status.
            return importErrorMessages.Any(msg => msg.Status == MessageItemStatusEnum.Error);
        }

        private void FinishProgress()
        {
            _avm.EndUILevelBusyIndicator();
        }

        private string GetPathToOpenFromOpenDialog()
        {
            return _pathSelectionService.TryGetOpenPath(PathFilter.ExcelAll);
        }

        private bool CanExecuteClearTableCommand(object parameter)
        {
            // Clearing needs a DPM document and a selected table whose definition has typed rows
            // and which currently has cells.
            return _avm != null && _avm.CurrentDocument != null && _avm.CurrentDocument.IsDPMDocument && SelectedTable != null && SelectedTable.Definition != null && SelectedTable.Definition.IsTypedRows && SelectedTable.Cells.Any();
        }

        private async void ExecuteClearTableCommand(object parameter)
        {
            // Only an OK answer continues; any other result leaves the table untouched.
            if (_messageService.ShowWarningQuestion(Resources.TableDocumentEditorViewModelClearTableAreYouSureMessage) != MessageBoxResult.OK)
            {
                return;
            }

            try
            {
                _avm.StartUILevelBusyIndicator("Clearing current table...", 100);

                await ClearTableAsync(SelectedTable);
            }
            catch (Exception ex)
            {
                Log.Error("Exception during table clearing", ex);
            }
            finally
            {
                _avm.EndUILevelBusyIndicator();
            }
        }

        private async Task ClearTableAsync(ITableEditor targetTable, bool deleteUnUsedTypedDomainItems = true)
        {
            // The clear runs on a pool thread. The default true also removes typed domain items
            // left unused; the refresh-links path passes false and cleans up once at the end.
            await Task.Run(() => _clearTableService.ClearTable(targetTable, deleteUnUsedTypedDomainItems));
        }

        private bool CanShowManageFilingIndicatorsDialog()
        {
            return !_avm.IsInWindowClosingProcess;
        }

        private void DoShowManageFilingIndicatorsDialog()
        {
            // Raises the application menu's interaction request, and the view hosting that request
            // shows the dialog.
            _avm.ShowManageFilingIndicatorsDialogRequest.Raise(new Confirmation
            {
                Title = Resources.ManageFilingIndicatorsDialogTitle,
            });
        }

        #endregion Command Handlers

        #region Public Methods

        public IEnumerable<ITableEditor> GetTablesByCode(string tableCode)
        {
            Ensure.That(tableCode, nameof(tableCode)).IsNotNullOrEmpty();

            // A prefix match. "A1" returns tables coded "A1" and "A10", and the lazy query is
            // evaluated against Tables at enumeration time.
            return Tables.Where(table => table.Reference.TableCode.StartsWith(tableCode));
        }

        public ITableEditor GetTableById(string tableId)
        {
            Ensure.That(tableId, nameof(tableId)).IsNotNullOrEmpty();

            // Returns null when no editor's reference has this id.
            return Tables.FirstOrDefault(t => t.Reference.ReferenceId == tableId);
        }

        #endregion

        #region ITablesDocumentEditor Implementation

        public bool CanTagCurrencyBeChanged(string anchorId)
        {
            // Uses the anchor's first XBRL tag and the selected table's Z-axis members, so a table
            // must be selected and the anchor must carry at least one tag.
            return _multiCurrencyService.CanTagCurrencyBeChanged(GetFirstTag(anchorId), GetCurrentTableZDimensionMembers());
        }

        public void ChangeSelection(List<string> anchorIds)
        {
            SelectedCellAnchorIds = anchorIds;
        }

        /// <summary>
        /// The delegate exists so BeginInvoke can run BeginPerformDropTag off the UI thread and
        /// EndInvoke can collect its result in EndPerformDropTag.
        /// </summary>
        private delegate TablesDropResult DropTagger(TaxonomyNodeBase taxonomyNode, List<string> anchorIds, bool updateValue);

        public void PerformDropTag(TaxonomyNodeBase taxonomyNode, List<string> anchorIds, bool updateValue)
        {
            // The busy indicator opened here is closed in EndPerformDropTag on the dispatcher.
            _avm.StartUILevelBusyIndicator(Resources.TablesDocumentEditorViewModelConfiguringDataAdaptorsMessage, 100);

            var tagger = new DropTagger(BeginPerformDropTag);

            // The delegate's asynchronous invoke runs the tagging on a pool thread, and
            // EndPerformDropTag is called back on that thread once it finishes.
            tagger.BeginInvoke(taxonomyNode, anchorIds, updateValue, EndPerformDropTag, null);
        }

        /// <summary>
        /// The anchors a drop tags: those whose data is not read by the calculation adaptor.
        /// </summary>
        private List<string> FilterCalculationsFromAnchorIds(IReadOnlyList<string> anchorIds)
        {
            // An anchor that is not found or has no data yields a null adaptor type, which differs
            // from the calculation type, so it is kept.
            return anchorIds.Where(id => _avm.CurrentDocument.TagAnchors.TryFind(id)?.Data?.AdaptorType != typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName).ToList();
        }

        /// <summary>
        /// Applies a dropped taxonomy node to each target cell. The work builds a data object from
        /// the node, fixes its scale, validates the value, confirms an adaptor swap if needed, then
        /// saves and refreshes. When the node is null or unusable nothing changes and an empty id
        /// list is returned.
        /// </summary>
        public TablesDropResult BeginPerformDropTag(TaxonomyNodeBase taxonomyNode, IReadOnlyList<string> anchorIds, bool updateValue)
        {
            var streamText = PerformanceHelper.Start("Tables Drag and Drop");
            var processedAnchorIds = new List<string>();

            if (taxonomyNode != null && taxonomyNode.IsUsable)
            {
                // Bulk change events are suspended while anchors are rewritten and resumed only
                // after both SaveChanges calls.
                _avm.SuspendBulkChangeEvents();

                var dataAdaptorResult = default(bool?);
                // A node type that encodes a connection opens that connection once for the whole
                // drop, and it is closed after the loop.
                var connectionID = GetConnectionId(taxonomyNode.Type);
                var connection = GetConnection(connectionID);

                if (connection != null)
                {
                    connection.OpenConnectionForMultipleQueries();
                }

                // From here on only non-calculation anchors are processed, counted in the
                // confirmation text and refreshed.
                anchorIds = FilterCalculationsFromAnchorIds(anchorIds);

                // The error count is compared with the count after the drop, so focus moves to the
                // messages pane only when the drop added errors.
                var defaultErrors = _messagePanel.GetTotalNumberOfErrors();

                processedAnchorIds.AddRange(anchorIds.Clone());

                foreach (var anchorId in anchorIds)
                {
                    var inlineTagAnchor = _avm.CurrentDocument.TagAnchors.Find(anchorId);
                    var inlineTagAnchorNodeType = _taxonomyService.GetDataTagActualType(_avm.CurrentDocument, inlineTagAnchor.Data, taxonomyNode.Type);
                    var nodeTypeName = GetCompatibleTypeName(taxonomyNode.Name, inlineTagAnchorNodeType, inlineTagAnchor);
                    var numericType = _validationService.GetNumericType(nodeTypeName, Taxonomy);

                    IGenericDataObject dataObject;

                    // If the connection drops, the error goes to the message panel and the object
                    // is rebuilt without reading a value. updateValue stays false, so the
                    // remaining cells do not try the connection again.
                    try
                    {
                        dataObject = GetDataObject(taxonomyNode, inlineTagAnchor, numericType, updateValue);
                    }
                    catch (DataAdaptors.Common.Exceptions.ConnectionInterruptedException connectionException)
                    {
                        _messagePanel.AddMessage(CreateConnectionErrorMessageItem(connectionException.Message));
                        updateValue = false;
                        dataObject = GetDataObject(taxonomyNode, inlineTagAnchor, numericType, updateValue: false);
                    }
                    // The adaptor's freshly read value is kept before CopyDataFrom overwrites the
                    // object with the anchor's existing data.
                    var dataObjectValue = dataObject.Value;

                    dataObject.CopyDataFrom(inlineTagAnchor.Data);

                    // Calculation adaptors always use absolute scale. Other non-manual adaptors
                    // without linked scales get their scale from the scale service. Manual or
                    // linked-scale objects take the destination scale as source.
                    if (dataObject.AdaptorType == typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName)
                    {
                        dataObject.SourceScale = Scale.Absolute;
                    }
                    else if (dataObject.AdaptorType != typeof(ManualDataAdaptor).FullName && !dataObject.LinkSourceAndDestinationScale)
                    {
                        _dataObjectScaleService.UpdateDataObjectScaleByAdaptorType(dataObject, inlineTagAnchor);
                    }
                    else
                    {
                        dataObject.SourceScale = dataObject.DestinationScale;
                    }
                    dataObject.RoundingAdjustment = 0;

                    // Validation needs the anchor's first XBRL tag, so every target anchor must be
                    // tagged.
                    var tag = _avm.CurrentDocument.XbrlTags.Find(inlineTagAnchor.Tags.First());

                    // Validating a clone keeps dataObject unchanged until the outcome is known. A
                    // failing value falls back to the anchor's previous value.
                    var tempDataObject = _genericDataObjectFactory.Clone(dataObject);

                    tempDataObject.Value = dataObjectValue;

                    var validationResult = _validationService.ValidateTag(string.Empty, Taxonomy.Types, tempDataObject, tempDataObject.Type, tag.ElementName, tag.TaxonomyId, isDpmMode: true);

                    if (validationResult.IsValid)
                    {
                        dataObject.Value = dataObjectValue;
                        dataObject.AdaptorLastReadValue = dataObjectValue;
                    }
                    else
                    {
                        dataObject.Value = inlineTagAnchor.Data.Value;
                        dataObject.AdaptorLastReadValue = inlineTagAnchor.Data.Value;
                    }

                    // Adaptor details decide below whether replacing the cell's adaptor needs the
                    // user's consent.
                    var originalAdaptorDetails = _dataService.GetAdaptorDetails(inlineTagAnchor.Data.AdaptorType);
                    var newAdaptorDetails = _dataService.GetAdaptorDetails(dataObject.AdaptorType);

                    // The confirmation appears at most once per drop. It appears only when
                    // swapping from an individually configurable adaptor to one that is not. The
                    // first answer, OK or not, is reused for every remaining cell that needs it
                    // through dataAdaptorResult.
                    var requiresConfirmation = originalAdaptorDetails.SupportsIndividualConfiguration && !newAdaptorDetails.SupportsIndividualConfiguration;
                    if (requiresConfirmation && dataAdaptorResult == null)
                    {
                        var warningMessage = new StringBuilder();
                        // The count is of the filtered anchors. Dropping onto five cells, two of
                        // them calculations, reports three.
                        warningMessage.AppendLine(string.Format(Properties.Resources.TableDocumentEditorViewModelSetDataAdaptorDetailsMessage1, anchorIds.Count));
                        warningMessage.AppendLine();
                        warningMessage.AppendLine(Properties.Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage2);
                        warningMessage.AppendLine();
                        warningMessage.Append(Properties.Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage3);

                        dataAdaptorResult = _messageService.ShowWarningQuestion(warningMessage.ToString()) == MessageBoxResult.OK;
                    }

                    // Without a required confirmation, or with an OK answer, the new data replaces
                    // the anchor's. After a declined answer, every anchor that needs confirmation
                    // keeps its old data.
                    if (!requiresConfirmation || dataAdaptorResult.Value)
                    {
                        inlineTagAnchor.Data = dataObject;
                        _avm.CurrentDocument.TagAnchors.Update(inlineTagAnchor);
                    }
                }

                if (connection != null)
                {
                    connection.CloseConnectionForMultipleQueries();
                }

                _avm.CurrentDocument.TagAnchors.SaveChanges();
                _avm.CurrentDocument.TableCells.SaveChanges();
                _avm.ResumeBulkChangeEvents();

                // Inline tags and visual styles are refreshed for the processed anchors, and
                // listeners are told the anchor collection changed.
                _avm.UpdateInlineTagsInternal(anchorIds, false, true);
                _avm.RefreshTagVisualStylesInternal(anchorIds);
                _avm.RaiseAnchorCollectionChanged();

                var finalErrors = _messagePanel.GetTotalNumberOfErrors();

                if (defaultErrors != finalErrors)
                {
                    _avm.SetFocusCommand.Execute("MessagesPane");
                }
            }

            // The cell count is formatted with two decimals, so three cells log as "3.00".
            PerformanceHelper.Stop(streamText, " : Cells Count : " + anchorIds.Count.ToString("N2"));

            return new TablesDropResult
            {
                TaxonomyNode = taxonomyNode,
                AnchorIds = processedAnchorIds
            };
        }

        private IGenericDataObject GetDataObject(TaxonomyNodeBase taxonomyNode, ITagAnchor inlineTagAnchor, NumericTypeEnum numericType, bool updateValue)
        {

            // Passes the anchor's existing type as an override, so the new data object keeps the
            // anchor's type when one is set.
            return GetDataObject(taxonomyNode.Type, inlineTagAnchor.Data.Value, numericType, inlineTagAnchor.Data.TaggingContext, inlineTagAnchor.Data.Type, inlineTagAnchor, updateValue);
        }

        private MessageItem CreateConnectionErrorMessageItem(string message)
        {
            return new MessageItem
            {
                Message = message,
                Date = DateTime.Now,
                Category = MessageCategoryType.Connection,
                Status = MessageItemStatusEnum.Error
            };
        }

        private IGenericDataConnection GetConnection(string connectionID)
        {
            // An empty id means the node type names no connection.
            if (String.IsNullOrEmpty(connectionID))
            {
                return null;
            }

            // Returns null when no document connection has this UniqueId.
            return _avm.CurrentDocument.Connections.Items.FirstOrDefault(conn => conn.UniqueId == connectionID);
        }

        private string GetConnectionId(string taxonomyNodeType)
        {

            // Types starting with "sql" carry the id as the last piece that StringHelper.Split
            // returns for ":".
            if (taxonomyNodeType.StartsWith("sql"))
            {
                return Common.Helpers.StringHelper.Split(taxonomyNodeType, ":").Last();
            }

            var connectionGuid = string.Empty;
            // Other types need a "#". The part before it is passed to GetGuid. A type without "#"
            // yields an empty id.
            var split = Regex.Split(taxonomyNodeType, "#").ToList();

            if (split.Count > 1)
            {
                connectionGuid = GetGuid(split[0]);
            }

            return connectionGuid;
        }

        private string GetGuid(string connectionGuid)
        {
            var guid = string.Empty;
            // Takes the second ":" piece. "a:b:c" gives "b", and input without ":" gives an empty
            // string.
            var split = Regex.Split(connectionGuid, ":").ToList();

            if (split.Count > 1)
            {
                guid = split[1];
            }

            // Anything that Guid.TryParse rejects becomes an empty string, which GetConnection
            // treats as no connection.
            if (!IsValidGuid(guid))
            {
                return string.Empty;
            }

            return guid;
        }

        private bool IsValidGuid(string guid)
        {
            return Guid.TryParse(guid, out Guid g);
        }

        private void EndPerformDropTag(IAsyncResult result)
        {
            var caller = (DropTagger)((AsyncResult)result).AsyncDelegate;
            // EndInvoke returns the drop result, and any exception thrown by BeginPerformDropTag
            // is rethrown here.
            var dropResult = caller.EndInvoke(result);

            // Work that touches the view is posted to the dispatcher: the dropped cells are
            // selected, the busy indicator closes, and the document is marked dirty.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SelectedTable.OnSelectCell(dropResult.AnchorIds);
                _avm.EndUILevelBusyIndicator();
                _avm.CurrentDocument.IsDirty = true;

                // Only a single-cell drop can open the adaptor dialog straight away, and only when
                // the adaptor asks for a single edit for this node type.
                if (dropResult.AnchorIds.Count == 1)
                {
                    var inlineTagAnchor = _avm.CurrentDocument.TagAnchors.Find(dropResult.AnchorIds.First());
                    var adaptorType = inlineTagAnchor.Data.AdaptorType;
                    var dataAdaptor = _dataService.GetAdaptor(adaptorType);

                    if (dataAdaptor.OpenSingleEdit(dropResult.TaxonomyNode.Type))
                    {
                        if (_avm.ShowDataAdaptorDialogCommand.CanExecute(null))
                        {
                            // The dialog is told the old adaptor was manual, whatever the cell
                            // held before the drop.
                            _avm.ShowDataAdaptorDialogCommand.Execute(new ShowDataAdaptorDialogParameter
                            {
                                NewAdaptorType = inlineTagAnchor.Data.AdaptorType,
                                OldAdaptorType = typeof(ManualDataAdaptor).FullName
                            });

                            // If the adaptor reports an update after the edit, the cell's inline
                            // tag is refreshed again with the edited data.
                            if (dataAdaptor.UpdateAfterSingleEdit(dropResult.TaxonomyNode.Type))
                            {
                                _avm.UpdateInlineTagsInternal(dropResult.AnchorIds, false, true);
                            }
                        }
                    }
                }
            }));
        }
        #endregion

        #region Public Methods

        public List<string> DeleteAllRowsForVariableRowTables()
        {
            var deletedVariableRowTableIds = new List<string>();

            // Only typed-dimensional tables that are entirely manual are emptied, and each one is
            // refreshed after its rows go.
            foreach (var table in Tables.Where(tab => tab.IsTypedDimensionalAndAllManualTable()))
            {
                deletedVariableRowTableIds.Add(table.Reference.ReferenceId);
                _variableRowTableRemovalService.DeleteAllVariableRows(table);
                table.ForceRefresh();
            }

            // Returns the reference ids of the tables that were emptied.
            return deletedVariableRowTableIds;
        }

        #endregion

        #region Private Methods

        private async Task LoadTablesAsync()
        {
            // IsLoading is set before any work, so selection side effects stay quiet until
            // UpdateAfterTablesLoaded resets it.
            IsLoading = true;

            if (_avm.CurrentDocument != null && _avm.CurrentDocument.IsDPMDocument)
            {
                _avm.StartUILevelBusyIndicator(Resources.AddTablesViewModelBusyMessage, 100);
                // The current table id is saved so the rebuilt tree can reselect it.
                SaveSelectedTable();
                // Passing true makes GetTotalMemory force a full garbage collection before
                // loading.
                GC.GetTotalMemory(true);
                // LoadTables runs on a pool thread, and its final UI updates are marshalled back
                // to the dispatcher.
                await Task.Run(() => LoadTables());
            }
            else
            {
                // For a non-DPM document or no document, every table and tree item is dropped and
                // loading ends at once.
                Tables.Clear();
                TablesView.Clear();
                SelectedTable = null;
                SelectedTableViewItem = null;
                IsLoading = false;
            }

            OnPropertyChanged(nameof(IsEnabledRefreshLinksButton));
        }

        private void LoadConnections()
        {
            SourceConnections.Clear();

            if (_avm.CurrentDocument != null)
            {
                // Only the first provider whose type name contains "EXCEL", and the first
                // containing "SQL", ignoring case, contribute connections. Excel connections are
                // always added before SQL ones.
                var availableConnectionInfos = _dataService.GetAvailableConnectionProviderInfos(_avm.CurrentDocument);

                // Excel...
                var excelInfo = availableConnectionInfos.FirstOrDefault(info => info.TypeName.ContainsOrdinalIgnoreCase("EXCEL"));

                if (excelInfo != null)
                {
                    SourceConnections.AddRange(_dataService.GetAvailableConnections(_avm.CurrentDocument, excelInfo.TypeName));
                }

                // SQL...
                var sqlInfo = availableConnectionInfos.FirstOrDefault(info => info.TypeName.ContainsOrdinalIgnoreCase("SQL"));

                if (sqlInfo != null)
                {
                    SourceConnections.AddRange(_dataService.GetAvailableConnections(_avm.CurrentDocument, sqlInfo.TypeName));
                }
            }

            // Raised because SourceConnectionsEnabled depends on the connection count.
            OnPropertyChanged(nameof(SourceConnectionsEnabled));
        }

        private void LoadTables()
        {
            var startTime = PerformanceHelper.Start("Processed ALL table definitions");

            var orderedReferences = GetOrderedTableReferences();

            var unprocessedTables = new List<ITableEditor>();

            foreach (var reference in orderedReferences)
            {
                // Editors are matched to references by ==, so an existing editor survives a reload
                // and only unseen references get new editors.
                if (Tables.FirstOrDefault(t => t.Reference == reference) == null)
                {
                    var definition = Taxonomy.TableDefinitions.First(def => def.DefinitionId == reference.DefinitionId);

                    // A typed-dimensional definition gets its own copy from Clone, while other
                    // editors share the taxonomy's definition instance.
                    var processedDefinition = definition.IsTypedDimensional ? definition.Clone() as TableLayoutDefinition : definition;
                    Tables.Add(GetTableEditor(processedDefinition, reference));

                    unprocessedTables.Add(Tables.Last());
                }
            }

            // Are there any sql connections that would like to immediately apply their respective adaptors to the newly opened tables?
            if (SourceConnections.OfType<SqlDataConnection>().TryFirst(c => c.ShouldUseForAllTables) is var connection && connection.IsSome)
            {
                _sqlLinkManager.ApplySqlAdaptorToTablesAsync(unprocessedTables, connection.Value);
            }

            // Remove any tables that shouldn't be there...
            var tablesNoLongerNeeded = Tables.Where(t => !orderedReferences.Contains(t.Reference)).ToList();
            Tables.RemoveRange(tablesNoLongerNeeded);

            // Reorder...
            Tables = new ObservableCollection<ITableEditor>(Tables.OrderBy(table => orderedReferences.IndexOf(table.Reference)));

            PerformanceHelper.Stop(startTime, "");
            // UpdateAfterTablesLoaded raises Tables, which rebuilds the tree and restores the
            // selection on the dispatcher.
            UpdateAfterTablesLoaded();

            _avm.RaiseSelectedTableChanged();
        }

        private ITableEditor GetTableEditor(TableLayoutDefinition definition, ITableReference reference)
        {
            // Variable-row tables get a grid editor that is refreshed at once. Every other table
            // gets a table editor that is initialised.
            if (IsVariableRowTable(definition))
            {
                var editor = _container.Resolve<TableGridEditorAdapterViewModel>();
                editor.Definition = definition;
                editor.Reference = reference;
                editor.ForceRefresh();
                return editor;
            }
            else
            {
                var editor = _container.Resolve<TableEditorViewModel>();
                editor.Definition = definition;
                editor.Reference = reference;
                editor.Initialise();
                return editor;
            }
        }

        private static bool IsVariableRowTable(TableLayoutDefinition definition)
        {
            // A table counts as variable-row when it has no fixed data cells and at least one cell
            // data entry is a typed-dimension header.
            return definition.DataCells.Any() == false && definition.CellData.Any(cd => cd.IsTypedDimensionHeader);
        }

        private void UpdateAfterTablesLoaded()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Returns early if the document closed while the tables loaded in the background.
                if (_avm.CurrentDocument == null)
                {
                    return;
                }

                // Raising Tables runs ConstructTablesTree through the OnPropertyChanged override,
                // before the saved selection is restored.
                OnPropertyChanged(nameof(Tables));
                RestoreSavedSelectedTable();
                OnPropertyChanged(nameof(TablesEnabled));

                // Only DPM documents started the load indicator in LoadTablesAsync, so only they
                // end it here.
                if (_avm.CurrentDocument.IsDPMDocument)
                {
                    _avm.EndUILevelBusyIndicator();
                }

                _avm.UpdateIsEnabledButtons();
                IsLoading = false;
            }));
        }

        private void RestoreSavedSelectedTable()
        {
            // With no saved id, the first tree item is selected. A saved id whose table has gone
            // also falls back to the first item.
            if (string.IsNullOrEmpty(_savedSelectedTableId))
            {
                SelectDefaultTable();
            }
            else
            {
                var selectedTable = Tables.Where(table => table.Reference.ReferenceId == _savedSelectedTableId).FirstOrDefault();
                if (selectedTable != null)
                {
                    SelectThisTable(selectedTable.Reference);
                }
                else
                {
                    SelectDefaultTable();
                }
            }

            // The saved id is cleared after every restore, so a later rebuild without a new save
            // selects by default.
            _savedSelectedTableId = string.Empty;
        }

        private void SelectThisTable(ITableReference reference)
        {            
            Log.InfoFormat("Table activated : {0}", reference.Name);

            var parent = default(TablesTreeItem);

            // Definition nodes sit at the third level of the tree. The break leaves only the inner
            // loop, so when several root items hold a match, the one under the last root wins.
            foreach (var item in TablesView)
            {
                foreach (var node in item.Children)
                {
                    var matchingDefinitionNode = node.Children.FirstOrDefault(childNode => childNode.Table.Reference.DefinitionId == reference.DefinitionId);
                    if (matchingDefinitionNode != null)
                    {
                        parent = matchingDefinitionNode;
                        break;
                    }
                }
            }

            if (parent != null)
            {
                // A multi-dimensional reference is found among the definition node's children by
                // reference id. If no child matches, nothing is selected.
                if (reference.IsMultiDimensional)
                {
                    var singleTable = parent.Children.FirstOrDefault(child => child.Table.Reference.ReferenceId == reference.ReferenceId);
                    if (singleTable != null)
                    {
                        ClearSelectedExistingTable();
                        singleTable.IsSelected = true;
                        SelectedTableViewItem = singleTable;
                    }
                }
                else
                {
                    ClearSelectedExistingTable();
                    parent.IsSelected = true;
                    // A single-dimensional table is the definition node itself.
                    SelectedTableViewItem = parent;
                }
            }
        }

        private void ClearSelectedExistingTable()
        {
            if (SelectedTableViewItem != null)
            {
                SelectedTableViewItem.IsSelected = false;
            }
        }

        private void SelectDefaultTable()
        {
            if (TablesView.Count > 0)
            {
                // The default applies only when nothing is selected. It picks the first child of
                // the first root, or the root itself when that root has no children.
                if (TablesView.Count > 0 && SelectedTableViewItem == null)
                {
                    var firstMainItem = TablesView.First();
                    if (firstMainItem.Children.Count > 0)
                    {
                        ClearSelectedExistingTable();
                        firstMainItem.Children.First().IsSelected = true;
                        SelectedTableViewItem = firstMainItem.Children.First();
                    }
                    else
                    {
                        ClearSelectedExistingTable();
                        firstMainItem.IsSelected = true;
                        SelectedTableViewItem = firstMainItem;
                    }
                }
            }
            else
            {
                // An empty tree clears the field directly, because the SelectedTableViewItem
                // setter ignores null.
                _selectedTableViewItem = null;
            }
        }

        private void SaveSelectedTable()
        {
            // With no table selected the previous saved id is kept.
            if (SelectedTable != null)
            {
                _savedSelectedTableId = SelectedTable.Reference.ReferenceId;
            }
        }

        private IList<ITableReference> GetOrderedTableReferences()
        {
            // Ordered by TaggingHelper's table order value. OrderBy is stable, so tables with
            // equal values keep the document's order.
            return _currentDocumentService.CurrentDocument.TableReferences.GetAllTableReferences()
                                                                               .OrderBy(reference => TaggingHelper.GetTableOrderValue(reference, _taxonomyService))
                                                                               .ToList();
        }

        /// <summary>
        /// Chooses the type name for a drop. Text tags always become "xbrli:stringItemType".
        /// Otherwise, when one type lists the other as an enumeration value, the existing type is
        /// kept. For example, if type A enumerates B, dropping B on data of type A keeps A.
        /// </summary>
        private string GetCompatibleTypeName(string nodeName, string selectedNodeType, ITagAnchor anchor)
        {
            var nodeTypeName = selectedNodeType;

            var typeOfTag = _validationService.GetTagDataType(selectedNodeType);
            if (typeOfTag != DataType.Text)
            {
                var existingDataObjectType = anchor.Data.Type;
                // With no node name, the existing type's restrictions are checked for the dropped
                // type.
                if (string.IsNullOrEmpty(nodeName))
                {
                    if (selectedNodeType != existingDataObjectType)
                    {
                        // Check if new drop type is restricted.
                        if (_taxonomyService.GetTypeDefinition(existingDataObjectType).Restrictions.Any(restriction => restriction.Type == XsdTypeRestrictionType.Enumeration &&
                                                                                                        restriction.Value == selectedNodeType))
                        {
                            nodeTypeName = existingDataObjectType;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(nodeName) && (anchor.Tags.Count == 0 || typeOfTag == DataType.Custom))
                {
                    if (selectedNodeType != existingDataObjectType)
                    {
                        // Check if existing type is restricted.
                        if (_taxonomyService.GetTypeDefinition(selectedNodeType).Restrictions.Any(restriction => restriction.Type == XsdTypeRestrictionType.Enumeration &&
                                                                                                    restriction.Value == existingDataObjectType))
                        {
                            nodeTypeName = existingDataObjectType;
                        }
                    }
                }
            }
            else
            {
                nodeTypeName = "xbrli:stringItemType";
            }

            return nodeTypeName;
        }

        private IGenericDataObject GetDataObject(string type, string text, NumericTypeEnum numericType, TaggingContext taggingContext, string overrideType, ITagAnchor tagAnchor, bool updateValue)
        {
            IGenericDataObject dataObject;

            // Data tag types get their object from the taxonomy service. Any other type becomes a
            // manual adaptor object that holds the text directly.
            if (_taxonomyService.IsDataTagType(_avm.CurrentDocument, type))
            {
                // Numeric types get the culture-normalised text from GetConvertedValue, and other
                // types keep the raw text.
                var contextValue = numericType != NumericTypeEnum.NotSet ? GetConvertedValue(text) : text;

                dataObject = _taxonomyService.GetDataTagDataObject(type, contextValue, numericType, _avm.CurrentDocument, taggingContext, tagAnchor, updateValue);
            }
            else
            {
                var manualDataObject = _dataService.GetDataObject(null, typeof(ManualDataAdaptor).FullName);

                manualDataObject.Value = numericType != NumericTypeEnum.NotSet ? GetConvertedValue(text) : text;
                manualDataObject.Type = type;
                dataObject = manualDataObject;
            }

            // A non-empty override type replaces whatever type the object was built with.
            if (!string.IsNullOrEmpty(overrideType))
            {
                dataObject.Type = overrideType;
            }

            // The tagging context is always copied, whichever branch built the object.
            dataObject.TaggingContext = taggingContext;

            return dataObject;
        }

        private string GetConvertedValue(string testValue)
        {
            // Number format comes from the document's format culture, or from the UI culture when
            // no document is open.
            var formatInfo = _currentDocumentService.CurrentDocument != null ? new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture).NumberFormat
                                                 : Thread.CurrentThread.CurrentUICulture.NumberFormat;
            var value = new StringBuilder();

            // More than one decimal separator character makes the result "NotANumber".
            var symbolCount = testValue.ToArray().Count(character => character == formatInfo.NumberDecimalSeparator.First());
            if (symbolCount <= 1)
            {
                // In en-GB, "(1,234.50)" loses its group separators to give "(1234.50)", and the
                // bracket branch then returns "-1234.50". In de-DE, "1.234,5" becomes "1234.5".
                while (testValue.Contains(formatInfo.NumberGroupSeparator))
                {
                    var index = testValue.IndexOf(formatInfo.NumberGroupSeparator);
                    testValue = testValue.Remove(index, 1);
                }

                testValue = testValue.Replace(formatInfo.NumberDecimalSeparator, CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);

                // Brackets mark a negative. Only the text between the first "(" and the first ")"
                // is kept.
                if (testValue.Contains("(") && testValue.Contains(")"))
                {
                    value.Append("-");
                    var startBracketIndex = testValue.IndexOf('(');
                    var endBracketIndex = testValue.IndexOf(')');

                    var textToUse = testValue.Substring(startBracketIndex + 1, endBracketIndex - (startBracketIndex + 1));
                    value.Append(textToUse);
                }
                else if (testValue == "-" || testValue == "‒")
                {
                    value.Append("0");
                }
                else
                {
                    value.Append(testValue);
                }
            }
            else
            {
                value.Append("NotANumber");
            }

            return value.ToString();
        }

        private void ConstructTablesTree()
        {
            TablesView.Clear();

            if (Tables.Count > 0)
            {
                // The tree is built by the taxonomy service only when tables exist; otherwise it
                // stays empty.
                TablesView = new ObservableCollection<TablesTreeItem>(_taxonomyService.ConstructTablesTree(Tables));
            }

            OnPropertyChanged(nameof(TablesView));
            // If the saved table still exists, selection is left for RestoreSavedSelectedTable,
            // which both callers run after this method. Otherwise the first table is selected.
            var lastTable = Tables.Any(tab => tab.Reference.ReferenceId == _savedSelectedTableId);

            if (Tables != null && Tables.Count > 0)
            {
                if (!lastTable)
                {
                    SelectThisTable(Tables.First().Reference);
                    SelectedTable = Tables.First();
                }
            }
            else
            {
                // With no tables, selection is cleared directly and the view model's change is
                // raised so the view drops its highlight.
                SelectedTable = null;
                _selectedTableViewItem = null;
                OnPropertyChanged(nameof(SelectedTableViewItem));
            }
        }

        private IGenericDataObject CreateCopiedCellData(ITableDataCellItem adaptorSource, ITableDataCellItem contextSource)
        {
            // The adaptor data comes from the source cell, while the tagging context comes from
            // the receiving cell so the copy reports against the target's dimensions.
            var dataObject = _genericDataObjectFactory.Clone(adaptorSource.Anchor.Data);

            dataObject.TaggingContext = contextSource.Anchor.Data.TaggingContext;

            return dataObject;
        }

        private IXbrlTag GetFirstTag(string anchorId)
        {
            var xbrlTags = _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByAnchorRef(anchorId);
            // First throws when the anchor has no XBRL tags.
            return xbrlTags.First();
        }

        private IReadOnlyCollection<BaseDomainMemberReference> GetCurrentTableZDimensionMembers()
        {
            // Only the selected table's Z-axis constraints are resolved into dimension member
            // references.
            return _taxonomyHypercubesService.GetSelectedDimensionReferences(SelectedTable.Reference.Constraints.Where(c => c.Axis == Axis.Z), SelectedTable.Definition.HypercubeRole, Taxonomy, false);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Central handler for the side effects of property changes. A SelectedTable change
            // clears cell selection, re-picks the connection, notifies listeners when not loading,
            // refreshes tags, scrolls, and requeries commands.
            switch (e.PropertyName)
            {
                case nameof(SelectedTable):
                    OnPropertyChanged(nameof(SelectedTableVisible));
                    ClearCellSelection();
                    SelectSourceConnection();
                    OnPropertyChanged(nameof(SourceConnectionsEnabled));
                    if (!IsLoading)
                    {
                        _avm.RaiseSelectedTableChanged();
                    }
                    UpdateTableTags();
                    if (SelectedTable != null)
                    {
                        ScrollToTop.Raise(this, new EventArgs());
                    }
                    OnPropertyChanged(nameof(IsEnabledRefreshLinksButton));
                    CommandManager.InvalidateRequerySuggested();
                    break;
                case nameof(SelectedTableViewItem):
                    // A tree item with a table switches SelectedTable through the dispatcher.
                    if (_selectedTableViewItem?.Table != null)
                    {
                        SwitchTableInternal(_selectedTableViewItem.Table);
                    }
                    break;                
                case nameof(SelectedCellAnchorIds):
                {
                    if (!IsLoading)
                    {
                        _avm.ForceSelectionChanged();
                    }
                    break;
                }
                // Every Tables change rebuilds the tree.
                case nameof(Tables):
                {
                    ConstructTablesTree();
                    break;
                }
                case nameof(SelectedSourceConnection):
                {
                    if (SelectedTable?.Reference != null)
                    {
                        // A null connection stores an empty string, which SelectSourceConnection
                        // later reads as no nomination.
                        SelectedTable.Reference.ConnectionId = SelectedSourceConnection != null ? SelectedSourceConnection.UniqueId : string.Empty;
                    }
                    break;
                }
            }            
        }

        private void SelectSourceConnection()
        {
            // A ConnectionId that matches no loaded connection resolves to null here.
            SelectedSourceConnection = SelectedTable?.Reference != null &&
                                       !string.IsNullOrEmpty(SelectedTable.Reference.ConnectionId) ?
                                       SourceConnections.FirstOrDefault(c => c.UniqueId == SelectedTable.Reference.ConnectionId) : null;
        }

        private void SwitchTableInternal(ITableEditor iTableEditor)
        {
            // The combobox is closed, then the table is swapped inside a busy indicator. Wait
            // blocks the caller until that dispatcher work completes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CloseTheTablesCombobox.Raise(this, new EventArgs());

                StartBusyIndicator();

                SelectedTable = iTableEditor;

                EndBusyIndicator();

            })).Wait();
        }

        private void UpdateTableTags()
        {
            if (_avm.CurrentDocument == null || SelectedTable == null)
            {
                return;
            }

            // Every anchor of the selected table is refreshed, not only the selected cells.
            var anchors = _avm.CurrentDocument.TagAnchors.GetAnchorsByTableId(SelectedTable.Reference.ReferenceId);

            var header = PerformanceHelper.Start("UpdateTableTags() - called.");

            var anchorIds = anchors.Select(a => a.Id).ToList();
            _avm.UpdateInlineTagsInternal(anchorIds, false, true);
            _avm.RefreshTagVisualStylesInternal(anchorIds);
            PerformanceHelper.Stop(header, "");
        }       

        internal string GetTypedDimensionName(string typedDimensionId)
        {
            // Returns the display label of the typed dimension with this name, or an empty string.
            // Single throws if more than one dimension has the name.
            return Taxonomy.TypedDimensions
                           .Where(dim => dim.Name == typedDimensionId)
                           .Select(dim => dim.DisplayLabel)
                           .DefaultIfEmpty(string.Empty)
                           .Single();
        }

        #endregion Private Methods

        /// <summary>
        /// Guards template import against re-entry; the import command sets and clears it.
        /// </summary>
        private bool _importFromTemplatesRunning;                
        /// <summary>
        /// Written by SaveSelectedTable, read by ConstructTablesTree and RestoreSavedSelectedTable,
        /// and cleared after each restore.
        /// </summary>
        private string _savedSelectedTableId;
        private ITableEditor _selectedTable;
        private TablesTreeItem _selectedTableViewItem;
        private bool _isLoading;
        private List<string> _selectedCellAnchorIds;
        private readonly BusyState _mainBusyState;
        private IGenericDataConnection _selectedSourceConnection;

        public void ClearCellSelection()
        {
            // The list is emptied in place, so a list passed earlier to ChangeSelection is emptied
            // too.
            if (SelectedCellAnchorIds != null)
            {
                SelectedCellAnchorIds.Clear();
                OnPropertyChanged(nameof(SelectedCellAnchorIds));
            }
        }

        internal bool CheckLicenseAccess(LicenseType licenseType)
        {
            return _licenseService.CheckAccessAndNotifyOnFailure(licenseType);
        }

        internal void SetSelectedSourceConnection(string sourceConnectionId)
        {
            // SingleOrDefault throws if two loaded connections share the id. An empty id clears
            // the nomination.
            SelectedSourceConnection = !string.IsNullOrEmpty(sourceConnectionId) ? SourceConnections.SingleOrDefault(conn => conn.UniqueId == sourceConnectionId) : null;
        }

        public void RemoveReferencesFromTypedDomainItems(string tableReferenceReferenceId)
        {
            // Passes the reference id to the linking service, which removes that table's
            // references from typed domain items.
            _typedDomainItemLinkingService.RemoveTableReferences(tableReferenceReferenceId);
        }

        #region Dependencies

        /// <summary>
        /// Used to resolve dialogs, table editors, the custom secondary tags view model and the
        /// drop command.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly ITaxonomyService _taxonomyService;
        private readonly IValidationService _validationService;
        private readonly IDataService _dataService;
        private readonly IMessageService _messageService;
        private readonly ILicensingService _licenseService;
        private readonly IMessagePanel _messagePanel;
        /// <summary>
        /// Not readonly because it is resolved on the first CurrentDocumentChangedEvent.
        /// </summary>
        private CustomSecondaryTagsViewModel _cstVm;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly IDataObjectScalesService _dataObjectScaleService;        
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMultiCurrencyService _multiCurrencyService;
        private readonly ITaxonomyHypercubesService _taxonomyHypercubesService;
        /// <summary>
        /// Invoked on each import rather than cached.
        /// </summary>
        private readonly Func<IImportVariableRowTemplateService> _importVariableRowTemplateServiceFactory;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IClearTableService _clearTableService;
        private readonly ITypedDomainItemLinkingService _typedDomainItemLinkingService;
        /// <summary>
        /// Invoked each time unused typed domain members are deleted.
        /// </summary>
        private readonly Func<TypedDomainMemberRemovalService> _deleteUnusedTypedDomainMembersServiceFactory;
        private readonly IVariableRowTableRemovalService _variableRowTableRemovalService;
        private readonly ISqlVariableRowSourceResolver _sqlVariableRowSourceResolver;
        private readonly ISqlLinkManager _sqlLinkManager;

        #endregion Dependencies
    }
}
