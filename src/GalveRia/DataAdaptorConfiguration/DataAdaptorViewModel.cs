/*
 * Drives a panel that lists the current document's data adaptors that support multi-configuration,
 * with one configuration child view model per adaptor. Initialize rebuilds the adaptor list and
 * the children, selects the first adaptor, and rewires child events that mark the document dirty,
 * scroll to anchors or update inline tags. Row loading has two steps: document, segment and
 * configuration events only mark rows stale through RefreshRows. The load then runs through the
 * throttler once RunDelayedRefreshRows is reached from an adaptor selection, the Load Rows command
 * or an active-pane change. Every property-change notification is marshalled through IContext.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.Events;
using Common.Extensions;
using Common.Reactive;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using GalveRia.Commands;
using Data;
using Data.Events;
using Services.Application.Contracts;
using Services.Application.Contracts.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Presentation.Contracts;
using Services.ReportVariables;

namespace GalveRia.DataAdaptorConfiguration
{
    public class DataAdaptorViewModel : ViewModel,
                                        IHandles<CurrentDocumentSegmentChangedEvent>,
                                        IHandles<CurrentDocumentChangedEvent>,
                                        IHandles<CurrentDocumentChangingEvent>,
                                        IHandles<DataAdaptorsConfigurationChangedEvent>,
                                        IDocumentEditorStateAware
    {
        private readonly ApplicationMenuViewModel _avm;
        private readonly IDataService _dataService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTagAnchorPositionService _documentTagAnchorPositionService;
        private readonly IContext _context;
        private readonly IBusyService _busyService;
        private readonly ShowExportGridDialogCommand _showExportGridDialogCommand;

        /// <summary>
        /// Only one input to IsEnabled; the getter also requires a current document with at least
        /// one tag anchor.
        /// </summary>
        private bool _isEnabled = true;
        private DataAdaptorInfo _selectedDataAdaptor;
        private IMultipleDataAdaptorConfigurationViewModel _configurationViewModel;
        private bool _enableDocumentSelection = true;
        private bool _isLoadingRows;
        /// <summary>
        /// Runs LoadDataAdaptorRows with a cancellation token when Update is called;
        /// CurrentDocumentChangingEvent cancels a load in progress.
        /// </summary>
        private readonly CancellableUpdatesThrottler _cancellableUpdatesThrottler;
        /// <summary>
        /// Set by RefreshRows and cleared by LoadDataAdaptorRows; RunDelayedRefreshRows does
        /// nothing while it is false.
        /// </summary>
        private bool _isRefreshDelayed;

        public event EventHandler<EventArgs> DialogIsNowOpen;

        public ObservableCollection<DataAdaptorInfo> AvailableAdaptors { get; } = new ObservableCollection<DataAdaptorInfo>();

        /// <summary>
        /// Built by Initialize with one child per entry in AvailableAdaptors. On a selection,
        /// OnPropertyChanged looks the child up with Single by AdaptorType, so a missing match or
        /// two children with the same type throws.
        /// </summary>
        internal List<IMultipleDataAdaptorConfigurationViewModel> ViewModels { get; set; } = new List<IMultipleDataAdaptorConfigurationViewModel>();

        public DataAdaptorViewModel(
            ApplicationMenuViewModel applicationMenuViewModel,
            IDataService dataService,
            ICurrentDocumentService currentDocumentService,
            IDocumentTagAnchorPositionService documentTagAnchorPositionService,
            IDocumentEditorState documentEditorState,
            IContext context,
            IBusyService busyService,
            ShowExportGridDialogCommand showExportGridDialogCommand)
        {
            Ensure.That(applicationMenuViewModel, nameof(applicationMenuViewModel)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentTagAnchorPositionService, nameof(documentTagAnchorPositionService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(showExportGridDialogCommand, nameof(showExportGridDialogCommand)).IsNotNull();

            _avm = applicationMenuViewModel;
            _dataService = dataService;
            _currentDocumentService = currentDocumentService;
            _documentTagAnchorPositionService = documentTagAnchorPositionService;
            _context = context;
            _busyService = busyService;
            DocumentEditorState = documentEditorState;
            _showExportGridDialogCommand = showExportGridDialogCommand;
            InitializeCommands();
            InitializeSubscriptions();
            // Created after the subscriptions; RunDelayedRefreshRows and the document-changing
            // handler reach it through null-conditional calls.
            _cancellableUpdatesThrottler = new CancellableUpdatesThrottler(LoadDataAdaptorRows, 500);
        }

        private void InitializeCommands()
        {
            ShowManageConnectionsCommand = new DelegateCommand(ExecuteShowManageConnectionsCommand);
            TestAdaptorsCommand = new DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);
            LoadRowsCommand = new DelegateCommand(ExecuteLoadRowsCommand, CanExecuteLoadRowsCommand);
            ExportCommand = new DelegateCommand(ExecuteExportCommand, CanExecuteExportCommand);
        }

        private void InitializeSubscriptions()
        {
            // Weak handlers, so the application menu view model's events do not hold this view
            // model alive.
            WeakEventManager<ApplicationMenuViewModel, EventArgs>.AddHandler(_avm, nameof(_avm.CancelGridEdit), _avm_CancelGridEdit);
            WeakEventManager<ApplicationMenuViewModel, RefreshAnchorBasedCollectionEventArgs>.AddHandler(_avm, nameof(_avm.RefreshAnchorBasedCollection), _avm_RefreshAnchorBasedCollection);
            PropertyChangedEventManager.AddHandler(_avm, OnAvmActivePaneChanged, nameof(_avm.ActivePane));
        }

        public bool IsEnabled
        {
            // Example: a document with anchors and _isEnabled true gives true; no current
            // document, or an empty TagAnchors, gives false whatever _isEnabled holds.
            get { return _avm.CurrentDocument != null && !_avm.CurrentDocument.TagAnchors.IsEmpty && _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged(); }
        }

        public DataAdaptorInfo SelectedDataAdaptor
        {
            get { return _selectedDataAdaptor; }
            set
            {
                // A null value is never stored; the previous selection stays. The panel is
                // disabled only when adaptors exist but none was ever selected.
                if (value != null)
                {
                    _selectedDataAdaptor = value;
                    // Routes through the overridden OnPropertyChanged, which swaps the active
                    // child and queues a row load.
                    OnPropertyChanged();
                    return;
                }

                if ((AvailableAdaptors != null) && (AvailableAdaptors.Count > 0) && (_selectedDataAdaptor == null))
                {
                    _isEnabled = false;
                }

                this.OnPropertyChanged(() => IsEnabled);
            }
        }

        public IMultipleDataAdaptorConfigurationViewModel ConfigurationViewModel
        {
            get { return _configurationViewModel; }
            set
            {
                // Filters are cleared on the outgoing child, or on the same child when it is
                // reassigned, before the field changes.
                _context.Invoke(() => _configurationViewModel?.ClearFilters());
                _configurationViewModel = value;
                OnPropertyChanged();
            }
        }

        public bool EnableDocumentSelection
        {
            get { return _enableDocumentSelection; }
            set { _enableDocumentSelection = value; OnPropertyChanged(); }
        }

        public bool IsLoadingRows
        {
            get { return _isLoadingRows; }
            set
            {
                _isLoadingRows = value;
                // Loading disables the panel, and finishing re-enables it by overwriting
                // _isEnabled, which also undoes the disable set by a null selection.
                _isEnabled = !_isLoadingRows;
                OnPropertyChanged();
                this.OnPropertyChanged(() => IsEnabled);
            }
        }

        public ICommand ShowManageConnectionsCommand { get; private set; }

        public ICommand TestAdaptorsCommand { get; private set; }

        public ICommand LoadRowsCommand { get; private set; }

        public ICommand ExportCommand { get; set; }

        private void ExecuteShowManageConnectionsCommand(object parameter)
        {
            _avm.ShowDataConnectionManagerDialogCommand.Execute(null);
        }

        private bool CanExecuteTestAdaptorsCommand(object parameter)
        {
            // Forwarded to the active child; false when there is no child or it has no test
            // command.
            return _configurationViewModel?.TestAdaptorsCommand?.CanExecute(parameter) ?? false;
        }

        private void ExecuteTestAdaptorsCommand(object parameter)
        {
            _configurationViewModel?.TestAdaptorsCommand?.Execute(parameter);
        }

        private bool CanExecuteLoadRowsCommand(object parameter)
        {
            return true;
        }

        private void ExecuteLoadRowsCommand(object parameter)
        {
            // Marking rows stale first means the delayed run always loads, even when nothing else
            // asked for a refresh.
            RefreshRows();
            RunDelayedRefreshRows();
        }

        private bool CanExecuteExportCommand(object parameter)
        {
            // The comparison on a null count from the null-conditional chain gives false, so
            // export stays disabled without a child or grid.
            return (_currentDocumentService.CurrentDocument != null) && (_configurationViewModel?.Grid?.Items.TotalItemCount > 0);
        }

        private void ExecuteExportCommand(object parameter)
        {
            _showExportGridDialogCommand.Execute(_configurationViewModel.ExportSource);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Every notification, not just selection changes, is raised through _context.Invoke.
            _context.Invoke(() =>
            {
                base.OnPropertyChanged(e);

                if (e.PropertyName == nameof(SelectedDataAdaptor))
                {
                    OnPropertyChanged(nameof(IsEnabled));

                    // Assigns the field, not the property, so ClearFilters is skipped and no
                    // ConfigurationViewModel notification is raised here.
                    _configurationViewModel =
                        ViewModels.Single(vm => vm.AdaptorType == SelectedDataAdaptor.TypeName);

                    // Marks rows stale, then runs the throttled load straight away for the newly
                    // selected child.
                    RefreshRows();
                    RunDelayedRefreshRows();
                }
            });
        }

        public void StopBusyIndicator()
        {
            DialogIsNowOpen.Raise(this, new EventArgs());
        }

        public void Initialize()
        {
            // Handlers must come off the old children before ViewModels is cleared, or the old
            // children keep calling back into this view model.
            StopListeningChildEvent();
            AvailableAdaptors.Clear();
            if (_avm.CurrentDocument != null)
            {
                AvailableAdaptors.AddRange(GetAdaptorsSupportingMultiConfiguration(_avm.CurrentDocument));
            }

            ViewModels.Clear();
            // Kept in the same order as AvailableAdaptors, so the first child belongs to the first
            // adaptor.
            ViewModels.AddRange(AvailableAdaptors.Select(GetMultiConfigurationViewModel));

            // When the list is non-empty, this selects the first adaptor, making the matching
            // child active and starting a load. When it is empty, the null leaves the old
            // selection in place.
            SelectedDataAdaptor = AvailableAdaptors.FirstOrDefault();
            // Calls ClearFilters on the child the selection just activated, or, when the list is
            // empty, on the old child before it is replaced by null.
            ConfigurationViewModel = ViewModels.FirstOrDefault();

            StartListeningChildEvents();
        }

        public void CancelGridEdit()
        {
            _configurationViewModel?.CancelEdit();
        }

        #region Events

        public void Handle(CurrentDocumentSegmentChangedEvent @event)
        {
            RefreshRows();
        }

        public void Handle(CurrentDocumentChangedEvent @event)
        {
            Initialize();
            // Marks rows stale after Initialize, so the next delayed run reloads for the new
            // document.
            RefreshRows();
        }

        public void Handle(CurrentDocumentChangingEvent @event)
        {
            // Stops a load for the outgoing document before the document is replaced.
            _cancellableUpdatesThrottler?.CancelRunningTask();
        }

        public void Handle(DataAdaptorsConfigurationChangedEvent @event)
        {
            RefreshRows();
        }

        private void _avm_RefreshAnchorBasedCollection(object sender, RefreshAnchorBasedCollectionEventArgs e)
        {
            RefreshRows();
        }

        private void _avm_CancelGridEdit(object sender, EventArgs e)
        {
            CancelGridEdit();
        }

        private void OnAvmActivePaneChanged(object sender, PropertyChangedEventArgs e)
        {
            RunDelayedRefreshRows();
        }

        #endregion Events

        /// <summary>
        /// Marks the rows as out of date; they load on the next RunDelayedRefreshRows (adaptor
        /// choice, Load Rows, or a change of the active pane).
        /// </summary>
        private void RefreshRows()
        {
            _isRefreshDelayed = true;
        }

        private void RunDelayedRefreshRows()
        {
            // A pane change with no pending refresh costs nothing.
            if (!_isRefreshDelayed)
            {
                return;
            }

            _cancellableUpdatesThrottler?.Update();
        }

        /// <summary>
        /// Called by the throttler. A pending refresh clears the flag and loads under the main busy
        /// state with a message. A direct call loads without it, toggling only this view model's
        /// IsBusy.
        /// </summary>
        private void LoadDataAdaptorRows(CancellationToken ct)
        {
            void LoadRowsInternal()
            {
                IsBusy = true;
                _configurationViewModel?.LoadRows(ct);
                // Reassigning the same child runs the setter, which clears its filters and raises
                // ConfigurationViewModel changed, so bound views pick up the reloaded rows.
                ConfigurationViewModel = _configurationViewModel;
                IsBusy = false;
            }

            if (_isRefreshDelayed)
            {
                // Cleared before loading, so a RefreshRows during the load marks the rows stale
                // again.
                _isRefreshDelayed = false;

                using (_busyService.GetBusyStateToken("MainBusyState", "Loading calculations..."))
                {
                    LoadRowsInternal();
                }
            }
            else
            {
                LoadRowsInternal();
            }
        }

        private IEnumerable<DataAdaptorInfo> GetAdaptorsSupportingMultiConfiguration(IRatDocument document)
        {
            var availableAdaptors = _dataService.GetAvailableAdaptors(document);

            return availableAdaptors.Where(adaptor => adaptor.SupportsMultiConfiguration);
        }

        private IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel(DataAdaptorInfo adaptor)
        {
            // Each child is bound to the document that is current at Initialize time.
            var multiViewModel = _dataService.GetAdaptor(adaptor.TypeName).GetMultiConfigurationViewModel();
            multiViewModel.Document = _avm.CurrentDocument;
            return multiViewModel;
        }

        private void StartListeningChildEvents()
        {
            foreach (var viewModel in ViewModels)
            {
                viewModel.SetIsDirtyFlag += OnIsDirtyFlagSet;
                viewModel.ScrollToAnchors += OnScrollToAnchors;
            }

            // Only report-variable children raise UpdateTag, so only they get the tag handler.
            foreach (var viewModel in ViewModels.OfType<ReportVariableMultiAdaptorConfigurationViewModel>())
            {
                viewModel.UpdateTag += OnTagUpdate;
            }
        }

        private void StopListeningChildEvent()
        {
            // Mirrors StartListeningChildEvents, so a handler is never attached twice across
            // repeated Initialize calls.
            foreach (var viewModel in ViewModels)
            {
                viewModel.SetIsDirtyFlag -= OnIsDirtyFlagSet;
                viewModel.ScrollToAnchors -= OnScrollToAnchors;
            }

            foreach (var viewModel in ViewModels.OfType<ReportVariableMultiAdaptorConfigurationViewModel>())
            {
                viewModel.UpdateTag -= OnTagUpdate;
            }
        }

        private void OnIsDirtyFlagSet(object sender, EventArgs eventArgs)
        {
            // A dirty flag from any child marks the whole current document dirty.
            _avm.CurrentDocument.IsDirty = true;
        }

        private void OnScrollToAnchors(object sender, ScrollToAnchorEventArgs e)
        {
            // Ignored when document selection is off or no anchor ids were sent.
            if (!EnableDocumentSelection || !e.AnchorIds.Any())
            {
                return;
            }

            // Only the first anchor is located, queued on the context rather than run inline.
            _context.BeginInvoke(() => _documentTagAnchorPositionService.SelectAndLocateAsync(e.AnchorIds.First()));
        }

        private void OnTagUpdate(object sender, UpdateTagEventArgs e)
        {
            // Yield wraps the single anchor id in a sequence for UpdateInlineTags.
            _avm.UpdateInlineTags(e.AnchorId.Yield());
        }

        public IDocumentEditorState DocumentEditorState { get; }
    }
}
