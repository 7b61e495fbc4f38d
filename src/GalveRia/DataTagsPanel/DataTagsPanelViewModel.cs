/*
 * Drives the data tags panel: it loads the current document's tag hierarchy off the UI thread,
 * steps through search hits, and applies or auto-maps data adaptors onto the selected table.
 * Document, data tag and report variable events, the menu's UpdateDataTags event and the refresh
 * command all reload through UpdateDataTagsDisplay. That method starts BeginLoading
 * asynchronously; BeginLoading shows the busy state and fetches the hierarchy under a lock, and
 * EndLoading clears the busy state once the shared count of active loads drops to zero. Search
 * navigation moves SearchLinkedListNode through SearchLinkedList, and OnPropertyChanged turns each
 * move into a 1-based position, a header text and a request to expand the tree to that hit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Input;
using DataAdaptors.Common.Models;
using EnsureThat;
using GalveRia.AutoMapAdaptors;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common;
using Common.Commands;
using Common.Events;
using Common.Interaction;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using GalveRia.Commands;
using Data.Interfaces;
using GalveRia.Extensions;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using TaxonomyData;
using GalveRia.ViewModelInfrastructure;
using TaxonomyData;
using Unity;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Events;
using System.Windows.Threading;
using System.Threading;
using System.Runtime;
using log4net;
using GalveRia.Properties;
using DataAdaptors.Common.Contracts;
using Services.CalculationAdaptor;
using Prism.Interactivity.InteractionRequest;

namespace GalveRia.DataTagsPanel
{
    public class DataTagsPanelViewModel
        : ViewModel,
            IHandles<CurrentDocumentChangedEvent>,
            IHandles<DataTagsChangedEvent>,
            IHandles<ReportVariablesChangedEvent>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DataTagsPanelViewModel));

        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly ITaxonomyService _taxonomyService;
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly IAdaptorLinkManager _adaptorLinkManager;
        private readonly IMessageService _messageService;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly Func<TaxonomyNodeBase, ITableEditor, AutoMapAdaptorsViewModel> _autoMapAdaptorsViewModelFactory;

        private bool _isWorking;
        private string _busyMessage;
        private LinkedList<SearchLinkedListType> _searchLinkedList;
        private LinkedListNode<SearchLinkedListType> _searchLinkedListNode;
        private int _searchFoundValue;
        private string _dataTagsHeaderText;
        private string _defaultSearchText;
        private TaxonomyNodeSlim _selectedNode;
        private TaxonomyNodeSlim _dataTagsPresentation;
        private bool _dataTagsIsPinned;
        private bool _isDataAdaptorValueUpdatingDisabled;
        private bool _isDpm;
        /// <summary>
        /// _loadLock makes hierarchy fetches run one at a time. _activeLoads counts loads that have
        /// started but not yet ended, and it is only touched through Interlocked or Volatile
        /// because BeginLoading and EndLoading run on pool threads.
        /// </summary>
        private readonly object _loadLock = new object();
        private int _activeLoads;

        public event EventHandler<EventArgs> SetSearchText;
        public event EventHandler<ExpandToPrimaryTreeNodeEventArgs> ExpandToDataTagsTreeNode;
        public event EventHandler<IsPinnedEventArgs> DataTagsIsPinnedChanged;

        /// <summary>
        /// Signature of BeginLoading, so that method can run through the delegate's BeginInvoke and
        /// be finished in EndLoading.
        /// </summary>
        private delegate void DataTagsLoader(bool refreshData);

        /// <summary>
        /// These static commands are shared by every instance, and each constructor call rebinds
        /// them. The most recently constructed view model therefore receives their executions.
        /// </summary>
        public static readonly LateBindCommand SearchDownFunctionCommand = new LateBindCommand();
        public static readonly LateBindCommand SearchUpFunctionCommand = new LateBindCommand();
        public static readonly LateBindCommand Refresh = new LateBindCommand();
        public static readonly LateBindCommand AutoMapTable = new LateBindCommand();
        public static readonly LateBindCommand ApplyToTable = new LateBindCommand();
        public static readonly LateBindCommand CopyMappingsToSheets = new LateBindCommand();

        public DataTagsPanelViewModel(
            IUnityContainer container,
            ITaxonomyService taxonomyService,
            ApplicationMenuViewModel avm,
            TablesDocumentEditorViewModel tdevm,
            IAdaptorLinkManager adaptorLinkManager,
            IMessageService messageService,
            IInteractionDialogService interactionDialogService,
            Func<TaxonomyNodeBase, ITableEditor, AutoMapAdaptorsViewModel> autoMapAdaptorsViewModelFactory)
        {
            _container = container;
            _taxonomyService = taxonomyService;
            _avm = avm;
            _tdevm = tdevm;
            _adaptorLinkManager = adaptorLinkManager;
            _messageService = messageService;
            _interactionDialogService = interactionDialogService;
            _autoMapAdaptorsViewModelFactory = autoMapAdaptorsViewModelFactory;

            IsWorking = false;
            DefaultSearchText = Resources.TaxonomyViewModelDefaultSearchText;
            DataTagsHeaderText = String.Empty;
            SearchLinkedList = new LinkedList<SearchLinkedListType>();

            _avm.UpdateDataTags += _avm_UpdateDataTags;

            DataTagsPresentation = new TaxonomyNodeSlim();

            NavigateDownCommand = new AsyncRelayCommand<bool>(ExcecuteNavigateDownCommand, CanExecuteNavigateDownCommand);
            NavigateUpCommand = new AsyncRelayCommand<bool>(ExcecuteNavigateUpCommand, CanExecuteNavigateUpCommand);
            RefreshPanelCommand = new AsyncRelayCommand<bool>(ExecuteRefreshPanelCommand, CanExecuteRefreshPanelCommand);

            SearchDownFunctionCommand.BoundCommand = NavigateDownCommand;
            SearchUpFunctionCommand.BoundCommand = NavigateUpCommand;
            Refresh.BoundCommand = RefreshPanelCommand;

            AutoMapTable.BoundCommand = new AsyncRelayCommand(DoAutoMapTable, CanAutoMapTable);
            // Copying mappings is handed to the document editor's own command rather than handled
            // here.
            CopyMappingsToSheets.BoundCommand = tdevm.CopyDataAdaptorsCommand;

            ApplyToTable.BoundCommand = new AsyncRelayCommand(DoApplyToTable, CanApplyToTable);
        }

        private bool CanApplyToTable()
        {
            // Applying needs a table that accepts adaptors and a selected member node;
            // auto-mapping needs a dimension node instead.
            return CanApplyAdaptorToCells() && SelectedNode is MemberNodeSlim;
        }

        private bool CanApplyAdaptorToCells()
        {
            // Tables with typed rows are excluded, and with no selected table both apply and
            // auto-map stay disabled.
            return _tdevm.SelectedTable != null && !_tdevm.SelectedTable.Definition.IsTypedRows;
        }

        private void DoApplyToTable()
        {
            // Only an explicit Yes starts the apply.
            bool result = _messageService.ShowYesNoWarningQuestion(Resources.ApplyAdaptorToTableQuestion, false) == MessageBoxResult.Yes;

            if (result)
            {
                _adaptorLinkManager.ApplyAdaptorToTableAsync(_tdevm.SelectedTable, SelectedNode);
            }
        }

        private bool CanAutoMapTable()
        {
            return CanApplyAdaptorToCells() && SelectedNode is DimensionNodeSlimBase;
        }

        private void DoAutoMapTable()
        {
            // CanAutoMapTable has already required a dimension node, which this cast relies on.
            var dimensionNode = (DimensionNodeSlimBase)SelectedNode;

            // Confirmation is asked only when the dimension can create an adaptor and some cell
            // carries an adaptor other than this dimension's or the calculation adaptor. Answering
            // No abandons the whole auto-map before the dialog opens.
            if (dimensionNode.CanCreateAdaptor
                && HasCellsWithOtherAdaptors(_tdevm.SelectedTable, dimensionNode.AdaptorInfo))
            {
                bool result = _messageService.ShowYesNoWarningQuestion(Resources.ApplyAdaptorToTableQuestion, false) == MessageBoxResult.Yes;
                if (!result)
                {
                    return;
                }
            }

            var confirmation = new Confirmation<AutoMapAdaptorsViewModel>
            {
                Content = _autoMapAdaptorsViewModelFactory(dimensionNode, _tdevm.SelectedTable),
                Title = Resources.AutoMapAdaptorsDialogTitle
            };

            // The callback runs after the dialog closes, and cancelling it leaves the table
            // untouched.
            _interactionDialogService.GetConfirmationInteractionRequest<AutoMapAdaptorsView, AutoMapAdaptorsViewModel>()
              .Raise(confirmation, async (dialog) =>
              {
                  if (!dialog.Confirmed)
                  {
                      return;
                  }

                  if (dimensionNode.CanCreateAdaptor)
                  {
                      // The table first gets an adaptor from the dimension's first child. This is
                      // awaited, so the loop below sees the cells after that step.
                      await _adaptorLinkManager.ApplyAdaptorToTableAsync(_tdevm.SelectedTable, dimensionNode.Children.First());
                  }

                  // Only cells whose adaptor type matches this dimension receive a code, taken
                  // from the dialog's auto-map choice for that cell.
                  foreach (var cell in _tdevm.SelectedTable.Cells.Where(c => c.Anchor.Data.AdaptorType == dimensionNode.AdaptorInfo.TypeName))
                  {
                      dimensionNode.SetCode(
                        cell.Anchor.Data,
                        dialog.Content.GetAutoMapCode(cell));
                  }
              }
            );
        }

        private static bool HasCellsWithOtherAdaptors(ITableEditor table, DataAdaptorInfo adaptorInfo)
        {
            // True when some cell has neither the given adaptor nor the calculation adaptor.
            // Example: three cells, two on the given adaptor and one on the calculation adaptor,
            // give false; switch the third to any other adaptor type and the result is true.
            return table.Cells.Any(c =>
                !HasAdaptor(c, adaptorInfo) &&
                !HasAdaptor(c, CalculationDataAdaptor.Info));
        }

        /// <summary>
        /// Adaptors are matched by type name only.
        /// </summary>
        private static bool HasAdaptor(ITableDataCellItem cell, DataAdaptorInfo adaptorInfo)
        {
            return cell.Anchor.Data.AdaptorType == adaptorInfo.TypeName;
        }


        public System.TimeSpan DisplayAfter
        {
            get { return System.TimeSpan.FromMilliseconds(100); }
        }
        

        public bool IsWorking
        {
            get => _isWorking;
            set
            {
                _isWorking = value;
                OnPropertyChanged("IsWorking");
            }
        }

        public string BusyMessage
        {
            get => _busyMessage;
            set
            {
                _busyMessage = value;
                OnPropertyChanged("BusyMessage");
            }
        }

        private string _searchText = string.Empty;

        public LinkedList<SearchLinkedListType> SearchLinkedList
        {
            get => _searchLinkedList;
            set { _searchLinkedList = value; OnPropertyChanged("SearchLinkedList"); }
        }

        public LinkedListNode<SearchLinkedListType> SearchLinkedListNode
        {
            get => _searchLinkedListNode;
            set
            {
                _searchLinkedListNode = value;
                OnPropertyChanged("SearchLinkedListNode");
            }
        }

        public int SearchFoundValue
        {
            get => _searchFoundValue;
            set
            {
                _searchFoundValue = value;
                OnPropertyChanged("SearchFoundValue");
                // OnPropertyChanged rebuilds the header from the found value and the list count,
                // so every change of position also refreshes the header.
                OnPropertyChanged(() => DataTagsHeaderText);
            }
        }

        public string DataTagsHeaderText
        {
            get => _dataTagsHeaderText;
            set
            {
                _dataTagsHeaderText = value;
                OnPropertyChanged("DataTagsHeaderText");
            }
        }

        public string DefaultSearchText
        {
            get => _defaultSearchText;
            set
            {
                _defaultSearchText = value;
                OnPropertyChanged("DefaultSearchText");
            }
        }

        public string SearchText
        {
            // Reads return the text with surrounding whitespace removed, while the field keeps
            // exactly what was assigned.
            get => _searchText.Trim();
            set
            {
                _searchText = value; OnPropertyChanged("SearchText");
            }
        }

        public TaxonomyNodeSlim SelectedNode
        {
            get => _selectedNode;
            set
            {
                _selectedNode = value;
                OnPropertyChanged("SelectedNode");
            }
        }

        public TaxonomyNodeSlim DataTagsPresentation
        {
            get => _dataTagsPresentation;
            set
            {
                _dataTagsPresentation = value;
                OnPropertyChanged("DataTagsPresentation");
            }
        }

        public bool DataTagsIsPinned
        {
            get => _dataTagsIsPinned;
            set
            {
                _dataTagsIsPinned = value;
                OnPropertyChanged("DataTagsIsPinned");
            }
        }

        public bool IsDataAdaptorValueUpdatingDisabled
        {
            get => _isDataAdaptorValueUpdatingDisabled;
            set => SetValue(ref _isDataAdaptorValueUpdatingDisabled, value);
        }
        public bool IsDpm
        {
            get => _isDpm;
            set => SetValue(ref _isDpm, value);
        }

        #region Data tag hierarchy search control
        /// <summary>
        /// Resolved from the container on every read rather than stored.
        /// </summary>
        public ICommand SearchDataTagsCommand => _container.Resolve<SearchDataTagsCommand>();

        public ICommand ClearDataTagsCommand => _container.Resolve<ClearDataTagsCommand>();

        public ICommand NavigateUpCommand { get; }

        public ICommand NavigateDownCommand { get; }

        public ICommand RefreshPanelCommand { get; }

        #region Search text commands
        private bool CanExecuteNavigateDownCommand(bool isUsableTagCommand)
        {
            // Disabled when there are no hits, or once the position equals the hit count. Example:
            // with four hits, a SearchFoundValue of 4 means the last hit is selected and the
            // command is off.
            return SearchLinkedList != null &&
                   SearchLinkedList.Count > 0 &&
                   SearchFoundValue != SearchLinkedList.Count;
        }

        /// <summary>
        /// A false flag steps through every hit, and a true flag skips hits whose tag is not
        /// usable. With no current node, navigation starts at the first hit.
        /// </summary>
        private void ExcecuteNavigateDownCommand(bool isUsableTagCommand)
        {
            if (!isUsableTagCommand)
            {
                if (SearchLinkedListNode == null)
                {
                    SearchLinkedListNode = SearchLinkedList.First;
                }
                else
                {
                    SearchLinkedListNode = SearchLinkedListNode.Next;
                }
            }
            else
            {
                if (SearchLinkedListNode == null)
                {
                    // Starts only if at least one usable hit exists. The first node is selected,
                    // and if it is unusable the scan moves on to the next usable one.
                    if (SearchLinkedList.Any(item => item.TagNotUsable == false))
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
        }

        /// <summary>
        /// Walks forward past hits whose tag is not usable. If the walk runs off the end, or stops
        /// on an unusable node, the current selection is left as it was.
        /// </summary>
        private void ProcessNavigateDownUsable(LinkedListNode<SearchLinkedListType> node)
        {
            while (node != null && node.Value.TagNotUsable && SearchFoundValue != SearchLinkedList.Count)
            {
                node = node.Next;
            }

            if (node != null && !node.Value.TagNotUsable)
            {
                SearchLinkedListNode = node;
            }
        }

        private bool CanExecuteNavigateUpCommand(bool isUsableTagCommand)
        {
            // Moving up is allowed only while the current hit has a predecessor.
            return (SearchLinkedListNode != null && SearchLinkedListNode.Previous != null);
        }

        private void ExcecuteNavigateUpCommand(bool isUsableTagCommand)
        {
            if (!isUsableTagCommand)
            {
                // Example: at position 3 of 5 this yields 2. Reassigning the node then recomputes
                // the same value from the list in OnPropertyChanged.
                SearchFoundValue--;
                SearchLinkedListNode = SearchLinkedListNode.Previous;

                // While the list is non-empty, OnPropertyChanged replaces this text with its own
                // found-of-total header.
                DataTagsHeaderText = string.Format(
                    Resources.TaxonomyViewModelNavigateUpCommandPrimaryTagsFound,
                    SearchFoundValue,
                    SearchLinkedList.Count);
            }
            else
            {
                if (_searchLinkedListNode != null)
                {
                    // Steps the field back over unusable hits without raising notifications. It
                    // stops before reaching the first node, which the test below then checks.
                    while (_searchLinkedListNode.Previous != null
                           && _searchLinkedListNode.Previous.Value.TagNotUsable
                           && _searchLinkedListNode.Previous != SearchLinkedList.First)
                    {
                        _searchLinkedListNode = _searchLinkedListNode.Previous;
                    }

                    if (_searchLinkedListNode.Previous != null
                        && _searchLinkedListNode.Previous.Value.TagNotUsable == false)
                    {
                        SearchLinkedListNode = _searchLinkedListNode.Previous;
                    }
                }
            }
        }

        #endregion Search text commands

        private bool CanExecuteRefreshPanelCommand(bool refreshData)
        {
            // Refresh needs an open document with at least one connection that allows automation
            // panel updates.
            return 
                _avm.CurrentDocument != null 
                && _avm.CurrentDocument.Connections.Items.Any(
                conn => conn.AllowsAutomationPanelUpdate);
        }

        private void ExecuteRefreshPanelCommand(bool refreshData)
        {
            UpdateDataTagsDisplay(refreshData);
        }

        #endregion Data tag hierarchy search control
        
        public void Handle(CurrentDocumentChangedEvent args)
        {
            // The panel reloads first, then the disable flag follows the document's DPM flag. A
            // null document leaves the flag unchanged.
            UpdateDataTagsDisplay();

            if (args.Document != null)
            {
                IsDataAdaptorValueUpdatingDisabled = args.Document.IsDPMDocument;
            }
        }
        public void Handle(ReportVariablesChangedEvent @event)
        {
            // Reloads are skipped while a file is being opened.
            if (!_avm.IsOpeningFile)
            {
                UpdateDataTagsDisplay();
            }
        }

        private void _avm_UpdateDataTags(
            object sender,
            EventArgs e)
        {
            // Same skip as the report variables handler: while a file is opening, the menu's
            // update request is ignored.
            if (!_avm.IsOpeningFile)
            {
                UpdateDataTagsDisplay();
            }
        }

        private void BeginLoading(bool refreshData)
        {
            // The load is counted first, so EndLoading's decrement always has a matching
            // increment, even when the fetch below throws.
            Interlocked.Increment(ref _activeLoads);
            // This runs on a pool thread, so the busy state is set through the dispatcher. Invoke
            // at Send priority blocks until the UI has applied it and only then lets the fetch
            // start.
            Dispatcher.Invoke(() =>
            {
                BusyMessage = Resources.DataTagsPanelViewModelBusyMessage;
                IsWorking = true;
            }, DispatcherPriority.Send);

            // Overlapping loads wait here and fetch one after another, so whichever finishes last
            // leaves its hierarchy in DataTagsPresentation.
            lock (_loadLock)
            {
                if (_avm.CurrentDocument != null)
                {
                    // The root is collapsed after each load. With no document, an empty node
                    // replaces the tree and the DPM flag is cleared.
                    DataTagsPresentation = _taxonomyService.GetDataTagHierarchy(_avm.CurrentDocument, refreshData);
                    DataTagsPresentation.IsExpanded = false;
                    IsDpm = _avm.CurrentDocument.IsDPMDocument;
                }
                else
                {
                    DataTagsPresentation = new TaxonomyNodeSlim();
                    IsDpm = false;
                }
            }
        }

        private void EndLoading(IAsyncResult result)
        {
            try
            {
                // BeginInvoke hands back an AsyncResult, from which the original delegate is
                // recovered to call EndInvoke. EndInvoke rethrows any exception from BeginLoading,
                // and that exception is logged below.
                var asyncResult = (AsyncResult)result;
                var requestDelegate = (DataTagsLoader)asyncResult.AsyncDelegate;

                requestDelegate.EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception thrown during loading data tags!\n{0}", ex);
            }
            finally
            {
                // The busy flag is cleared on both success and failure once no load remains.
                Interlocked.Decrement(ref _activeLoads);
                Dispatcher.Invoke(() =>
                {
                    // Example: two overlapping loads raise the count to 2. The first to end leaves
                    // 1 and the panel stays busy; the second leaves 0 and clears it.
                    IsWorking = Volatile.Read(ref _activeLoads) > 0;
                }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// refreshData is passed unchanged to the taxonomy service's hierarchy call.
        /// </summary>
        private void UpdateDataTagsDisplay(bool refreshData = false)
        {
#pragma warning disable 219
            long memProcessDocumentChangedEvent = GC.GetTotalMemory(true);
#pragma warning restore 219

            var requestDelegate = new DataTagsLoader(BeginLoading);
            // Loading is asynchronous and returns immediately; overlapping calls are serialized
            // inside BeginLoading.
            requestDelegate.BeginInvoke(refreshData, EndLoading, null);
        }

        /// <summary>
        /// Returns a data tag corresponding to the given id
        /// </summary>
        /// <param name="id">Id of the data tag</param>
        /// <returns></returns>
        internal TaxonomyNodeSlim GetDataTag(string id)
        {
            // Depth-first search from the root of the loaded hierarchy, which returns null when no
            // node has the id.
            return SearchDataTagsTaxonomyNodeTree(DataTagsPresentation, id);
        }

        private TaxonomyNodeSlim SearchDataTagsTaxonomyNodeTree(
            TaxonomyNodeSlim taxonomyNode,
            string id)
        {
            TaxonomyNodeSlim tag = null;

            if (taxonomyNode.Id == id)
            {
                tag = taxonomyNode;
            }

            if (tag == null)
            {
                // The search goes through every child even after a match, so when several nodes
                // share the id the last one found in depth-first order is returned.
                foreach (TaxonomyNodeSlim child in taxonomyNode.Children)
                {
                    var result = SearchDataTagsTaxonomyNodeTree(child, id);

                    if (result != null)
                    {
                        tag = result;
                    }
                }
            }

            return tag;
        }

        public void Handle(DataTagsChangedEvent @event)
        {
            UpdateDataTagsDisplay();
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                #region SearchFoundNodesCount
                case "SearchLinkedListNode":
                    {
                        // Calculate SearchFoundValue

                        if (SearchLinkedListNode != null)
                        {
                            // Turns the node into a 1-based position by finding its value in the
                            // list, and setting that value also refreshes the header. Example: the
                            // third of five hits gives 3. The view is then asked to expand the
                            // tree down to that hit's path.
                            SearchFoundValue = SearchLinkedList.ToList().IndexOf(SearchLinkedListNode.Value) + 1;
                            ExpandToDataTagsTreeNode.Raise(this, new ExpandToPrimaryTreeNodeEventArgs(SearchLinkedListNode.Value.NodePath));
                        }

                        break;
                    }

                case "DataTagsHeaderText":
                    {
                        if (_searchLinkedList != null && _searchLinkedList.Count > 0)
                        {
                            // The field is written directly, not through the setter, so no extra
                            // notification is raised; the base call below announces the rebuilt
                            // text. With an empty list, whatever was assigned stays as it is.
                            _dataTagsHeaderText = string.Format(
                                Resources.TaxonomyViewModelOnPropertyChangedPrimaryTagsHeaderText,
                                _searchFoundValue,
                                _searchLinkedList.Count);
                        }

                        break;
                    }

                case "DataTagsIsPinned":
                    {
                        // Passes every pinning change on to listeners outside the binding.
                        DataTagsIsPinnedChanged.Raise(
                            this,
                            new IsPinnedEventArgs { IsPinned = DataTagsIsPinned });

                        break;
                    }

                    #endregion SearchFoundNodesCount
            }
            // The base call comes last, so listeners see the values computed in the cases above.
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Set search text in the taxonomy viewer application from search result in primary tags node search.
        /// </summary>
        public void SetSearchTextInTaxonomyViewer()
        {
            // The event carries no payload; handlers read what they need from this view model.
            SetSearchText.Raise(this, new EventArgs());
        }
    }
}
