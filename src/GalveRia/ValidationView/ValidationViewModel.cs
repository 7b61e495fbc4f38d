/*
 * Drives the validation panel: it runs document validation on request, shows the results, and sums
 * them up as error flags and a message. A refresh goes through RefreshValidationsAsync, which
 * drops overlapping calls, clears the old list, and holds the main busy state while the validation
 * service runs. The results are reordered for DPM documents and then published through
 * LoadNewValidationResults. Document events reset the panel and raise change notices for the
 * properties that depend on the current document. Static late-bind commands let the ribbon reach
 * this instance's commands, and a weak subscription to the custom validation view model lets a
 * chosen custom rule be scrolled into view once its rows load.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Calculations.Contracts.Handlers;
using Common;
using Common.Commands;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Common.Logging;
using Common.Reactive;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using EnsureThat;
using Kent.Boogaart.HelperTrinity;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Prism.Events;
using Prism.Logging;
using GalveRia.Commands;
using GalveRia.CustomValidation;
using GalveRia.Properties;
using GalveRia.ViewModelInfrastructure;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using Services.Contracts.TaxonomyLicensing;
using Services.Presentation.Contracts;
using SuccincT.Options;
using Validation.Contracts;
using Validation.Contracts.Events;

#endregion


namespace GalveRia.ValidationView
{
    /// <summary>
    /// View model for the Validations Display
    /// </summary>
    public sealed class ValidationViewModel : ViewModel,
        IHandles<CurrentDocumentChangedEvent>,
        IHandles<CurrentDocumentChangingEvent>,
        IHandles<FormulaLinkbaseValidationsLoadedEvent>,
        IHandles<LoadValidationResultsRequestedEvent>
    {
        /// <summary>
        /// Category name for results produced by custom rules. It is compared with
        /// SelectedResult.Category to enable the select-rule command, and it is also one of the
        /// categories kept out of the DPM table grouping.
        /// </summary>
        private const string CustomValidation = "Validation Rules";

        /// <summary>
        /// Late bound command for refreshing the validations.
        /// </summary>
        public static readonly LateBindCommand RefreshValidationsLateBindCommand = new LateBindCommand();

        /// <summary>
        /// Late bound command for running the validations for the selected table only.
        /// </summary>
        public static readonly LateBindCommand RunForSelectedTableOnlyLateBindCommand = new LateBindCommand();

        /// <summary>
        /// Late bound command for showing the Disable Table Rules dialog.
        /// </summary>
        public static readonly LateBindCommand ShowDisableTableRulesDialogLateBindCommand = new LateBindCommand();

        /// <summary>
        /// Late bound command for exporting the validation results.
        /// </summary>
        public static readonly LateBindCommand ExportValidationResultsLateBindCommand = new LateBindCommand();

        /// <summary>
        /// Used to resolve the taxonomy view model and the Disable Table Rules dialog on demand,
        /// rather than taking them as constructor dependencies.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly CustomValidationViewModel _cvvm;
        private readonly TablesDocumentEditorViewModel _tablesDocumentEditor;
        private readonly IDocumentValidationService _documentValidationService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;
        private readonly IDocumentTagAnchorPositionService _documentTagAnchorPositionService;
        private readonly ShowExportGridDialogCommand _showExportGridDialogCommand;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISelectCalculationCommandHandler _selectCalculationCommandHandler;
        private readonly IBusyService _busyService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Result categories that count as non-table results when DPM results are reordered. Any
        /// other category, including a null one (HashSet.Contains returns false for it), is treated
        /// as a table rule result.
        /// </summary>
        private readonly ISet<string> _nonDpmRulesCategories = new HashSet<string>
        {
            "Inconsistent Duplicate Facts",
            CustomValidation
        };
        /// <summary>
        /// One permit, taken with Wait(0) in RefreshValidationsAsync, so at most one refresh runs
        /// at a time.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Cached authority for the current document. TryFindAuthority reuses it while the
        /// document's default authority id still matches and rebuilds it otherwise.
        /// </summary>
        private Option<ValidationConfigurationDisplayItem> _selectedAuthority = Option<ValidationConfigurationDisplayItem>.None();
        private ValidationResult _selectedResult;
        private bool _isFormulaLinkbaseValidationUsed;
        private bool _shouldValidationResultBeCollapsed;
        private bool _areBlockingErrorsFound;
        private bool _areNonBlockingErrorsFound;
        private bool _areErrorsFound;
        private string _validationMessage;
        private bool _runForSelectedTableOnly;
        /// <summary>
        /// Set when this view model asks the custom validation view to select a rule. The
        /// CustomValidationsLoaded handler reads it to scroll to that row once and then clears it.
        /// </summary>
        private bool _isFromValidationsSelectCustomValidation;

        /// <summary>
        /// Occurs when the grid view showing the validation results should be refreshed.
        /// </summary>
        public event EventHandler<EventArgs> RefreshGridView;

        /// <summary>
        /// Initializes a new instance of the ValidationViewModel.
        /// </summary>
        /// <param name="container">Dependency Injection container.</param>       
        /// <param name="applicationMenuViewModel">The View Model for the application ribbon.</param>
        /// <param name="documentValidationService">The document validation service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="taxonomyService">The taxonomy service.</param>
        /// <param name="customValidationViewModel">The custom validation view model.</param>
        /// <param name="tablesDocumentEditor">The tables document editor view model.</param>
        /// <param name="taxonomyLicensingService">The taxonomy licensing service.</param>
        /// <param name="documentTagAnchorPositionService">The document tag anchor position service.</param>
        /// <param name="showExportGridDialogCommand">The command for exporting grid results.</param>
        /// <param name="currentDocumentService">The current document service.</param>
        /// <param name="selectCalculationCommandHandler">Command handler that is used to select calculation.</param>
        /// <param name="busyService">The busy service.</param>
        /// <param name="logger">The logger.</param>
        public ValidationViewModel(
            IUnityContainer container,
            ApplicationMenuViewModel applicationMenuViewModel,
            IDocumentValidationService documentValidationService,
            IEventAggregator eventAggregator,
            ITaxonomyService taxonomyService,
            CustomValidationViewModel customValidationViewModel,
            TablesDocumentEditorViewModel tablesDocumentEditor,
            ITaxonomyLicensingService taxonomyLicensingService,
            IDocumentTagAnchorPositionService documentTagAnchorPositionService,
            ShowExportGridDialogCommand showExportGridDialogCommand,
            ICurrentDocumentService currentDocumentService,
            ISelectCalculationCommandHandler selectCalculationCommandHandler,
            IBusyService busyService,
            ILoggerFacade logger)
        {
            // Each check throws before any field is assigned, so a missing dependency fails
            // construction outright. Note that busyService is checked after logger, unlike the
            // parameter order.
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(applicationMenuViewModel, nameof(applicationMenuViewModel)).IsNotNull();
            Ensure.That(documentValidationService, nameof(documentValidationService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(customValidationViewModel, nameof(customValidationViewModel)).IsNotNull();
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();
            Ensure.That(taxonomyLicensingService, nameof(taxonomyLicensingService)).IsNotNull();
            Ensure.That(documentTagAnchorPositionService, nameof(documentTagAnchorPositionService)).IsNotNull();
            Ensure.That(showExportGridDialogCommand, nameof(showExportGridDialogCommand)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(selectCalculationCommandHandler, nameof(selectCalculationCommandHandler)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();

            _container = container;
            _avm = applicationMenuViewModel;
            _documentValidationService = documentValidationService;
            _eventAggregator = eventAggregator;
            _taxonomyService = taxonomyService;
            _cvvm = customValidationViewModel;
            _tablesDocumentEditor = tablesDocumentEditor;
            _taxonomyLicensingService = taxonomyLicensingService;
            _documentTagAnchorPositionService = documentTagAnchorPositionService;
            _showExportGridDialogCommand = showExportGridDialogCommand;
            _currentDocumentService = currentDocumentService;
            _selectCalculationCommandHandler = selectCalculationCommandHandler;
            _busyService = busyService;
            _logger = logger;

            // The result list starts collapsed and stays so until LoadNewValidationResults shows
            // results.
            ShouldValidationResultBeCollapsed = true;

            InitializeSubscriptions();
            InitializeCommands();
        }

        private void InitializeSubscriptions()
        {
            // The weak subscription lets _cvvm raise CustomValidationsLoaded without its handler
            // list keeping this view model alive.
            WeakEventManager<CustomValidationViewModel, EventArgs>.AddHandler(_cvvm, nameof(CustomValidationViewModel.CustomValidationsLoaded), _cvvm_CustomValidationsLoaded);
        }

        private void InitializeCommands()
        {
            // The internal and external refresh commands differ only in the isExternalCall flag
            // passed down to validation. Both share CanRefreshValidations, so both are disabled
            // while the main busy state is busy.
            RefreshValidationsInternalCommand = new AsyncRelayCommand(() => DoRefreshValidationsAsync(false), CanRefreshValidations);
            RefreshValidationsExternalCommand = new AsyncRelayCommand(() => DoRefreshValidationsAsync(true), CanRefreshValidations);
            RunForSelectedTableOnlyCommand = new DelegateCommand(ExecuteRunForSelectedTableOnlyCommand, CanExecuteRunForSelectedTableOnlyCommand);
            FindInTaxonomyCommand = new DelegateCommand(ExecuteFindInTaxonomyCommand, CanExecuteFindInTaxonomyCommand);
            SelectCustomValidationRuleCommand = new DelegateCommand(ExecuteSelectCustomValidationRuleCommand, CanExecuteSelectCustomValidationRuleCommand);
            ShowDisableTableRulesDialogCommand = new DelegateCommand(ExecuteShowDisableTableRulesDialogCommand, CanExecuteShowDisableTableRulesDialogCommand);
            ExportValidationResultsCommand = new DelegateCommand(ExecuteExportValidationResultsCommand, CanExecuteExportValidationResultsCommand);

            // The late-bind commands are static, so each new instance rebinds them and the most
            // recently constructed view model is the one the ribbon commands reach.
            RefreshValidationsLateBindCommand.BoundCommand = RefreshValidationsInternalCommand;
            RunForSelectedTableOnlyLateBindCommand.BoundCommand = RunForSelectedTableOnlyCommand;
            ShowDisableTableRulesDialogLateBindCommand.BoundCommand = ShowDisableTableRulesDialogCommand;
            ExportValidationResultsLateBindCommand.BoundCommand = ExportValidationResultsCommand;
        }

        /// <summary>
        /// Gets the Refresh External Command.
        /// </summary>
        public AsyncRelayCommand RefreshValidationsExternalCommand { get; private set; }

        /// <summary>
        /// Gets the Refresh Internal Command.
        /// </summary>
        public AsyncRelayCommand RefreshValidationsInternalCommand { get; private set; }

        /// <summary>
        /// Gets the Run For Selected Table Only Command.
        /// </summary>
        public ICommand RunForSelectedTableOnlyCommand { get; private set; }

        /// <summary>
        /// Gets the Find In Taxonomy Command.
        /// </summary>
        public ICommand FindInTaxonomyCommand { get; private set; }

        /// <summary>
        /// Gets the Select Custom Validation Rule Command.
        /// </summary>
        public ICommand SelectCustomValidationRuleCommand { get; private set; }

        /// <summary>
        /// Gets the Show Disable Table Rules Dialog command.
        /// </summary>
        public ICommand ShowDisableTableRulesDialogCommand { get; private set; }

        /// <summary>
        /// Gets the Export Validation Results Command.
        /// </summary>
        public ICommand ExportValidationResultsCommand { get; private set; }

        #region Commands

        #region FindInTaxonomyCommand

        /// <summary>
        /// Enabled only for "Missing Mandatory Tag" results, which is the only category this
        /// command searches the taxonomy for.
        /// </summary>
        private bool CanExecuteFindInTaxonomyCommand(object sender)
        {
            return SelectedResult != null && SelectedResult.Category == "Missing Mandatory Tag";
        }

        private void ExecuteFindInTaxonomyCommand(object sender)
        {
            // CanExecute guarantees SelectedResult is not null, but a result with no element name
            // gives nothing to search for, so the command does nothing.
            if (string.IsNullOrEmpty(SelectedResult.ElementName))
                return;

            // set focus to Taxonomy Viewer
            DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.TaxonomyPrimaryTagsViewer));

            // enter search text into Taxonomy Viewer and initiate the search
            var tvm = _container.Resolve<TaxonomyViewModel>();
            // Wraps the element name in double quotes before it becomes the taxonomy search text,
            // e.g. an element name of Assets becomes "Assets" with the quotes included.
            tvm.SearchText = string.Concat("\"", SelectedResult.ElementName, "\"");

            // Invoke runs synchronously on the dispatcher thread at Send priority, so the search
            // text is pushed into the viewer and the first match is navigated to before the
            // command returns.
            Dispatcher.Invoke(() =>
                {
                    tvm.SetSearchTextInTaxonomyViewer();

                    // Navigation is attempted only if the taxonomy view model says it can move
                    // down, which avoids executing a disabled command.
                    if (tvm.NavigateDownCommand.CanExecute(true))
                        tvm.NavigateDownCommand.Execute(true);
                }, DispatcherPriority.Send);

        }


        #endregion

        #region SelectCustomValidationRuleCommand

        /// <summary>
        /// Enabled only when the selected result came from a custom rule, because only those
        /// results carry a CustomRuleId that can be selected.
        /// </summary>
        private bool CanExecuteSelectCustomValidationRuleCommand(object parameter)
        {
            return SelectedResult != null && SelectedResult.Category == CustomValidation;
        }


        private void ExecuteSelectCustomValidationRuleCommand(object parameter)
        {
            // The category is checked again because Execute can be invoked directly without
            // CanExecute having been consulted.
            if (SelectedResult.Category != CustomValidation)
                return;

            // The flag is set before the row is selected, so the next CustomValidationsLoaded
            // raised by _cvvm scrolls to the chosen row. The focus is then moved to the custom
            // validations pane.
            _isFromValidationsSelectCustomValidation = true;
            _cvvm.SelectRow(SelectedResult.CustomRuleId);
            _avm.SetFocusCommand.Execute(SetFocusTo.CustomValidations);
        }

        #endregion

        #region ShowDisableTableRulesDialogCommand

        private bool CanExecuteShowDisableTableRulesDialogCommand(object parameter)
        {
            // Disabled while the application window is closing, so no modal dialog is opened
            // during shutdown.
            return !_avm.IsInWindowClosingProcess;
        }


        private void ExecuteShowDisableTableRulesDialogCommand(object parameter)
        {
            _logger.Info("Show 'Disable Table Rules' Dialog");

            // A new dialog instance is resolved on each invocation, and its view model is
            // initialized before the modal ShowDialog call blocks.
            var dialog = _container.Resolve<DisableTableRulesDialog>();
            // Giving the dialog the main window as owner keeps it above that window while it is
            // shown.
            dialog.Owner = Application.Current.MainWindow; // set owner
            dialog.DisableTableRulesViewModel.Initialize();
            dialog.ShowDialog();
        }

        #endregion

        #region RunForSelectedTableOnlyCommand

        /// <summary>
        /// Requires an open document that has at least one table reference and something to
        /// validate against: a taxonomy reference or at least one custom rule item. Unlike
        /// CanRefreshValidations, this check does not consult the busy state.
        /// </summary>
        private bool CanExecuteRunForSelectedTableOnlyCommand(object parameter)
        {
            return _currentDocumentService.CurrentDocument != null &&
                   !_currentDocumentService.CurrentDocument.TableReferences.IsEmpty() &&
                   (!_currentDocumentService.CurrentDocument.TaxonomyReferences.IsEmpty ||
                    _currentDocumentService.CurrentDocument.CustomValidationRules.Items.Any());
        }


        /// <summary>
        /// The flag is set before refreshing because GetSelectedTable and
        /// ReorderValidationResultsIfNeeded read it during the run. LoadNewValidationResults sets
        /// it back to false afterwards.
        /// </summary>
        private async void ExecuteRunForSelectedTableOnlyCommand(object parameter)
        {
            RunForSelectedTableOnly = true;
            await RefreshValidationsAsync(false);
        }

        #endregion

        #region RefreshValidationsInternalCommand

        /// <summary>
        /// The document needs a taxonomy or custom rules, and a DPM document also needs table
        /// references. For example, a non-DPM document with no table references but one taxonomy
        /// reference can be refreshed, whereas a DPM document with no table references cannot.
        /// </summary>
        private bool CanRefreshValidations()
        {
            bool canValidateDocument = _currentDocumentService.CurrentDocument != null;
            // Returns false while the main busy state is busy. That state is held for the whole of
            // each refresh, so the refresh commands cannot start a second run from the UI.
            if (_busyService.GetBusyState("MainBusyState").IsBusy || !canValidateDocument)
                return false;

            return (!_currentDocumentService.CurrentDocument.IsDPMDocument || !_currentDocumentService.CurrentDocument.TableReferences.IsEmpty()) &&
                   (!_currentDocumentService.CurrentDocument.TaxonomyReferences.IsEmpty ||
                    _currentDocumentService.CurrentDocument.CustomValidationRules.GetValidationRules().Any());
        }

        /// <summary>
        /// Adapts RefreshValidationsAsync to the parameterless delegate the AsyncRelayCommand
        /// needs, fixing the internal or external flag per command.
        /// </summary>
        private async Task DoRefreshValidationsAsync(bool isExternalCall)
        {
            await RefreshValidationsAsync(isExternalCall);
        }

        #endregion

        #region ExportValidationResultsCommand

        /// <summary>
        /// Export needs an open document, a window that is not closing, and at least one result in
        /// the list.
        /// </summary>
        private bool CanExecuteExportValidationResultsCommand(object parameter)
        {
            return !_avm.IsInWindowClosingProcess &&
                   _avm.CurrentDocument != null &&
                   ValidationResults.Any();
        }

        private void ExecuteExportValidationResultsCommand(object parameter)
        {
            // Delegates to the shared export grid dialog command, telling it to export the
            // validation grid.
            _showExportGridDialogCommand.Execute(GridViewExportSource.Validation);
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets the validation results.
        /// </summary>
        public ObservableCollection<IValidationResult> ValidationResults { get; } = new ObservableCollection<IValidationResult>();

        /// <summary>
        /// Gets a value indicating whether the current document is a DPM Type document.
        /// </summary>
        public bool IsDpmDocument => _currentDocumentService.CurrentDocument?.IsDPMDocument ?? false;

        /// <summary>
        /// Gets the selected authority.
        /// </summary>
        /// <value>
        /// The selected authority.
        /// </value>
        public Option<ValidationConfigurationDisplayItem> SelectedAuthority => TryFindAuthority(_currentDocumentService.CurrentDocument);


        /// <summary>
        /// Gets a value indicating whether a individual table or
        /// the document itself is successfully validated against
        /// all applicable rules.
        /// </summary>
        public bool IsDocumentSuccessfullyValidated { get; private set; }

        /// <summary>
        /// Gets or sets the selected result.
        /// </summary>
        /// <value>
        /// The selected result.
        /// </value>
        public ValidationResult SelectedResult
        {
            get => _selectedResult;
            set => SetValue(ref _selectedResult, value);
        }

        /// <summary>
        /// Gets a value indicating whether the document is Fixed Format Type
        /// and is validating against Formula Linkabase.
        /// </summary>
        public bool IsFixedFormatWithFormulaLinkbaseValidation => IsDpmDocument && _isFormulaLinkbaseValidationUsed;

        /// <summary>
        /// True for non-DPM documents once a formula linkbase with content has been loaded; it is
        /// the non-DPM counterpart of IsFixedFormatWithFormulaLinkbaseValidation.
        /// </summary>
        public bool ShouldUseEnrichedTaxonomyMessagesInsteadMessage => !IsDpmDocument && _isFormulaLinkbaseValidationUsed;

        /// <summary>
        /// Gets or sets a value indicating whether the validation result list should be collapsed or displayed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if [should validation result be collapsed]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldValidationResultBeCollapsed
        {
            get => _shouldValidationResultBeCollapsed;
            set => SetValue(ref _shouldValidationResultBeCollapsed, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if blocking errors were found.
        /// </summary>
        public bool AreBlockingErrorsFound
        {
            get => _areBlockingErrorsFound;
            set => SetValue(ref _areBlockingErrorsFound, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if non blocking errors were found.
        /// </summary>
        public bool AreNonBlockingErrorsFound
        {
            get => _areNonBlockingErrorsFound;
            set => SetValue(ref _areNonBlockingErrorsFound, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if any errors were found.
        /// </summary>
        public bool AreErrorsFound
        {
            get => _areErrorsFound;
            set => SetValue(ref _areErrorsFound, value);
        }

        /// <summary>
        /// Gets or sets the validation message.
        /// </summary>
        /// <value>
        /// The validation message.
        /// </value>
        public string ValidationMessage
        {
            get => _validationMessage;
            set => SetValue(ref _validationMessage, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if Validation should be Run only on the selected table.
        /// </summary>
        public bool RunForSelectedTableOnly
        {
            get => _runForSelectedTableOnly;
            set => SetValue(ref _runForSelectedTableOnly, value);
        }

        /// <summary>
        /// Gets a value indicating whether we should display the option "Run For Selected Table Only" in the Ribbon
        /// </summary>
        public bool RunForSelectedTableOnlyVisible => IsDpmDocument;

        /// <summary>
        /// The method that is called when the selected result is changed.
        /// </summary>
        public void SelectedResultChanged()
        {
            // No-op when nothing is selected or when the result has no position in the document to
            // navigate to.
            if (SelectedResult == null || !SelectedResult.CanNavigateToItemPosition)
                return;

            // Highlights the result's anchors in the document without awaiting the locate. A
            // calculation is then selected only when CalculationNodeId holds a value.
            _documentTagAnchorPositionService.SelectAndLocateAsync(SelectedResult.AnchorIds);
            SelectedResult.CalculationNodeId.MatchExec(id => _selectCalculationCommandHandler
                .Execute(new Calculations.Contracts.Commands.SelectCalculationCommand(id)));
        }

        /// <summary>
        /// Refreshes the validation results.
        /// </summary>
        /// <param name="isExternalCall">Indicates whether the refresh is requested from an external source.</param>
        public async Task RefreshValidationsAsync(bool isExternalCall = true)
        {
            // Non-blocking guard: a refresh that arrives while another is running is dropped
            // rather than queued. The semaphore is released on whatever thread the await resumes
            // on, and in finally, so a failed validation does not block every later refresh.
            if (!_lock.Wait(0))
                return;

            // The busy token and the validation run inside this try block, so the semaphore is
            // released whether validation returns or throws.
            try
            {
                // Logs the authority name, which is empty when no authority is resolved for the
                // document.
                _logger.Info("Validations run for '" + GetSelectedAuthorityName() + 
                             "' authority");

                // Temporarily updating the grid view to serve the needed "Validate" functionality
                _eventAggregator.GetEvent<RadGridViewRefreshValidationsEvent>().Publish();

                // Disposing the token ends the busy state even if validation throws. The token's
                // state is passed down so validation progress can update the busy message.
                using (BusyStateToken token = _busyService.GetBusyStateToken("MainBusyState", Resources.ValidationViewModelBeginValidateDocumentBusyMessage))
                {
                    // The order matters: the old results are cleared and the cursor position saved
                    // first, then the document is validated, then the new results are loaded and
                    // the cursor restored.
                    ClearOldValidationResults();
                    var validationResults = await ValidateDocumentAsync(token.State, isExternalCall);
                    LoadNewValidationResults(validationResults);
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        public string GetSelectedAuthorityName()
        {
            // Returns an empty string when TryFindAuthority yields no authority.
            return SelectedAuthority.FastMap(a => a.Name).OrValue(string.Empty);
        }

        /// <summary>
        /// Handles the event requiring that a new document be setup for display.
        /// </summary>
        /// <remarks>
        /// This method is required to the IHandle interface.
        /// </remarks>
        /// <param name="event">The  CurrentDocumentChanged event.</param>
        public void Handle(CurrentDocumentChangedEvent @event)
        {
            // These properties are computed from the current document and have no backing fields,
            // so they must be re-announced for bindings to pick up the new document.
            OnPropertyChanged(nameof(RunForSelectedTableOnlyVisible));
            OnPropertyChanged(nameof(RunForSelectedTableOnly));
            OnPropertyChanged(nameof(IsDpmDocument));
            OnPropertyChanged(nameof(IsFixedFormatWithFormulaLinkbaseValidation));

            // The clear is marshalled to the dispatcher thread, where the collection bound to the
            // grid is updated; the stale results of the previous document are dropped and the list
            // is collapsed.
            Dispatcher.Invoke(() => ValidationResults.Clear());
            ShouldValidationResultBeCollapsed = true;
        }

        public void Handle(CurrentDocumentChangingEvent @event)
        {
            // The list is collapsed as soon as a document change starts, before
            // CurrentDocumentChangedEvent clears the results.
            ShouldValidationResultBeCollapsed = true;
        }

        public void Handle(FormulaLinkbaseValidationsLoadedEvent @event)
        {
            // A null, empty or whitespace SourceXml counts as no formula linkbase in use. The
            // property that depends on this flag is re-announced so the view can react.
            _isFormulaLinkbaseValidationUsed = !string.IsNullOrWhiteSpace(@event.SourceXml);
            OnPropertyChanged(nameof(IsFixedFormatWithFormulaLinkbaseValidation));
        }

        public void Handle(LoadValidationResultsRequestedEvent @event)
        {
            // Results supplied by the event are shown directly, without running validation and
            // without taking the refresh lock.
            LoadNewValidationResults(@event.ValidationResultContainer);
        }

        #region Event Handlers

        private void _cvvm_CustomValidationsLoaded(object parameter, EventArgs e)
        {
            // The scroll happens only for loads that follow a selection made from the validation
            // results; other loads leave the custom validation view's position alone.
            if (_isFromValidationsSelectCustomValidation)
            {
                _cvvm.ScrollToSelectedRow();
                _isFromValidationsSelectCustomValidation = false;
            }
        }

        #endregion

        private Option<ValidationConfigurationDisplayItem> TryFindAuthority(IRatDocument document)
        {
            // Returns no authority when there is no document or when the document's author
            // settings do not require XBRL output.
            if (document == null || !document.AuthorSettings.IsXbrlOutputRequired)
                return Option<ValidationConfigurationDisplayItem>.None();

            string defaultAuthorityId = document.AuthorSettings.DefaultAuthority.Value;

            // Only the authority id is compared against the cache, so a cached item is reused
            // while the default authority is unchanged.
            if (_selectedAuthority.Match(out ValidationConfigurationDisplayItem item) &&
                item.AuthorityId == defaultAuthorityId)
                return _selectedAuthority;

            string defaultJurisdictionId = document.AuthorSettings.DefaultJurisdiction.Value;

            // Looks up the default jurisdiction among the licensed taxonomies and then the default
            // authority within it. If either lookup fails the result is None, and that None is
            // cached; since a None never matches, the next call looks the authority up again.
            _selectedAuthority = _taxonomyLicensingService
                .InitializeLicensedTaxonomies(document.IsDPMDocument)
                .TryFindTaxonomySelectorItemById(defaultJurisdictionId)
                .FastMap(jsi => jsi.TryFindTaxonomySelectorItemById(defaultAuthorityId))
                .FastMap(asi => new ValidationConfigurationDisplayItem(asi.Parent, asi));

            return _selectedAuthority;
        }

        private void ClearOldValidationResults()
        {
            ShouldValidationResultBeCollapsed = true;
            // Runs synchronously at Send priority, so the list is empty and the cursor saved
            // before validation starts. LoadNewValidationResults restores the cursor.
            Dispatcher.Invoke(() =>
            {
                ValidationResults.Clear();
                _avm.IsBackstageOpen = false;
                _avm.SaveCursorPosition();
            }, DispatcherPriority.Send);
        }

        private async Task<ValidationResultContainer> ValidateDocumentAsync(BusyState busyState, bool isExternalCall)
        {
            // If the document is not DPM we need to update the calculations.
            if (!_avm.CurrentDocument.IsDPMDocument)
                _avm.UpdateCalculations(false);

            var sw = Stopwatch.StartNew();
            // GetSelectedTable is evaluated here, before the await, using the
            // RunForSelectedTableOnly value set by the caller.
            var validationResults = await ValidateDocumentAsync(_currentDocumentService.CurrentDocument, GetSelectedTable(), busyState, isExternalCall);
            // True whenever the service returned a value, even if that value contains failed
            // results. Only a None from the service marks the run as unsuccessful.
            IsDocumentSuccessfullyValidated = validationResults.HasValue;
            // A Some result is reordered for display, and a None becomes an empty sequence, so the
            // container built below always has a result list.
            IEnumerable<IValidationResult> reorderedResults = validationResults.MatchResult<IReadOnlyCollection<IValidationResult>, IEnumerable<IValidationResult>>(
                vrs => ReorderValidationResultsIfNeeded(vrs, RunForSelectedTableOnly),
                Enumerable.Empty<IValidationResult>);

            _logger.Info($"ValidateDocumentAsync finished in {sw.Elapsed.TotalSeconds} seconds");

            // The busy message is replaced once validation is done, while the busy token is still
            // held by RefreshValidationsAsync.
            busyState.Message = Resources.ValidationViewModelCompletedValidationBusyMessage;

            if (_avm.CurrentDocument.IsDPMDocument)
            {
                // A DPM document is expected to reference at least one taxonomy, since First
                // throws on an empty sequence; the first taxonomy's id is the one loaded.
                string currentTaxonomyUniqueId = _avm.CurrentDocument.TaxonomyReferences.GetAllTaxonomies().First().UniqueId;
                string defaultAuthorityId = _avm.CurrentDocument.AuthorSettings.DefaultAuthority.Value;
                // Populate dimension metadata in the background.
                _ = _taxonomyService.GetTaxonomy(currentTaxonomyUniqueId, defaultAuthorityId, raiseEventOnLoad: true, clearDPMCache: false);
            }

            // Focus moves to the validation pane only after a successful run, and not while the
            // report pane is active.
            if (IsDocumentSuccessfullyValidated && _avm.ActivePane != PaneType.Report)
            {
                DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.Validation));
            }

            // Passing true makes the runtime collect garbage before it returns the memory total;
            // the total itself is discarded.
            GC.GetTotalMemory(true);

            return new ValidationResultContainer(reorderedResults);
        }

        private async Task<Option<IReadOnlyCollection<IValidationResult>>> ValidateDocumentAsync(IRatDocument document,
            Option<ITableReference> selectedTable, BusyState busyState, bool isExternalCall)
        {
            // Inconsistent duplicate facts are not validated first. Whether passing results are
            // included depends on the run's scope: one application setting applies when a single
            // table is validated, another when the whole report is validated.
            return await _documentValidationService.ValidateDocumentAsync(
                document,
                SelectedAuthority,
                CreateProgress(busyState),
                selectedTable,
                shouldValidateForInconsistentDuplicateFactsFirst: false,
                shouldShowAllValidationResults: selectedTable.HasValue
                    ? MainAppSettings.Current.ShowPassResultsWhenSingleTableIsValidated
                    : MainAppSettings.Current.ShowAllResultsWhenValidatingEntireReport);
        }

        /// <summary>
        /// The sampler receives 500 along with the callback. Each report that reaches the callback
        /// overwrites the busy message with the report's text.
        /// </summary>
        private static SampledProgress<ProgressReportData> CreateProgress(BusyState busyState)
        {
            return new SampledProgress<ProgressReportData>(r =>
            {
                busyState.Message = r.Message;
            }, 500);
        }

        private Option<ITableReference> GetSelectedTable()
        {
            // A table is chosen only for DPM documents with RunForSelectedTableOnly set; every
            // other run validates the whole document.
            if (!_currentDocumentService.CurrentDocument.IsDPMDocument ||
                !RunForSelectedTableOnly)
            {
                return Option<ITableReference>.None();
            }

            // Reads the table selected in the tables document editor, so that editor is expected
            // to have a selected table whenever the flag is set for a DPM document.
            return Option<ITableReference>.Some(_tablesDocumentEditor.SelectedTable.Reference);
        }

        private IEnumerable<IValidationResult> ReorderValidationResultsIfNeeded(IReadOnlyCollection<IValidationResult> validationResults,
            bool wasRunForSelectedTable)
        {
            // Results are returned in the service's order for non-DPM documents and for
            // single-table runs; only whole-report DPM runs are regrouped.
            if (!_currentDocumentService.CurrentDocument.IsDPMDocument | wasRunForSelectedTable)
            {
                return validationResults;
            }

            var nonTableResults = GetNonTableValidationResults(validationResults);
            var failedTableResults = GetFailedTableValidationResults(validationResults);
            var passedTableResults = GetPassedTableValidationResults(validationResults);

            bool showAllResults = MainAppSettings.Current.ShowAllResultsWhenValidatingEntireReport;

            // For example, service results [table pass A, custom fail B, table fail C] become [B,
            // C] when the setting is off, and [B, C, A] when it is on. Each group keeps its
            // original relative order, and passing non-table results stay in the first group.
            return showAllResults
                ? nonTableResults.Concat(failedTableResults).Concat(passedTableResults)
                : nonTableResults.Concat(failedTableResults);
        }

        private IEnumerable<IValidationResult> GetNonTableValidationResults(IEnumerable<IValidationResult> validationResults)
        {
            return validationResults
                .Where(vr => !DoesValidationResultBelongToDpmRuleResults(vr));
        }

        private IEnumerable<IValidationResult> GetFailedTableValidationResults(IEnumerable<IValidationResult> validationResults)
        {
            // Any result type other than Pass counts as failed, so every non-pass result of a
            // table rule lands in this group.
            return validationResults
                .Where(vr => vr.Result != ValidationResultType.Pass && DoesValidationResultBelongToDpmRuleResults(vr));
        }

        private IEnumerable<IValidationResult> GetPassedTableValidationResults(IEnumerable<IValidationResult> validationResults)
        {
            return validationResults
                .Where(vr => vr.Result == ValidationResultType.Pass && DoesValidationResultBelongToDpmRuleResults(vr));
        }

        private bool DoesValidationResultBelongToDpmRuleResults(IValidationResult validationResult)
        {
            // A result counts as a DPM table rule unless its category is one of the named non-DPM
            // categories.
            return !_nonDpmRulesCategories.Contains(validationResult.Category);
        }

        private void LoadNewValidationResults(ValidationResultContainer validationResultContainer)
        {
            // The flag is reset so that the next refresh validates the whole document unless the
            // single-table command sets it again. It is reset here because the flag has already
            // been read during the run.
            RunForSelectedTableOnly = false;

            // The list is replaced on the dispatcher thread, and the cursor position saved by
            // ClearOldValidationResults is then restored.
            Dispatcher.Invoke(() =>
              {
                  ValidationResults.Clear();
                  ValidationResults.AddRange(validationResultContainer.ValidationResults);
                  _avm.RestoreCursorPosition();
              });

            // Error flags and the summary message are computed from the container's counts, not by
            // counting the displayed list.
            GenerateValidationResult(validationResultContainer);

            // The list is expanded only after the results and summary are set, so the view shows
            // the complete state.
            ShouldValidationResultBeCollapsed = false;

            // The grid refresh is raised synchronously at Send priority, after the results
            // collection has been refilled.
            Dispatcher.Invoke(() => RefreshGridView.Raise(this, new EventArgs()), DispatcherPriority.Send);
        }

        private void GenerateValidationResult(ValidationResultContainer validationResultContainer)
        {
            (IReadOnlyCollection<IValidationResult> _,
             int blockingErrorsCount,
             int nonBlockingErrorsCount) = validationResultContainer;

            // The container is deconstructed into its results and two counts. For example, 2
            // blocking and 0 non-blocking errors give AreBlockingErrorsFound true,
            // AreNonBlockingErrorsFound false, AreErrorsFound true, and a message built from the
            // blocking-only format with 2.
            AreBlockingErrorsFound = blockingErrorsCount > 0;
            AreNonBlockingErrorsFound = nonBlockingErrorsCount > 0;
            AreErrorsFound = AreBlockingErrorsFound || AreNonBlockingErrorsFound;

            // When both counts are nonzero, the combined format receives the blocking count first
            // and the non-blocking count second. When both counts are zero, the pass message is
            // used.
            ValidationMessage =
                AreBlockingErrorsFound && AreNonBlockingErrorsFound
                ? string.Format(Resources.ValidationViewModelFailBlockingAndNonBlockingErrorsMessage, blockingErrorsCount, nonBlockingErrorsCount)
                : AreBlockingErrorsFound
                    ? string.Format(Resources.ValidationViewModelFailBlockingErrorsMessage, blockingErrorsCount)
                    : AreNonBlockingErrorsFound
                        ? string.Format(Resources.ValidationViewModelFailNonBlockingErrorsMessage, nonBlockingErrorsCount)
                        : Resources.ValidationViewModelPassMessage;
        }
    }
}
