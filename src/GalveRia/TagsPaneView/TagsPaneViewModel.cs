/*
 * Backs the tags pane, which shows either a grid of XBRL tag rows or a grid of container rows
 * built from tag anchors. The rows come from the current document segment or, for DPM documents,
 * from the table selected in the tables editor. Document and segment change events, refresh
 * requests from the application menu view model and the manual load command start incremental
 * loads in Task.Run; each load diffs the existing row collections against the document, then
 * reattaches the collections and resets grid grouping. While a collection is detached its property
 * returns null, so the grid shows nothing until the load ends. Grid selection is copied into
 * display-item lists used by the delete commands, and into the document's anchor selection after a
 * 300 ms debounce (at once for DPM documents).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Telerik.Windows.Controls;

using Kent.Boogaart.HelperTrinity.Extensions;

using EnsureThat;

using log4net;

using Unity;

using GalveRia.Commands;
using GalveRia.Commands.Contracts;
using GalveRia.Commands.Tagging;
using GalveRia.Commands.Tuple;
using Data;
using Data.Enums;
using Data.Events;
using Data.Extensions;
using Data.Interfaces;
using DocumentManagement.Contracts.Events;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using Tagging.Contracts.Scales;
using Tagging.Contracts.Units;
using TaxonomyData;
using LocalizableDescriptionAttribute = Data.LocalizableDescriptionAttribute;
using Common;
using Common.Collections;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.Enums;
using Common.ViewModelInfrastructure;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
using TaxonomyData.Enums;
using DataAdaptors.Common.Contracts;

namespace GalveRia.TagsPaneView
{
    /// <summary>
    /// Receives document and segment change events and tag update requests through the three Handle
    /// methods, and exposes the editor state passed to the constructor through DocumentEditorState.
    /// </summary>
    public class TagsPaneViewModel : ViewModel,
        IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandles<CurrentDocumentChangedEvent>,
        Common.Events.IHandles<UpdateTagsRequestedEvent>
        , IDocumentEditorStateAware
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TagsPaneViewModel));
        /// <summary>
        /// Names of container-row properties whose change makes UpdateContainersRows schedule a
        /// rebind of the container grid. A name not in this set never triggers a rebind, so a bound
        /// column that must refresh across rows needs its property listed here.
        /// </summary>
        private static readonly IEnumerable<string> ContaintersPropertiesRequiresRebind =
            new HashSet<string>
            {
                nameof(TagsPaneContainerRowViewModel.SelectedEntity), nameof(TagsPaneContainerRowViewModel.SelectedPeriod), nameof(TagsPaneContainerRowViewModel.SelectedUnit), nameof(TagsPaneContainerRowViewModel.AdaptorInfo), nameof(TagsPaneContainerRowViewModel.Value),
                nameof(TagsPaneContainerRowViewModel.SourceScale), nameof(TagsPaneContainerRowViewModel.DestinationScale), nameof(TagsPaneContainerRowViewModel.SignificantDecimals),
                nameof(TagsPaneContainerRowViewModel.RoundingAdjustment), nameof(TagsPaneContainerRowViewModel.ReverseValueSignage), nameof(TagsPaneContainerRowViewModel.TransformationRule),
                nameof(TagsPaneContainerRowViewModel.TagAnchor), nameof(TagsPaneContainerRowViewModel.CaseType)
            };
        /// <summary>
        /// Only a change of DisplayItem on a tag row schedules a tags grid rebind through
        /// UpdateTagsRows.
        /// </summary>
        private static readonly IEnumerable<string> TagsPropertiesRequiresRebind =
            new List<string>
            {
                "DisplayItem"
            };
        
        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
       
        private readonly ITaxonomyService _taxonomyService;
        private readonly IValidationService _validationService;
        private readonly IDataService _dataService;
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTagAnchorPositionService _documentTagAnchorPositionService;
        private readonly ITaxonomyTagNameService _taxonomyTagNameService;
        private readonly IXbrlTagFactory _xbrlTagFactory;
        private readonly ShowExportGridDialogCommand _showExportGridDialogCommand;
        private readonly ITablesDocumentEditor _tablesDocumentEditor;
        private readonly ITagUnitService _tagUnitService;
        private readonly ITagUnitUpdateService _tagUnitUpdateService;
        private readonly IDeleteSelectedTagsCommand _deleteSelectedTagsCommand;
        private readonly IContext _context;
       
        /// <summary>
        /// Starts true, so selection in either grid is pushed to the document until it is turned
        /// off. Turning it off raises a content selection cleanup event instead.
        /// </summary>
        private bool _enableDocumentSelection = true;
        private DispatcherTimer _tagsSelectionTimer;
        private DispatcherTimer _containersSelectionTimer;
        private DispatcherTimer _loadRowsTimer;
        private DispatcherTimer _tagsUpdateTimer;
        private DispatcherTimer _containersUpdateTimer;
       
        /// <summary>
        /// The running background load for each grid. A new load first waits for the previous one,
        /// and cancels it only when that grid's rows are detached.
        /// </summary>
        private Task _loadTagsTask;
        private Task _loadDataObjectsTask;
        /// <summary>
        /// Each load replaces its source before it starts. The load body reads the field once into
        /// a local and checks that local afterwards.
        /// </summary>
        private CancellationTokenSource _loadTagsCancellationTokenSource;
        private CancellationTokenSource _loadDataObjectsCancellationTokenSource;
        /// <summary>
        /// Kind of refresh last requested by the application menu view model. When several requests
        /// arrive within the 300 ms debounce, only the last kind is acted on.
        /// </summary>
        private string _loadRowsParameter;
        /// <summary>
        /// While set, ContainerRows or Rows return null, so the grids hold no items. Loads in that
        /// state add rows without making each one live, and make them all live together before
        /// reattaching.
        /// </summary>
        private bool _isContainerRowsDetached;
        private bool _isTagRowsDetached;
        private bool _isDataObjectsLoadSkipped;
        /// <summary>
        /// Set by the manual load command so the next container load ignores the row limit once;
        /// ShouldLoadDataObjects resets it on every call.
        /// </summary>
        private bool _isDataObjectsManualLoad;
        /// <summary>
        /// Holds 1 while a container load is starting or running and 0 otherwise. LoadContainerRows
        /// swaps it atomically, so a second call during a load returns without loading rather than
        /// queuing.
        /// </summary>
        private int _containerRowsInterlockedValue;


        public IDataObjectScalesService DataObjectScalesService { get; }
        
        /// <summary>
        /// False while the application menu reports a refresh of links in progress.
        /// </summary>
        public bool CanUpdateTagsPane
        {
            get { return !_avm.IsRefreshLinksInProgress; }
        }

        public bool EnableDocumentSelection
        {
            get { return _enableDocumentSelection; }
            set
            {
                SetValue(ref _enableDocumentSelection, value);
            }
        }
        

        public bool IsBasedOnTemplate => _avm.IsBasedOnTemplate;
        
        private ObservableCollection<TagsPaneRowViewModel> _rows;
        /// <summary>
        /// Returns null while the tag rows are detached. Loads still fill the underlying collection
        /// in that state, and the grid sees it again when AttachTagRows raises the change.
        /// </summary>
        public ObservableCollection<TagsPaneRowViewModel> Rows
        {
            get { return _isTagRowsDetached ? null : _rows; }
        }
        
        private TagsPaneRowViewModel _selectedRow;
        public TagsPaneRowViewModel SelectedRow
        {
            get { return _selectedRow; }
            set
            {
                _selectedRow = value;
                OnPropertyChanged();
            }
        }

        private RadGridView _tagsGridView;
        /// <summary>
        /// Moves the SelectionChanged subscription from the old grid to the new one. Weak handlers
        /// keep a grid from holding this view model alive through the event.
        /// </summary>
        public RadGridView TagsGridView
        {
            get { return _tagsGridView; }
            set
            {
                if (_tagsGridView != null)
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.RemoveHandler(_tagsGridView, nameof(TagsGridView.SelectionChanged), _tagsGridView_SelectionChanged);
                _tagsGridView = value;
                if (_tagsGridView != null)
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.AddHandler(_tagsGridView, nameof(TagsGridView.SelectionChanged), _tagsGridView_SelectionChanged);
            }
        }
       
        private RadGridView _containerGridView;
        public RadGridView ContainerGridView
        {
            get => _containerGridView;
            set
            {
                if (_containerGridView != null)
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.RemoveHandler(_containerGridView, nameof(ContainerGridView.SelectionChanged), _containerGridView_SelectionChanged);
                _containerGridView = value;
                if (_containerGridView != null)
                    WeakEventManager<RadGridView, SelectionChangeEventArgs>.AddHandler(_containerGridView, nameof(ContainerGridView.SelectionChanged), _containerGridView_SelectionChanged);
            }
        }

        private ObservableRangeCollection<TagsPaneContainerRowViewModel> _selectedContainers;
        /// <summary>
        /// Lazily created, although InitialiseCollections already assigns it. The selection handler
        /// clears and refills this same instance, so bindings keep one collection.
        /// </summary>
        public ObservableRangeCollection<TagsPaneContainerRowViewModel> SelectedContainers
        {
            get
            {
                return _selectedContainers ?? (_selectedContainers = new ObservableRangeCollection<TagsPaneContainerRowViewModel>());
            }
        }


        private ObservableRangeCollection<TagsPaneRowViewModel> _selectedTags;
        public ObservableRangeCollection<TagsPaneRowViewModel> SelectedTags
        {
            get
            {
                return _selectedTags ?? (_selectedTags = new ObservableRangeCollection<TagsPaneRowViewModel>());
            }
        }

        private ObservableRangeCollection<IXbrlDisplayItem> _selectedTagsWithGroupingXbrlDisplayItems;

        /// <summary>
        /// Selected tags with each tuple member replaced by its top-level tuple; the tuple delete
        /// command works on this list.
        /// </summary>
        public ObservableRangeCollection<IXbrlDisplayItem> SelectedTagsWithGroupingXbrlDisplayItems
        {
            get { return _selectedTagsWithGroupingXbrlDisplayItems; }

            set
            {
                _selectedTagsWithGroupingXbrlDisplayItems = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<IXbrlDisplayItem> _selectedTagsXbrlDisplayItems;
        
        /// <summary>
        /// One document tag per selected tag row, without tuple grouping.
        /// </summary>
        public ObservableRangeCollection<IXbrlDisplayItem> SelectedTagsXbrlDisplayItems
        {
            get { return _selectedTagsXbrlDisplayItems; }

            set
            {
                _selectedTagsXbrlDisplayItems = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<IXbrlDisplayItem> _selectedContainersXbrlDisplayItems;

        /// <summary>
        /// Display items for the selected containers, including placeholder tags for anchors that
        /// carry none. UpdateSelectedContainersXbrlDisplayItems fills it, and the container delete
        /// command reads it.
        /// </summary>
        public ObservableRangeCollection<IXbrlDisplayItem> SelectedContainersXbrlDisplayItems
        {
            get { return _selectedContainersXbrlDisplayItems; }

            set
            {
                _selectedContainersXbrlDisplayItems = value;
                OnPropertyChanged();
            }
        }


        public event EventHandler<EventArgs> TagsPaneLoaded;
        public event EventHandler<EventArgs> SelectTheFilteredRows;
        public event EventHandler<EventArgs> CurrentDocumentChanged;
        
        /// <summary>
        /// Rebuilds SelectedTags from the grid, ordered by anchor position, then raises its change.
        /// OnPropertyChanged turns that change into either a debounced or an immediate document
        /// selection.
        /// </summary>
        private void _tagsGridView_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            _selectedTags.Clear();

            _selectedTags.AddRange(_tagsGridView.SelectedItems.Select(tag => (TagsPaneRowViewModel)tag).OrderBy(tag=>tag.AnchorIndex));

            OnPropertyChanged(nameof(SelectedTags));
        }
        
        /// <summary>
        /// Same as the tag handler but keeps the grid's order; the raised change starts the
        /// container selection path in OnPropertyChanged.
        /// </summary>
        private void _containerGridView_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            _selectedContainers.Clear();

            _selectedContainers.AddRange(_containerGridView.SelectedItems.Select(row=>(TagsPaneContainerRowViewModel)row));

            OnPropertyChanged(nameof(SelectedContainers));
        }

        public ICommand ExportCommand { get; private set; }
        public ICommand DeleteContainersCommand { get; private set; }

        public ICommand BreakTagsLinkToTemplateCommand { get; private set; }
        public ICommand ReLinkTagsLinkToTemplateCommand { get; private set; }

        public ICommand FindInTaxonomyCommand { get; private set; }
        public ICommand CopyCellCommand { get; private set; }
        public ICommand CopyPrimaryAndSecondaryTagsCommand { get; private set; }
        public ICommand CopyTaxonomyNodeNameCommand { get; private set; }

        public ICommand DeleteTagsCommand { get; private set; }
        public ICommand DeleteTuplesCommand { get; private set; }
        private ICommand DeleteTuplesCommandInternal { get; set; }

        private readonly ObservableCollection<TagsPaneViewMode>  _viewModes = new ObservableCollection<TagsPaneViewMode> ();
		
		private TagsPaneViewMode _selectedMode;
		
        public TagsPaneViewMode SelectedMode
        {
            get { return _selectedMode; }

            set
            {
                _selectedMode = value;

                OnPropertyChanged();
            }
        }

        public IEnumerable<TagsPaneViewMode> ViewModes { get { return _viewModes; } }

        public enum TagsPaneViewMode
        {
            [LocalizableDescription("TagsPaneViewModelTagsPaneViewModeTags")]
            Tags,
            [LocalizableDescription("TagsPaneViewModelTagsPaneViewModeDataObjects")]
            Containers
        }

        public bool TagsViewEnabled
        {
            get
            {
                return (SelectedMode == TagsPaneViewMode.Tags);
            }
        }
        public bool ContainersViewEnabled
        {
            get
            {
                return (SelectedMode == TagsPaneViewMode.Containers);
            }
        }

        private ObservableCollection<TagsPaneContainerRowViewModel> _containerRows;
        /// <summary>
        /// Returns null while container rows are detached, for example after Clear or a manual load
        /// request, until a load finishes without cancellation.
        /// </summary>
        public ObservableCollection<TagsPaneContainerRowViewModel> ContainerRows
        {
            get { return _isContainerRowsDetached ? null : _containerRows; }

        }
        /// <summary>
        /// Set while a forced refresh is queued on the dispatcher, so further calls to
        /// ForceRefreshTags in the meantime do nothing.
        /// </summary>
        bool _forceRefreshTagsInProcess=false;
        public ObservableCollection<DataAdaptorInfo> AvailableAdaptorsList
        {
            get
            {
                return _avm != null ? _avm.AvailableAdaptors : new ObservableCollection<DataAdaptorInfo>();
            }
        }

        internal IDataService DataService { get { return _dataService; } }

        public bool IsEnabled
        {
            get { return _currentDocumentService.CurrentDocument != null; }
        }

        public IEnumerable<IGenericDataConnection> Connections
        {
            get { return _currentDocumentService.CurrentDocument.Connections.Items; }
        }

        /// <summary>
        /// True only when a document is loaded and it is a DPM document.
        /// </summary>
        public bool IsDPMMode => _avm != null && _currentDocumentService.CurrentDocument != null && _currentDocumentService.CurrentDocument.IsDPMDocument;


        internal IRatDocument CurrentDocument { get { return _currentDocumentService.CurrentDocument; } }

        /// <summary>
        /// True when the last container load stopped because there were more anchors than the
        /// configured row limit. The setter only notifies on a real change.
        /// </summary>
        public bool IsDataObjectsLoadSkipped
        {
            get
            {
                return _isDataObjectsLoadSkipped;
            }
            private set
            {
                if (value.Equals(_isDataObjectsLoadSkipped))
                {
                    return;
                }

                _isDataObjectsLoadSkipped = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Every dependency is checked for null before any field is set, so a missing registration
        /// fails here instead of on first use.
        /// </summary>
        public TagsPaneViewModel(IUnityContainer container, ApplicationMenuViewModel applicationMenuViewModel, ITaxonomyService taxonomyService, IValidationService validationService, IDataService dataService,
            TablesDocumentEditorViewModel tablesDocumentEditorViewModel, IMessageService messageService, ICurrentDocumentService currentDocumentService,
            IDocumentTagAnchorPositionService documentTagAnchorPositionService, ITaxonomyTagNameService taxonomyTagNameService, IDocumentEditorState documentEditorState,
            IDataObjectScalesService dataObjectScalesService,IXbrlTagFactory xbrlTagFactory,
            ShowExportGridDialogCommand showExportGridDialogCommand, ITablesDocumentEditor tablesDocumentEditor, ITagUnitService tagUnitService, ITagUnitUpdateService tagUnitUpdateService,
            IDeleteSelectedTagsCommand deleteSelectedTagsCommand, IContext context)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(applicationMenuViewModel, nameof(applicationMenuViewModel)).IsNotNull();
            Ensure.That(tablesDocumentEditorViewModel, nameof(tablesDocumentEditorViewModel)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentTagAnchorPositionService, nameof(documentTagAnchorPositionService)).IsNotNull();
            Ensure.That(taxonomyTagNameService, nameof(taxonomyTagNameService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();
            Ensure.That(xbrlTagFactory, nameof(xbrlTagFactory)).IsNotNull();
            Ensure.That(showExportGridDialogCommand, nameof(showExportGridDialogCommand)).IsNotNull();
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();
            Ensure.That(tagUnitService, nameof(tagUnitService)).IsNotNull();
            Ensure.That(tagUnitUpdateService, nameof(tagUnitUpdateService)).IsNotNull();
            Ensure.That(deleteSelectedTagsCommand, nameof(deleteSelectedTagsCommand)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _container = container;
            _avm = applicationMenuViewModel;
            _tdevm = tablesDocumentEditorViewModel;
            _taxonomyService = taxonomyService;
            _validationService = validationService;
            _messageService = messageService;
            _currentDocumentService = currentDocumentService;
            _documentTagAnchorPositionService = documentTagAnchorPositionService;
            _taxonomyTagNameService = taxonomyTagNameService;
            _dataService = dataService;
            DocumentEditorState = documentEditorState;
            DataObjectScalesService = dataObjectScalesService;
            _xbrlTagFactory = xbrlTagFactory;
            _showExportGridDialogCommand = showExportGridDialogCommand;
            _tablesDocumentEditor = tablesDocumentEditor;
            _tagUnitService = tagUnitService;
            _tagUnitUpdateService = tagUnitUpdateService;
            _deleteSelectedTagsCommand = deleteSelectedTagsCommand;
            _context = context;
            

            // Collections are assigned before the timers exist. Their property setters raise
            // changes that OnPropertyChanged does not act on, so no timer is needed yet. Commands
            // come after the collections that their CanExecute checks read.
            InitialiseChangesTracking();
            InitialiseCollections();
            InitialiseCommands();
            InitialiseTimers();
        }

        /// <summary>
        /// SelectedTags and SelectedContainers are set through their fields, so no selection change
        /// is raised and no timer is touched during construction.
        /// </summary>
        private void InitialiseCollections()
        {
            _rows = new ObservableCollection<TagsPaneRowViewModel>();
            _containerRows = new ObservableCollection<TagsPaneContainerRowViewModel>();
            SelectedContainersXbrlDisplayItems = new ObservableRangeCollection<IXbrlDisplayItem>();
            SelectedTagsWithGroupingXbrlDisplayItems = new ObservableRangeCollection<IXbrlDisplayItem>();
            SelectedTagsXbrlDisplayItems = new ObservableRangeCollection<IXbrlDisplayItem>();
            _selectedTags = new ObservableRangeCollection<TagsPaneRowViewModel>();
            _selectedContainers = new ObservableRangeCollection<TagsPaneContainerRowViewModel>();
        }

        /// <summary>
        /// DeleteTagsCommand is the injected command itself. Container and tuple deletion wrap an
        /// injected or resolved command and pass it the current selection lists.
        /// </summary>
        private void InitialiseCommands()
        {
            ExportCommand = new DelegateCommand(ExecuteExportCommand, CanExecuteExportCommand);
            DeleteContainersCommand = new DelegateCommand(ExecuteDeleteContainersCommand, CanExecuteDeleteContainersCommand);
            CopyCellCommand = new DelegateCommand(ExecuteCopyCellCommand, CanExecuteCopyCellCommand);
            CopyPrimaryAndSecondaryTagsCommand = new DelegateCommand(ExecuteCopyPrimaryAndSecondaryTagsCommand, CanExecuteCopyPrimaryAndSecondaryTagsCommand);
            CopyTaxonomyNodeNameCommand = new DelegateCommand(DoCopyTaxonomyNodeName, CanCopyTaxonomyNodeName);
            DeleteTagsCommand = _deleteSelectedTagsCommand;
            DeleteTuplesCommand = new DelegateCommand(ExecuteDeleteTuplesCommand, CanExecuteDeleteTuplesCommand);
            FindInTaxonomyCommand = new DelegateCommand(ExecuteFindInTaxonomyCommand, CanExecuteFindInTaxonomyCommand);

            // Resolved from the container here; the public DeleteTuplesCommand passes it a
            // snapshot of the grouped selection.
            DeleteTuplesCommandInternal = _container.Resolve<DeleteTupleCommand>();
            LoadDataObjectsManuallyCommand = new DelegateCommand(DoLoadDataObjectsManually);
        }

        /// <summary>
        /// Weak subscriptions to the application menu view model. Refresh requests feed the
        /// debounced row loads, and grid edit cancellation reaches both grids.
        /// </summary>
        private void InitialiseChangesTracking()
        {
            WeakEventManager<ApplicationMenuViewModel, RefreshAnchorBasedCollectionEventArgs>.AddHandler(_avm, nameof(ApplicationMenuViewModel.RefreshAnchorBasedCollection), _avm_RefreshAnchorBasedCollection);
            WeakEventManager<ApplicationMenuViewModel, EventArgs>.AddHandler(_avm, nameof(ApplicationMenuViewModel.CancelGridEdit), _avm_CancelGridEdit);
        }

        /// <summary>
        /// Each timer is a 300 ms one-shot debounce. Callers stop and restart it, so a burst of
        /// requests within 300 ms leads to a single tick, and each tick handler stops its timer
        /// first.
        /// </summary>
        private void InitialiseTimers()
        {
            _tagsSelectionTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 300) };
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_tagsSelectionTimer, nameof(DispatcherTimer.Tick), _tagsSelectionTimer_Tick);

            _containersSelectionTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 300) };
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_containersSelectionTimer, nameof(DispatcherTimer.Tick), _containersSelectionTimer_Tick);

            // Created with Normal priority, whereas the others use the DispatcherTimer default of
            // Background, so row reloads are dispatched ahead of background work.
            _loadRowsTimer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = new TimeSpan(0, 0, 0, 0, 300) };
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_loadRowsTimer, nameof(DispatcherTimer.Tick), _loadRowsTimer_Tick);

            _tagsUpdateTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 300) };
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_tagsUpdateTimer, nameof(DispatcherTimer.Tick), _tagsUpdateTimer_Tick);

            _containersUpdateTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 300) };
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_containersUpdateTimer, nameof(DispatcherTimer.Tick), _containersUpdateTimer_Tick);
        }

        /// <summary>
        /// Rebinds the container grid once after a burst of property changes gathered by
        /// UpdateContainersRows.
        /// </summary>
        private void _containersUpdateTimer_Tick(object sender, EventArgs e)
        {
            _containersUpdateTimer?.Stop();

            Dispatcher.Invoke(() =>
            {
                if (ContainerGridView != null) ContainerGridView.Rebind();
            }, DispatcherPriority.Send);
            Log.InfoFormat("ContainerGridView.Rebind()");
        }

        private void _tagsUpdateTimer_Tick(object sender, EventArgs e)
        {
            _tagsUpdateTimer?.Stop();

            Dispatcher.Invoke(() =>
            {
                if (TagsGridView != null) TagsGridView.Rebind();
            }, DispatcherPriority.Send);
            Log.InfoFormat("TagsGridView.Rebind()");
        }

        public void Initialise() { }

        
        /// <summary>
        /// Schedules a debounced rebind only when no row is in edit mode or several rows are
        /// selected. A single-row edit therefore does not rebind the grid under the editor, while a
        /// change applied across a multi-row selection does.
        /// </summary>
        public void UpdateTagsRows(string changedPropertyName)
        {
            if (IsCustomGridChange(TagsGridView) && TagsPropertiesRequiresRebind.Contains(changedPropertyName))
            {
                _tagsUpdateTimer.Stop();
                _tagsUpdateTimer.Start();
            }
        }

        /// <summary>
        /// Same rule as UpdateTagsRows, applied to container rows and the longer property list.
        /// </summary>
        public void UpdateContainersRows(string changedPropertyName)
        {
            if (IsCustomGridChange(ContainerGridView) && ContaintersPropertiesRequiresRebind.Contains(changedPropertyName))
            {
                _containersUpdateTimer.Stop();
                _containersUpdateTimer.Start();
            }
        }
        
        public bool IsDocumentATemplate()
        {
            return _currentDocumentService.CurrentDocument != null && _currentDocumentService.CurrentDocument.Type == DocumentType.Template;
        }
        
        /// <summary>
        /// Asks the validation service for the value as it will be reported: rounding adjustment
        /// and destination scale applied, and signage reversed when requested.
        /// </summary>
        internal IComparable GetUpdatedNumericValue(IGenericDataObject dataObj, string taxonomyId, bool useReversedSignage)
        {
            return _validationService.GetXbrlActualValue(dataObj, taxonomyId, useReversedSignage, useRoundingAdjustment: true, useDestinationScale: true);
        }
        
        /// <summary>
        /// Formats through the validation service with an empty extra argument and the document's
        /// DPM flag, so a current document is required.
        /// </summary>
        internal string GetUpdatedFormattedXBRLValue(IGenericDataObject dataObj, string taxonomyId, bool isXbrlFormattedValue)
        {
            return _validationService.GetFormattedValue(dataObj, taxonomyId, isXbrlFormattedValue, string.Empty, CurrentDocument.IsDPMDocument);
        }

        internal IEnumerable<IScale> GetScales()
        {
            return _avm.SourceDataScales;
        }

        /// <summary>
        /// Builds the transformation rules for the document's format culture and custom date format
        /// (an empty string when none is set), and keeps those whose data type matches.
        /// </summary>
        internal IEnumerable<XbrlTransformationRule> GetFormats(DataType dataType)
        {
            var transformationRules = XbrlTransformationRule.GetXbrlTransformationRules(new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture), _currentDocumentService.CurrentDocument.AuthorSettings.DateCustomFormat.OrValue(string.Empty));

            return transformationRules.Where(rule => rule.DataType == dataType);
        }

        internal DataType GetDataType(IGenericDataObject DataObject)
        {
            return _validationService.GetTagDataType(DataObject.Type);
        }

        /// <summary>
        /// Looks up the element name and taxonomy for the first tag id only. With an empty list the
        /// first id is null, and validation runs with an empty element name and taxonomy id.
        /// </summary>
        internal ValidationResult ValidateValue(string value, string type, List<string> tagIds)
        {
            string tagId = tagIds.DefaultIfEmpty().First();
            string xbrlElementName = string.Empty;
            string taxonomyId = string.Empty;                     

            if (tagId != null)
            {
                var tag = _currentDocumentService.CurrentDocument.XbrlTags.Find(tagId);
                xbrlElementName = tag.ElementName;
                taxonomyId = tag.TaxonomyId;
            }
            return _validationService.ValidateValue(CurrentDocument.FormatCulture, value, type, xbrlElementName,taxonomyId,_currentDocumentService.CurrentDocument.IsDPMDocument);
        }
        /// <summary>
        /// Resolved from the container on each access.
        /// </summary>
        public ICommand SearchFunctionKeyCommand { get { return _container.Resolve<SearchFunctionKeyCommand>(); } }
        
        /// <summary>
        /// Enabled only when exactly one tag is selected, because the search uses the first
        /// selected element name.
        /// </summary>
        private bool CanExecuteFindInTaxonomyCommand(object parameter)
        {
            return SelectedTags.Count == 1;
        }

        private void ExecuteFindInTaxonomyCommand(object parameter)
        {
            DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.TaxonomyPrimaryTagsViewer));
            var taxonomyView = _container.Resolve<TaxonomyViewModel>();
            // Wraps the element name in double quotes, so a tag named Revenue searches for
            // "Revenue" with the quotes. The viewer search text is then applied and the
            // navigate-down command runs if it can.
            taxonomyView.SearchText = $"\"{SelectedTags.First().DisplayItem.ElementName}\"";
            Dispatcher.Invoke(() =>
            {
                taxonomyView.SetSearchTextInTaxonomyViewer();
                if (taxonomyView.NavigateDownCommand.CanExecute(true))
                    taxonomyView.NavigateDownCommand.Execute(true);
            }, DispatcherPriority.Send);
        }

        private bool CanExecuteCopyPrimaryAndSecondaryTagsCommand(object parameter)
        {
            return SelectedTags.Count > 0;
        }

        private void ExecuteCopyPrimaryAndSecondaryTagsCommand(object parameter)
        {
            var valueToCopy = string.Empty;

            // Builds one text row per selected tag in selection order: the primary tag, then a
            // comma and the secondary tags when there are any. Tag A with secondary B and tag C
            // without secondaries give "A, B" and "C", each ending in a newline.
            SelectedTags.ToList().ForEach(tag =>
            {
                if(!string.IsNullOrEmpty(tag.SecondaryTags))
                    valueToCopy += $"{tag.PrimaryTag}, {tag.SecondaryTags}\n";
                else
                    valueToCopy += $"{tag.PrimaryTag}\n";
            });
            
            // Clipboard access can fail when another process holds the clipboard. The error is
            // logged and shown to the user.
            try
            {
                Clipboard.SetText(valueToCopy);
            }
            catch (Exception e)
            {
                Log.Error($"An exception during setting the text to the clipboard : {e}");
                _messageService.ShowError(Resources.TagsPaneViewModelExecuteCopyPrimaryAndSecondaryTagsCommandLockedClipboardException);
            }
        }
        
        /// <summary>
        /// Copies the element name of SelectedRow; unlike the other copy commands, a failure here
        /// is only logged.
        /// </summary>
        private void DoCopyTaxonomyNodeName(object parameter)
        {
            try
            {
                Clipboard.SetText(SelectedRow.Item.ElementName);
            }
            catch (Exception e)
            {
                Log.Error($"An error occurred when setting taxonomy node name to clipboard: {e}");
            }            
        }

        private bool CanCopyTaxonomyNodeName(object parameter)
        {
            return SelectedRow != null;
        }

        /// <summary>
        /// Enabled only when the current cell holds a value.
        /// </summary>
        private bool CanExecuteCopyCellCommand(object parameter)
        {
            return TagsGridView.CurrentCell?.Value != null;
        }
        
        public void ExecuteCopyCellCommand(object parameter)
        {
            try
            {
                Clipboard.SetText(TagsGridView.CurrentCell.Value.ToString());
            }
            catch (Exception e)
            {
                Log.Error($"An exception during setting the text to the clipboard : {e}");
                _messageService.ShowError(Resources.TagsPaneViewModelExecuteCopyCellCommandLockedClipboardException);
            }
        }

        /// <summary>
        /// Checks against a snapshot of the grouped selection, so tuple members are tested through
        /// their top-level tuple.
        /// </summary>
        private bool CanExecuteDeleteTuplesCommand(object parameter)
        {
            return DeleteTuplesCommandInternal.CanExecute(SelectedTagsWithGroupingXbrlDisplayItems.ToList());
        }


        /// <summary>
        /// Deletes through the resolved tuple command, then rebuilds the selection lists from the
        /// grid's current selection before the reload below.
        /// </summary>
        private  void ExecuteDeleteTuplesCommand(object parameter)
        {
            DeleteTuplesCommandInternal.Execute(SelectedTagsWithGroupingXbrlDisplayItems.ToList());
            UpdateSelectedTagsXbrlDisplayItems();
            //Note: Since we're directly modifying the tag anchors of the tuple removed,
            //      the tags will not reload in the tags pane. So, we'll perform a manual
            //      reloading on the tag rows.
            LoadTagRows();
            //Note: Since the tags does not necessarily belongs to the selected grouping,
            //      it is needed to reset the grouping order of the tags pane rows, if any.
            OnPropertyChanged(nameof(Rows));
        }

        /// <summary>
        /// Uses the injected delete command over the container display items, placeholders
        /// included.
        /// </summary>
        private bool CanExecuteDeleteContainersCommand(object parameter)
        {
            return _deleteSelectedTagsCommand.CanExecute(SelectedContainersXbrlDisplayItems.ToList());
        }

        public void ExecuteDeleteContainersCommand(object parameter)
        {
            // Deletes with the TagsAndDataObjectsWithoutAlternative target. It then clears the
            // grid selection, which raises SelectionChanged and empties SelectedContainers.
            _deleteSelectedTagsCommand.Execute(SelectedContainersXbrlDisplayItems.ToList(), TagDeletionTarget.TagsAndDataObjectsWithoutAlternative);
            ContainerGridView.UnselectAll();
        }
        

        public ICommand LoadDataObjectsManuallyCommand { get; private set; }

        /// <summary>
        /// Lets a skipped load go ahead once: the flag makes ShouldLoadDataObjects ignore the row
        /// limit. The rows are detached so the grid stays empty until the load ends.
        /// </summary>
        private void DoLoadDataObjectsManually(object parameter)
        {
            _isDataObjectsManualLoad = true;
            DetachContainerRows();
            LoadContainerRows();
        }


        /// <summary>
        /// Needs a document, no window closing, and a non-empty row set for the active mode.
        /// Because detached rows read as null, export stays disabled while rows are detached.
        /// </summary>
        private bool CanExecuteExportCommand(object parameter)
        {
            return !_avm.IsInWindowClosingProcess && _currentDocumentService.CurrentDocument != null && (SelectedMode == TagsPaneViewMode.Tags ?
                Rows != null && Rows.Any() :
                ContainerRows != null && ContainerRows.Any());
        }

        /// <summary>
        /// Exports the grid of the active mode.
        /// </summary>
        private void ExecuteExportCommand(object parameter)
        {
            _showExportGridDialogCommand.Execute(SelectedMode == TagsPaneViewMode.Tags
                ? GridViewExportSource.Tags
                : GridViewExportSource.Containers);
        }


        /// <summary>
        /// Empties and detaches both grids before loading, so rows from the previous segment are
        /// never diffed against the new one.
        /// </summary>
        public void Handle(CurrentDocumentSegmentChangedEvent args)
        {
            Clear();
            LoadTagsAndAnchors();
        }

        public void Handle(CurrentDocumentChangedEvent args)
        {
            Clear();
            // View modes are refreshed before the null check, so with no document the free-format
            // modes stay available.
            UpdateAvailableViewModes();
            if (_currentDocumentService.CurrentDocument == null)
            {
                return;
            }

            LoadTagsAndAnchors();
            CurrentDocumentChanged?.Raise(this, new EventArgs());
            OnPropertyChanged(nameof(IsBasedOnTemplate));
            OnPropertyChanged(nameof(IsDPMMode));
        }
        
        /// <summary>
        /// Iterates a copy of the rows, so the label refresh does not run over the collection a
        /// load may change.
        /// </summary>
        public void Handle(UpdateTagsRequestedEvent args)
        {
            _rows.ToList().ForEach(r => r.UpdatePrimaryAndSecondaryTagsLabels());
        }
        
        /// <summary>
        /// Calls the base first so bindings are notified before the follow-up work. The follow-ups
        /// raise further changes that come back through this override.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            switch (e.PropertyName)
            {
                // Turning selection back on re-raises the active mode's selection property, which
                // pushes the current grid selection to the document again.
                case nameof(EnableDocumentSelection):
                    if (EnableDocumentSelection)
                    {
                        OnPropertyChanged(SelectedMode == TagsPaneViewMode.Tags
                            ? nameof(SelectedTags)
                            : nameof(SelectedContainers));
                    }
                    else
                    {
                        DomainEvents.Raise(new ContentSelectionCleanupRequestedEvent());
                    }
                    break;
                // The two view-enabled flags derive from SelectedMode, and command availability is
                // queried again because export depends on the mode.
                case nameof(SelectedMode):
                    OnPropertyChanged(nameof(TagsViewEnabled));
                    OnPropertyChanged(nameof(ContainersViewEnabled));
                    CommandManager.InvalidateRequerySuggested();
                    break;
                case nameof(SelectedContainers):
                    // Only a loaded non-DPM document takes the debounced path. A DPM document, and
                    // also a missing document (the comparison with false then fails), sends the
                    // anchor ids straight to the position service when selection is enabled.
                    if (_currentDocumentService.CurrentDocument?.IsDPMDocument == false)
                    {
                        _containersSelectionTimer.Stop();
                        _containersSelectionTimer.Start();
                    }
                    else
                    {
                        if (EnableDocumentSelection)
                        {
                            var ids = SelectedContainers.Select(r => r.TagAnchor.Id).ToReadOnly();
                            _documentTagAnchorPositionService.SelectAndLocateAsync(ids);
                        }
                    }
                    break;
                // Same split for tags, using each selected row's anchor reference.
                case nameof(SelectedTags):
                    if (_currentDocumentService.CurrentDocument?.IsDPMDocument == false)
                    {
                        _tagsSelectionTimer.Stop();
                        _tagsSelectionTimer.Start();
                    }
                    else
                    {
                        if (EnableDocumentSelection)
                        {
                            var ids = SelectedTags.Select(r => r.DisplayItem.AnchorRef).ToReadOnly();
                            _documentTagAnchorPositionService.SelectAndLocateAsync(ids);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs as async void, so callers do not wait. Errors raised before the background task
        /// starts are logged by the outer catch.
        /// </summary>
        private async void LoadContainerRows()
        {
            // Returns at once when a load already holds the flag, so overlapping requests fold
            // into the running load.
            if (Interlocked.Exchange(ref _containerRowsInterlockedValue, 1) == 1)
            {
                return;
            }

            try
            {
                // A load that is still finishing is cancelled only if the rows are detached.
                // Otherwise it is awaited, so it completes before the next diff starts.
                if (_loadDataObjectsTask != null && !_loadDataObjectsTask.IsCompleted)
                {
                    if (_isContainerRowsDetached)
                    {
                        _loadDataObjectsCancellationTokenSource.Cancel();
                    }

                    await _loadDataObjectsTask;
                }                

                // Each load gets a fresh source. Its token also goes to Task.Run, so a
                // cancellation before the body starts keeps the body from running.
                _loadDataObjectsCancellationTokenSource = new CancellationTokenSource();
                _loadDataObjectsTask = Task.Run(async () =>
                {
                    try
                    {
                        // Rows are reattached only when this load was not cancelled, while grid
                        // grouping is reset through the context in both cases.
                        var localCancellationToken = _loadDataObjectsCancellationTokenSource;
                        await LoadContainerRowDataAsync(localCancellationToken);
                        if (!localCancellationToken.IsCancellationRequested)
                        {
                            AttachContainerRows();
                        }
                        _context.BeginInvoke(ResetContainersDescriptions);
                    }
                    catch (Exception e)
                    {
                        if (!_loadDataObjectsCancellationTokenSource.IsCancellationRequested)
                        {
                            Log.ErrorFormat("Crashed during LoadContainerRowData() loadDataObjectsTask.");
                            Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", e, e.Message, e.StackTrace);
                        }
                    }
                    finally
                    {
                        // Releases the flag when the body ends, whether it completed, was
                        // cancelled or failed.
                        Interlocked.Exchange(ref _containerRowsInterlockedValue, 0);
                    }
                }, _loadDataObjectsCancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Crashed during LoadContainerRowData() call.");
                Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", e, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Skips the load when the anchor count exceeds MaxNumberOfGridRowsToLoad, unless the
        /// manual command asked for it. With a limit of 1000, 1500 anchors are skipped on an
        /// automatic load and loaded after the manual command. Returns true when loading should go
        /// ahead.
        /// </summary>
        private bool ShouldLoadDataObjects(int count)
        {
            IsDataObjectsLoadSkipped = !_isDataObjectsManualLoad && count > CustomAppSettingsSectionBase<MainAppSettings>.Current.MaxNumberOfGridRowsToLoad;
            _isDataObjectsManualLoad = false;
            return !IsDataObjectsLoadSkipped;
        }

        /// <summary>
        /// Tag rows are loaded only for non-DPM documents. For DPM documents, and when there is no
        /// document, this returns before touching any task.
        /// </summary>
        private async void LoadTagRows()
        {
            try
            {
                if (_currentDocumentService.CurrentDocument == null || _currentDocumentService.CurrentDocument.IsDPMDocument)
                {
                    return;
                }

                // Same handover as for containers: a running tag load is cancelled only while the
                // tag rows are detached, otherwise it is awaited. Unlike the container load there
                // is no interlocked flag, so two callers can both reach this point; each waits
                // until no tag load runs before it starts its own.
                while (_loadTagsTask != null && !_loadTagsTask.IsCompleted)
                {
                    if (_isTagRowsDetached)
                    {
                        _loadTagsCancellationTokenSource.Cancel();
                    }

                    // Task.WhenAny completes without throwing even if the previous load faulted or
                    // was cancelled. The loop checks again because another caller may have started
                    // a newer load meanwhile.
                    await Task.WhenAny(_loadTagsTask);
                }

                // As for containers, the body reads the source once, reattaches only when not
                // cancelled and always resets grouping. Errors are logged unless the load was
                // cancelled.
                _loadTagsCancellationTokenSource = new CancellationTokenSource();
                _loadTagsTask = Task.Run(async () =>
                {
                    try
                    {
                        var localCancellationToken = _loadTagsCancellationTokenSource;
                        await LoadTagRowDataAsync(localCancellationToken);
                        if (!localCancellationToken.IsCancellationRequested)
                        {
                            AttachTagRows();
                        }

                        _context.BeginInvoke(ResetTagsDescriptions);
                    }
                    catch (Exception e)
                    {
                        if (!_loadTagsCancellationTokenSource.IsCancellationRequested)
                        {
                            Log.ErrorFormat("Crashed during LoadTagRows() _loadTagsTask.");
                            Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", e, e.Message, e.StackTrace);
                        }
                    }
                }, _loadTagsCancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Crashed during LoadTagRowData() call.");
                Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", e, e.Message, e.StackTrace);
            }
        }


        private void _avm_CancelGridEdit(object sender, EventArgs e)
        {
            if (TagsGridView != null)
            {
                TagsGridView.CancelEdit();
            }
            if (ContainerGridView != null)
            {
                ContainerGridView.CancelEdit();
            }
        }

        /// <summary>
        /// Restarts the debounce with the requested adaptor type. If Tags and then DataObjects
        /// arrive within 300 ms, only the container rows reload when the timer fires.
        /// </summary>
        private void _avm_RefreshAnchorBasedCollection(object sender, RefreshAnchorBasedCollectionEventArgs e)
        {
            _loadRowsTimer.Stop();

            _loadRowsParameter = e.DataAdaptorType;

            _loadRowsTimer.Start();
        }

        /// <summary>
        /// SelectedTableChanged clears both grids first, so rows of the previous table are not
        /// diffed against the new one. All reloads both incrementally, Tags and DataObjects reload
        /// one grid each, and any other value does nothing.
        /// </summary>
        private void _loadRowsTimer_Tick(object sender, EventArgs e)
        {
            _loadRowsTimer?.Stop();

            switch (_loadRowsParameter)
            {
                case "SelectedTableChanged":
                    Clear();
                    LoadTagRows();
                    LoadContainerRows();
                    break;
                case "All":
                    LoadTagRows();
                    LoadContainerRows();
                    break;
                case "Tags":
                    LoadTagRows();
                    break;
                case "DataObjects":
                    LoadContainerRows();
                    break;
            }
        }

        /// <summary>
        /// Runs 300 ms after the last tag selection change. The display-item lists are updated even
        /// when document selection is off, because the delete commands depend on them.
        /// </summary>
        private void _tagsSelectionTimer_Tick(object sender, EventArgs e)
        {
            _tagsSelectionTimer?.Stop();

            UpdateSelectedTagsXbrlDisplayItems();


            if (!EnableDocumentSelection)
            {
                return;
            }

            // Limits the rows sent to the document to TagSelectionLimit. For an empty selection
            // DefaultIfEmpty yields a single null, which the filter below drops, so an empty id
            // list is sent.
            var selection = TagsGridView.SelectedItems.Take(CustomAppSettingsSectionBase<MainAppSettings>.Current.TagSelectionLimit).ToList();
            var selectedTags = selection.Select(row => (TagsPaneRowViewModel)row).DefaultIfEmpty(null).ToList();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Rows whose tag has no anchor reference are left out.
                _documentTagAnchorPositionService.SelectAndLocateAsync(selectedTags.Where(tg => tg != null && tg.Item.AnchorRef != null).Select(tg => tg.Item.AnchorRef).ToList());
            }), DispatcherPriority.Send);
        }
        
        /// <summary>
        /// Same order as the tag tick: display items first, then document selection only when it is
        /// enabled.
        /// </summary>
        private void _containersSelectionTimer_Tick(object sender, EventArgs e)
        {
            _containersSelectionTimer?.Stop();

            UpdateSelectedContainersXbrlDisplayItems();

            if (!EnableDocumentSelection)
            {
                return;
            }

            CreateDocumentSelectionFromSelectedContainers();
        }



        /// <summary>
        /// Sends at most TagSelectionLimit anchor ids, skipping rows without an anchor or with an
        /// empty id, at Normal rather than Send priority.
        /// </summary>
        private void CreateDocumentSelectionFromSelectedContainers()
        {
            var selection = ContainerGridView.SelectedItems.Take(CustomAppSettingsSectionBase<MainAppSettings>.Current.TagSelectionLimit).ToList();
            var selectedAnchors = selection.Select(row => (TagsPaneContainerRowViewModel)row).DefaultIfEmpty(null).ToList();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _documentTagAnchorPositionService.SelectAndLocateAsync(selectedAnchors.Where(tg => tg != null && tg.TagAnchor != null && !string.IsNullOrEmpty(tg.TagAnchor.Id)).Select(tg => tg.TagAnchor.Id).ToList());
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Gathers the tag ids of every selected container's anchor and loads those tags as display
        /// items. A selected container whose anchor id matches none of the loaded tags' anchor
        /// references gets a placeholder tag with a new GUID id pointing at that anchor. For
        /// containers A with tags t1 and t2 and B with none, the list is t1, t2 and a placeholder
        /// for B.
        /// </summary>
        private void UpdateSelectedContainersXbrlDisplayItems()
        {
            //Note: hold on reference of selected display item. It may not be in the XbrlTags collection anyway.
            if (_currentDocumentService.CurrentDocument != null)
            {
                var selectedContainers = ContainerGridView.SelectedItems.ToList().Select(row => (TagsPaneContainerRowViewModel)row).DefaultIfEmpty(null).ToList();

                SelectedContainersXbrlDisplayItems.Clear();
                if (selectedContainers != null)
                {
                    var tagIds = new List<string>();
                    selectedContainers.ForEach(row =>
                    {
                        if (row != null && row.TagAnchor != null && row.TagAnchor.Tags != null)
                        {
                            tagIds.AddRange(row.TagAnchor.Tags);
                        }
                    });

                    var tags = _currentDocumentService.CurrentDocument.XbrlTags.GetTags(tagIds).OfType<IXbrlDisplayItem>().ToList();
                    
                    // Anchor references present among the loaded tags, checked once per selected
                    // container.
                    var distinctTagAnchorRefs = new HashSet<string>(tags.Select(item => item.AnchorRef).Distinct());
                    if (tags.Count() != 0)
                    {
                        foreach (var tag in selectedContainers.Where(tag => !distinctTagAnchorRefs.Contains(tag.TagAnchor.Id)).Select(tg => tg.TagAnchor.Id).ToList())
                        {
                            // The factory makes the placeholder, and it is kept only in this
                            // selection list; nothing here adds it to the document.
                            var newTag = _xbrlTagFactory.Create(Guid.NewGuid().ToString(),_currentDocumentService.CurrentDocument.IsDPMDocument);
                            newTag.AnchorRef = tag;
                            tags.Add(newTag);
                        }
                    }
                    else
                    {
                        // When none of the selected anchors has tags, every non-null container
                        // gets a placeholder.
                        foreach (var tag in selectedContainers)
                        {
                            if (tag != null)
                            {
                                var newTag = _xbrlTagFactory.Create(Guid.NewGuid().ToString(), _currentDocumentService.CurrentDocument.IsDPMDocument);
                                newTag.AnchorRef = tag.TagAnchor.Id;
                                tags.Add(newTag);
                            }
                        }
                    }
                    SelectedContainersXbrlDisplayItems.AddRange(tags);
                }
            }
        }

        /// <summary>
        /// Fills both tag selection lists from the grid. A row with no tuple reference adds its
        /// document tag to both lists. A tuple member adds its own tag to the plain list and its
        /// top-level tuple, once, to the grouped list. Rows t1 outside tuples and t2, t3 in tuple
        /// T2 under T1 give grouped [t1, T1] and plain [t1, t2, t3].
        /// </summary>
        private void UpdateSelectedTagsXbrlDisplayItems()
        {
            var rows = TagsGridView.SelectedItems.Select(row => (TagsPaneRowViewModel)row);

            SelectedTagsWithGroupingXbrlDisplayItems.Clear();
            SelectedTagsXbrlDisplayItems.Clear();

            var xbrlTags = new List<IXbrlDisplayItem>();

            // Rows without a display item are ignored.
            foreach (var row in rows.Where(row => row?.DisplayItem != null))
            {
                if (string.IsNullOrWhiteSpace(row.DisplayItem.TupleRef))
                {
                    var tag = _currentDocumentService.CurrentDocument.XbrlTags.Find(row.DisplayItem.Id);

                    xbrlTags.Add(tag);
                }
                else
                {
                    //Note: If the TupleReference is defined, then group by the HighestLevelTupleReference.
                    var highestLevelTupleRef = GetHighestLevelTupleReference(row.DisplayItem.TupleRef);
                    var tuple = _currentDocumentService.CurrentDocument.XbrlTuples.Find(highestLevelTupleRef);
                    
                    //Note: We'll avoid adding the same base tuple twice.
                    if (!xbrlTags.Contains(tuple))
                    {
                        xbrlTags.Add(tuple);
                    }
                }

                var selectedRow = _currentDocumentService.CurrentDocument.XbrlTags.Find(row.DisplayItem.Id);

                SelectedTagsXbrlDisplayItems.Add(selectedRow);
            }

            SelectedTagsWithGroupingXbrlDisplayItems.AddRange(xbrlTags);
        }


        /// <summary>
        /// Raises the change so bound grids read null and drop their items before the collection is
        /// changed.
        /// </summary>
        private void DetachContainerRows()
        {
            _isContainerRowsDetached = true;
            OnPropertyChanged(nameof(ContainerRows));
        }

        /// <summary>
        /// Notifies only when the rows were detached, so an attached grid is not rebound
        /// needlessly.
        /// </summary>
        private void AttachContainerRows()
        {
            if (_isContainerRowsDetached)
            {
                _isContainerRowsDetached = false;
                OnPropertyChanged(nameof(ContainerRows));
            }
        }

        private void DetachTagRows()
        {
            _isTagRowsDetached = true;
            OnPropertyChanged(nameof(Rows));
        }

        private void AttachTagRows()
        {
            if (_isTagRowsDetached)
            {
                _isTagRowsDetached = false;
                OnPropertyChanged(nameof(Rows));
            }
        }

        /// <summary>
        /// Clears any grouping on the grid; queued through the context's BeginInvoke after each
        /// load.
        /// </summary>
        private void ResetTagsDescriptions()
        {
            if ((TagsGridView != null) && (TagsGridView.GroupDescriptors != null))
            {
                TagsGridView.GroupDescriptors.Reset();
            }
        }

        private void ResetContainersDescriptions()
        {
            if ((ContainerGridView != null) && (ContainerGridView.GroupDescriptors != null))
            {
                ContainerGridView.GroupDescriptors.Reset();
            }
        }

        /// <summary>
        /// True for a present grid with no row in edit mode, or with more than one selected row; a
        /// null grid never counts.
        /// </summary>
        private bool IsCustomGridChange(RadGridView grid)
        {
            return grid != null && (grid.RowInEditMode == null || grid.SelectedItems.Count > 1);
        }

        /// <summary>
        /// Starts both loads; neither waits for the other.
        /// </summary>
        private void LoadTagsAndAnchors()
        {
            LoadTagRows();
            LoadContainerRows();
        }

        /// <summary>
        /// DPM documents offer only the Containers mode; other documents offer every mode of the
        /// enum.
        /// </summary>
        private void UpdateAvailableViewModes()
        {
            _viewModes.Clear();

            if (IsDPMMode)
            {
                _viewModes.AddRange(GetFixedFormatViewModes());
            }
            else
            {
                _viewModes.AddRange(GetFreeFormatViewModes());
            }

            UpdateSelectedViewMode();
        }

        /// <summary>
        /// Keeps the current mode when it is still offered, else takes the first one. Moving from a
        /// free-format document in Tags mode to a DPM document switches the pane to Containers.
        /// </summary>
        private void UpdateSelectedViewMode()
        {
            SelectedMode = _viewModes.Contains(SelectedMode) ?
                _viewModes.FirstOrDefault(mode => mode == SelectedMode) :
                _viewModes.FirstOrDefault();
        }

        private IEnumerable<TagsPaneViewMode> GetFixedFormatViewModes()
        {
            return new List<TagsPaneViewMode>
            {
                TagsPaneViewMode.Containers
            };
        }

        private IEnumerable<TagsPaneViewMode> GetFreeFormatViewModes()
        {
            return EnumHelper.AsList<TagsPaneViewMode>();
        }


        /// <summary>
        /// Detaches before clearing, so the grids hold null while the collections are emptied. The
        /// rows stay detached until a later load reattaches them.
        /// </summary>
        private void Clear()
        {
            DetachTagRows();
            DetachContainerRows();
            _rows.Clear();
            _containerRows.Clear();
        }

        /// <summary>
        /// Returns null for a blank reference, an unknown tuple or a tuple without an element name.
        /// Otherwise returns the first node with that element name in the tuple's taxonomy.
        /// </summary>
        public TaxonomyNode GetTaxonomyNode(string tupleRefNumber)
        {
            if (string.IsNullOrWhiteSpace(tupleRefNumber))
            {
                return null;
            }
            var xbrlTuple = _currentDocumentService.CurrentDocument.XbrlTuples.TryFind(tupleRefNumber);
            var xbrlElementName = xbrlTuple?.ElementName;
            return !string.IsNullOrEmpty(xbrlElementName)
                ? _taxonomyService.GetTaxonomy(xbrlTuple.TaxonomyId).TryGetFirstTaxonomyNodeByElementName(xbrlElementName)
                : null;
        }


        /// <summary>
        /// Follows TupleRef from parent to parent and returns the id of the top tuple: for T3
        /// inside T2 inside T1 it returns T1. An unknown reference is returned unchanged.
        /// </summary>
        private string GetHighestLevelTupleReference(string childTupleRef)
        {
            string highestLevelTupleRefNumber = childTupleRef;

            var childTuple = _currentDocumentService.CurrentDocument.XbrlTuples.TryFind(childTupleRef);

            if (childTuple != null)
            {
                while (!string.IsNullOrEmpty(childTuple.TupleRef))
                {
                    childTuple = _currentDocumentService.CurrentDocument.XbrlTuples.Find(childTuple.TupleRef);
                    highestLevelTupleRefNumber = childTuple.Id;
                }
            }

            return highestLevelTupleRefNumber;
        }

        /// <summary>
        /// Builds the grouping label from the top-level tuple's display label and its number
        /// counted from 1, with a space on each side, for example " Address (2) ". An empty
        /// reference or a missing label gives an empty string.
        /// </summary>
        public string GetGroupInfo(string tupleRef)
        {
            var groupInfo = string.Empty;

            if (!string.IsNullOrEmpty(tupleRef))
            {
                var highestLevelTupleRefNumber = GetHighestLevelTupleReference(tupleRef);
                var groupId = GetGroupNumber(highestLevelTupleRefNumber);

                var tupleNode = GetTaxonomyNode(highestLevelTupleRefNumber);

                if (!string.IsNullOrEmpty(tupleNode?.DisplayLabel))
                {
                    groupInfo = $" {tupleNode.DisplayLabel} ({groupId}) ";
                }
            }

            return groupInfo;
        }

        /// <summary>
        /// Position, counted from 1, of the tuple among all tuples with the same element name; the
        /// third tuple of an element gives 3.
        /// </summary>
        private int? GetGroupNumber(string tupleRefNumber)
        {
            var xbrlElementName = _currentDocumentService.CurrentDocument.XbrlTuples.Find(tupleRefNumber).ElementName;
            return _currentDocumentService.CurrentDocument.XbrlTuples.GetTuplesByElementName(xbrlElementName).ToList().FindIndex(tuple => tuple.Id == tupleRefNumber) + 1;
        }


        /// <summary>
        /// Diffs the tag rows against the document in place: adds rows for new visible tags,
        /// removes rows no longer visible, refreshes each remaining row and sorts. Each
        /// cancellation check returns with the rows partly updated, and the caller then does not
        /// reattach them.
        /// </summary>
        private async Task LoadTagRowDataAsync(CancellationTokenSource cancellationToken)
        {
            Log.DebugFormat("Entering TagsPaneViewModel.LoadTagRowData()");
            var sw = new Stopwatch();
            sw.Start();
            if (_currentDocumentService.CurrentDocument != null)
            {
                var counterAdd = PerformanceHelper.Start("Add new tags rows");
                IReadOnlyCollection <ITableDataCellItem> tableCells = null;
                // Ids of tags that already have a row, so existing rows and their state are kept.
                var listOfRowsByTag = new HashSet<string>(_rows.Select(row => row.DisplayItem.Id));
                var visibleTags =new List<string>();
                var newTagRows = new List<TagsPaneRowViewModel>();
                // For a normal document, the visible tags are those of the current segment minus
                // the tags on the segment's own anchor.
                if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
                {
                    var visibleDataObjects = GetCurrentSegmentContentTags(_currentDocumentService.CurrentDocument);
                    visibleTags = visibleDataObjects.Select(t => t.Id).ToList();

                    foreach (var tag in visibleDataObjects)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        // Tags that already have a row are skipped here; their rows are refreshed
                        // further down.
                        if(!listOfRowsByTag.Contains(tag.Id))
                        {
                            var anchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(tag.AnchorRef);
                            // A row is added only when the tag's anchor exists and lists the tag's
                            // id.
                            if (anchor != null && anchor.Tags.Contains(tag.Id))
                            {
                                var row = new TagsPaneRowViewModel(this, _taxonomyService, _validationService, _currentDocumentService)
                                {
                                    DisplayItem = tag,
                                    XbrlValueDataObject = tag.Data,
                                    ReportTextDataObject = anchor.Data
                                };
                                newTagRows.Add(row);
                            }
                        }
                    }
                }
                else
                {
                    // DPM path: polls every 100 ms until the tables editor has a selected table,
                    // then takes the tags of that table.
                    await Task.Run(()=>
                    {
                        while (_tdevm.SelectedTable == null)
                        {
                            Thread.Sleep(100);
                        }
                    });
                    if (_tdevm.SelectedTable != null)
                    {
                        tableCells = _currentDocumentService.CurrentDocument.TableCells.GetCellsByTableId(_tdevm.SelectedTable.Reference.ReferenceId);

                        foreach (var tag in _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByTableId(_tdevm.SelectedTable.Reference.ReferenceId))
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return;
                            }

                            visibleTags.Add(tag.Id);

                            if(!listOfRowsByTag.Contains(tag.Id))
                            {
                                var anchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(tag.AnchorRef);
                                if (anchor != null)
                                {
                                    var row = new TagsPaneRowViewModel(this, _taxonomyService, _validationService, _currentDocumentService)
                                    {
                                        DisplayItem = tag,
                                        XbrlValueDataObject = tag.Data,
                                        ReportTextDataObject = anchor.Data
                                    };
                                    

                                    // Table positions are set only when the table has cells.
                                    if (tableCells.Any())
                                    {
                                        var cell = _currentDocumentService.CurrentDocument.TableCells.GetCellByAnchorRef(anchor.Id);
                                        row.TablePosition = cell.Position;
                                    }
                                    newTagRows.Add(row);
                                }
                            }
                        }
                    }
                }

                // New rows go live now only when the grid is attached; detached rows are made live
                // together at the end.
                if (!_isTagRowsDetached)
                {
                    foreach (var row in newTagRows)
                    {
                        row.GoLive();
                    }
                }


                // New rows are added one at a time to the shared collection.
                foreach (var row in newTagRows)
                {
                        _rows.Add(row);
                }
                
                PerformanceHelper.Stop(counterAdd);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Removes rows whose tag is no longer visible, checking against a hash set of the
                // visible ids.
                var counterDelete = PerformanceHelper.Start("Delete tags rows");
                var visibleTagsHash = new HashSet<string>(visibleTags);
                _rows.Where(row => !visibleTagsHash.Contains(row.DisplayItem.Id)).ToList().ForEach(deletedTagRow =>
                {
                    _rows.Remove(deletedTagRow);
                });
                PerformanceHelper.Stop(counterDelete);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Refreshes every kept or new row: anchor position for non-DPM documents, group
                // label, tag labels, and the report text data if the anchor's data object was
                // replaced.
                foreach (var row in _rows)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
                    {
                        row.AnchorIndex =_currentDocumentService.CurrentDocument.TagAnchors.Find(row.DisplayItem.AnchorRef).Position;
                    }
                    row.UpdateGroupInfo();
                    row.UpdatePrimaryAndSecondaryTagsLabels();
                    
                    UpdateRowDataFromTagAnchor(row);
                }

                // Sorts by anchor position, then primary tag, then secondary tags.
                var newSortOrder = _rows.OrderBy(row => row.AnchorIndex).ThenBy(row => row.PrimaryTag).ThenBy(row => row.SecondaryTags).ToList();
                // While detached, the collection is replaced outright, since no grid listens to
                // it.
                if (_isTagRowsDetached)
                {
                    _rows = new ObservableCollection<TagsPaneRowViewModel>(newSortOrder);
                }
                else
                {
                    // While attached, rows are moved into place one by one, which keeps the items
                    // and raises move notifications rather than a reset. Walking the target order
                    // from the start settles one position per step: for B, A, C, moving A from 1
                    // to 0 gives A, B, C and needs no further moves.
                    foreach (var row in newSortOrder)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        var currentIndex = _rows.IndexOf(row);
                        var newIndex = newSortOrder.IndexOf(row);
                        if (currentIndex != newIndex)
                        {
                            _rows.Move(currentIndex, newIndex);
                        }
                    }
                }
            }
            else
            {
                _rows.Clear(); // No current document currently loaded
            }

            // In the detached case all rows are made live here, just before the caller reattaches.
            if (_isTagRowsDetached)
            {
                _rows.ToList().ForEach(row => row.GoLive());
            }

            sw.Stop();
            Log.DebugFormat("Loading tags pane rows ({0} rows) : {1}ms", _rows.Count, sw.ElapsedMilliseconds);
            Log.DebugFormat("Exiting TagsPaneViewModel.LoadTagRowData()");
        }

        /// <summary>
        /// Tags of the current segment, minus the tags of the anchor whose id is the segment id;
        /// those tags are kept out of the pane.
        /// </summary>
        private static IReadOnlyCollection<IXbrlTag> GetCurrentSegmentContentTags(IRatDocument document)
        {
            var allDocumentTags = document.XbrlTags.GetTagsByDocumentSegmentId(document.CurrentSegment.SegmentId);
            var currentDocumentTagAnchor = GetCurrentSegmentTagAnchor(document);

            if (currentDocumentTagAnchor != null)
            {
                return allDocumentTags.Except(document.XbrlTags.GetTags(currentDocumentTagAnchor.Tags)).ToReadOnly();
            }
            return allDocumentTags;
        }


        /// <summary>
        /// Container counterpart of the tag diff, gated by the row limit. When
        /// ShouldLoadDataObjects says to skip, the existing rows stay as they are and only the
        /// skipped flag changes.
        /// </summary>
        private async Task LoadContainerRowDataAsync(CancellationTokenSource cancellationToken)
        {
            Log.InfoFormat("Entering TagsPaneViewModel.LoadContainerRowData()");
            var sw = new Stopwatch();
            sw.Start();
            if (_currentDocumentService.CurrentDocument != null)
            {
                // Raises a change for the adaptor list so bound views read it again; new rows take
                // their adaptor info from the same list.
                OnPropertyChanged(() => AvailableAdaptorsList);

                var counterGetContainers = PerformanceHelper.Start("LoadContainerRowData() : Get visible containers");
                var tableCells = new List<ITableDataCellItem>();                
                var allTagAnchors = new List<ITagAnchor>();
                if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
                {
                    allTagAnchors = GetCurrentSegmentContentTagAnchors(_currentDocumentService.CurrentDocument).ToList();
                }
                else
                {
                    // The same 100 ms polling wait for a selected table as in the tag load, except
                    // that it also ends once the current document is no longer a DPM one, so the
                    // load, and the flag it holds, end when the document closes or is replaced.
                    await Task.Run(()=>
                    {
                        while (_tdevm.SelectedTable == null && _currentDocumentService.CurrentDocument?.IsDPMDocument == true)
                        {
                            Thread.Sleep(100);
                        }
                    });

                    if (_tdevm.SelectedTable != null)
                    {
                        // Cells sorted by X then Y; the row builder only checks whether there are
                        // any.
                        tableCells = _tdevm.SelectedTable.Cells.OrderBy(c => c.CellData.X).ThenBy(c => c.CellData.Y).ToList();
                        allTagAnchors = _currentDocumentService.CurrentDocument.TagAnchors.GetAnchorsByTableId(_tdevm.SelectedTable.Reference.ReferenceId).ToList();
                    }
                }

                PerformanceHelper.Stop(counterGetContainers);

                // Get list of all containers from tags pane list - perform this once here to avoid repeated gets inside loop
                var counterGetRowAnchors = PerformanceHelper.Start("LoadContainerRowData() : Get anchors from rows");
                // Ids of anchors already shown, gathered once before the loop.
                var listOfAnchorsFromRows =
                    new HashSet<string>(
                        _containerRows.Select(dataObject => dataObject.TagAnchor.Id));
                PerformanceHelper.Stop(counterGetRowAnchors);

                if (ShouldLoadDataObjects(allTagAnchors.Count))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    AddContainerRowsForNewAnchors(allTagAnchors, listOfAnchorsFromRows.ToList(), tableCells, cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    RemoveDeletedAnchorsRows(allTagAnchors, cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    RefreshTagAnchorIndices(cancellationToken);

                    //sort container rows by tag anchor position
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Reorders by anchor position through Clear and AddRange, which replaces the
                    // items instead of moving them.
                    var sortedList = _containerRows.OrderBy(row => row.AnchorPosition).ToList();
                    _containerRows.Clear();
                    _containerRows.AddRange(sortedList);

                    // Turns on PromptOnChange for every row after loading, including rows that
                    // already existed.
                    foreach (var row in _containerRows)
                    {
                        row.PromptOnChange = true;
                    }

                    if (_isContainerRowsDetached)
                    {
                        foreach (var row in _containerRows.ToList())
                        {
                            row.GoLive();
                        }
                    }
                }
            }
            else
            {
                _containerRows.Clear(); // No current document currently loaded
            }

            sw.Stop();
            Log.DebugFormat("Loading container pane rows ({0} rows) : {1}ms", _containerRows.Count, sw.ElapsedMilliseconds);
            Log.DebugFormat("Exiting TagsPaneViewModel.LoadContainerRowData()");
        }

        /// <summary>
        /// Anchors of the current segment, without the segment's own anchor.
        /// </summary>
        private static IEnumerable<ITagAnchor> GetCurrentSegmentContentTagAnchors(IRatDocument document)
        {
            var allTagAnchors = document.TagAnchors.GetAnchorsByDocumentSegmentId(document.CurrentSegment.SegmentId);
            var currentSegmentTagAnchor = GetCurrentSegmentTagAnchor(document);

            if (currentSegmentTagAnchor != null)
            {
                return allTagAnchors.Except(currentSegmentTagAnchor.Yield());
            }
            return allTagAnchors;
        }

        /// <summary>
        /// The segment's own anchor uses the string form of the segment id as its id; null when
        /// there is none.
        /// </summary>
        private static ITagAnchor GetCurrentSegmentTagAnchor(IRatDocument document)
        {

            return document.TagAnchors.TryFind(document.CurrentSegment.SegmentId.ToString());
                
        }


        /// <summary>
        /// Builds a container row, with its adaptor info, for each anchor not already shown; when
        /// the table has cells, it also sets the table position. Rows go live at once only when
        /// attached, then are added in one pass. A cancellation stops the method before anything is
        /// added.
        /// </summary>
        private void AddContainerRowsForNewAnchors(IEnumerable<ITagAnchor> allTagContainers, IReadOnlyCollection<string>  listOfAnchorsFromRows, IReadOnlyCollection<ITableDataCellItem> tableCells, CancellationTokenSource cancellationToken)
        {
            var counter = PerformanceHelper.Start("LoadContainerRowData() : Add new container rows");
            var newRows = new List<TagsPaneContainerRowViewModel>();
            foreach (ITagAnchor tagContainer in allTagContainers)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                if (!listOfAnchorsFromRows.Contains(tagContainer.Id))
                {
                    var row = new TagsPaneContainerRowViewModel(this, _currentDocumentService, _messageService, _avm, _validationService, _tablesDocumentEditor,
                        _tagUnitUpdateService, _taxonomyTagNameService, tagContainer, GetAdaptorInfo(tagContainer));
                    
                    if (tableCells.Any())
                    {
                        var cell = _currentDocumentService.CurrentDocument.TableCells.GetCellByAnchorRef(tagContainer.Id);
                        row.TablePosition = cell.Position;
                    }
                    newRows.Add(row);
                }
            }
            
            if (!_isContainerRowsDetached)
            {
                foreach (var row in newRows)
                {
                    row.GoLive();
                }
            }


            foreach (var row in newRows)
            {
                _containerRows.Add(row);
            }
            
            PerformanceHelper.Stop(counter);
        }

        /// <summary>
        /// Null for an anchor without data; otherwise the cached adaptor whose type name matches.
        /// </summary>
        private DataAdaptorInfo GetAdaptorInfo(ITagAnchor anchor)
        {
            if (anchor.Data == null)
            {
                return null;
            }

            return GetAdaptorDetailsFromCache(anchor.Data.AdaptorType);
        }

        /// <summary>
        /// Removes container rows whose anchor is not among the current anchors.
        /// </summary>
        private void RemoveDeletedAnchorsRows(List<ITagAnchor> tagAnchors, CancellationTokenSource cancellationToken)
        {
            var counter = PerformanceHelper.Start("LoadContainerRowData() : Delete rows");
            var tagAnchorIds = new HashSet<string>(tagAnchors.Select(tagAnchor => tagAnchor.Id));
            foreach (var row in _containerRows.Where(row => !tagAnchorIds.Contains(row.TagAnchor.Id)).ToList())
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                _containerRows.Remove(row);
            }
            PerformanceHelper.Stop(counter);
        }

        /// <summary>
        /// Only normal documents have their anchor positions refreshed here; DPM rows keep their
        /// index.
        /// </summary>
        private void RefreshTagAnchorIndices(CancellationTokenSource cancellationToken)
        {
            if (_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                return;
            }

            foreach (var row in _containerRows)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                row.AnchorIndex = _currentDocumentService.CurrentDocument.TagAnchors.Find(row.TagAnchor.Id).Position;
            }
        }

        /// <summary>
        /// Points the row's report text at the anchor's current data object when the anchor holds a
        /// different instance. A null data object on the anchor leaves the row as it is.
        /// </summary>
        private void UpdateRowDataFromTagAnchor(TagsPaneRowViewModel row)
        {
            if (row.DisplayItem == null)
            {
                return;
            }
            var tagAnchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(row.DisplayItem.AnchorRef);
            if (tagAnchor?.Data != null && row.ReportTextDataObject != tagAnchor.Data)
            {
                row.ReportTextDataObject = tagAnchor.Data;
            }
        }


        /// <summary>
        /// Searches the adaptor list of the application menu view model; null when no type name
        /// matches.
        /// </summary>
        private DataAdaptorInfo GetAdaptorDetailsFromCache(string adaptorType)
        {
            return AvailableAdaptorsList.FirstOrDefault(adaptor => adaptor.TypeName == adaptorType);
        }

        /// <summary>
        /// Looks the anchor up by id in the current document rather than using the given instance,
        /// replaces its data object, and saves both anchors and table cells. An anchor that is not
        /// in the document is ignored.
        /// </summary>
        internal void SetTagAnchorData(ITagAnchor tagAnchor, IGenericDataObject newDataObject)
        {
            var tagAnchorInDocument = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(tagAnchor.Id);

            if (tagAnchorInDocument == null)
            {
                return;
            }

            tagAnchorInDocument.Data = newDataObject;
            _currentDocumentService.CurrentDocument.TagAnchors.Update(tagAnchorInDocument);
            _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
            _currentDocumentService.CurrentDocument.TableCells.SaveChanges();
        }

        internal DataAdaptorInfo GetAdaptorDetails(string dataAdaptorType)
        {
            return _dataService.GetAdaptorDetails(dataAdaptorType);
        }


        internal TaxonomyNode FindTaxonomyNode(string xbrlElementName, string taxonomyId)
        {
            var taxonomy = _taxonomyService.GetTaxonomy(taxonomyId);
            if (taxonomy == null)
            {
                return null;
            }
            return taxonomy.TryGetFirstTaxonomyNodeByElementName(xbrlElementName);
        }

        /// <summary>
        /// Periods of the given type, or an empty sequence when there is no document.
        /// </summary>
        internal IEnumerable<XbrlPeriod> GetPeriods(PeriodType periodType)
        {
            return _currentDocumentService.CurrentDocument?.Periods.Where(period => period.Type == periodType).ToList() ??
                   Enumerable.Empty<XbrlPeriod>();
        }

        /// <summary>
        /// Returns the default periods only; returns null, not an empty sequence, when there is no
        /// document.
        /// </summary>
        internal IEnumerable<XbrlPeriod> GetAllPeriods()
        {
            if (_currentDocumentService.CurrentDocument == null)
            {
                return null;
            }
            else return _currentDocumentService.CurrentDocument.Periods.Where(p => p.IsDefault).ToList();
        }

        internal XbrlPeriod GetPeriod(string periodId)
        {
            if (_currentDocumentService.CurrentDocument == null)
            {
                return null;
            }
            else return _currentDocumentService.CurrentDocument.Periods
                            .FirstOrDefault(period => period.Id == periodId);
        }

        /// <summary>
        /// Returns a new empty collection when there is no document.
        /// </summary>
        internal IEnumerable<XbrlEntity> GetEntities()
        {
            return _currentDocumentService.CurrentDocument == null ?
                new ObservableCollection<XbrlEntity>() :
                _currentDocumentService.CurrentDocument.Entities;
        }

        internal XbrlEntity TryGetEntity(string entityId)
        {
            return _currentDocumentService.CurrentDocument?.Entities.FirstOrDefault(en => en.Id == entityId);
        }

        /// <summary>
        /// Units of the document that the unit service accepts for the numeric type; empty without
        /// a document.
        /// </summary>
        internal IEnumerable<XbrlUnit> GetUnits(NumericTypeEnum numericType)
        {
            return _currentDocumentService.CurrentDocument == null
                ? Enumerable.Empty<XbrlUnit>()
                : _tagUnitService.GetUnitsForType(numericType, _currentDocumentService.CurrentDocument.Units);
        }

        internal XbrlUnit TryGetUnit(string unitId)
        {
            return _currentDocumentService.CurrentDocument?.Units.FirstOrDefault(u => u.Id == unitId);
        }

        /// <summary>
        /// Asks for the numeric type with no taxonomy given.
        /// </summary>
        internal NumericTypeEnum GetNumericDataType(IGenericDataObject _dataObject)
        {
            return _validationService.GetNumericType(_dataObject.Type, (ApplicationTaxonomy)null);
        }

        internal void UpdateTagsPeriod(string anchorId, string periodId)
        {
            _avm.UpdateTagsPeriod(anchorId, periodId);
        }

        internal void UpdateTagsEntity(string anchorId, string entityId)
        {
            _avm.UpdateTagsEntity(anchorId, entityId);
        }

        internal void ForceRefreshDataAdaptorPanel(string newAdaptorType, string oldAdaptorType)
        {
            _avm.RaiseRefreshAnchorBasedCollections(newAdaptorType, oldAdaptorType);
        }

        internal BalanceType GetBalanceForTag(IGenericDataObject dataObject, IXbrlTag tag)
        {
            return _taxonomyService.GetBalanceForTag(dataObject, tag);
        }


        internal void RaiseTagsPaneIsLoaded()
        {
            TagsPaneLoaded.Raise(this, new EventArgs());
        }

        internal void SelectFilteredRows()
        {
            SelectTheFilteredRows.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Queues one refresh at a time on the dispatcher. When it runs, it acts only if the tags
        /// pane is active and the container grid exists, then updates inline tags and visual styles
        /// for the anchor ids of the items.
        /// </summary>
        internal void ForceRefreshTags(IEnumerable<object> selectedItems)
        {
            if (!_forceRefreshTagsInProcess)
            {
                _forceRefreshTagsInProcess = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if ((_avm != null) && _avm.ActivePane == PaneType.Tags && ContainerGridView != null)
                    {
                        var ids = GetAnchorIds(selectedItems);
                        if (ids.Count > 0)
                        {
                            _avm.UpdateInlineTags(ids);

                            _avm.RefreshTagVisualStylesInternal(ids);

                            _forceRefreshTagsInProcess = false;
                        }
                    }
                }), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Reads the type of the first item: container rows give their anchor ids, strings are
        /// taken as ids, and any other item type gives an empty list.
        /// </summary>
        private List<string> GetAnchorIds(IEnumerable<object> selectedItems)
        {
            var ids = new List<string>();
            if (selectedItems.ToList()[0] is TagsPaneContainerRowViewModel)
            {
                ids = selectedItems.Select(row => ((TagsPaneContainerRowViewModel)row).TagAnchor.Id).ToList();
            }

            if (selectedItems.ToList()[0] is string)
            {
                ids = selectedItems.Cast<string>().ToList();
            }

            return ids;
        }
        internal bool IsAdaptorChangeAllowed(string anchorId)
        {
            return _avm.CanAnchorChangeAdaptor(anchorId);
        }

        /// <summary>
        /// Falls back to en-GB when there is no document.
        /// </summary>
        public string FormatCulture
        {
            get
            {
                return _currentDocumentService.CurrentDocument != null
                    ? _currentDocumentService.CurrentDocument.FormatCulture
                    : "en-GB";
            }
        }

        public bool IsWindowClosing()
        {
            return _avm.IsWindowClosing;
        }

        /// <summary>
        /// Returns members only for List and Value data in DPM mode with a selected table. The
        /// element name comes from the first table tag whose id is in tagIDs; every other case
        /// gives an empty list.
        /// </summary>
        internal IReadOnlyList<EnumMember> GetEnumMembers(IGenericDataObject dataObject,List<string> tagIDs, DataType dataType)
        {
            if (dataObject != null)
            {
                if (dataType == DataType.List || dataType == DataType.Value)
                {
                    if (IsDPMMode && _tdevm.SelectedTable != null)
                    {
                        var xbrlElementName = _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByTableId(_tdevm.SelectedTable.Reference.ReferenceId)
                            .Where(t => tagIDs.Contains(t.Id)).Select(t => t.ElementName).FirstOrDefault();

                        return _validationService.GetEnumerationMembers(dataObject.Type, _tdevm.SelectedTable.Reference.TaxonomyId, xbrlElementName, CurrentDocument.IsDPMDocument);
                    }
                }
            }
            return CollectionEx.Empty<EnumMember>();
        }

        internal string GetFormattedValue(string valueToConvert, string dataObjectType)
        {
            return _dataService.GetFormatCultureBasedValue(_currentDocumentService.CurrentDocument.FormatCulture, dataObjectType, valueToConvert);
        }

        internal string GetInvariantCultureValue(string type, string value)
        {
            return _dataService.GetInvariantCultureValue(CurrentDocument.FormatCulture, type, value);
        }
        
        internal string GetFormatCulture()
        {
            return _avm.ReportFormatCulture;
        }

        /// <summary>
        /// Passes anchor ids to the read-only visual mode update; an empty id list does nothing.
        /// </summary>
        internal void UpdateAnchorsVisualMode(IEnumerable<object> selectedItems)
        {
            List<string> ids = GetAnchorIds(selectedItems);

            if (ids.Count > 0)
            {
                _avm.UpdateVisualAnchorReadOnlyMode(ids);
            }
        }

        public IDocumentEditorState DocumentEditorState { get; }
    }
}
