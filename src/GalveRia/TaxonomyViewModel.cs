/*
 * Backs the WPF taxonomy panels. It holds the loaded taxonomy's core and extension presentation
 * trees, the node the user picked and the hypercubes (secondary tags) for that node, and it
 * exposes the commands and events a view uses to search, navigate, copy and filter. A taxonomy
 * arrives through Initialize, either from ActiveTaxonomyChangedEvent or from an asynchronous
 * reload after a language change; Initialize swaps the trees, caches and identifiers and then
 * tells the view to redraw. Selecting a node runs through the OnPropertyChanged override, which
 * fetches hypercubes from the hypercube service, can restore saved secondary-tag choices, and
 * wraps them for the secondary tree. Usage indicators mark the nodes used by facts in the current
 * document.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common;
using Common.Events;
using Common.ViewModelInfrastructure;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Interfaces;

using log4net;
using Unity;
using GalveRia.Commands.TaxonomyExtension.SecondaryItem;
using GalveRia.Commands.TaxonomyExtension.Tag;
using GalveRia.Interfaces;

using Services.Contracts;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using GalveRia.TaggingInfrastructure;
using GalveRia.ViewModelInfrastructure;
using TaxonomyData;
using GalveRia.Commands;
using Services.Contracts.Taxonomy;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using System.Windows.Input;
using TaxonomyData.Enums;
using GalveRia.TagsPaneView;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;

namespace GalveRia
{
    /// <summary>
    /// Receives ActiveTaxonomyChangedEvent through Handle. Tree expansion, focus and selection are
    /// requested from the view by raising events, and are never touched directly here.
    /// </summary>
    public class TaxonomyViewModel : ViewModel, ITaxonomyViewModel, IHandlesOnUIContext<ActiveTaxonomyChangedEvent>, IHandles<ActiveTaxonomyChangedEvent>
    {
        /// <summary>
        /// Resolves collaborators on demand: the search and clear commands on every property read,
        /// plus TagsPaneViewModel, SecondaryTagParentNodeViewModel and ApplicationMenuViewModel.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITaxonomyHypercubesService _taxonomyHypercubesService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMessageService _messageService;

        private readonly IApplicationModeState _applicationModeState;
        /// <summary>
        /// Reads through to the injected state on every access, so it reflects the current mode; no
        /// change notification for it is raised in this class.
        /// </summary>
        public ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        /// <summary>
        /// True only while RefreshDisplayedHypercubesStoringTheirSelection runs. While it is set,
        /// GetHypercubesForNode reapplies SecondaryTagsListForAutoSelect and ProcessDomains selects
        /// the matched members even when the auto-select option is off.
        /// </summary>
        private bool _shouldForceHypercubesRefreshStoringTheirSelection;
        /// <summary>
        /// Saved secondary-tag choices as hypercube, dimension and domain id triples, captured by
        /// GetSelectedHypercubeReferences and consulted when hypercubes are rebuilt.
        /// </summary>
        private List<SelectedSecondaryTagsInfo> _secondaryTagsListForAutoSelect;
        private bool _isCheckedAutoExpandSecondaryTagsTree;
        private bool _isCheckedAutoSelectSecondaryTag;
        /// <summary>
        /// Set only inside ExecuteClearSelectionAndResetSecondaryTagsCommand, around the
        /// SelectedNode rebuild. That rebuild therefore skips auto-selection and returns hypercubes
        /// with no restored choices.
        /// </summary>
        private bool _resetSecondaryTags;
        private bool _processDimensionTree;
        private string _searchInputMode;
        /// <summary>
        /// Primary search results. _searchLinkedListNode is the current hit and is null before the
        /// first step; _searchFoundValue is its 1-based position, kept in step by the
        /// SearchLinkedListNode branch of OnPropertyChanged.
        /// </summary>
        private LinkedList<SearchLinkedListType> _searchLinkedList;
        private LinkedListNode<SearchLinkedListType> _searchLinkedListNode;
        private int _searchFoundValue;
        /// <summary>
        /// Resolved lazily in CanExecuteAddCustomSecondaryTagCommand, Initialize and
        /// UpdateNodesUsageIndicator. GetHypercubesForNode, the copy and custom tag commands and
        /// the language reload dereference it directly, so they assume one of those methods has
        /// already run.
        /// </summary>
        private ApplicationMenuViewModel _avm;

        private string _primaryTagsHeaderText;
        private string _secondaryTagsHeaderText;

        /// <summary>
        /// Secondary search results, current hit and 1-based position. They follow the same rules
        /// as the primary fields and drive ExpandToSecondaryTreeNode.
        /// </summary>
        private LinkedList<SearchLinkedListType> _searchLinkedListSecondary;
        private LinkedListNode<SearchLinkedListType> _searchLinkedListNodeSecondary;
        private int _searchFoundValueSecondary;

        private bool _isPinnedPrimaryTags;
        private bool _isPinnedSecondaryTags;
        private bool _isTaxonomyViewerHidden;

        /// <summary>
        /// These static instances are shared by every TaxonomyViewModel. InitialiseCommands points
        /// them at one instance's commands, so the last instance to call it owns them; until that
        /// call this class assigns them no bound command.
        /// </summary>
        public static readonly LateBindCommand UpdateRadioButton = new LateBindCommand();
        public static readonly LateBindCommand Search = new LateBindCommand();
        public static readonly LateBindCommand Clear = new LateBindCommand();
        public static readonly LateBindCommand SearchFunctionKey = new LateBindCommand();
        public static readonly LateBindCommand SearchUpSecondaryFunctionCommand = new LateBindCommand();
        public static readonly LateBindCommand SearchDownSecondaryFunctionCommand = new LateBindCommand();

        private string _searchText;
        private string _searchTextSecondaryTree;
        private string _defaultSearchText;
        private TaxonomyNode _selectedNode;
        private double _taxonomyViewHeight;
        private double _taxonomyViewWidth;
        private double _dimensionViewHeight;
        private object _selectedDimensionNode;
        private string _selectedLanguage;
        /// <summary>
        /// Set when a filter is requested while the tags pane is not showing. vm_TagsPaneLoaded
        /// applies the filter only while the flag is set and then clears it, so later loads of the
        /// pane do not filter again.
        /// </summary>
        private bool _isFilterInTagsPanel;

        public event EventHandler<TaxonomyTreeViewChangedEventArgs> TaxonomyTreeViewChanged;
        public event EventHandler<EventArgs> FocusSearchBox;
        public event EventHandler<EventArgs> FocusToTaxonomyNode;
        public event EventHandler<ExpandToPrimaryTreeNodeEventArgs> ExpandToPrimaryTreeNode;
        public event EventHandler<ExpandToPrimaryTreeNodeEventArgs> ExpandToSecondaryTreeNode;
        public event EventHandler<EventArgs> CollapseTaxonomyNodes;
        public event EventHandler<EventArgs> SetSearchText;
        public event EventHandler<EventArgs> SetSecondarySearchText;
        public event EventHandler<EventArgs> SelectDimensionTreeViewItem;
        public event EventHandler<TypedDomainEventArgs> AddTypedDomain;
        public event EventHandler<TypedDomainEventArgs> EditTypedDomain;
        public event EventHandler<TypedDomainEventArgs> DeleteTypedDomain;
        public event EventHandler<EventArgs> ExpandAllFromHere;
        public event EventHandler<EventArgs> CollapseAllFromHere;
        public event EventHandler<EventArgs> CollapseAllTaxonomy;
        public event EventHandler<IsPinnedEventArgs> PrimaryTagsIsPinnedChanged;
        public event EventHandler<IsPinnedEventArgs> SecondaryTagsIsPinnedChanged;

        public List<SelectedSecondaryTagsInfo> SecondaryTagsListForAutoSelect
        {
            get => _secondaryTagsListForAutoSelect;
            set => SetValue(ref _secondaryTagsListForAutoSelect, value);
        }

        public bool IsCheckedAutoExpandSecondaryTagsTree
        {
            get => _isCheckedAutoExpandSecondaryTagsTree;
            set => SetValue(ref _isCheckedAutoExpandSecondaryTagsTree, value);
        }

        public bool IsCheckedAutoSelectSecondaryTag
        {
            get => _isCheckedAutoSelectSecondaryTag; 
            set => SetValue(ref _isCheckedAutoSelectSecondaryTag, value);
        }

        public bool ProcessDimensionTree
        {
            get => _processDimensionTree;
            set => SetValue(ref _processDimensionTree, value);
        }

        public string SearchInputMode
        {
            get => _searchInputMode;
            set => SetValue(ref _searchInputMode, value);
        }

        public LinkedList<SearchLinkedListType> SearchLinkedList
        {
            get => _searchLinkedList;
            set => SetValue(ref _searchLinkedList, value);
        }

        public LinkedListNode<SearchLinkedListType> SearchLinkedListNode
        {
            get => _searchLinkedListNode;
            set => SetValue(ref _searchLinkedListNode, value);
        }

        /// <summary>
        /// Setting the position also raises PrimaryTagsHeaderText. Its branch in OnPropertyChanged
        /// rewrites the header from this value and the list count before listeners read it.
        /// </summary>
        public int SearchFoundValue
        {
            get => _searchFoundValue;
            set
            {
                SetValue(ref _searchFoundValue, value);
                OnPropertyChanged("PrimaryTagsHeaderText");
            }
        }

        /// <summary>
        /// The setter stores the given text, but every notification for this property rebuilds the
        /// field from the search counters whenever the primary list has results. An assigned text
        /// therefore only lasts while the list is empty.
        /// </summary>
        public string PrimaryTagsHeaderText
        {
            get => _primaryTagsHeaderText;
            set => SetValue(ref _primaryTagsHeaderText, value);
        }

        public string SecondaryTagsHeaderText
        {
            get => _secondaryTagsHeaderText;
            set => SetValue(ref _secondaryTagsHeaderText, value);
        }

        public LinkedList<SearchLinkedListType> SearchLinkedListSecondary
        {
            get => _searchLinkedListSecondary;
            set => SetValue(ref _searchLinkedListSecondary, value);
        }

        public LinkedListNode<SearchLinkedListType> SearchLinkedListNodeSecondary
        {
            get => _searchLinkedListNodeSecondary;
            set => SetValue(ref _searchLinkedListNodeSecondary, value);
        }

        /// <summary>
        /// Mirrors SearchFoundValue for the secondary list and refreshes SecondaryTagsHeaderText
        /// the same way.
        /// </summary>
        public int SearchFoundValueSecondary
        {
            get => _searchFoundValueSecondary;
            set
            {
                SetValue(ref _searchFoundValueSecondary, value);
                OnPropertyChanged("SecondaryTagsHeaderText");
            }
        }

        /// <summary>
        /// Changes to either pin flag are forwarded by OnPropertyChanged as
        /// PrimaryTagsIsPinnedChanged or SecondaryTagsIsPinnedChanged, carrying the new value.
        /// </summary>
        public bool IsPinnedPrimaryTags
        {
            get => _isPinnedPrimaryTags;
            set => SetValue(ref _isPinnedPrimaryTags, value);
        }

        public bool IsPinnedSecondaryTags
        {
            get => _isPinnedSecondaryTags;
            set => SetValue(ref _isPinnedSecondaryTags, value);
        }

        public bool IsTaxonomyViewerHidden
        {
            get => _isTaxonomyViewerHidden;
            set => SetValue(ref _isTaxonomyViewerHidden, value);
        }

        /// <summary>
        /// True only when a root exists and has at least one child. The null-conditional access
        /// makes a null root or child list yield false instead of throwing.
        /// </summary>
        public bool TaxonomyLoaded => CoreRootNode?.Children?.Count > 0;
        /// <summary>
        /// Panels are enabled only with a loaded taxonomy and an open document that is not a DPM
        /// document.
        /// </summary>
        public bool IsEnabledTaxonomyPanels => TaxonomyLoaded && _avm.CurrentDocument != null && !_avm.CurrentDocument.IsDPMDocument;

        /// <summary>
        /// Chooses which tree is shown; true means the core tree. RaisePresentationChanged and
        /// UpdateAllUsageIndicator act only on the chosen presentation, and changing the value
        /// clears the search and the selected node through OnPropertyChanged.
        /// </summary>
        private bool _shouldShowCoreTaxonomyHierarchy = true;
        public bool ShouldShowCoreTaxonomyHierarchy
        {
            get => _shouldShowCoreTaxonomyHierarchy;
            set => SetValue(ref _shouldShowCoreTaxonomyHierarchy, value);
        }

        /// <summary>
        /// Reads are trimmed while the stored text keeps its spaces: "  cash " is stored as typed
        /// and read as "cash". The constructor fills the field with an empty string so Trim always
        /// has a value.
        /// </summary>
        public string SearchText
        {
            get => _searchText.Trim();
            set => SetValue(ref _searchText, value);
        }

        public string SearchTextSecondaryTree
        {
            get => _searchTextSecondaryTree.Trim();
            set => SetValue(ref _searchTextSecondaryTree , value);
        }

        public string DefaultSearchText
        {
            get => _defaultSearchText;
            set => SetValue(ref _defaultSearchText, value);
        }

        public string SchemaReference { get; set; }
        public string SelectedTaxonomyLabel { get; set; }
        public TaxonomyNode CorePresentation { get; set; }
        public TaxonomyNode ExtensionPresentation { get; set; }
        public DimensionalDefinition Definition { get; set; }

        public TaxonomyNode SelectedNode
        {
            get => _selectedNode;
            set => SetValue(ref _selectedNode , value);
        }

        public ObservableCollection<SecondaryTagParentNodeViewModel> PrimaryTagsForDimensions { get; }
        public TaxonomyNode CoreRootNode { get; set; }
        public TaxonomyNode ExtensionRootNode { get; set; }
        public List<XbrlCustomType> TaxonomyTypes { get; set; }

        public ObservableCollection<HypercubeNode> SelectedTagsHypercubes { get; set; }
        /// <summary>
        /// Backing list for EntitySchemes. It holds the loaded taxonomy's schemes followed by
        /// EntityScheme.Other, only EntityScheme.Other before any load, and nothing after a
        /// taxonomy is cleared.
        /// </summary>
        public List<EntityScheme> _entitySchemes { get; set; }

        /// <summary>
        /// Every read hands out a new ObservableCollection copied from _entitySchemes.Clone().
        /// Adding to or removing from the returned collection therefore never changes the backing
        /// list, and Initialize raises this property after refilling it.
        /// </summary>
        public ObservableCollection<EntityScheme> EntitySchemes
        {
            get
            {
                return new ObservableCollection<EntityScheme>(_entitySchemes.Clone());
            }
        }

        /// <summary>
        /// Recomputed on every read from the hypercubes currently shown; no list is cached.
        /// </summary>
        public ObservableCollection<BaseDomainMemberReference> SelectedDimensionReferences => GetSelectedDimensionReferences();
        /// <summary>
        /// Maps schema references to schema names. Initialize adds each reference at most once, and
        /// GetDragDropData looks up the current reference.
        /// </summary>
        public NameValueCollection TaxonomySchemaNames { get; set; }
        public ITaxonomyIdentifier TaxonomyId { get; set; }

        public double TaxonomyViewHeight
        {
            get => _taxonomyViewHeight;
            set => SetValue(ref _taxonomyViewHeight, value);
        }

        public double TaxonomyViewWidth
        {
            get => _taxonomyViewWidth;
            set => SetValue(ref _taxonomyViewWidth, value);
        }

        public double DimensionViewHeight
        {
            get => _dimensionViewHeight;
            set => SetValue(ref _dimensionViewHeight, value);
        }

        public ApplicationTaxonomy CurrentTaxonomy { get; set; }

        public ICommand AddCustomSecondaryTagCommand { get; private set; }
        public ICommand EditCustomSecondaryTagCommand { get; private set; }
        public ICommand DeleteCustomSecondaryTagCommand { get; private set; }
        public ICommand ClearSelectionAndResetSecondaryTagsCommand { get; set; }

        public object SelectedDimensionNode
        {
            get { return _selectedDimensionNode; }
            set { SetValue(ref _selectedDimensionNode, value); }
        }

        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set => SetValue(ref _selectedLanguage, value);
        }

        /// <summary>
        /// Returns an empty list while no taxonomy is loaded. Initialize raises Languages after a
        /// switch so bindings read the new list.
        /// </summary>
        public List<string> Languages
        {
            get
            {
                if (CurrentTaxonomy == null)
                {
                    return new List<string>();
                }

                return CurrentTaxonomy.Languages;
            }
        }

        public IRatDocument CurrentDocument => _avm?.CurrentDocument;

        public bool IsTaxonomyExtensionSupported => CurrentTaxonomy?.IsTaxonomyExtensionSupported ?? false;

        /// <summary>
        /// Each read of these command properties resolves the command from the container.
        /// Initialize raises SearchCommand and ClearCommand so bindings fetch them again.
        /// </summary>
        public ICommand SearchSecondaryTagsCommand => _container.Resolve<Commands.SearchSecondaryTagsCommand>();

        public ICommand ClearSecondaryTagsCommand => _container.Resolve<Commands.ClearSecondaryTagsCommand>();

        public ICommand SearchCommand => _container.Resolve<Commands.SearchCommand>();

        public ICommand ClearCommand => _container.Resolve<Commands.ClearCommand>();

        public ICommand SearchFunctionKeyCommand => _container.Resolve<Commands.SearchFunctionKeyCommand>();

        public ICommand SelectUnselectDomainMemberNode => _container.Resolve<Commands.SelectUnselectDomainMemberNode>();

        public ICommand CopyTagLabelCommand { get; set; }
        public ICommand CopySecondaryTagLabelCommand { get; set; }
        public ICommand CopyPrimaryAndSecondaryTagsCommand { get; set; }

        public ICommand CopyTaxonomyNodeNameCommand { get; set; }

        public ICommand NavigateUpCommand { get; set; }
        public ICommand NavigateDownCommand { get; set; }
        public ICommand NavigateUpSecondaryTagsCommand { get; set; }
        public ICommand NavigateDownSecondaryTagsCommand { get; set; }
        public ICommand ExpandFromHereCommand { get; set; }
        public ICommand CollapseFromHereCommand { get; set; }

        public ICommand CollapseAllCommand { get; set; }

        public ICommand FilterInTagsPanelCommand { get; set; }

        public ICommand AddExtensionTagCommand { get; }
        public ICommand EditExtensionTagCommand { get; }
        public ICommand DeleteExtensionTagCommand { get; }
        public ICommand AddExtensionSecondaryItemCommand { get; }
        public ICommand EditExtensionSecondaryItemCommand { get; }
        public ICommand DeleteExtensionSecondaryItemCommand { get; }
    
        private static readonly ILog Log = LogManager.GetLogger(typeof(TaxonomyViewModel));

        /// <summary>
        /// Checks each dependency and factory for null. The six extension commands are built by
        /// passing this instance to their factories, so they act on this view model. Everything
        /// else starts empty: empty trees, lists and search counters, the viewer hidden, and entity
        /// schemes holding only EntityScheme.Other.
        /// </summary>
        public TaxonomyViewModel(
            IUnityContainer container, ITaxonomyService taxonomyService, ITaxonomyHypercubesService taxonomyHypercubesService,
            ICurrentDocumentService currentDocumentService, IMessageService messageService, IApplicationModeState applicationModeState,
            Func<ITaxonomyViewModel, IAddExtensionTagCommand> addExtensionTagCommandFactory,
            Func<ITaxonomyViewModel, IEditExtensionTagCommand> editExtensionTagCommandFactory,
            Func<ITaxonomyViewModel, IDeleteExtensionTagCommand> deleteExtensionTagCommandFactory,
            Func<ITaxonomyViewModel, IAddExtensionSecondaryItemCommand> addExtensionSecondaryItemCommandFactory,
            Func<ITaxonomyViewModel, IEditExtensionSecondaryItemCommand> editExtensionSecondaryItemCommandFactory,
            Func<ITaxonomyViewModel, IDeleteExtensionSecondaryItemCommand> deleteExtensionSecondaryItemCommandFactory)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(taxonomyHypercubesService, "taxonomyHypercubesService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(applicationModeState, "applicationModeState").IsNotNull();
            Ensure.That(addExtensionTagCommandFactory, "addExtensionTagCommandFactory").IsNotNull();
            Ensure.That(editExtensionTagCommandFactory, "editExtensionTagCommandFactory").IsNotNull();
            Ensure.That(deleteExtensionTagCommandFactory, "deleteExtensionTagCommandFactory").IsNotNull();
            Ensure.That(addExtensionSecondaryItemCommandFactory, "addExtensionSecondaryItemCommandFactory").IsNotNull();
            Ensure.That(editExtensionSecondaryItemCommandFactory, "editExtensionSecondaryItemCommandFactory").IsNotNull();
            Ensure.That(deleteExtensionSecondaryItemCommandFactory, "deleteExtensionSecondaryItemCommandFactory").IsNotNull();

            _container = container;
            _taxonomyService = taxonomyService;
            _taxonomyHypercubesService = taxonomyHypercubesService;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _applicationModeState = applicationModeState;

            AddExtensionTagCommand = addExtensionTagCommandFactory.Invoke(this);
            EditExtensionTagCommand = editExtensionTagCommandFactory.Invoke(this);
            DeleteExtensionTagCommand = deleteExtensionTagCommandFactory.Invoke(this);
            AddExtensionSecondaryItemCommand = addExtensionSecondaryItemCommandFactory.Invoke(this);
            EditExtensionSecondaryItemCommand = editExtensionSecondaryItemCommandFactory.Invoke(this);
            DeleteExtensionSecondaryItemCommand = deleteExtensionSecondaryItemCommandFactory.Invoke(this);

            TaxonomySchemaNames = new NameValueCollection();
            SelectedTaxonomyLabel = string.Empty;
            CorePresentation = new TaxonomyNode();
            ExtensionPresentation = new TaxonomyNode();
            CoreRootNode = new TaxonomyNode();
            ExtensionRootNode = new TaxonomyNode();
            Definition = new DimensionalDefinition();
            SelectedTagsHypercubes = new ObservableCollection<HypercubeNode>();
            SearchLinkedList = new LinkedList<SearchLinkedListType>();
            SearchLinkedListSecondary = new LinkedList<SearchLinkedListType>();
            SecondaryTagsListForAutoSelect = new List<SelectedSecondaryTagsInfo>();
            _entitySchemes = new List<EntityScheme> { EntityScheme.Other };
            TaxonomyTypes = new List<XbrlCustomType>();
            DefaultSearchText = Properties.Resources.TaxonomyViewModelDefaultSearchText;
            PrimaryTagsHeaderText = string.Empty;
            IsPinnedPrimaryTags = false;
            IsPinnedSecondaryTags = false;
            IsTaxonomyViewerHidden = true;
            ProcessDimensionTree = false;
            SearchFoundValue = 0;
            SearchInputMode = "NotSet";
            // Assigned to the fields directly so the trimming getters have a value from the start.
            _searchText = string.Empty;
            _searchTextSecondaryTree = string.Empty;
            IsCheckedAutoExpandSecondaryTagsTree = false;
            IsCheckedAutoSelectSecondaryTag = false;

            PrimaryTagsForDimensions = new ObservableCollection<SecondaryTagParentNodeViewModel>();
            // Each DelegateCommand pairs an Execute method with its CanExecute predicate, both
            // defined below.
            ClearSelectionAndResetSecondaryTagsCommand = new DelegateCommand(ExecuteClearSelectionAndResetSecondaryTagsCommand, CanExecuteClearSelectionAndResetSecondaryTagsCommand);
            NavigateDownCommand = new DelegateCommand(ExcecuteNavigateDownCommand, CanExecuteNavigateDownCommand);
            NavigateUpCommand = new DelegateCommand(ExcecuteNavigateUpCommand, CanExecuteNavigateUpCommand);
            NavigateUpSecondaryTagsCommand = new DelegateCommand(ExecuteNavigateUpSecondaryTagsCommand, CanExecuteNavigateUpSecondaryTagsCommand);
            NavigateDownSecondaryTagsCommand = new DelegateCommand(ExecuteNavigateDownSecondaryTagsCommand, CanExecuteNavigateDownSecondaryTagsCommand);
            CopyTagLabelCommand = new DelegateCommand(ExecuteCopyTagLabelCommand, CanExecuteCopyTagLabelCommand);
            CopySecondaryTagLabelCommand = new DelegateCommand(ExecuteCopySecondaryTagLabelCommand, CanExecuteCopySecondaryTagLabelCommand);
            CopyPrimaryAndSecondaryTagsCommand = new DelegateCommand(ExecuteCopyPrimaryAndSecondaryTagsCommand, CanExecuteCopyPrimaryAndSecondaryTagsCommand);
            CopyTaxonomyNodeNameCommand = new DelegateCommand(DoCopyTaxonomyNodeName, CanCopyTaxonomyNodeName);
            AddCustomSecondaryTagCommand = new DelegateCommand(ExecuteAddCustomSecondaryTagCommand, CanExecuteAddCustomSecondaryTagCommand);
            EditCustomSecondaryTagCommand = new DelegateCommand(ExecuteEditCustomSecondaryTagCommand, CanExecuteEditCustomSecondaryTagCommand);
            DeleteCustomSecondaryTagCommand = new DelegateCommand(ExecuteDeleteCustomSecondaryTagCommand, CanExecuteDeleteCustomSecondaryTagCommand);
            ExpandFromHereCommand = new DelegateCommand(ExecuteExpandFromHereCommand, CanExecuteExpandFromHereCommand);
            CollapseFromHereCommand = new DelegateCommand(ExecuteCollapseFromHereCommand, CanExecuteCollapseFromHereCommand);
            CollapseAllCommand = new DelegateCommand(ExecuteCollapseAllCommand, CanExecuteCollapseAllCommand);
            FilterInTagsPanelCommand = new DelegateCommand(ExecuteFilterInTagsPanelCommand, CanExecuteFilterInTagsPanelCommand);
        }

        /// <summary>
        /// Filtering needs a selected node that is usable.
        /// </summary>
        private bool CanExecuteFilterInTagsPanelCommand(object parameter)
        {
            return SelectedNode != null && SelectedNode.IsUsable;
        }
        /// <summary>
        /// If either grid of the tags pane is already visible, the filter is applied at once.
        /// Otherwise the tags pane gets focus and the filter waits for its TagsPaneLoaded event.
        /// </summary>
        private void ExecuteFilterInTagsPanelCommand(object parameter)
        {
            _isFilterInTagsPanel = true;
            TagsPaneViewModel vm = _container.Resolve<TagsPaneViewModel>();
            if (vm.TagsGridView != null && vm.ContainerGridView != null && (vm.TagsGridView.IsVisible || vm.ContainerGridView.IsVisible))
            {
                FindInTagsPane(vm);
            }
            else
            {
                _avm.SetFocusCommand.Execute("Tag");
                // The flag set above tells vm_TagsPaneLoaded that this load should apply the
                // filter.
                vm.TagsPaneLoaded += vm_TagsPaneLoaded;
            }
        }

        /// <summary>
        /// Switches the pane to tag mode, drops existing filters, filters the PrimaryTag column to
        /// rows equal to the selected node's display label, then selects the rows that remain.
        /// Nothing is filtered if that column is missing. SelectedNode must be set.
        /// </summary>
        private void FindInTagsPane(TagsPaneViewModel vm)
        {
            if (vm != null)
            {
                vm.SelectedMode = TagsPaneViewModel.TagsPaneViewMode.Tags;
                vm.TagsGridView.FilterDescriptors.Clear();
                var primaryTagColumn = vm.TagsGridView.Columns["PrimaryTag"];
                if (primaryTagColumn != null)
                {
                    var filteringColumn = primaryTagColumn.ColumnFilterDescriptor;
                    // Notifications are held so the operator and the value reach the grid as one
                    // change.
                    filteringColumn.SuspendNotifications();
                    filteringColumn.FieldFilter.Filter1.Operator = FilterOperator.IsEqualTo;
                    filteringColumn.FieldFilter.Filter1.Value = SelectedNode.DisplayLabel;
                    filteringColumn.ResumeNotifications();
                    vm.SelectFilteredRows();
                }
            }
        }

        /// <summary>
        /// The sender is taken as the pane view model. FindInTagsPane ignores a null result of the
        /// cast.
        /// </summary>
        private void vm_TagsPaneLoaded(object sender, EventArgs e)
        {
            if (_isFilterInTagsPanel)
            {
                var vm = sender as TagsPaneViewModel;
                FindInTagsPane(vm);
                _isFilterInTagsPanel = false;
            }
        }
        /// <summary>
        /// Expand-from-here and collapse-from-here only raise events; whoever handles them does the
        /// tree work.
        /// </summary>
        public bool CanExecuteExpandFromHereCommand(object parameter)
        {
            return SelectedNode != null;
        }

        public void ExecuteExpandFromHereCommand(object parameter)
        {
            ExpandAllFromHere.Raise(this, new EventArgs());
        }

        public bool CanExecuteCollapseFromHereCommand(object parameter)
        {
            return SelectedNode != null;
        }

        public void ExecuteCollapseFromHereCommand(object parameter)
        {
            CollapseAllFromHere.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Collapse-all needs only a root node, not a selection.
        /// </summary>
        public bool CanExecuteCollapseAllCommand(object parameter)
        {
            return CoreRootNode != null;
        }

        public void ExecuteCollapseAllCommand(object parameter)
        {
            CollapseAllTaxonomy.Raise(this, new EventArgs());
        }

        public bool CanExecuteClearSelectionAndResetSecondaryTagsCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Always available. Setting _resetSecondaryTags around a SelectedNode notification
        /// rebuilds the hypercubes for the same node without restoring saved secondary choices,
        /// because GetHypercubesForNode skips auto-select while the flag is set.
        /// </summary>
        public void ExecuteClearSelectionAndResetSecondaryTagsCommand(object parameter)
        {
            _resetSecondaryTags = true;
            OnPropertyChanged(nameof(SelectedNode));
            _resetSecondaryTags = false;
        }
         
        bool CanExecuteCopySecondaryTagLabelCommand(object parameter)
        {
            return SelectedDimensionNode != null;
        }

        /// <summary>
        /// The label is chosen by the runtime type name of the selected dimension node; a type not
        /// in the list leaves labelToCopy empty. Clipboard failures, such as another process
        /// holding the clipboard, are logged and reported to the user.
        /// </summary>
        void ExecuteCopySecondaryTagLabelCommand(object parameter)
        {
            try
            {
                var labelToCopy = string.Empty;
                switch (SelectedDimensionNode.GetType().Name)
                {
                    case "HypercubeNode":
                        labelToCopy = ((HypercubeNode) SelectedDimensionNode).DisplayLabel;
                        break;
                    case "DimensionNode":
                        labelToCopy = ((DimensionNode) SelectedDimensionNode).DisplayLabel;
                        break;
                    case "DomainMemberNode":
                        labelToCopy = ((DomainMemberNode) SelectedDimensionNode).DisplayLabel;
                        break;
                    case "TypedDimensionNode":
                        labelToCopy = ((TypedDimensionNode) SelectedDimensionNode).DisplayLabel;
                        break;
                    case "TypedDomainMemberNode":
                        labelToCopy = ((TypedDomainMemberNode) SelectedDimensionNode).DisplayLabel;
                        break;
                }

                Clipboard.SetText(labelToCopy);
            }
            catch (Exception ex)
            {
                Log.Error($"An exception during setting the text to the clipboard : {ex}");
                _messageService.ShowError(Properties.Resources.TaxonomyViewModelClipboardInUseException);
            }
        }

        bool CanExecuteCopyTagLabelCommand(object parameter)
        {
            return SelectedNode != null;
        }

        /// <summary>
        /// Copies the selected node's display label. A failure is logged and shown as an error.
        /// </summary>
        void ExecuteCopyTagLabelCommand(object parameter)
        {
            try
            {
                Clipboard.SetText(SelectedNode.DisplayLabel);
            }
            catch (Exception ex)
            {
                Log.Error($"An exception during setting the text to the clipboard : {ex}");
                _messageService.ShowError(Properties.Resources.TaxonomyViewModelClipboardInUseException);
            }
        }

        bool CanExecuteCopyPrimaryAndSecondaryTagsCommand(object parameter)
        {
            return SelectedNode != null;
        }

        /// <summary>
        /// Builds "label, member, member" with one entry per dimension reference from the shown
        /// hypercubes. Explicit members use their taxonomy label and typed members use their
        /// display name in the current document. A node labelled Revenue with members Europe and
        /// Product A gives "Revenue, Europe, Product A"; if references exist but produce no text,
        /// only the label is copied.
        /// </summary>
        void ExecuteCopyPrimaryAndSecondaryTagsCommand(object parameter)
        {
            var toCopy = string.Empty;
            // The taxonomy is fetched by TaxonomyId so explicit member names can be turned into
            // labels.
            var taxonomy = _taxonomyService.GetTaxonomy(TaxonomyId, true);
            var stringBuilder = new StringBuilder();
            if (SelectedTagsHypercubes.Count != 0)
            {               
                var domMemberReferences = GetSelectedDimensionReferences(SelectedTagsHypercubes);
                var i = 0;
                foreach (var e in domMemberReferences)
                {
                    i++;
                    // A separator goes before every entry after the first.
                    if (i > 1)
                    {
                        stringBuilder.Append(", ");
                    }

                    if (e is ExplicitDomainMemberReference)
                    {
                        var dom = (ExplicitDomainMemberReference) e;
                        var explicitDomainMemberDisplayLabel = taxonomy.GetDomainMemberNodeDisplayLabelByName(dom);
                        stringBuilder.Append(explicitDomainMemberDisplayLabel);
                    }

                    if (e is TypedDomainMemberReference)
                    {
                        var typedDomainMemberRef = (TypedDomainMemberReference) e;
                        // Typed members are looked up in the current document by their object id.
                        // A member that is not found adds no text.
                        var typedDomainMember = _avm.CurrentDocument.TypedDomainItems.TryFind(typedDomainMemberRef.TypedReferenceObjectId);
                        if (typedDomainMember != null)
                        {
                            stringBuilder.Append(typedDomainMember.DisplayName);
                        }
                    }
                }

                if (stringBuilder.Length != 0)
                {
                    toCopy = $"{SelectedNode.DisplayLabel}, {stringBuilder}";    
                }
                else
                {
                    toCopy = SelectedNode.DisplayLabel;
                }
            }

            try
            {
                Clipboard.SetText(toCopy);
            }
            catch(Exception ex)
            {
                Log.Error($"An exception during setting the text to the clipboard : {ex}");
                _messageService.ShowError(Properties.Resources.TaxonomyViewModelExecuteCopyPrimaryAndSecondaryTagsCommandClipboardException);
            }
        }

        /// <summary>
        /// Copies the technical Name rather than the display label. Unlike the other copy commands,
        /// a failure here is only logged and no message is shown.
        /// </summary>
        private void DoCopyTaxonomyNodeName(object parameter)
        {
            try
            {
                Clipboard.SetText(this.SelectedNode.Name);
            }
            catch (Exception e)
            {
                Log.Error($"An error occurred when setting taxonomy node name to clipboard: {e}");
            }
        }

        private bool CanCopyTaxonomyNodeName(object parameter)
        {
            return SelectedNode != null;
        }

        /// <summary>
        /// Down is available while there are results and the current position is not the last. With
        /// 4 results it is disabled at position 4.
        /// </summary>
        public bool CanExecuteNavigateDownCommand(object parameter)
        {
            return SearchLinkedList.Count > 0 && !(SearchFoundValue == SearchLinkedList.Count);
        }

        /// <summary>
        /// The parameter chooses the mode: true steps to the next result whose TagNotUsable is
        /// false, false steps to the next result of any kind, and null does nothing. Moving through
        /// SearchLinkedListNode updates the found position and raises ExpandToPrimaryTreeNode via
        /// OnPropertyChanged.
        /// </summary>
        public void ExcecuteNavigateDownCommand(object parameter)
        {
            if (parameter != null)
            {
                if (System.Convert.ToBoolean(parameter))
                {
                    if (SearchLinkedListNode == null)
                    {
                        // Starts only when some result is usable; otherwise the current node stays
                        // null.
                        if (SearchLinkedList.Any(item => !item.TagNotUsable))
                        {
                            SearchLinkedListNode = SearchLinkedList.First;
                            ProcessNavigateDownUsable(_searchLinkedListNode);
                        }
                    }
                    else
                    {
                        ProcessNavigateDownUsable(_searchLinkedListNode.Next);
                    }
                }
                else
                {
                    if (SearchLinkedListNode == null)
                    {
                        SearchLinkedListNode = SearchLinkedList.First;
                    }
                    else
                    {
                        // Stepping past the last node sets the current node to null. The
                        // SearchLinkedListNode branch of OnPropertyChanged ignores null, so the
                        // found position stays unchanged.
                        SearchLinkedListNode = SearchLinkedListNode.Next;
                    }
                }
                
            }

        }

        /// <summary>
        /// Walks forward from node past results marked TagNotUsable and makes the first usable one
        /// current. If none is found, the current node is left as it was. SearchFoundValue does not
        /// change inside the loop, so its comparison with the count gives the same answer on every
        /// pass.
        /// </summary>
        private void ProcessNavigateDownUsable(LinkedListNode<SearchLinkedListType> node)
        {
            for (; node != null && node.Value.TagNotUsable && SearchFoundValue != SearchLinkedList.Count; node = node.Next)
            {

            }

            if (node != null && node.Value.TagNotUsable == false)
            {
                SearchLinkedListNode = node;
            }
        }

        /// <summary>
        /// Up is available whenever the current result has a predecessor.
        /// </summary>
        private bool CanExecuteNavigateUpCommand(object parameter)
        {
            return SearchLinkedListNode?.Previous != null;
        }

        /// <summary>
        /// True skips back over unusable results; false steps to the previous result and lowers the
        /// position. The skipping walk moves the backing field directly, so the nodes passed over
        /// raise no notifications. Only the final assignment through the property updates the
        /// position and expands the tree.
        /// </summary>
        private void ExcecuteNavigateUpCommand(object parameter)
        {
            if (parameter != null)
            {
                if (System.Convert.ToBoolean(parameter))
                {
                    if (_searchLinkedListNode != null)
                    {
                        while (_searchLinkedListNode.Previous != null && (_searchLinkedListNode.Previous.Value.TagNotUsable && _searchLinkedListNode.Previous != SearchLinkedList.First))
                        {
                            _searchLinkedListNode = _searchLinkedListNode.Previous;
                        }

                        if (_searchLinkedListNode.Previous != null && _searchLinkedListNode.Previous.Value.TagNotUsable == false)
                        {
                            SearchLinkedListNode = _searchLinkedListNode.Previous;
                        }
                    }
                }
                else
                {
                    SearchFoundValue = SearchFoundValue - 1;
                    SearchLinkedListNode = SearchLinkedListNode.Previous;
                    // By this point the SearchLinkedListNode notification has already set
                    // SearchFoundValue from the node's index. The header is then formatted from
                    // that value and the list count.
                    PrimaryTagsHeaderText = string.Format(Properties.Resources.TaxonomyViewModelNavigateUpCommandPrimaryTagsFound, SearchFoundValue, SearchLinkedList.Count);
                }
            }
        }

        /// <summary>
        /// Same rules as the primary navigation, applied to the secondary list and counters. Moves
        /// raise ExpandToSecondaryTreeNode instead.
        /// </summary>
        private bool CanExecuteNavigateDownSecondaryTagsCommand(object parameter)
        {
            return SearchLinkedListSecondary != null && SearchLinkedListSecondary.Count > 0 && !(SearchFoundValueSecondary == SearchLinkedListSecondary.Count);
        }

        private void ExecuteNavigateDownSecondaryTagsCommand(object parameter)
        {
            if (parameter != null)
            {
                if (System.Convert.ToBoolean(parameter))
                {
                    if (SearchLinkedListNodeSecondary == null)
                    {
                        if (SearchLinkedListSecondary.Any(item => item.TagNotUsable == false))
                        {
                            SearchLinkedListNodeSecondary = SearchLinkedListSecondary.First;
                            ProcessNavigateDownUsableSecondary(_searchLinkedListNodeSecondary);
                        }
                    }
                    else
                    {
                        ProcessNavigateDownUsableSecondary(_searchLinkedListNodeSecondary.Next);
                    }
                }
                else
                {
                    if (SearchLinkedListNodeSecondary == null)
                    {
                        SearchLinkedListNodeSecondary = SearchLinkedListSecondary.First;
                    }
                    else
                    {
                        SearchLinkedListNodeSecondary = SearchLinkedListNodeSecondary.Next;
                    }

                }

            }
        }

        /// <summary>
        /// Secondary counterpart of ProcessNavigateDownUsable: it skips unusable results and keeps
        /// the current node when none is usable.
        /// </summary>
        private void ProcessNavigateDownUsableSecondary(LinkedListNode<SearchLinkedListType> node)
        {
            for (; node != null && node.Value.TagNotUsable && SearchFoundValueSecondary != SearchLinkedListSecondary.Count; node = node.Next) { }
            if (node != null && node.Value.TagNotUsable == false)
            {
                SearchLinkedListNodeSecondary = node;
            }
        }

        private bool CanExecuteNavigateUpSecondaryTagsCommand(object parameter)
        {
            return SearchLinkedListNodeSecondary?.Previous != null;
        }

        private void ExecuteNavigateUpSecondaryTagsCommand(object parameter)
        {
            if (parameter != null)
            {
                if (System.Convert.ToBoolean(parameter))
                {
                    if (_searchLinkedListNodeSecondary != null)
                    {
                        while (_searchLinkedListNodeSecondary.Previous != null && _searchLinkedListNodeSecondary.Previous.Value.TagNotUsable && _searchLinkedListNodeSecondary.Previous != SearchLinkedListSecondary.First)
                        {
                            _searchLinkedListNodeSecondary = _searchLinkedListNodeSecondary.Previous;
                        }

                        if (_searchLinkedListNodeSecondary.Previous != null && _searchLinkedListNodeSecondary.Previous.Value.TagNotUsable == false)
                        {
                            SearchLinkedListNodeSecondary = _searchLinkedListNodeSecondary.Previous;
                        }
                    }
                }
                else
                {
                    SearchFoundValueSecondary = SearchFoundValueSecondary - 1;
                    SearchLinkedListNodeSecondary = SearchLinkedListNodeSecondary.Previous;
                    // The secondary header reuses the primary header's resource format, filled
                    // with the secondary counters.
                    SecondaryTagsHeaderText = string.Format(Properties.Resources.TaxonomyViewModelNavigateUpCommandPrimaryTagsFound, SearchFoundValueSecondary, SearchLinkedListSecondary.Count);
                }
            }
        }

        /// <summary>
        /// Also resolves _avm on first use, which the custom secondary tag Execute methods then
        /// rely on. Adding needs a selected typed dimension and an open document.
        /// </summary>
        private bool CanExecuteAddCustomSecondaryTagCommand(object parameter)
        {
            if (_avm == null)
            {
                _avm = _container.Resolve<ApplicationMenuViewModel>();
            }

            return SelectedDimensionNode is TypedDimensionNode && _avm.CurrentDocument != null;
        }


        /// <summary>
        /// Moves focus to the custom secondary tags area, then raises AddTypedDomain with the
        /// dimension's Name and the taxonomy's unique id.
        /// </summary>
        private void ExecuteAddCustomSecondaryTagCommand(object parameter)
        {
            _avm.SetFocusCommand.Execute("CustomSecondaryTags");
            var node = SelectedDimensionNode as TypedDimensionNode;
            AddTypedDomain.Raise(this, new TypedDomainEventArgs { TypedDimensionId = node.Name, TaxonomyId = TaxonomyId.UniqueId });
        }

        /// <summary>
        /// Edit and delete need a selected typed domain member. Its Id string is parsed as a Guid,
        /// so an Id in any other format throws FormatException.
        /// </summary>
        private bool CanExecuteEditCustomSecondaryTagCommand(object parameter)
        {
            return SelectedDimensionNode is TypedDomainMemberNode;
        }

        private void ExecuteEditCustomSecondaryTagCommand(object parameter)
        {
            _avm.SetFocusCommand.Execute("CustomSecondaryTags");
            var node = SelectedDimensionNode as TypedDomainMemberNode;
            EditTypedDomain.Raise(this, new TypedDomainEventArgs { TypedDomainId = new Guid(node.Id), TypedDimensionId = node.DimensionId, TaxonomyId = TaxonomyId.UniqueId });
        }

        private bool CanExecuteDeleteCustomSecondaryTagCommand(object parameter)
        {
            return SelectedDimensionNode is TypedDomainMemberNode;
        }

        /// <summary>
        /// Unlike add and edit, delete raises its event without moving focus first.
        /// </summary>
        private void ExecuteDeleteCustomSecondaryTagCommand(object parameter)
        {
            var node = SelectedDimensionNode as TypedDomainMemberNode;
            DeleteTypedDomain.Raise(this, new TypedDomainEventArgs { TypedDomainId = new Guid(node.Id), TypedDimensionId = node.DimensionId, TaxonomyId = TaxonomyId.UniqueId});
        }

        /// <summary>
        /// Re-initialises from the event's taxonomy, and a null taxonomy clears the viewer.
        /// IsNewTaxonomyForDocument is passed as isOpeningFile: when it is true, Initialize neither
        /// adds the taxonomy reference to the document nor pins the panels.
        /// </summary>
        public void Handle(ActiveTaxonomyChangedEvent activeTaxonomyChangedEvent)
        {
            this.Initialize(activeTaxonomyChangedEvent.Taxonomy, activeTaxonomyChangedEvent.IsNewTaxonomyForDocument);
        }

        /// <summary>
        /// Raised with the domain member node as sender instead of this view model, so handlers
        /// take the node to select from sender.
        /// </summary>
        public void SelectTreeViewItem(IDomainMemberNode node)
        {
            SelectDimensionTreeViewItem.Raise(node, new EventArgs());
        }
        
        /// <summary>
        /// These methods only raise view events; focusing, setting text and collapsing happen in
        /// their handlers.
        /// </summary>
        public void RaiseSearchFunctionEvent()
        {
            FocusSearchBox.Raise(this, new EventArgs());
        }

        public void SetSearchTextInTaxonomyViewer()
        {
            SetSearchText.Raise(this, new EventArgs());
        }

        public void SetSearchTextInSecondaryTagsTaxonomyViewer()
        {
            SetSecondarySearchText.Raise(this, new EventArgs());
        }

        public void CollapseTaxonomyView()
        {
            CollapseTaxonomyNodes.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Notifies only the presentation on display, both as a property change and as
        /// TaxonomyTreeViewChanged carrying that root. The hidden tree is not redrawn.
        /// </summary>
        public void RaisePresentationChanged()
        {
            if (ShouldShowCoreTaxonomyHierarchy)
            {
                OnPropertyChanged("CorePresentation");
                TaxonomyTreeViewChanged.Raise(this, new TaxonomyTreeViewChangedEventArgs {NodeToUpdate = CorePresentation});
            }
            else
            {
                OnPropertyChanged("ExtensionPresentation");
                TaxonomyTreeViewChanged.Raise(this, new TaxonomyTreeViewChangedEventArgs { NodeToUpdate = ExtensionPresentation });
            }
        }

        /// <summary>
        /// Resets every node in the displayed presentation to NotUsed, then marks each element name
        /// tagged in the current document as used. The order matters: marking first would be wiped
        /// out by the reset.
        /// </summary>
        public void RefreshIndicators()
        {
            this.UpdateAllUsageIndicator(TagUsageIndicator.NotUsed);
            var elementNamesToUpdate = this.GetElementNamesToUpdate();
            this.UpdateNodesUsageIndicator(elementNamesToUpdate, NotifyCollectionChangedAction.Add);
        }

        private IEnumerable<string> GetElementNamesToUpdate()
        {
            // Empty when no application menu view model or document is available. Duplicate names
            // are removed later by Distinct.
            return _avm?.CurrentDocument?.XbrlTags.Items.Select(tag => tag.ElementName) ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Collects every selected, non-default member depth-first, each parent before its
        /// children; a selected A with a selected child B yields [A, B]. The single &amp; evaluates
        /// both flags, which gives the same result as &amp;&amp; for bools.
        /// </summary>
        private List<IDomainMemberNode> GetSelectedDomainMember(List<IDomainMemberNode> list)
        {
            var returnValue = new List<IDomainMemberNode>();
            foreach (var domain in list)
            {
                if (domain.IsSelected & !domain.IsDefault)
                {
                    returnValue.Add(domain);
                }

                if (domain.Children.Count > 0)
                {
                    returnValue.AddRange(GetSelectedDomainMember(domain.Children.ToList()));
                }
            }

            return returnValue;
        }
        
        /// <summary>
        /// Snapshots the current secondary-tag choices. For each shown hypercube, only dimensions
        /// in ExplicitComplete state are read, and each selected non-default member becomes one
        /// entry. Hypercube H with dimension D and selected members A and child B gives (H,D,A) and
        /// (H,D,B). A member that is neither DomainMemberNode nor TypedDomainMemberNode gets an
        /// entry whose DomainId is not assigned here.
        /// </summary>
        public List<SelectedSecondaryTagsInfo> GetSelectedHypercubeReferences()
        {
            var returnValue = new List<SelectedSecondaryTagsInfo>();
            foreach (var hcNode in SelectedTagsHypercubes)
            {
                hcNode.Dimensions.ToList().ForEach(dimNode =>
                {
                    if (dimNode.State == DimensionState.ExplicitComplete)
                    {
                        var dimNodeDomiansCollection = GetSelectedDomainMember(dimNode.Domains.ToList());
                        if (dimNodeDomiansCollection != null && dimNodeDomiansCollection.Count > 0)
                        {
                            dimNodeDomiansCollection.ToList().ForEach(node =>
                            {
                                var selectedTagsInfo = new SelectedSecondaryTagsInfo();
                                selectedTagsInfo.HypercubeId = hcNode.Id;
                                selectedTagsInfo.DimensionId = dimNode.Id;
                                if(node is DomainMemberNode)
                                {
                                    var domNode = node as DomainMemberNode;
                                    selectedTagsInfo.DomainId = domNode.Id;
                                }
                                if (node is TypedDomainMemberNode)
                                {
                                    var domNode = node as TypedDomainMemberNode;
                                    selectedTagsInfo.DomainId = domNode.Id;
                                }

                                returnValue.Add(selectedTagsInfo);
                            });
                        }
                    }
                });
            }
            return returnValue;
        }

        /// <summary>
        /// Turns selections into at most one reference per dimension. For each hypercube that
        /// TaggingHelper.ValidateMinimumOneCompleteHypercube returns, the first selected
        /// non-default member of each dimension becomes either a TypedDomainMemberReference
        /// (dimension id, Guid from member id) or an ExplicitDomainMemberReference (dimension id,
        /// member name). Contains checks the references' equality, so a member shared by several
        /// hypercubes appears once.
        /// </summary>
        public ObservableCollection<BaseDomainMemberReference> GetSelectedDimensionReferences(ObservableCollection<HypercubeNode> hcNodeCollection)
        {
            var selectedDimensionReferences = new ObservableCollection<BaseDomainMemberReference>();
            foreach (var hypercube in hcNodeCollection)
            {
                var hc = TaggingHelper.ValidateMinimumOneCompleteHypercube(new[] { hypercube });

                if (hc != null)
                {
                    foreach (var dimension in hc.Dimensions)
                    {
                        var segmentDomMember = GetNonDefaultDomainMember(dimension.Domains);    // dimension is the dimension node

                        if (segmentDomMember != null)
                        {
                            if (segmentDomMember is TypedDomainMemberNode)
                            {
                                var typeDomMember = segmentDomMember as TypedDomainMemberNode;
                                var typeRef = new TypedDomainMemberReference(typeDomMember.DimensionId, new Guid(typeDomMember.Id));
                                if (!selectedDimensionReferences.Contains(typeRef))
                                {
                                    selectedDimensionReferences.Add(typeRef);
                                }
                            }

                            if (segmentDomMember is DomainMemberNode)
                            {
                                var explicitDomMember = segmentDomMember as DomainMemberNode;
                                var dimRef = new ExplicitDomainMemberReference(explicitDomMember.DimensionId, explicitDomMember.Name);
                                if (!selectedDimensionReferences.Contains(dimRef))
                                {
                                    selectedDimensionReferences.Add(dimRef);
                                }
                            }
                        }
                    }
                }
            }

            return selectedDimensionReferences;
        }

        /// <summary>
        /// Raises a change for SelectedTagsHypercubes without rebuilding the list.
        /// </summary>
        public void StateChanged()
        {
            this.OnPropertyChanged("SelectedTagsHypercubes");
        }

        /// <summary>
        /// Returns no hypercubes without an open document. With extension support the service is
        /// asked by section; otherwise it is asked by node, with the document's typed domain
        /// members and an optional optimisation key. Saved choices are reapplied only when no reset
        /// is running, the document is not DPM, and either a forced refresh is under way or
        /// auto-select is on.
        /// </summary>
        private IEnumerable<HypercubeNode> GetHypercubesForNode(string nodeId, string sectionId, ApplicationTaxonomy taxonomy, string tablesOptimisationKey = null)
        {
            if (_avm.CurrentDocument == null)
            {
                    return Enumerable.Empty<HypercubeNode>();
            }

            var hypercubes = IsTaxonomyExtensionSupported ? 
                _taxonomyHypercubesService.GetHypercubesForNodeConsideringSectionDimensionality(taxonomy, sectionId, nodeId).ToList() :
                _taxonomyHypercubesService.GetHypercubesForNode(taxonomy, nodeId, _avm.CurrentDocument.TypedDomainMembers, tablesOptimisationKey).ToList();

            if (!_resetSecondaryTags && _avm.CurrentDocument.IsDPMDocument == false)
            {
                if (this._shouldForceHypercubesRefreshStoringTheirSelection || this.IsCheckedAutoSelectSecondaryTag)
                {
                    this.AutoSelectSecondaryTagsFromSavedList(hypercubes);
                }
            }

            return hypercubes;
        }

        /// <summary>
        /// Does nothing unless at least one returned hypercube appears in the saved list. In that
        /// case every hypercube not in the list is disabled. For each saved dimension of the
        /// matching hypercubes, the top-level domains whose ids were saved go to ProcessDomains
        /// together with the dimension's full domain list.
        /// </summary>
        private void AutoSelectSecondaryTagsFromSavedList(List<HypercubeNode> returnValue)
        {
            var filteredHypercubes = returnValue.Where(hy =>
                SecondaryTagsListForAutoSelect.Any(i => i.HypercubeId == hy.Id)).ToList();

            if (filteredHypercubes.Count == 0)
            {
                return;
            }

            foreach (var returnableHyNode in returnValue)
            {
                if (!filteredHypercubes.Contains(returnableHyNode))
                {
                    returnableHyNode.IsEnabled = false;
                }
            }

            foreach (var hnode in filteredHypercubes)
            {
                hnode.Dimensions.Where(d =>
                    SecondaryTagsListForAutoSelect.Any(i => i.HypercubeId == hnode.Id && i.DimensionId == d.Id)).ToList()
                    .ForEach(dimNode =>
                    {
                        var filteredDomains = dimNode.Domains.Where(doo =>
                            SecondaryTagsListForAutoSelect.Any(
                                i => i.HypercubeId == hnode.Id && i.DimensionId == dimNode.Id && i.DomainId == doo.Id)).ToList();

                        ProcessDomains(hnode.Id, dimNode.Id, dimNode.Domains, filteredDomains);
                    });
            }
        }

        /// <summary>
        /// Top-level matches are selected when auto-select is on or during a forced stored refresh,
        /// and cleared otherwise. Their descendants are then set from the saved
        /// list. When no top-level domain matched, every top-level domain's subtree is searched
        /// instead, so saved members that exist only deeper are still restored.
        /// </summary>
        private void ProcessDomains(string hNodeId, string dimNodeId, ObservableCollection<IDomainMemberNode> dimNodeDomiansCollection,
            List<IDomainMemberNode> domains)
        {
            domains.ForEach(doo =>
            {
                // Its only caller is reached from GetHypercubesForNode when one of these flags is
                // true, so on that path the matched domains are selected.
                if (this.IsCheckedAutoSelectSecondaryTag || this._shouldForceHypercubesRefreshStoringTheirSelection)
                {
                    doo.IsSelected = true;
                }
                else
                {
                    doo.IsSelected = false;
                }

                SelectDomainMemberNodesChildren(hNodeId, dimNodeId, doo,
                    this.IsCheckedAutoSelectSecondaryTag || this._shouldForceHypercubesRefreshStoringTheirSelection);
            });

            if (domains.Count == 0)
            {
                dimNodeDomiansCollection.ToList().ForEach(doMNode =>
                {
                    SelectDomainMemberNodesChildren(hNodeId, dimNodeId, doMNode, 
                    this.IsCheckedAutoSelectSecondaryTag || this._shouldForceHypercubesRefreshStoringTheirSelection);
                });
            }
        }

        /// <summary>
        /// Sets IsSelected on every descendant of domain, at any depth, whose id is in the saved
        /// list for this hypercube and dimension. The domain itself is not touched, and descendants
        /// not in the list keep their state. The filtered list is rebuilt at each level of
        /// recursion.
        /// </summary>
        private void SelectDomainMemberNodesChildren(string hypercubeId, string dimensionId, IDomainMemberNode domain, bool select)
        {
            var filteredList = SecondaryTagsListForAutoSelect.Where(info => info.HypercubeId == hypercubeId && info.DimensionId == dimensionId).ToList();
            domain.Children.ToList().ForEach(dnode =>
            {
                if (filteredList.Any(info => info.DomainId == dnode.Id))
                {
                    dnode.IsSelected = select;
                }

                if (dnode.Children.Count > 0)
                {
                    this.SelectDomainMemberNodesChildren(hypercubeId, dimensionId, dnode, select);
                }
            });
        }

        public void ForceCursorToTaxonomyNode()
        {
            FocusToTaxonomyNode.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Runs the side effects of a change before the base class raises it, so listeners see
        /// derived state such as header text, found positions and rebuilt hypercubes already
        /// updated. Several branches set further properties, which re-enter this method.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                case nameof(this.IsCheckedAutoSelectSecondaryTag):
                    if (this.IsCheckedAutoSelectSecondaryTag)
                    {
                        // Turning auto-select on captures the current choices as the saved list.
                        // Turning it off leaves the saved list as it was.
                        this.SecondaryTagsListForAutoSelect = this.GetSelectedHypercubeReferences();
                    }
                    break;
                case nameof(this.IsCheckedAutoExpandSecondaryTagsTree):
                    this.TogglePrimaryTagsForDimensionsState();
                    break;
                case nameof(this.SelectedNode):
                    var selectNodeStopwatchId = PerformanceHelper.Start("SelectedNode OnPropertyChanged()");
                    // Handlers are detached before the list is cleared, so replaced hypercubes no
                    // longer call HypercubePropertyChanged.
                    SelectedTagsHypercubes.ToList()
                        .ForEach(hc => hc.PropertyChanged -= HypercubePropertyChanged);
                    SelectedTagsHypercubes.Clear();
                    if (Definition != null && SelectedNode != null && SelectedNode.Id != null)
                    {
                        // SelectedNode.GetSectionNode() must return a node, because its Id is read
                        // without a null check.
                        var hypercubes = GetHypercubesForNode(SelectedNode.Id, SelectedNode.GetSectionNode().Id, this.CurrentTaxonomy);
                        var hypercubeNodes = hypercubes.ToList();
                        hypercubeNodes.ForEach(hc =>
                        {
                            hc.PropertyChanged += HypercubePropertyChanged;
                            SelectedTagsHypercubes.Add(hc);
                        });
                    }

                    PrimaryTagsForDimensions.Clear();
                    if (SelectedNode != null)
                    {
                        // PrimaryTagsForDimensions holds one wrapper for the selected node, whose
                        // Children is the SelectedTagsHypercubes collection itself. The wrapper is
                        // then expanded or collapsed to match the auto-expand option.
                        var primaryTagForDimension =
                            _container.Resolve<SecondaryTagParentNodeViewModel>();
                        primaryTagForDimension.PrimaryTagNode = SelectedNode;
                        primaryTagForDimension.Children = SelectedTagsHypercubes;
                        PrimaryTagsForDimensions.Add(primaryTagForDimension);
                        TogglePrimaryTagsForDimensionsState();
                    }
                    PerformanceHelper.Stop(selectNodeStopwatchId);
                    break;
                case nameof(this.IsPinnedPrimaryTags):
                    this.PrimaryTagsIsPinnedChanged.Raise(this, new IsPinnedEventArgs { IsPinned = IsPinnedPrimaryTags });
                    break;
                case nameof(this.IsPinnedSecondaryTags):
                    this.SecondaryTagsIsPinnedChanged.Raise(this, new IsPinnedEventArgs { IsPinned = IsPinnedSecondaryTags });
                    break;
                case nameof(this.SearchLinkedListNode):
                    if (SearchLinkedListNode == null)
                    {
                        break;
                    }
                    // The position is the 1-based index of the node's value found with IndexOf, so
                    // the third result gives 3. When values are equal, the first match wins.
                    SearchFoundValue = SearchLinkedList.ToList().IndexOf(SearchLinkedListNode.Value) + 1;                    
                    ExpandToPrimaryTreeNode.Raise(this, new ExpandToPrimaryTreeNodeEventArgs(SearchLinkedListNode.Value.NodePath));
                    break;
                case nameof(this.SearchLinkedListNodeSecondary):
                    if (SearchLinkedListNodeSecondary == null)
                    {
                        break;
                    }
                    SearchFoundValueSecondary = SearchLinkedListSecondary.ToList().IndexOf(SearchLinkedListNodeSecondary.Value) + 1;
                    ExpandToSecondaryTreeNode.Raise(this, new ExpandToPrimaryTreeNodeEventArgs(SearchLinkedListNodeSecondary.Value.NodePath));
                    break;
                case nameof(this.PrimaryTagsHeaderText):
                    if (_searchLinkedList != null && _searchLinkedList.Count != 0)
                    {
                        // Recomputed from the found position and the total each time it is
                        // notified. The field is written directly so no second notification fires;
                        // with no results the stored text is kept.
                        this._primaryTagsHeaderText = string.Format(Properties.Resources.TaxonomyViewModelOnPropertyChangedPrimaryTagsHeaderText, this._searchFoundValue, this._searchLinkedList.Count);
                    }

                    break;
                case nameof(this.SecondaryTagsHeaderText):
                    if (_searchLinkedListSecondary != null && _searchLinkedListSecondary.Count != 0)
                    {
                        this._secondaryTagsHeaderText = string.Format(Properties.Resources.TaxonomyViewModelOnPropertyChangedPrimaryTagsHeaderText, this._searchFoundValueSecondary, this._searchLinkedListSecondary.Count);
                    }

                    break;
                case nameof(SelectedLanguage):
                    // Reloads only when the chosen language differs from the loaded taxonomy's.
                    // Initialize assigns CurrentTaxonomy before SelectedLanguage, so its own
                    // assignment compares equal and starts no reload.
                    if (CurrentTaxonomy != null && SelectedLanguage != CurrentTaxonomy.Language)
                    {
                        // Deferred through the dispatcher. The search is cleared and a busy
                        // indicator is shown, and EndLoadingTaxonomy is hooked through a weak
                        // handler to end that indicator. BeginLoadTaxonomy then runs
                        // asynchronously through delegate BeginInvoke, with EndLoadTaxonomy as its
                        // callback.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ClearCommand.Execute(null);
                            _avm.StartUILevelBusyIndicator(Services.Properties.Resources.UpdateDocumentTaxonomyServiceLoadingTaxonomyBusyMessage, 100);
                            WeakEventManager<ITaxonomyService, EventArgs>.AddHandler(_taxonomyService, "EndLoadingTaxonomy", _taxonomyService_EndLoadingTaxonomy);
                            TaxonomyLoaderAsync taxonomyLoader = BeginLoadTaxonomy;
                            taxonomyLoader.BeginInvoke(EndLoadTaxonomy, null);
                        }));
                    }

                    break;
                case nameof(ShouldShowCoreTaxonomyHierarchy):
                    // Switching trees clears the search and the selected node. Clearing the node
                    // also empties the hypercubes through the SelectedNode branch.
                    ClearCommand.Execute(null);
                    SelectedNode = null;
                    break;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Rebuilds the hypercubes for the current node. Choices are restored only if auto-select
        /// is on.
        /// </summary>
        public void RefreshDisplayedHypercubes()
        {
            OnPropertyChanged("SelectedNode");
        }

        /// <summary>
        /// The flag is set and the current choices saved before the rebuild, so
        /// GetHypercubesForNode restores them onto the fresh hypercubes. Afterwards the saved list
        /// is emptied and the flag dropped, so later rebuilds do not restore this snapshot; an
        /// earlier list saved by the auto-select option is replaced and emptied too.
        /// </summary>
        public void RefreshDisplayedHypercubesStoringTheirSelection()
        {
            _shouldForceHypercubesRefreshStoringTheirSelection = true;
            SecondaryTagsListForAutoSelect = GetSelectedHypercubeReferences();
            OnPropertyChanged("SelectedNode");
            SecondaryTagsListForAutoSelect.Clear();
            _shouldForceHypercubesRefreshStoringTheirSelection = false;
        }

        /// <summary>
        /// Points the shared static commands at this instance's commands. The search, clear,
        /// function key and radio button commands are resolved from the container at this moment.
        /// </summary>
        internal void InitialiseCommands()
        {
            Log.Debug($"Starting InitialiseCommands()");

            Search.BoundCommand = SearchCommand;
            Clear.BoundCommand = ClearCommand;
            SearchFunctionKey.BoundCommand = SearchFunctionKeyCommand;
            SearchUpSecondaryFunctionCommand.BoundCommand = NavigateUpSecondaryTagsCommand;
            SearchDownSecondaryFunctionCommand.BoundCommand = NavigateDownSecondaryTagsCommand;
            UpdateRadioButton.BoundCommand = SelectUnselectDomainMemberNode;

            Log.Debug($"Ending InitialiseCommands()");
        }

        /// <summary>
        /// Throws ArgumentException when taxonomy is null. Hypercubes are found from the tag's
        /// element id and extension section and may get saved choices reapplied first; the service
        /// then selects the given segment and scenario members in them.
        /// </summary>
        public IEnumerable<HypercubeNode> GetHypercubesForNodeWithSelection(IXbrlTag tag, IEnumerable<BaseDomainMemberReference> segmentDomainMembersForSelection,
            IEnumerable<BaseDomainMemberReference> scenarioDomainMembersForSelection, ApplicationTaxonomy taxonomy, string hypercubeOptimisationKey = null)
        {
            if (taxonomy == null)
            {
                throw new ArgumentException("taxonomy cannot be null!");
            }

            var hypercubes = GetHypercubesForNode(tag.XbrlId, tag.ExtensionSectionNodeId, taxonomy, hypercubeOptimisationKey).ToList();
            _taxonomyHypercubesService.SelectDomainMembersInHypercubes(hypercubes, taxonomy, segmentDomainMembersForSelection, scenarioDomainMembersForSelection);
            return hypercubes;
        }
        
        /// <summary>
        /// Returns null unless a non-abstract node is selected and
        /// TaggingHelper.ValidateMinimumOneCompleteHypercube returns a hypercube from those shown.
        /// The schema name is looked up by the current schema reference, and the
        /// NameValueCollection indexer gives null for a reference never added.
        /// </summary>
        internal TaxonomyDragDropData GetDragDropData()
        {
            TaxonomyDragDropData dataObject = null;
            if (SelectedNode != null && !SelectedNode.IsAbstract && TaggingHelper.ValidateMinimumOneCompleteHypercube(SelectedTagsHypercubes) != null)
            {
                dataObject = new TaxonomyDragDropData
                {
                    SchemaReference = this.SchemaReference,
                    SelectedDimensionReferences = GetSelectedDimensionReferences(),
                    SelectedNode = SelectedNode,
                    SelectedTagsHypercubes = this.SelectedTagsHypercubes,
                    TaxonomySchemaName = this.TaxonomySchemaNames[this.SchemaReference],
                    TaxonomyTypes = this.TaxonomyTypes,
                };
            }

            return dataObject;
        }

        /// <summary>
        /// A null taxonomy clears every tree, identifier, list, search and pin. Any other taxonomy
        /// is installed, the document's reference to it is brought into line, caches are built and
        /// bindings are notified. Both paths end with RaisePresentationChanged.
        /// </summary>
        private void Initialize(ApplicationTaxonomy taxonomy, bool isOpeningFile, bool isRefreshingTemplate = false)
        {
            if (_avm == null)
            {
                _avm = _container.Resolve<ApplicationMenuViewModel>();
            }

            if (taxonomy == null)
            {
                ClearCommand.Execute(null);
                ClearSecondaryTagsCommand.Execute(null);
                PrimaryTagsHeaderText = string.Empty;
                SecondaryTagsHeaderText = string.Empty;
                CurrentTaxonomy = null;
                TaxonomyId = null;
                CoreRootNode = null;
                ExtensionRootNode = null;
                CorePresentation = null;
                ExtensionPresentation = null;
                Definition = null;
                SelectedNode = null;
                TaxonomyTypes = new List<XbrlCustomType>();
                SelectedTaxonomyLabel = null;
                SecondaryTagsListForAutoSelect = new List<SelectedSecondaryTagsInfo>();
                SelectedLanguage = string.Empty;
                TaxonomySchemaNames = new NameValueCollection();
                SchemaReference = null;
                _entitySchemes = new List<EntityScheme>();
                IsPinnedPrimaryTags = false;
                IsPinnedSecondaryTags = false;
                OnPropertyChanged($"{nameof(CoreRootNode)}");
                OnPropertyChanged($"{nameof(ExtensionRootNode)}");
                OnPropertyChanged($"{nameof(Definition)}");
            }
            else
            {
                // Falls back to the core tree for the first taxonomy or a different one. Reloading
                // the same taxonomy, for example in another language, keeps the current choice.
                ShouldShowCoreTaxonomyHierarchy = CurrentTaxonomy == null || CurrentTaxonomy.UniqueId != taxonomy.UniqueId || ShouldShowCoreTaxonomyHierarchy;

                CurrentTaxonomy = taxonomy;
                OnPropertyChanged($"{nameof(IsTaxonomyExtensionSupported)}");
                if (!TaxonomySchemaNames.AllKeys.Contains(taxonomy.SchemaReference))
                {
                    TaxonomySchemaNames.Add(taxonomy.SchemaReference, taxonomy.SchemaName);
                }
               

                if (_avm.CurrentDocument != null)
                {
                    // If the document already references this taxonomy under another schema
                    // reference, the stored reference is updated to the new one.
                    var docTaxonomyId = _avm.CurrentDocument.TaxonomyReferences.TryFind(taxonomy.UniqueId);
                    if (docTaxonomyId != null && docTaxonomyId.SchemaReference != taxonomy.SchemaReference)
                    {
                        docTaxonomyId.SchemaReference = taxonomy.SchemaReference;
                    }
                }

                // Clearing the selection first empties the hypercubes and the secondary tree
                // before the trees they came from are replaced.
                SelectedNode = null;
                SchemaReference = taxonomy.SchemaReference;
                SelectedTaxonomyLabel = taxonomy.DisplayName;
                Definition = taxonomy.Definition;

                CoreRootNode = taxonomy.Presentation;
                // Removes every childless node from the first child's children. This edits the
                // taxonomy's presentation tree in place and needs the root to have at least one
                // child.
                CoreRootNode.Children[0].Children.RemoveAll(x => x.Children.IsEmpty());
                
                ExtensionRootNode = taxonomy.ExtensionTaxonomy?.Presentation;
                // InitializePresentation reads Children[0] of both roots, so it must run after
                // both roots are assigned.
                InitializePresentation();
                _entitySchemes.Clear();
                _entitySchemes.AddRange(taxonomy.Schemes);
                _entitySchemes.Add(EntityScheme.Other);
                TaxonomyTypes.Clear();
                TaxonomyTypes.AddRange(taxonomy.Types);
                // Rebuilt from the new taxonomy before it is used below for the document
                // reference, and later by language reloads.
                TaxonomyId = new TaxonomyIdentifier
                    { UniqueId = taxonomy.UniqueId, LanguageCode = taxonomy.Language, SchemaReference = taxonomy.SchemaReference, CustomXbrlName = taxonomy.CustomXbrlName };
                SelectedLanguage = taxonomy.Language;
                OnPropertyChanged($"{nameof(Languages)}");
                OnPropertyChanged($"{nameof(SelectedTaxonomyLabel)}");
                OnPropertyChanged($"{nameof(CoreRootNode)}");
                OnPropertyChanged($"{nameof(ExtensionRootNode)}");
                OnPropertyChanged($"{nameof(Definition)}");
                taxonomy.InitializeExtensionDimensionNodesByNameCache();
                taxonomy.InitializeExtensionDomainsByNameCache();
                OnPropertyChanged($"{nameof(EntitySchemes)}");
                OnPropertyChanged($"{nameof(TaxonomyLoaded)}");
                OnPropertyChanged($"{nameof(IsEnabledTaxonomyPanels)}");
                OnPropertyChanged($"{nameof(SearchCommand)}");
                OnPropertyChanged($"{nameof(ClearCommand)}");

                // Skipped while a file is opening; otherwise the document gains or updates its
                // reference to this taxonomy.
                if (!isOpeningFile)
                {
                    _currentDocumentService.CurrentDocument?.TaxonomyReferences.AddOrUpdate(TaxonomyId);
                }

                // Saved secondary choices are dropped and auto-select switched off, so no ids
                // captured before this load are reapplied.
                SecondaryTagsListForAutoSelect.Clear();
                IsCheckedAutoSelectSecondaryTag = false;

                if (CurrentDocument != null)
                {
                    // refreshing indicators that was missing after  changing taxonomy
                    this.RefreshIndicators();
                }

                // Outside file opening both panels are pinned, which raises the pin-changed
                // events.
                if (!isOpeningFile)
                {
                    IsPinnedSecondaryTags = true;
                    IsPinnedPrimaryTags = true;
                }
            }

            RaisePresentationChanged();
        }

        /// <summary>
        /// Points each presentation at the first child of its root and expands both the root and
        /// that child. The extension tree is set up only when extension is supported, and then
        /// needs a non-null ExtensionRootNode with a child.
        /// </summary>
        private void InitializePresentation()
        {
            if (IsTaxonomyExtensionSupported)
            {
                ExtensionPresentation = ExtensionRootNode.Children[0];
                ExtensionRootNode.IsExpanded = true;
                ExtensionRootNode.Children[0].IsExpanded = true;
            }

            CorePresentation = CoreRootNode.Children[0];
            CoreRootNode.IsExpanded = true;
            CoreRootNode.Children[0].IsExpanded = true;
        }

        /// <summary>
        /// Expands every wrapper fully when auto-expand is on; otherwise collapses them down to the
        /// dimension parent level.
        /// </summary>
        private void TogglePrimaryTagsForDimensionsState()
        {
            if (this.IsCheckedAutoExpandSecondaryTagsTree)
            {
                this.ForEachPrimaryTagForDimensions(ptfd => ptfd.ExpandAll());
            }
            else
            {
                this.ForEachPrimaryTagForDimensions(ptfd => ptfd.CollapseAllToDimensionParentLevel());
            }
        }

        private void ForEachPrimaryTagForDimensions(Action<SecondaryTagParentNodeViewModel> action)
        {
            foreach (var ptfd in PrimaryTagsForDimensions)
            {
                action(ptfd);
            }
        }

        private ObservableCollection<BaseDomainMemberReference> GetSelectedDimensionReferences()
        {
            return GetSelectedDimensionReferences(SelectedTagsHypercubes);
        }

        /// <summary>
        /// Depth-first search for the first selected non-default member, where a result from a
        /// subtree ends the search. An unselected A whose child B is selected returns B before A's
        /// siblings are looked at. Returns null when nothing qualifies.
        /// </summary>
        private IDomainMemberNode GetNonDefaultDomainMember(IEnumerable<IDomainMemberNode> list)
        {
            IDomainMemberNode returnNode = null;
            foreach (var doMNode in list)
            {
                if (doMNode.IsSelected & !doMNode.IsDefault)
                {
                    returnNode = doMNode;
                    break;
                }

                if (doMNode.Children.Count > 0)
                {
                    returnNode = GetNonDefaultDomainMember(doMNode.Children);
                }

                if (returnNode != null)
                {
                    break;
                }
            }

            return returnNode;
        }

        /// <summary>
        /// Only State changes matter. The shown collection is replaced by whatever
        /// TaggingHelper.HypercubeChanged returns for the changed hypercube.
        /// </summary>
        private void HypercubePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var hypercubeNode = sender as HypercubeNode;
            if (e.PropertyName == "State")
            {
                this.SelectedTagsHypercubes = TaggingHelper.HypercubeChanged(hypercubeNode, this.SelectedTagsHypercubes);
            }
        }

        /// <summary>
        /// Runs on a worker thread through the async delegate. It builds an identifier for the same
        /// taxonomy in the newly selected language.
        /// </summary>
        private ApplicationTaxonomy BeginLoadTaxonomy()
        {
            return this._taxonomyService.GetTaxonomy(new TaxonomyIdentifier
            {
                LanguageCode = SelectedLanguage,
                SchemaReference = TaxonomyId.SchemaReference,
                UniqueId = TaxonomyId.UniqueId,
                CustomXbrlName = TaxonomyId.CustomXbrlName
            }, true);
        }

        /// <summary>
        /// Async callback that recovers the delegate from the remoting AsyncResult, so EndInvoke
        /// can return the taxonomy or rethrow the loader's exception. On an exception only the busy
        /// indicator is ended, on the UI thread, and the current taxonomy stays loaded. Otherwise
        /// Initialize runs on the UI thread with isOpeningFile false, so the document reference is
        /// updated and the panels are pinned.
        /// </summary>
        private void EndLoadTaxonomy(IAsyncResult result)
        {
            var taxonomyLoaderAsync = (TaxonomyLoaderAsync) ((System.Runtime.Remoting.Messaging.AsyncResult) result).AsyncDelegate;
            ApplicationTaxonomy taxonomy;
            try
            {
                taxonomy = taxonomyLoaderAsync.EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error($"An exception during loading the taxonomy : {ex}");
                Dispatcher.BeginInvoke(new Action(() => _avm.EndUILevelBusyIndicator()));
                return;
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Initialize(taxonomy, false);
                // A load the service failed returns null, and no EndLoadingTaxonomy then ends the
                // busy indicator.
                if (taxonomy == null)
                {
                    _avm.EndUILevelBusyIndicator();
                }
                _avm.ForceSelectionChanged();
                _avm.RaiseAnchorCollectionChanged();
            }));
        }

        /// <summary>
        /// Ends the busy indicator when the service reports that loading has finished.
        /// </summary>
        void _taxonomyService_EndLoadingTaxonomy(object sender, EventArgs e)
        {
            _avm.EndUILevelBusyIndicator();
        }

        /// <summary>
        /// Signature of the asynchronous taxonomy loader.
        /// </summary>
        private delegate ApplicationTaxonomy TaxonomyLoaderAsync();
        /// <summary>
        /// Maps a collection change to an indicator action. Add and Remove pass through; other
        /// actions such as Reset or Move do nothing.
        /// </summary>
        public void UpdateNodesUsageIndicator(IEnumerable<string> elementNamesToUpdate,
            NotifyCollectionChangedAction actionType)
        {
            var usageIndicatorAction = TaxonomyViewUsageIndicatorAction.NotSet;
            switch (actionType)
            {
                case NotifyCollectionChangedAction.Add:
                    usageIndicatorAction = TaxonomyViewUsageIndicatorAction.Add;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    usageIndicatorAction = TaxonomyViewUsageIndicatorAction.Remove;
                    break;
            }

            if (usageIndicatorAction != TaxonomyViewUsageIndicatorAction.NotSet)
            {
                UpdateNodesUsageIndicator(elementNamesToUpdate, usageIndicatorAction);
            }
        }

        /// <summary>
        /// To handle the tags in the primary taxonomy view based on the fact that the tag is used in facts tagged.
        /// </summary>
        /// <param name="elementNamesToUpdate">Tags to update or remove usage indicator</param>
        /// <param name="actionType">The action type of the  collection change notification.</param>
        public void UpdateNodesUsageIndicator(IEnumerable<string> elementNamesToUpdate, TaxonomyViewUsageIndicatorAction actionType)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Log.DebugFormat("UpdateTheUsageIndicator() entered.");

            if (_avm == null)
            {
                _avm = _container.Resolve<ApplicationMenuViewModel>();
            }

            var xbrlDocument = _currentDocumentService.CurrentDocument;

            // Each element name is handled once, on both the core and extension nodes that carry
            // it.
            foreach (var elementName in elementNamesToUpdate.Distinct())
            {
                var taxonomyNodes = CurrentTaxonomy.GetTaxonomyNodesByElementName(elementName)
                    .Concat(CurrentTaxonomy.GetExtensionTaxonomyNodesByElementName(elementName));

                // Facts for the element come from the current document, so a document and
                // CurrentTaxonomy must both be loaded.
                var taxonomyFacts = xbrlDocument.XbrlTags.GetFactsByElementName(elementName).OfType<IXbrlTag>().ToList();

                foreach (var taxonomyNode in taxonomyNodes)
                {
                    switch (actionType)
                    {
                        // Add always marks the node Used.
                        case TaxonomyViewUsageIndicatorAction.Add:
                            taxonomyNode.TagState = TagUsageIndicator.Used;
                            break;
                        case TaxonomyViewUsageIndicatorAction.Remove:
                            // On Remove, a core node is cleared only when no fact for the element
                            // remains, and an extension node only when no remaining fact sits in
                            // its section. A cleared node becomes ChildNodeUsed if any child is
                            // still used, else NotUsed. Removing the last fact of a node whose
                            // child is tagged leaves it ChildNodeUsed.
                            var isTagWithNoFactForTaxonomyNode = !taxonomyNode.IsExtension && taxonomyFacts.IsEmpty();
                            var isTagWithNoFactForExtensionTaxonomyNode = taxonomyNode.IsExtension &&
                                                                          taxonomyFacts.All(t => t.ExtensionSectionNodeId != taxonomyNode.GetSectionNode().Id);

                            if (isTagWithNoFactForTaxonomyNode || isTagWithNoFactForExtensionTaxonomyNode)
                            {
                                var isDescendantInUse = taxonomyNode.Children.Any(c => c.TagState.IsTagOrChildNodeUsed());

                                taxonomyNode.TagState = isDescendantInUse ?
                                    TagUsageIndicator.ChildNodeUsed :
                                    TagUsageIndicator.NotUsed;
                            }

                            break;
                    }
                }
            }

            // Redraws the displayed tree once, after all names are processed.
            RaisePresentationChanged();
            sw.Stop();
            Log.DebugFormat("UpdateTheUsageIndicator() exited.Total Time Taken={0}ms", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Only the presentation on display is reset and then redrawn. Nothing happens before a
        /// presentation exists.
        /// </summary>
        public void UpdateAllUsageIndicator(TagUsageIndicator tagUsageIndicator)
        {
            Log.DebugFormat("UpdateAllUsageIndicator() entered.");

            var presentation = ShouldShowCoreTaxonomyHierarchy ? CorePresentation : ExtensionPresentation;
            if (presentation != null)
            {
                presentation.UpdateAllTagUsageIndicators(tagUsageIndicator);
                RaisePresentationChanged();
            }

            Log.DebugFormat("UpdateAllUsageIndicator() exited.");
        }

        /// <summary>
        /// CurrentDocument has no setter, so this notification makes bindings read it again from
        /// the application menu view model.
        /// </summary>
        public void ForceCurrentDocumentIsChanged()
        {
            OnPropertyChanged("CurrentDocument");
        }

        /// <summary>
        /// Re-reads the enabled state and pins both panels exactly when they are enabled. Each
        /// assignment can raise its pin-changed event.
        /// </summary>
        internal void RefreshTaxonomyPanelsState()
        {
            OnPropertyChanged("IsEnabledTaxonomyPanels");
            IsPinnedPrimaryTags = IsEnabledTaxonomyPanels;
            IsPinnedSecondaryTags = IsEnabledTaxonomyPanels;
        }
    }
}
