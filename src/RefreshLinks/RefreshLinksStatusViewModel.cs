/*
 * Runs a two-stage refresh of the current document, first against its originating template and
 * then against its external data sources, and shows progress as observable status items for a WPF
 * view. RunRefreshLinksProcess builds the settings items and the values items, then detects
 * settings changes on a BackgroundWorker. If no settings changes are queued they are applied at
 * once; otherwise the stage waits for the accept or close command, and either path then starts
 * values detection. Values changes are applied by Accept or after the review dialog, and the
 * dialog closes itself after a short delay when nothing changed. The action-item lists and
 * _modifiedAnchors are shared across both stages, and the modified anchor ids leave through
 * RequestClose. Work runs on worker threads, UI updates go through Dispatcher.Invoke, and
 * BusyMessage notifications are throttled by a DispatcherTimer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Common.Extensions;
using Common.Helpers;
using Common.Interfaces;
using Common.Properties;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using GalveRia;
using GalveRia.Extensions;
using FlexCel.Render;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Unity;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.MessagePanel;
using Services.Interfaces;
using RefreshLinks;
using RefreshLinks.Contracts.Infrastructure;
using RefreshLinks.Contracts.Services;
using RefreshLinks.Services;
using Sql.Models;
using Resources = GalveRia.Properties.Resources;
using Settings = Common.Properties.Settings;

namespace RefreshLinks
{
    /// <summary>
    /// View model for the refresh dialog. Its state is filled by the stages started from
    /// RunRefreshLinksProcess, and the same instance carries the action items from the settings
    /// stage into the values stage.
    /// </summary>
    internal class RefreshLinksStatusViewModel : ViewModel
    {
        /// <summary>
        /// Signature used by BeginInvoke at the end of a change-free values stage, so the
        /// two-second wait before closing runs off the UI thread.
        /// </summary>
        private delegate void DelayCloser();

        /// <summary>
        /// Passed to the TimeSpan constructor for the timer that throttles BusyMessage change
        /// notifications.
        /// </summary>
        private const int BusyMessageUpdateInterval = 300;

        private readonly IUnityContainer _container;
        private readonly IMessagePanel _messagePanel;

        private readonly ApplicationMenuViewModel _avm;
        private readonly IDataService _dataService;
        private readonly IMessageService _messageService;
        private readonly IVersionSynchronizationService _versionSynchronizationService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly DispatcherTimer _busyMessageUpdateTimer;
        private readonly IDataConnectionsService _dataConnectionsService;
        private readonly IDataAdaptorValuesSynchronizationService _dataAdaptorValuesSynchronizationService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRatDocumentService _documentService;
        private readonly global::RefreshLinks.Contracts.Services.IRefreshLinksService _refreshLinksService;
        private readonly IRefreshLinksDocumentUpdateService _refreshLinksDocumentUpdateService;

        /// <summary>
        /// Started in RunRefreshLinksProcess and stopped in OnRequestClose to log the total run
        /// time. It stays null if the dialog closes without a run.
        /// </summary>
        private Stopwatch _processTimeKeeper;
        /// <summary>
        /// Ids of anchors whose values were written by ApplyValueChanges. Duplicates are removed in
        /// OnRequestClose before the list is handed to RequestClose.
        /// </summary>
        private List<string> _modifiedAnchors;
        /// <summary>
        /// True while a BusyMessage notification is waiting on the timer, so repeated sets start
        /// the timer only once.
        /// </summary>
        private bool _isUpdatingBusyMessage;
        /// <summary>
        /// Holds the opened template weakly. TryOpenTemplateFor reuses it while it is still alive
        /// and reopens the template from disk once it has been collected.
        /// </summary>
        private WeakReference<IRatDocument> _currentTemplate;

        private static readonly ILog Log = LogManager.GetLogger(typeof(RefreshLinksStatusViewModel));

        /// <summary>
        /// Entry point. Identification must run before processing, because
        /// ProcessIdentifiedSettingsItems iterates SettingsStatusItems as built here. Only the
        /// settings stage is started directly; the values stage follows from the accept or close
        /// commands.
        /// </summary>
        internal void RunRefreshLinksProcess()
        {
            Log.DebugFormat("Refresh Links process started..");

            _processTimeKeeper = new Stopwatch();
            _processTimeKeeper.Start();

            IdentifyRefreshLinksStatusItems(_currentDocumentService.CurrentDocument);
            ProcessIdentifiedSettingsItems();
        }

        #region Public and Override Operations
        /// <summary>
        /// Raised by OnRequestClose with the de-duplicated modified anchor ids. Its Value is true
        /// when changes were confirmed, and false on cancel or discard.
        /// </summary>
        public event EventHandler<RefreshLinksEventArgs> RequestClose;

        /// <summary>
        /// Anchor filter passed to GetChangedTagAnchorsForAdaptor when data-adaptor values are
        /// compared.
        /// </summary>
        public List<string> SelectedTablesAnchorIds { get; set; }

        /// <summary>
        /// Reference ids that limit variable row tables when the menu view model asks to refresh
        /// selected tables only.
        /// </summary>
        public List<string> SelectedTablesReferenceIds { get; set; }
        
        #endregion

        #region Private Operations
        private bool _refreshOnlyDataLinks;
        /// <summary>
        /// One-shot flag. IdentifyRefreshLinksStatusItems reads it to skip template settings items,
        /// then resets it to false, so it affects only the next run.
        /// </summary>
        public bool RefreshOnlyDataLinks
        {
            get { return _refreshOnlyDataLinks; }
            set
            {
                if (value.Equals(_refreshOnlyDataLinks)) return;
                _refreshOnlyDataLinks = value;
                OnPropertyChanged("RefreshOnlyDataLinks");
            }
        }

        private ObservableCollection<RefreshLinksStatusItem> _settingsStatusItems;
        public ObservableCollection<RefreshLinksStatusItem> SettingsStatusItems
        {
            get
            {
                return _settingsStatusItems;
            }
            set
            {
                _settingsStatusItems = value;
                OnPropertyChanged("SettingsStatusItems");
            }
        }

        private ObservableCollection<RefreshLinksStatusItem> _valuesStatusItems;
        public ObservableCollection<RefreshLinksStatusItem> ValuesStatusItems
        {
            get
            {
                return _valuesStatusItems;
            }
            set
            {
                _valuesStatusItems = value;
                OnPropertyChanged("ValuesStatusItems");
            }
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand AcceptAllSettingsChangesCommand { get; private set; }

        public ICommand ReviewValuesChangesCommand { get; private set; }

        public ICommand AcceptAllValuesChangesCommand { get; private set; }

        private bool _isBusy;
        /// <summary>
        /// Raises IsBusy on every set, even when the value is unchanged.
        /// </summary>
        public override bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        private string _busyMessage;
        /// <summary>
        /// The new text is stored at once, but the change notification is deferred. The first set
        /// starts the timer, later sets only overwrite the field, and NotifyBusyMessageUpdate
        /// raises a single notification carrying the latest text.
        /// </summary>
        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                _busyMessage = value;
                if (!_isUpdatingBusyMessage)
                {
                    _isUpdatingBusyMessage = true;
                    _busyMessageUpdateTimer.Start();
                }
            }
        }

        private bool _isProcessing;
        /// <summary>
        /// While true, CanExecute returns false for the close and all accept/review commands. It is
        /// set around each background detection stage.
        /// </summary>
        public bool IsProcessing
        {
            get { return _isProcessing; }
            set
            {
                _isProcessing = value;
                OnPropertyChanged("IsProcessing");
            }
        }

        private bool _settingsModeEnabled;
        public bool SettingsModeEnabled
        {
            get { return _settingsModeEnabled; }
            set
            {
                _settingsModeEnabled = value;
                OnPropertyChanged("SettingsModeEnabled");
            }
        }

        private bool _valuesModeEnabled;
        public bool ValuesModeEnabled
        {
            get { return _valuesModeEnabled; }
            set
            {
                _valuesModeEnabled = value;
                OnPropertyChanged("ValuesModeEnabled");
            }
        }

        /// <summary>
        /// Full segment names from RefreshLinksFailureException, collected during BeginApplyChanges
        /// and shown as one warning in EndApplyChanges.
        /// </summary>
        private readonly ICollection<string> _failureSegmentsNames = new List<string>();

        /// <summary>
        /// Chains derived notifications. Changing either mode flag also raises
        /// LoadingMessageVisible, because its getter reads both fields.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StatusItems":
                    OnPropertyChanged("MaxValue");
                    OnPropertyChanged("CurrentValue");
                    break;
                case "SettingsModeEnabled":
                case "ValuesModeEnabled":
                    OnPropertyChanged("LoadingMessageVisible");
                    break;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// True only before either stage has switched on its mode, for example right after
        /// construction when both flags are false.
        /// </summary>
        public bool LoadingMessageVisible
        {
            get { return !_valuesModeEnabled & !_settingsModeEnabled; }
        }

        /// <summary>
        /// When true, ApplyValueChanges skips the application-level busy indicator and the visual
        /// anchor refresh. The flag is also passed to UpdateTagAnchorsValues.
        /// </summary>
        public bool IsOpeningFile { get; set; }

        private bool CanExecuteCloseCommand(object parameter)
        {
            return !IsProcessing;
        }

        /// <summary>
        /// The parameter is parsed as a boolean string. True means leave the settings stage and go
        /// on to the values stage without applying settings; false means close the dialog. In both
        /// cases, pending changes in the stage being left trigger a discard confirmation, and
        /// anything other than OK aborts.
        /// </summary>
        private void ExecuteCloseCommand(object parameter)
        {
            var result = true;
            var isClosingCommandFired = Convert.ToBoolean(parameter.ToString());
            var shouldActivateConfirmRollback = isClosingCommandFired
                ? SettingsStatusItems.Any(val => val.ChangesFound > 0)
                : ValuesStatusItems.Any(val => val.ChangesFound > 0);

            if (shouldActivateConfirmRollback)
            {
                if (_messageService.ShowWarningQuestion(Resources.RefreshLinksStatusViewModelDiscardAllChangesMessage, false) != MessageBoxResult.OK)
                    result = false;
            }

            if (!result)
            {
                return;
            }

            // Skipping settings still compares values, using the template opened or cached by
            // TryOpenTemplateFor.
            if (isClosingCommandFired)
            {
                ProcessIdentifiedValuesItems(_currentDocumentService.CurrentDocument, this.TryOpenTemplateFor(_currentDocumentService.CurrentDocument));
            }
            else
            {
                OnRequestClose(false);
            }
        }

        /// <summary>
        /// Settings changes found in the settings stage. It also holds OpenDocument placeholders
        /// for a missing template, and those placeholders block the automatic apply.
        /// </summary>
        private readonly List<RefreshLinksActionItem> _settingsActionItems;

        private bool CanExecuteAcceptAllSettingsChangesCommand(object parameter)
        {
            return (_settingsActionItems != null) && (_settingsActionItems.Count > 0) && !IsProcessing;
        }

        /// <summary>
        /// Also called directly from the settings worker's completion when nothing was queued. In
        /// that case BeginApplyChanges returns at once, but EndApplyChanges still runs and starts
        /// the values stage. The taxonomy update is awaited first, the item loop runs on the thread
        /// pool, and the finishing step runs back on the UI thread.
        /// </summary>
        private async void ExecuteAcceptAllSettingsChangesCommand(object parameter)
        {
            Log.InfoFormat("Accept Refresh Links Settings Changes - {0} items(s)", _settingsActionItems.Count);

            IsBusy = true;
            var document = _currentDocumentService.CurrentDocument;
            var template = TryOpenTemplateFor(_currentDocumentService.CurrentDocument);

            await _refreshLinksDocumentUpdateService.UpdateDocumentTaxonomyIfNeededAsync(template, document);

            await Task.Run(() => BeginApplyChanges(document, template));
            
            EndApplyChanges(document, template);
        }

        /// <summary>
        /// Count of unexpected exceptions in the last BeginApplyChanges. Any nonzero value produces
        /// one generic warning.
        /// </summary>
        private int SettingsChangesErrors { get; set; }

        /// <summary>
        /// Runs on a thread-pool thread. Each item is applied on its own, so one failure does not
        /// stop the rest. OpenDocument placeholders are skipped because they carry nothing to
        /// apply. The failure list and error counter are reset here, so they describe this call
        /// only.
        /// </summary>
        private void BeginApplyChanges(IRatDocument document, IRatDocument template)
        {
            if (!_settingsActionItems.Any())
            {
                return;
            }

            _failureSegmentsNames.Clear();
            SettingsChangesErrors = 0;

            foreach (var actionItem in _settingsActionItems.Where(x => !x.Action.Equals(RefreshLinksAction.OpenDocument)))
            {
                var currentRefreshLinksOperationName = actionItem.Action.GetDescription();
                // Marshalled to the UI thread because BusyMessage starts the DispatcherTimer.
                Dispatcher.Invoke(() => BusyMessage = string.Format(Resources.RefreshLinksStatusViewBusyIndicatorMessage, currentRefreshLinksOperationName), DispatcherPriority.Send);
                // Marked dirty before the attempt, so the document counts as modified even when
                // applying this item fails.
                document.IsDirty = true;
                try
                {
                    // TargetInvocationException is ignored and not counted.
                    // RefreshLinksFailureException adds its segment name to the warning list. Any
                    // other exception raises SettingsChangesErrors and is logged with the item.
                    _refreshLinksService.ApplyActionItemChanges(actionItem, template, document);
                }
                catch (TargetInvocationException)
                {
                }
                catch (RefreshLinksFailureException  refreshLinksFailureException)
                {
                    _failureSegmentsNames.Add(refreshLinksFailureException.FullSegmentName);
                }
                catch (Exception ex)
                {
                    SettingsChangesErrors++;
                    Log.ErrorFormat("Exception thrown while applying settings during Refresh Links process!\nAction Item : {0}\nException : {1}", actionItem, ex);
                }
            }

            // Runs once after every item has been tried, with the full settings list, including
            // placeholders.
            _refreshLinksDocumentUpdateService.UpdateTagAnchorsValues(template, document, _settingsActionItems, IsOpeningFile);
        }

        /// <summary>
        /// Shows the collected warnings and then starts the values stage. Undo history is cleared
        /// after the settings rewrite so undo cannot step back across it.
        /// </summary>
        private void EndApplyChanges(IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            Dispatcher.Invoke(() =>
            {
                if (_failureSegmentsNames.Any())
                {
                    var failureSegmentsNames = Resources.RefreshLinksStatusViewModelSegmentsError + string.Join(", ", _failureSegmentsNames);
                    _messageService.ShowWarning(failureSegmentsNames);
                }

                if (SettingsChangesErrors > 0)
                {
                    _messageService.ShowWarning(Resources.RefreshLinksStatusViewModelApplySettingsError);
                }

                IsBusy = false;
                ProcessIdentifiedValuesItems(currentDocument, currentTemplate);
                _avm.ClearUndoHistory();
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Values changes found during the values stage. It is replaced by the reviewed subset when
        /// the review dialog is confirmed.
        /// </summary>
        private List<RefreshLinksActionItem> _valuesActionItems;

        private bool CanExecuteReviewValuesChangesCommand(object parameter)
        {
            // Also unavailable while the application window is closing, unlike the plain accept
            // command.
            return !_avm.IsInWindowClosingProcess && _valuesActionItems != null && (_valuesActionItems.Count > 0) && !IsProcessing;
        }

        /// <summary>
        /// Shows the review dialog over a copy of the value items. On OK only items still marked
        /// processable are kept, as clones, and they are applied at once. If the review keeps none,
        /// nothing is applied and the status dialog stays open. Cancelling the review closes with
        /// false.
        /// </summary>
        private void ExecuteReviewValuesChangesCommand(object parameter)
        {
            Log.Info("Show 'Review Value Changes' Dialog");

            var refreshLinksActionsDialog = _container.Resolve<RefreshLinksActionsDialog>();

            refreshLinksActionsDialog.Owner = Application.Current.MainWindow;
            refreshLinksActionsDialog.RefreshLinksActionsViewModel.Actions = new ObservableCollection<RefreshLinksActionItem>(_valuesActionItems);

            var dialogResult = refreshLinksActionsDialog.ShowDialog();
            if (dialogResult.GetValueOrDefault() == true)
            {
                var originalCountOfValuesActionItems = _valuesActionItems.Count;
                _valuesActionItems = refreshLinksActionsDialog.RefreshLinksActionsViewModel.Actions.Where(item => item.IsProcessable).Select(item => (RefreshLinksActionItem)item.Clone()).ToList();

                Log.InfoFormat("Reviewed and accepted {0} of {1} value change(s)", _valuesActionItems.Count, originalCountOfValuesActionItems);

                if (CanExecuteAcceptAllValuesChangesCommand(null))
                {
                    ExecuteAcceptAllValuesChangesCommand(null);
                }
            }
            else
            {
                OnRequestClose(false);
            }
        }

        private bool CanExecuteAcceptAllValuesChangesCommand(object parameter)
        {
            return (_valuesActionItems != null) && (_valuesActionItems.Count > 0) && !IsProcessing;
        }

        /// <summary>
        /// async void, so exceptions are caught and logged here rather than surfacing to the
        /// command. The application busy indicator is started only when not opening a file, which
        /// matches the condition under which FinishProgressIndication ends it.
        /// </summary>
        private async void ExecuteAcceptAllValuesChangesCommand(object parameter)
        {
            try
            {
                Log.InfoFormat("Accept Refresh Links Values Changes - {0} item(s)", _valuesActionItems.Count);
                IsBusy = true;

                if (!IsOpeningFile)
                {
                    _avm.StartUILevelBusyIndicator(Resources.RefreshLinksStatusViewModelExecuteAcceptAllValuesChangesCommandBusyMessage);
                }

                await this.ApplyValueChanges(_currentDocumentService.CurrentDocument);

                this.FinishProgressIndication(true);
            }
            catch (Exception exception)
            {
                Log.Error("Error in ExecuteAcceptAllValuesChangesCommand", exception);
            }
        }

        /// <summary>
        /// Splits value items into variable row table imports and direct value writes. Bulk change
        /// events stay suspended while anchors are written and are resumed before the UI refresh.
        /// ErrorOccurredDuringApplyValues is set on import errors or any exception, and the flag is
        /// not cleared here.
        /// </summary>
        private async Task ApplyValueChanges(IRatDocument currentDocument)
        {
            var bulkChangeEventsSuspended = false;
            try
            {
                var hasVariableRowErrors = false;
                // Anchors are read once so the lookups in the loop reuse one snapshot.
                var tagAnchors = currentDocument.TagAnchors.Items;
                var originalTablesCount = _valuesActionItems.Count;
                _avm.SuspendBulkChangeEvents();
                bulkChangeEventsSuspended = true;
                // The literal "{0}" is passed as the first argument, so the result keeps a
                // placeholder for the current index while the total is formatted now. With 1200
                // items, the total becomes "1,200" in an English UI culture because of the N0
                // format.
                var busyMessageTemplate = string.Format(Resources.RefreshLinksStatusViewBusyIndicatorMessage, "{0}", originalTablesCount.ToString("N0", CultureInfo.CurrentUICulture));

                var tablesDocumentEditorViewModel = _container.Resolve<TablesDocumentEditorViewModel>();
                var variableRowTables = _valuesActionItems.Where(ac => ac.Action == RefreshLinksAction.TableImport).ToList();
                var simpleTables = _valuesActionItems.Where(ac => ac.Action != RefreshLinksAction.TableImport).ToList();
                var simpleActionItemCount = simpleTables.Count;
                var variableRowTablesCount = variableRowTables.Count;
                // Pumps the UI at most every 33 items, and less often on large batches. For 1,000
                // items, max(2, 33) = 33, so it pumps at i = 0, 33, 66 and so on. For 50,000
                // items, max(100, 33) = 100.
                int updateIncrement = Math.Max(simpleActionItemCount / 500, 33);

                for (int i = 0; i < simpleActionItemCount; i++)
                {
                    var actionItem = simpleTables[i];
                    // Set on every item, but the throttled setter raises at most one notification
                    // per timer tick.
                    BusyMessage = string.Format(busyMessageTemplate, i.ToString("N0", CultureInfo.CurrentUICulture));
                    if (i % updateIncrement == 0)
                    {
                        ForceUIPump();
                    }

                    // Items that carry only an id get their anchor resolved here. The match is the
                    // first anchor in the snapshot with the same Id.
                    if ((actionItem.Anchor == null) && !string.IsNullOrEmpty(actionItem.AnchorRef))
                    {
                        actionItem.Anchor = tagAnchors.FirstOrDefault(currentAnchor => currentAnchor.Id == actionItem.AnchorRef);
                    }
                    


                    // Only UpdateValue writes to the anchor. It copies the raw value and both
                    // formatted values, so display and XBRL output agree. Other non-import actions
                    // reach the switch and are left unchanged.
                    switch (actionItem.Action)
                    {
                        case RefreshLinksAction.UpdateValue:
                            actionItem.Anchor.Data.Value = actionItem.ToDataObj.Value;
                            actionItem.Anchor.Data.FormattedDisplayValue = actionItem.ToDataObj.FormattedDisplayValue;
                            actionItem.Anchor.Data.FormattedXbrlValue = actionItem.ToDataObj.FormattedXbrlValue;
                            break;
                    } 
                }

                if (simpleActionItemCount > 0)
                {
                    currentDocument.IsDirty = true;
                }

                if (variableRowTablesCount > 0)
                {
                    currentDocument.IsDirty = true; 
                    // All variable row tables are imported in one call by reference id. The
                    // returned flag reports import errors rather than throwing.
                    hasVariableRowErrors = await tablesDocumentEditorViewModel.ImportTableForRefreshLinksProcess(
                                            variableRowTables.Select(ac => ac.TableReferenceId).ToList());
                    BusyMessage = string.Format(busyMessageTemplate, (variableRowTablesCount - 1).ToString("N0", CultureInfo.CurrentUICulture));
                }

                if (hasVariableRowErrors)
                {
                    ErrorOccurredDuringApplyValues = true;
                }

                // The flag is cleared before resuming, so the catch block does not resume a second
                // time if a later step throws.
                bulkChangeEventsSuspended = false;
                _avm.ResumeBulkChangeEvents();
                // Only items with an AnchorRef are reported. Ids are de-duplicated here for the UI
                // calls, and again in OnRequestClose for the event.
                var actionItemsDataObjIds = _valuesActionItems.Where(item => !string.IsNullOrEmpty(item.AnchorRef)).Select(item => item.AnchorRef).Distinct().ToList();
                this._modifiedAnchors.AddRange(actionItemsDataObjIds);

                if (!IsOpeningFile)
                {
                    // The read-only mode, inline tags and tag styles of the touched anchors are
                    // refreshed on the UI thread, and only for an open editor, not while a file is
                    // being opened.
                    Dispatcher.Invoke(() =>
                    {
                        _avm.UpdateVisualAnchorReadOnlyMode(actionItemsDataObjIds);
                        _avm.UpdateInlineTagsInternal(actionItemsDataObjIds);
                        _avm.RefreshTagVisualStylesInternal(actionItemsDataObjIds);
                    }, DispatcherPriority.Send);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error in RefreshLinks.BeginApplyValueChanges", ex);
                ErrorOccurredDuringApplyValues = true;
                // Resumes only if the failure happened between suspend and the normal resume, so
                // events are never left suspended and never resumed twice.
                if (bulkChangeEventsSuspended)
                {
                    _avm.ResumeBulkChangeEvents();
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. It ends the application busy indicator only when it was started
        /// and the application is not rolling forward, then clears IsBusy and raises RequestClose.
        /// </summary>
        private void FinishProgressIndication(bool isDialogConfirmed)
        {
            Dispatcher.Invoke(() =>
            {
                if (!IsOpeningFile && !_avm.IsRollingForward)
                {
                    _avm.EndUILevelBusyIndicator();
                }
                this.IsBusy = false;
                this.OnRequestClose(isDialogConfirmed);
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// The event is raised only when _modifiedAnchors exists. De-duplicating first means an
        /// anchor written by several items is reported once.
        /// </summary>
        private void OnRequestClose(bool? isDialogConfirmed)
        {
            if (_processTimeKeeper != null)
            {
                _processTimeKeeper.Stop();
                Log.DebugFormat("Refresh Links process completed : {0}ms.", _processTimeKeeper.ElapsedMilliseconds);
            }

            if (_modifiedAnchors != null)
            {
                _modifiedAnchors = _modifiedAnchors.Distinct().ToList();
                RequestClose?.Raise(this, new RefreshLinksEventArgs(_modifiedAnchors) { Value = isDialogConfirmed });
            }
        }

        /// <summary>
        /// Settings items come from the template and are added only for template-based documents,
        /// and only when RefreshOnlyDataLinks was not requested. Values items come from the
        /// document's external data adaptors. DPM documents get one extra item for variable row
        /// templates. Every item is subscribed so its progress changes refresh the bound
        /// collections.
        /// </summary>
        private void IdentifyRefreshLinksStatusItems(IRatDocument currentDocument)
        {
            if (currentDocument.IsBasedOnTemplate && !RefreshOnlyDataLinks)
            {
                var settingsStatusItemsToAdd = _refreshLinksService.GetTemplateRefreshLinksStatusItems();

                foreach (var newItem in settingsStatusItemsToAdd)
                {
                    newItem.PropertyChanged += newItem_PropertyChanged;
                }

                SettingsStatusItems.AddRange(settingsStatusItemsToAdd);
            }
            // Reset right after the check above, so a data-only request applies to this run only.
            RefreshOnlyDataLinks = false;
            var valuesStatusItemsToAdd = _dataAdaptorValuesSynchronizationService.GetExternalDataAdaptors(currentDocument);

            foreach (var newItem in valuesStatusItemsToAdd)
            {
                newItem.PropertyChanged += newItem_PropertyChanged;
            }

            ValuesStatusItems.AddRange(valuesStatusItemsToAdd);

            if (currentDocument.IsDPMDocument)
            {
                var newItem = new RefreshLinksStatusItem("Variable Row Templates", RefreshLinksOperation.VariableRowTemplates);
                newItem.PropertyChanged += newItem_PropertyChanged;

                ValuesStatusItems.Add(newItem);
            }

            OnPropertyChanged("SettingsStatusItems");
            OnPropertyChanged("ValuesStatusItems");
        }

        /// <summary>
        /// Status items are changed from BackgroundWorker threads. Both collection notifications
        /// are re-raised on the UI thread so bound lists refresh.
        /// </summary>
        private void newItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                OnPropertyChanged("ValuesStatusItems");
                OnPropertyChanged("SettingsStatusItems");
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// With no settings items, SettingsModeEnabled stays false, but the worker still runs and
        /// its completion immediately auto-applies, so the flow moves straight to the values stage.
        /// A missing template stops detection after VerifyTemplate has marked the items failed.
        /// Completion runs on the UI thread because the worker was started there.
        /// </summary>
        private void ProcessIdentifiedSettingsItems()
        {
            if (SettingsStatusItems.Count > 0) SettingsModeEnabled = true;
            IsProcessing = true;
            foreach (var statusItem in SettingsStatusItems)
            {
                statusItem.StatusMessage = Resources.RefreshLinksStatusViewModelProcessIdentifiedSettingsItemsWaitingBusyMessage;
                statusItem.Status = RefreshLinksStatus.Waiting;
            }

            var valuesBackgroundWorker = new BackgroundWorker();

            valuesBackgroundWorker.DoWork += (a, b) =>
            {
                var processingDocument = _currentDocumentService.CurrentDocument;
                var processingTemplate = this.TryOpenTemplateFor(_currentDocumentService.CurrentDocument);

                if (!this.VerifyTemplate(processingDocument, processingTemplate))
                {
                    return;
                }

                foreach (var statusItem in SettingsStatusItems)
                {
                    this.ProcessStatusItem(statusItem, processingDocument, processingTemplate);
                }
            };

            valuesBackgroundWorker.RunWorkerCompleted += (a, b) =>
            {
                CommandManager.InvalidateRequerySuggested();
                // When nothing needs review, settings are applied without user action.
                // OpenDocument placeholders for a missing template keep this count above zero, so
                // the user sees the failure first.
                if (_settingsActionItems.Count == 0)
                {
                    ExecuteAcceptAllSettingsChangesCommand(null);
                }
                IsProcessing = false;
            };

            valuesBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shared by both stages. Settings detection handles only settings operations and the
        /// values switch handles only values operations, so each item effectively takes one path.
        /// An exception is logged per item so the remaining items still run.
        /// </summary>
        private void ProcessStatusItem(RefreshLinksStatusItem statusItem, IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            try
            {
                _refreshLinksService.PrepareStatusItemToChangesDetecting(statusItem);
                this.AddSettingActionItemIfThereAreAccordingChanges(statusItem, currentDocument, currentTemplate);

                switch (statusItem.Operation)
                {
                    case RefreshLinksOperation.DataAdaptorValues:
                        this.ProcessDataAdaptorsValues(statusItem, currentDocument);
                        break;
                    case RefreshLinksOperation.VariableRowTemplates:
                        this.ProcessVariableRowTemplates(statusItem);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception thrown during Refresh Links!\nException : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Queues an action item only when the detector reports actual changes. Operations not
        /// listed here produce no item.
        /// </summary>
        private void AddSettingActionItemIfThereAreAccordingChanges(RefreshLinksStatusItem statusItem, IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            RefreshLinksActionItem actionItem = null;

            switch (statusItem.Operation)
            {
                case RefreshLinksOperation.DocumentSegments:
                    actionItem = _refreshLinksService.DetectDocumentSegmentsChanges(statusItem, currentTemplate, currentDocument);
                    break;
                case RefreshLinksOperation.CustomSecondaryTags:
                    actionItem = _refreshLinksService.DetectCustomSecondaryTagsChanges(statusItem, currentTemplate, currentDocument);
                    break;
                case RefreshLinksOperation.DataConnections:
                    actionItem = _refreshLinksService.DetectDataConnectionsChanges(statusItem, currentTemplate, currentDocument);
                    break;
                case RefreshLinksOperation.Mappings:
                    actionItem = _refreshLinksService.DetectMappingTablesChanges(statusItem, currentTemplate, currentDocument);
                    break;
                case RefreshLinksOperation.CustomValidationRules:
                    actionItem = _refreshLinksService.DetectCustomValidationRulesChanges(statusItem, currentTemplate, currentDocument);
                    break;
            }

            if ((actionItem != null) && actionItem.ChangeInfo.HasChanges)
            {
                _settingsActionItems.Add(actionItem);
            }
        }

        /// <summary>
        /// Only tables with a connection id are considered, optionally narrowed to the selected
        /// reference ids. A table fails when its connection is missing, or when it is neither SQL
        /// nor holds a loaded Excel workbook. Every table raises ChangesFound, including failed
        /// ones. With no tables, the status stays InProgress and ends as Done with the no-changes
        /// message.
        /// </summary>
        private void ProcessVariableRowTemplates(RefreshLinksStatusItem statusItem)
        {
            var tableViewModel = _container.Resolve<TablesDocumentEditorViewModel>();
            var tablesToUpdate = _avm.RunRefreshLinksForSelectedTablesOnly
                                    ? tableViewModel.Tables.Where(
                                        editor => !string.IsNullOrEmpty(editor.Reference.ConnectionId) &&
                                                        SelectedTablesReferenceIds.Contains(editor.Reference.ReferenceId)).ToList()
                                    : tableViewModel.Tables.Where(editor => !string.IsNullOrEmpty(editor.Reference.ConnectionId)).ToList();

            statusItem.Status = RefreshLinksStatus.InProgress;

            foreach (ITableEditor table in tablesToUpdate)
            {
                var connection = tableViewModel.SourceConnections.FirstOrDefault(c => c.Id.ToString() == table.Reference.ConnectionId);
                if ((((connection as IContainExcelData)?.ExcelWorkbook == null) && !(connection is SqlDataConnection)))
                {
                    statusItem.ErrorsFound++;
                    statusItem.Status = RefreshLinksStatus.Failed;
                    _messagePanel.AddMessage(GetImportVariableRowTemplateErrorMessageItem(table, connection));
                }
                else
                {
                    _valuesActionItems.Add(new RefreshLinksActionItem()
                    {
                        Action = RefreshLinksAction.TableImport,
                        AnchorName = table.Reference.Name,
                        TableReferenceId = table.Reference.ReferenceId
                    });
                }
                statusItem.ChangesFound++;
                // Progress is the 1-based position of the table over the total. For the third of
                // four tables, (2 + 1) / 4 * 100 = 75. Decimal is used so integer division does
                // not truncate to zero.
                statusItem.PercentageComplete =
                    Convert.ToInt32((Convert.ToDecimal(tablesToUpdate.IndexOf(table) + 1) / tablesToUpdate.Count) * 100);
                statusItem.StatusMessage = (statusItem.ChangesFound > 0
                    ? string.Format(Resources.RefreshLinksStatusViewModelProcessDataAdaptorsValuesChangesFoundVariableRowString, statusItem.ChangesFound)
                    : Resources.RefreshLinksStatusViewModelProcessDataAdaptorsValuesNoChangesFoundVariableRowString) ?? string.Empty;
            }

            // Failure is sticky: one failed table leaves the whole item Failed, and the message
            // reports both changes and errors.
            if (statusItem.Status != RefreshLinksStatus.Failed && statusItem.Status != RefreshLinksStatus.Failed)
            {
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;
                statusItem.StatusMessage = (statusItem.ChangesFound > 0
                    ? string.Format(Resources.RefreshLinksStatusViewModelProcessDataAdaptorsValuesChangesFoundVariableRowString, statusItem.ChangesFound)
                    : Resources.RefreshLinksStatusViewModelProcessDataAdaptorsValuesNoChangesFoundVariableRowString) ?? string.Empty;
            }
            else
            {
                statusItem.PercentageComplete = 100;
                statusItem.StatusMessage = string.Format(Resources.RefreshLinksStatusViewModelProcessDataAdaptorsValuesErrorsFoundVariableRowString,
                                                                      statusItem.ChangesFound, statusItem.ErrorsFound);
            }
        }

        /// <summary>
        /// A null connection gives the connection-null message. Otherwise the message names the
        /// file from the connection's "Filename" configuration entry.
        /// </summary>
        private MessageItem GetImportVariableRowTemplateErrorMessageItem(ITableEditor table, IGenericDataConnection connection)
        {
            return new MessageItem
            {
                Date = DateTime.Now,
                Status = MessageItemStatusEnum.NotSet,
                Category = MessageCategoryType.GenerationError,
                Table = table.Reference.Name,
                Message = connection == null
                                    ? Resources.ImportVariableRowTemplateConnectionNullMessage
                                    : string.Format(Resources.ImportVariableRowTemplateFileNotFoundMessage, connection.Configuration["Filename"])
            };
        }

        /// <summary>
        /// Appends the anchors whose adaptor values differ, limited by SelectedTablesAnchorIds.
        /// </summary>
        private void ProcessDataAdaptorsValues(RefreshLinksStatusItem statusItem, IRatDocument currentDocument)
        {
            _valuesActionItems.AddRange(
                            _dataAdaptorValuesSynchronizationService.GetChangedTagAnchorsForAdaptor(statusItem, currentDocument, SelectedTablesAnchorIds));
        }

        /// <summary>
        /// With no template, every settings item is marked failed and detection is skipped.
        /// </summary>
        private bool VerifyTemplate(IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            if (currentTemplate != null) return true;

            foreach (var statusItem in SettingsStatusItems)
            {
                UpdateStatusItemWithTemplateNotFound(statusItem, currentDocument);
            }

            return false;
        }

        /// <summary>
        /// When the document records a template path, an OpenDocument placeholder with just the
        /// file name is queued and counted as a change. That blocks the automatic apply and is
        /// skipped when changes are applied. The item is marked failed and complete either way.
        /// </summary>
        private void UpdateStatusItemWithTemplateNotFound(RefreshLinksStatusItem statusItem, ISupportTemplating currentDocument)
        {
            if (!string.IsNullOrEmpty(currentDocument.TemplateReferencePath))
            {
                statusItem.ChangesFound++;
                var actionItem = new RefreshLinksActionItem
                {
                    Action = RefreshLinksAction.OpenDocument,
                    FromValue = Path.GetFileName(currentDocument.TemplateReferencePath)
                };

                _settingsActionItems.Add(actionItem);
            }

            statusItem.PercentageComplete = 100;
            statusItem.Status = RefreshLinksStatus.Failed;
            statusItem.StatusMessage = Resources.RefreshLinksStatusViewModelCannotFindOriginatingTemplate;
        }

        /// <summary>
        /// Runs on a thread-pool thread through the delegate's BeginInvoke. It waits two seconds so
        /// the success message stays visible, then closes with true on the UI thread.
        /// </summary>
        private void BeginDelayClose()
        {
            const int milliseconds = 2000;
            Thread.Sleep(milliseconds);

            Dispatcher.Invoke(() => OnRequestClose(true), DispatcherPriority.Send);
        }

        /// <summary>
        /// Completes the asynchronous delegate call started with BeginInvoke by recovering the
        /// delegate from the AsyncResult, as the Begin/End pattern requires.
        /// </summary>
        private void EndDelayClose(IAsyncResult result)
        {
            ((DelayCloser)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
        }

        /// <summary>
        /// Switches the view to the values stage and compares every values item on a
        /// BackgroundWorker. With no pending changes and every item Done, it posts a success
        /// message and closes itself after a delay. Otherwise it posts a completion message and
        /// leaves the dialog open for review or accept.
        /// </summary>
        private void ProcessIdentifiedValuesItems(IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            IsProcessing = true;
            SettingsModeEnabled = false;
            ValuesModeEnabled = true;
            foreach (var statusItem in ValuesStatusItems)
            {
                statusItem.StatusMessage = Resources.RefreshLinksStatusViewModelProcessIdentifiedValuesItemsWaitingBusyMessage;
                statusItem.Status = RefreshLinksStatus.Waiting;
            }

            var valuesBackgroundWorker = new BackgroundWorker();

            valuesBackgroundWorker.DoWork += (a, b) =>
            {
                foreach (var statusItem in ValuesStatusItems)
                {
                    this.ProcessStatusItem(statusItem, currentDocument, currentTemplate);
                }
            };

            valuesBackgroundWorker.RunWorkerCompleted += (a, b) =>
            {
                // A single failed or unfinished item prevents the automatic close, even when no
                // changes were found.
                if (_valuesActionItems.Count == 0 && ValuesStatusItems.All(item => item.Status == RefreshLinksStatus.Done))
                {
                    var uniqueAdaptors = _dataService.GetAvailableAdaptors(currentDocument).Select(ad => ad.TypeName).ToList();

                    // Counts the available adaptor type names that have a matching status item.
                    // With available A, B and C and status items for A and C, the count is 2.
                    var refreshedAdaptorsCount = uniqueAdaptors.Count(adaptor => ValuesStatusItems.Any(it => it.AdaptorTypeName == adaptor));

                    _messagePanel.AddMessage(new MessageItem()
                    {
                        Status = MessageItemStatusEnum.Information,
                        Category = MessageCategoryType.ExportStatus,
                        Date = DateTime.Now,
                        Message = string.Format(Resources.RefreshLinksStatusViewModelSuccessfulRefreshMessage, refreshedAdaptorsCount)
                    });

                    new DelayCloser(this.BeginDelayClose).BeginInvoke(this.EndDelayClose, null);
                }
                else
                {
                    _messagePanel.AddMessage(new MessageItem()
                    {
                        Status = MessageItemStatusEnum.Information,
                        Category = MessageCategoryType.ExportStatus,
                        Date = DateTime.Now,
                        Message = string.Format(Resources.RefreshLinksStatusViewModelRefreshLinksCompletedMessage)
                    });
                }

                IsProcessing = false;
                CommandManager.InvalidateRequerySuggested();
            };

            valuesBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Timer tick. It stops the timer and clears the flag first, so the next BusyMessage set
        /// schedules a new notification, then raises one notification with the latest text.
        /// </summary>
        private void NotifyBusyMessageUpdate(object sender, EventArgs e)
        {
            _busyMessageUpdateTimer.Stop();
            _isUpdatingBusyMessage = false;
            OnPropertyChanged("BusyMessage");
        }
        
        /// <summary>
        /// Asks the segment hierarchy service to synchronize the document's segments with the
        /// template's, by their ids.
        /// </summary>
        private void UpdateDocumentSegments(IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            _segmentHierarchyService.Execute(new SynchronizeDocumentSegmentsCommand(currentDocument.Id, currentTemplate.Id));
        }

        /// <summary>
        /// After data connections are synchronized, only added and updated connections are
        /// re-initialized, then data tags are forced to update.
        /// </summary>
        private void UpdateDataConnections(RefreshLinksActionItem actionItem, IRatDocument currentDocument, IRatDocument currentTemplate)
        {
            _versionSynchronizationService.SynchronizeDataConnections(currentTemplate.Id, currentDocument.Id, actionItem.ChangeInfo);
            var connectionIds = actionItem.ChangeInfo.AddedItems.Concat(actionItem.ChangeInfo.UpdatedItems).Select(c => c.ToString());
            this.ReInitializeConnections(connectionIds, currentDocument);
        }

        private void ReInitializeConnections(IEnumerable<string> connectionIds, IRatDocument currentDocument)
        {
            _dataConnectionsService.ReInitializeConnections(currentDocument, connectionIds);
            _avm.ForceUpdateDataTags();
        }

        /// <summary>
        /// Only the file name of the stored path is kept and looked up in the configured default
        /// template folder. A stored path ending in Report.tpl resolves to
        /// DefaultTemplateFolder\Report.tpl.
        /// </summary>
        private static string GetCurrentTemplatePath(string templatePath)
        {
            return Path.Combine(Settings.Default.DefaultTemplateFolder, Path.GetFileName(templatePath));
        }
        #endregion
        /// <summary>
        /// Set by ApplyValueChanges on import errors or exceptions, and not reset within this
        /// class.
        /// </summary>
        public bool ErrorOccurredDuringApplyValues { get; private set; }

        /// <summary>
        /// Returns null for a null document, a blank template path, or a template missing from the
        /// default folder. Otherwise it returns the weakly cached template if it is still alive, or
        /// opens the template and caches it. The existence check runs before the cache, so a
        /// template deleted from disk yields null even while a cached copy exists.
        /// </summary>
        private IRatDocument TryOpenTemplateFor(ISupportTemplating document)
        {
            var templatePath = document?.TemplateReferencePath;
            if (string.IsNullOrWhiteSpace(templatePath))
            {
                return null;
            }

            var currentTemplatePath = GetCurrentTemplatePath(templatePath);

            if (!File.Exists(currentTemplatePath))
            {
                return null;
            }
            
            if ((_currentTemplate != null) && _currentTemplate.TryGetTarget(out var currentTemplate))
            {
                return currentTemplate;
            }

            // The template is opened with the refresh links data bundle for comparison only.
            currentTemplate = _documentService.OpenExistingDocument(currentTemplatePath, global::Services.RatDocumentDataBundle.RefreshLinksData, false);
            _currentTemplate = new WeakReference<IRatDocument>(currentTemplate);
            return currentTemplate;
        }

        /// <summary>
        /// Every dependency is checked for null before use. Collections are created before the
        /// commands so that CanExecute and the stages never see null lists. Both mode flags start
        /// false, which makes LoadingMessageVisible true until a stage begins.
        /// </summary>
        public RefreshLinksStatusViewModel(IUnityContainer container,
                                           ApplicationMenuViewModel avm,
                                           IDataService dataService,
                                           IMessageService messageService,
                                           IVersionSynchronizationService versionSynchronizationService,
                                           IRaSegmentHierarchyService segmentHierarchyService,
                                           IDataConnectionsService dataConnectionsService,
                                           IMessagePanel messagePanel,
                                           IDataAdaptorValuesSynchronizationService dataAdaptorValuesSynchronizationService,
                                           ICurrentDocumentService currentDocumentService,
                                           IRatDocumentService documentService,
                                           global::RefreshLinks.Contracts.Services.IRefreshLinksService refreshLinksService,
                                           IRefreshLinksDocumentUpdateService refreshLinksDocumentUpdateService)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(versionSynchronizationService, "versionSynchronizationService").IsNotNull();
            Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();
            Ensure.That(dataConnectionsService, "dataConnectionsService").IsNotNull();
            Ensure.That(messagePanel, "messagePanel").IsNotNull();
            Ensure.That(dataAdaptorValuesSynchronizationService, "dataAdaptorValuesSynchronizationService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(documentService, "documentService").IsNotNull();
            Ensure.That(refreshLinksService, "refreshLinksService").IsNotNull();
            Ensure.That(refreshLinksDocumentUpdateService, "refreshLinksDocumentUpdateService").IsNotNull();
            
            _container = container;
            _avm = avm;
            _dataService = dataService;
            _messageService = messageService;
            _versionSynchronizationService = versionSynchronizationService;
            _segmentHierarchyService = segmentHierarchyService;
            _dataConnectionsService = dataConnectionsService;
            _dataAdaptorValuesSynchronizationService = dataAdaptorValuesSynchronizationService;
            _currentDocumentService = currentDocumentService;
            _documentService = documentService;
            _messagePanel = messagePanel;
            _refreshLinksService = refreshLinksService;
            _refreshLinksDocumentUpdateService = refreshLinksDocumentUpdateService;

            _settingsStatusItems = new ObservableCollection<RefreshLinksStatusItem>();
            _settingsActionItems = new List<RefreshLinksActionItem>();
            _valuesStatusItems = new ObservableCollection<RefreshLinksStatusItem>();
            _valuesActionItems = new List<RefreshLinksActionItem>();
            _modifiedAnchors = new List<string>();

            ValuesModeEnabled = false;
            SettingsModeEnabled = false;
            CloseCommand = new DelegateCommand(ExecuteCloseCommand, CanExecuteCloseCommand);
            AcceptAllSettingsChangesCommand = new DelegateCommand(ExecuteAcceptAllSettingsChangesCommand, CanExecuteAcceptAllSettingsChangesCommand);
            ReviewValuesChangesCommand = new DelegateCommand(ExecuteReviewValuesChangesCommand, CanExecuteReviewValuesChangesCommand);
            AcceptAllValuesChangesCommand = new DelegateCommand(ExecuteAcceptAllValuesChangesCommand, CanExecuteAcceptAllValuesChangesCommand);

            _busyMessage = string.Empty;
            // The tick handler raises the deferred BusyMessage notification, and the timer is
            // started by the BusyMessage setter.
            _busyMessageUpdateTimer = new DispatcherTimer {Interval = new TimeSpan(BusyMessageUpdateInterval)};
            _busyMessageUpdateTimer.Tick += NotifyBusyMessageUpdate;
        }
    }
}
