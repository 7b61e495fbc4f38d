/*
 * Rebuilds the main window's ribbon and panel state whenever the current document changes, and
 * handles the follow-up work that depends on that document. OnCurrentDocumentChanged is the
 * central path. It suspends editor layout and raises IsOpeningFile, clears state left from the
 * previous document, and then either configures mappings, culture formats, period tabs, tagging
 * defaults, adaptors and inline tags for a loaded document, or clears those settings when the
 * document is null. After tables are initialised, CheckForExternalLinks decides whether the user
 * is asked to refresh links. Other handlers forward tag-synchronisation command events, open the
 * adaptor dialog for a single selected anchor, pick a default currency and restart a selection
 * timer on caret changes.
 */
using log4net;
using Unity;
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Common.Helpers;
using Common.Properties;
using Common.ViewModelInfrastructure;
using Data.Events;
using GalveRia.CustomFindAndReplaceDialog;
using GalveRia.DataTagsPanel;
using FixedFormatTables.Contracts;
using Services;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Properties = GalveRia.Properties;
namespace GalveRia
{
    /// <summary>
    /// This is the primary view model for the Ribbon and is the main data context for the main window.
    /// </summary>
    public partial class ApplicationMenuViewModel : ViewModel, IHandles<CurrentDocumentSegmentChangedEvent>, IHandles<DocumentSegments.Contracts.Events.SegmentCreatedAndAddedToHierarchyEvent>, IHandles<AnchorsCollectionChangedEvent>, IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>, IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>, IHandles<CurrentDocumentChangedEvent>, IHandles<ChangeSelectionRequestedEvent>, IHandles<UpdateTagsRequestedEvent>, IHandles<MigrateInitializedTablesRequestedEvent>, IHandles<DocumentTablesInitializedEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>, IDataErrorInfo, IDocumentEditorStateAware, IHandles<DocumentLockChangedEvent>, IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService, IHandles<ActiveTaxonomyChangedEvent>
    {
        #region Private Methods

        /// <summary>
        /// Called with CurrentDocument already switched; it may be null. Each phase is wrapped in a
        /// PerformanceHelper start/stop pair so its cost is logged separately, and the stopwatch
        /// started below times the whole method for the exit log line.
        /// </summary>
        public void OnCurrentDocumentChanged()
        {
            Logger.InfoFormat("ApplicationMenuViewModel.OnCurrentDocumentChanged() - entering method");
            
            var stpWatch = new Stopwatch();
            stpWatch.Start();
            
            OnPropertyChanged(nameof(CustomSecondaryTagsHeader));
            
            // The message panel and the find/replace dialog are cleared before any state for the
            // new document is built, so neither keeps results from the previous document.
            _messagePanel.Clear();

            var customFindReplaceDialog = _container.Resolve<CustomFindReplaceDialog>();
            customFindReplaceDialog.ResetFindDialog();
            if (customFindReplaceDialog.IsOpen)
            {
                customFindReplaceDialog.Close();
            }

            // Collects anchor ids that need a partial tag refresh later in this method; only
            // report variable anchors are added to it.
            var modifiedAnchors = new List<string>();
            
            // Stays true until layout is resumed near the end of the method, so code reading
            // IsOpeningFile sees the whole rebuild as one load.
            IsOpeningFile = true;

            // Paired with ResumeEditorLayout(false) near the end; everything between runs without
            // editor layout passes.
            SuspendEditorLayout();

            var perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Taxonomy properties");
            _taxonomyViewModel.SecondaryTagsListForAutoSelect.Clear();
            _taxonomyViewModel.IsCheckedAutoExpandSecondaryTagsTree = false;
            _taxonomyViewModel.IsCheckedAutoSelectSecondaryTag = false;
            PerformanceHelper.Stop(perfToken, "");

            perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Refresh units");
            // Units are refreshed before the property notifications below, so bound lists read the
            // refreshed values.
            RefreshUnits();
            PerformanceHelper.Stop(perfToken, "");

            perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - OnPropertyChanged a bunch of properties");
            // Inform the UI
            OnPropertyChanged(nameof(Entities));
            OnPropertyChanged(nameof(Periods));
            OnPropertyChanged(nameof(PeriodCategories));
            OnPropertyChanged(nameof(Currencies));
            OnPropertyChanged(nameof(Units));
            RefreshWindowTitle();
            PerformanceHelper.Stop(perfToken, "");

            if (CurrentDocument != null)
            {
                OnPropertyChanged(nameof(IsDPMMode));

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Fix span issues");
                // Assigning each span's FlowDirection to itself leaves the value unchanged but
                // still runs the property setter once for every span in the current segment's
                // content.
                if (CurrentDocument.CurrentSegment.Content != null)
                {
                    // The editor doesn't seem to apply the tags.
                    foreach (var span in CurrentDocument.CurrentSegment.Content.EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Span>())
                    {
                        span.FlowDirection = span.FlowDirection;
                    }
                }
                PerformanceHelper.Stop(perfToken, "");

                // Locked documents keep their connections uninitialised.
                if (!CurrentDocument.IsLocked)
                {
                    // Setup connections in response to a new document being loaded.
                    _dataConnectionsService.InitializeConnections(CurrentDocument);
                }

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Load mappings data");
                _mappingService.LoadMappingTableData(CurrentDocument);
                PerformanceHelper.Stop(perfToken, "");

                // Only connection providers flagged UseMappings can make the mapping panel
                // visible.
                var mappingConnections = _dataService.GetAvailableConnectionProviderInfos(CurrentDocument).Where(pro => pro.UseMappings).ToList();
                if (mappingConnections.Count > 0)
                {
                    var foundConnection = false;
                    foreach (var pro in mappingConnections)
                    {
                        // The panel is shown when any mapping provider supports the type of at
                        // least one of the document's connections. For example, if a mapping
                        // provider supports types X and Y, a document with only a Z connection
                        // keeps the panel hidden, while one with a Y connection shows it.
                        if (CurrentDocument.Connections.Items.Any(conn => pro.GetSupportedConnectionTypes().Contains(conn.ConnectionType)))
                        {
                            foundConnection = true;
                            break;
                        }
                    }

                    MappingPanelHidden = !foundConnection;
                }
                else
                {
                    MappingPanelHidden = true;
                }

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Set document format info");
                // An unknown FormatCulture name makes the CultureInfo constructor throw. Only the
                // number and date formats are copied onto the current thread's UI culture; the
                // culture itself is not replaced.
                var formatCulture = new CultureInfo(CurrentDocument.FormatCulture);
                //https://stackoverflow.com/questions/2299527/how-to-make-datagrid-column-header-display-using-culture-sensitive-case
                Thread.CurrentThread.CurrentUICulture.NumberFormat = formatCulture.NumberFormat;
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat = formatCulture.DateTimeFormat;


                PerformanceHelper.Stop(perfToken, "");

                // DPM documents rebuild table cell data, schema references and table references
                // here. Their report pane is hidden just below.
                if (CurrentDocument.IsDPMDocument)
                {
                    RepopulateTableDataCellsCellData();
                    UpdateTaxonomySchemaReferences();
                    RefreshTableReferences();
                }

                ReportPaneHidden = CurrentDocument.IsDPMDocument;

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Refresh period categories");

                // Get the distinct list of Period Categories and make a page view tab for each category, order descending
                // to make them appear in the correct tabs (e.g. quarterly, then yearly).
                var distinctCategories = CurrentDocument.Periods.Select(period => period.CategoryId).Distinct().ToList().OrderByDescending(p => p).ToList();
                
                PeriodCategories.Clear();
                distinctCategories.ForEach(pc => PeriodCategories.Add(new PeriodCategory { CategoryId = pc }));
                
                // Select the first tab.
                if (PeriodCategories.Count > 0)
                {
                    // With no periods the collection stays empty and no tab is selected.
                    PeriodCategories[0].IsSelected = true;
                }

                PerformanceHelper.Stop(perfToken, "");

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Set tagging defaults");
                // Select default tagging settings
                if (Entities.Count > 0)
                {
                    SelectDefaultEntity();
                }
                if (Periods.Count > 0)
                {
                    // The first period in the list becomes the default; there is no selection rule
                    // like the ones for entity and currency.
                    CurrentPeriod = Periods[0];
                }
                if (Currencies.Count > 0)
                {
                    SelectDefaultCurrency();
                }

                // Tag creation mode needs two things: the application is not in Client mode, and
                // the document's tagging mode is CreateContent.
                IsInTagCreationMode = _applicationModeState.ApplicationMode != ApplicationMode.Client && CurrentDocument.TaggingMode == Data.TaggingMode.CreateContent;

                // Setup the default template folder
                CurrentDocument.AuthorSettings.DefaultTemplateFolder = Settings.Default.DefaultTemplateFolder;

                PerformanceHelper.Stop(perfToken, "");

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Clear contextual tab selection, update available adaptors, update data object readonly status and update tag display colours");
                UpdateTagsUnderCursor();
                UpdateAvailableAdaptors();
                UpdateVisualAnchorReadOnlyMode();
                RefreshTagVisualStyles(false);
                PerformanceHelper.Stop(perfToken, "");

                // Document specific event handlers
                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Attach document specific event handlers");
                // Entity collection changes on the new document are forwarded to
                // OnEntitiesChanged, and its property changes go to
                // _currentDocument_PropertyChanged.
                _currentDocumentService.CurrentDocument.Entities.CollectionChanged +=
                    (a, b) => OnEntitiesChanged();
                _currentDocumentService.CurrentDocument.PropertyChanged += _currentDocument_PropertyChanged;
                PerformanceHelper.Stop(perfToken, "");

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Load report variables");
                // Allow the report variable service to respond to the new document
                _reportVariableService.LoadDocument(CurrentDocument);
                PerformanceHelper.Stop(perfToken, "");

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Enable/disable comments");
                PerformanceHelper.Stop(perfToken, "");

                // Requests focus on the report; in Client mode a later request at the end of the
                // method moves it to the save button.
                DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.Report));

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Set track changes button state");
                IsCheckedTrackChangesButton = CurrentDocument.IsTrackChangesOn;
                PerformanceHelper.Stop(perfToken, "");

                perfToken = PerformanceHelper.Start($"ApplicationMenuViewModel.OnCurrentDocumentChanged() - Add report variable anchors to modified anchors list");
                // Anchors are matched by the ReportVariableDataAdaptor type's full name. Their ids
                // are deduplicated so the partial tag refresh below handles each one once.
                var reportVariableAnchorIds = CurrentDocument.TagAnchors.GetAnchorsByAdaptorType(typeof(Services.ReportVariables.ReportVariableDataAdaptor).FullName).Select(anchor => anchor.Id);
                modifiedAnchors.AddRange(reportVariableAnchorIds);
                modifiedAnchors = modifiedAnchors.Distinct().ToList();
                PerformanceHelper.Stop(perfToken, "");
                
                OnPropertyChanged(nameof(SourceDataScales));
                OnPropertyChanged(nameof(DestinationScales));
            }
            else
            {
                // Passing null lets the mapping service drop the previous document's mapping data.
                _mappingService.LoadMappingTableData(null);
                ReportPaneHidden = false;

                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Clear settings for NULL document");
                // With no document, every taxonomy node's usage indicator goes back to NotSet and
                // all current tagging selections are cleared.
                UpdateAllNodesUsageIndicator(TaxonomyData.Enums.TagUsageIndicator.NotSet);
                PeriodCategories.Clear();
                CurrentEntity = null;
                CurrentPeriod = null;
                CurrentCurrency = null;
                MappingPanelHidden = true;
                // Allow the report variable service to respond to the new document
                _reportVariableService.LoadDocument(CurrentDocument);

                IsCheckedTrackChangesButton = false;

                PerformanceHelper.Stop(perfToken, "");
            }

            // Refresh the taxonomy pane. 
            perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Refresh hypercubes");
            // Runs for both null and loaded documents, so the taxonomy pane always reflects the
            // change.
            _taxonomyViewModel.RefreshDisplayedHypercubes();
            _taxonomyViewModel.ForceCurrentDocumentIsChanged();
            PerformanceHelper.Stop(perfToken, "");

            // Ensure the Command.CanExecute is evaluated
            perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Re-evaluate Command.CanExecute()");
            // Runs synchronously on the dispatcher, so every command's CanExecute is re-queried
            // for the new document before the method continues.
            Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
            PerformanceHelper.Stop(perfToken, "");

            // Anchor positions are recalculated only for non-DPM documents that have new segment
            // content.
            if (CurrentDocument != null && CurrentDocument.CurrentSegment.NewContent != null)
            {
                if (!CurrentDocument.IsDPMDocument)
                {
                    _anchorPositionService.UpdateAnchorPositions(CurrentDocument);
                }
            }

            // Inline tags are refreshed only for non-DPM documents. The whole set is refreshed
            // when the document requests it on load; otherwise only the collected modified anchors
            // are refreshed, and nothing is done when that list is empty.
            if (CurrentDocument != null && !CurrentDocument.IsDPMDocument)
            {
                perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Update inline tags");
                // If the taxonomy or document is new OR the data bound tags have changed then force refresh all the tags.
                if (((CurrentDocument?.AuthorSettings != null) && CurrentDocument.RequiresAllInlineTagsUpdateOnLoad) 
                    || CurrentDocument != null && CurrentDocument.IsDPMDocument)
                {
                    UpdateVisualAnchorReadOnlyMode();
                    UpdateInlineTags(false);
                    RefreshTagVisualStyles(false);
                }
                else
                {
                    if (CurrentDocument != null && modifiedAnchors.Count > 0)
                    {
                        UpdateVisualAnchorReadOnlyMode(modifiedAnchors);
                        
                        UpdateInlineTagsInternal(modifiedAnchors, false, true);

                        RefreshTagVisualStylesInternal(modifiedAnchors);
                    }
                }

                // The logged count is the size of the modified anchor list, including when a full
                // refresh ran instead.
                PerformanceHelper.Stop(perfToken, $" : {modifiedAnchors.Count} annotations");
            }

            OnPropertyChanged(nameof(IsDPMMode));

            if (CurrentDocument == null)
            {
                // With no document, the taxonomy service loads an empty list, and the active
                // taxonomy is announced as null.
                _taxonomyService.LoadTaxonomies(new List<Data.Interfaces.ITaxonomyIdentifier>(), true);
                DomainEvents.Raise(new ActiveTaxonomyChangedEvent(null, false));
            }

            ShouldHideAutoTagPane = true;

            perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Turn on RichTextBox layout updating");

            // IsOpeningFile is cleared before layout resumes, so work triggered by the resumed
            // layout sees the load as finished.
            IsOpeningFile = false;
            
            ResumeEditorLayout(false);

            PerformanceHelper.Stop(perfToken, "");

            perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Reset scroll position");

            if (CurrentDocument != null)
            {
                ViewBookmarkEnabled = true;

                // Resetting the editor state happens only after layout has resumed, so it works on
                // the laid-out document.
                ResetEditorState();
            }

            PerformanceHelper.Stop(perfToken, "");

            if (CurrentDocument != null)
            {
                // Every anchor in the document is refreshed once layout is running again, with
                // flag values that differ from the partial refresh earlier.
                UpdateInlineTagsInternal(CurrentDocument.TagAnchors.GetAllAnchorIds(), false, false);
            }

            OnPropertyChanged(nameof(ShouldShowFormattingSymbols));
            OnPropertyChanged(nameof(IsBasedOnTemplate));
            OnPropertyChanged(nameof(IsEnabledRefreshLinksButton));

            // Pane pinning depends on IsDPMMode and the outline panel state, which are both
            // settled by this point.
            UpdatePanesState();

            if (_applicationModeState.ApplicationMode == ApplicationMode.Client)
            {
                DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.ButtonSave));
            }

            stpWatch.Stop();

            Logger.InfoFormat("ApplicationMenuViewModel.OnCurrentDocumentChanged() - exiting method : Total time : {0}ms", stpWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Locked or absent documents are never checked. Templates are never prompted, and
        /// CheckForExternalLinks runs only for other document types. The performance label reuses
        /// the OnCurrentDocumentChanged name.
        /// </summary>
        public void Handle(DocumentTablesInitializedEvent @event)
        {
            if (CurrentDocument == null || CurrentDocument.IsLocked)
            {
                return;
            }

            var perfToken = PerformanceHelper.Start("ApplicationMenuViewModel.OnCurrentDocumentChanged() - Check and run refresh links");
            if (CurrentDocument.Type != Data.DocumentType.Template && CheckForExternalLinks())
            {
                ShowRefreshLinkQuestion();
                // Pumps the UI after the question so the dialog and any refresh it triggered are
                // processed before the handler returns.
                ForceUIPump();
            }
            PerformanceHelper.Stop(perfToken, "");
        }

        /// <summary>
        /// Builds the prompt from two resource strings separated by a blank line. Only a Yes answer
        /// runs RefreshLinksCommand, with a null parameter.
        /// </summary>
        public void ShowRefreshLinkQuestion()
        {
            var message = new StringBuilder();

            message.AppendLine(Properties.Resources.ApplicationMenuViewModelOnCurrentDocumentChangedExternalLinksPresentMessage1);
            message.AppendLine();
            message.Append(Properties.Resources.ApplicationMenuViewModelOnCurrentDocumentChangedExternalLinksPresentMessage2);

            if (_messageService.ShowQuestion(message.ToString(), Properties.Resources.ApplicationMenuViewModelDocumentContainsExternalLinksCaption) == MessageBoxResult.Yes)
            {
                RefreshLinksCommand.Execute(null);
            }
        }

        public void Handle(CommandThatRequiresTagsSynchronizationExecutingEvent @event)
        {
            HandleCommandExecutingEvent(@event.CommandName);
        }

        public void Handle(CommandThatRequiresTagsSynchronizationExecutedEvent @event)
        {
            // Each value falls back to the current document service separately. The right side of
            // ?? is evaluated only when the event field is null, so an event that carries all
            // three values never touches the service.
            var currentDocument = @event.Document ?? _currentDocumentService.CurrentDocument;
            var documentContent = @event.DocumentContent ?? _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            var segmentId = @event.SegmentId ?? _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId;

            HandleCommandExecutedEvent(currentDocument, documentContent, segmentId);
        }

        /// <summary>
        /// The data tags panel is pinned only for a loaded non-DPM document, and the outline
        /// panel's pinned state mirrors whether it is enabled.
        /// </summary>
        private void UpdatePanesState()
        {
            OnPropertyChanged(nameof(IsDPMMode));

            var dataTagsPanel = _container.Resolve<DataTagsPanelViewModel>();
            _taxonomyViewModel.RefreshTaxonomyPanelsState();
            OnPropertyChanged(nameof(IsDocumentSegmentsOutlinePanelEnabled));

            dataTagsPanel.DataTagsIsPinned = CurrentDocument != null && !CurrentDocument.IsDPMDocument;
            IsDocumentSegmentsOutlinePanelPinned = IsDocumentSegmentsOutlinePanelEnabled;
        }

        internal void UpdateAvailableAdaptors()
        {
            // A new collection replaces the old one on each call, so the property change must be
            // raised for bindings to pick up the new instance.
            AvailableAdaptors = new ObservableCollection<Data.DataAdaptorInfo>(_dataService.GetAvailableAdaptors(CurrentDocument));
            // The value editor's adaptor list is bound to the property, not to the first collection.
            OnPropertyChanged(nameof(AvailableAdaptors));
        }

        public void UpdateAllNodesUsageIndicator(TaxonomyData.Enums.TagUsageIndicator tagUsageIndicator)
        {
            _taxonomyViewModel.UpdateAllUsageIndicator(tagUsageIndicator);
        }

        #endregion

        #region Custom Events

        /// <summary>
        /// Treats the old adaptor type as an empty string.
        /// </summary>
        public void SetDataAdaptorDetails(string newAdaptorType)
        {
            SetDataAdaptorDetails(newAdaptorType, string.Empty);
        }

        /// <summary>
        /// Raised by the adaptor view model when its dialog opens; it ends the busy indicator
        /// started in SetDataAdaptorDetails.
        /// </summary>
        public void _dataAdaptorViewModel_DialogIsNowOpen(object parameter, EventArgs e)
        {
            EndUILevelBusyIndicator();
        }

        public void SetDataAdaptorDetails(string newAdaptorType, string oldAdaptorType)
        {
            // During window closing the method returns before any busy indicator is started, so
            // there is nothing left to end.
            if (IsInWindowClosingProcess)
            {
                return;
            }

            StartUILevelBusyIndicator(Properties.Resources.ApplicationMenuViewModelPleaseWaitBusyMessage);

            EnsureTablesDocumentEditorViewModelNotNull();

            // Collects the tag anchor ids from bookmarks in every selection range. Distinct makes
            // an anchor that spans several ranges count once.
            var selectedAnchorIds = NewEditor.Document.Selections
                .SelectMany(range => NewEditor.Document.Bookmarks.Get(range))
                .Where(bookmark => BookmarkEx.IsAnchorBookmark(bookmark))
                .Select(bookmark => BookmarkEx.GetTagAnchorId(bookmark))
                .Distinct()
                .ToList();

            // A selection over the limit is treated as empty. For example, with a limit of 5 and 7
            // anchors selected, the list becomes empty and the warning branch runs.
            selectedAnchorIds = selectedAnchorIds.Count <= MainAppSettings.Current.TagSelectionLimit ? selectedAnchorIds : new List<string>();

            // Exactly one anchor is required; zero, several, or an over-limit selection all end
            // the busy indicator and show the nested-tags warning.
            if (selectedAnchorIds.Count == 1)
            {
                if (_dataAdaptorViewModel != null)
                {
                    _dataAdaptorViewModel.DialogIsNowOpen += _dataAdaptorViewModel_DialogIsNowOpen;
                }
                // The delegate's BeginInvoke runs BeginOpenningDialog asynchronously with both
                // adaptor types, and EndOpenDialog is its completion callback. The busy indicator
                // stays up until DialogIsNowOpen fires.
                new DialogOpenner(BeginOpenningDialog).BeginInvoke(newAdaptorType, oldAdaptorType, EndOpenDialog, null);
            }
            else
            {
                EndUILevelBusyIndicator();
                _messageService.ShowWarning(Properties.Resources.ApplicationMenuViewModelNestedTagsCannotChangeAdaptorChangedMessage);
            }
        }

        /// <summary>
        /// Returns the field's list itself, so callers and this class share the same instance.
        /// </summary>
        public List<string> GetDataTagAnchors()
        {
            return _dataTagAnchors;
        }

        /// <summary>
        /// The result starts as true for a document based on a template with a non-blank reference
        /// path. Later checks can only set it to true, never back to false.
        /// </summary>
        internal bool CheckForExternalLinks()
        {
            Logger.DebugFormat("Entering CheckForExternalLinks()");
            var returnValue = CurrentDocument.IsBasedOnTemplate && !string.IsNullOrWhiteSpace(CurrentDocument.TemplateReferencePath);

            // Iterate through all distinct AdaptorType in TagAnchors
            var distinctTagType = CurrentDocument.TagAnchors.Items
                .Where(tag => tag.Data.AdaptorType != typeof(ManualDataAdaptor).FullName && tag.Data.AdaptorType != typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName)
                .Select(tag => tag.Data.AdaptorType)
                .DefaultIfEmpty("")
                .Distinct().ToList();

            distinctTagType.ForEach(dataObjType =>
            {
                if (string.IsNullOrWhiteSpace(dataObjType))
                {
                    return;
                }

                // An adaptor type counts when its details report SupportsRefreshLinks.
                if (_dataService.GetAdaptorDetails(dataObjType).SupportsRefreshLinks)
                {
                    returnValue = true;
                }
            });

            // Check for data cell with connections
            if (CurrentDocument.IsDPMDocument && !returnValue)
            {
                if (IsAnyTableAssociatedWithAnyConnection())
                {
                    returnValue = true; ;
                }
            }

            Logger.DebugFormat("Exiting CheckForExternalLinks()");
            return returnValue;
        }

        private bool IsAnyTableAssociatedWithAnyConnection()
        {
            // True when at least one table reference has a non-blank ConnectionId.
            return CurrentDocument.TableReferences.GetAllTableReferences().Any(reference => !string.IsNullOrWhiteSpace(reference.ConnectionId));
        }

        /// <summary>
        /// Returns false for a null or empty table list. The adaptor check over the tables' cells
        /// runs only when _tdevm.SelectedTable is set, while the connection check runs whenever
        /// tables are given.
        /// </summary>
        internal bool CheckForExternalLinksForSelectedTablesOnly(IReadOnlyList<Data.Interfaces.ITableEditor> tables)
        {
            Logger.DebugFormat("Entering CheckForExternalLinksInCurrentTableOnly()");

            bool returnValue = false;

            if (tables != null && tables.Any())
            {
                List<Data.Interfaces.ITableDataCellItem> allCells = tables.SelectMany(table => table.Cells).ToList();

                // Check for marked as manual
                // Iterate through all distinct AdaptorType in TagAnchors
                if (_tdevm.SelectedTable != null)
                {
                    // Same filtering as CheckForExternalLinks, but blank entries are removed in
                    // the query instead of inside the loop.
                    var distinctTagType =
                        allCells
                        .Where(cell => cell.Anchor.Data.AdaptorType != typeof(ManualDataAdaptor).FullName && cell.Anchor.Data.AdaptorType != typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName)
                        .Select(cell => cell.Anchor.Data.AdaptorType)
                        .DefaultIfEmpty("")
                        .Distinct().
                        Where(t => !string.IsNullOrEmpty(t));

                    foreach (var dataObjType in distinctTagType)
                    {
                        if (_dataService.GetAdaptorDetails(dataObjType).SupportsRefreshLinks)
                        {
                            returnValue = true;
                        }
                    }
                }

                // Check for connectivity
                if (tables.Any(table => !string.IsNullOrEmpty(table.Reference.ConnectionId)))
                {
                    // Choice to run refresh link
                    returnValue = true;
                }
            }

            Logger.DebugFormat("Exiting CheckForExternalLinksInCurrentTableOnly()");
            return returnValue;
        }

        public void SelectDefaultCurrency()
        {
            // If we already have a currency unit setting and it's not changing then just leave it.
            if (CurrentCurrency?.Numerator.Value == CurrentDocument.AuthorSettings.DefaultCurrencyUnit)
            {
                return;
            }

            // Select the simple unit.
            CurrentCurrency = FindSimpleUnit(Units, CurrentDocument.AuthorSettings.DefaultCurrencyUnit);
            CurrentCurrency.Numerator.InActiveList = true;
            var sharesUnit = FindSharesUnit();
            // Tries to add the currency/shares complex unit to the view model's Units and to the
            // document's Units separately.
            TryAddComplexUnit(Units, CurrentCurrency.Numerator, sharesUnit.Numerator);
            TryAddComplexUnit(CurrentDocument.Units, CurrentCurrency.Numerator, sharesUnit.Numerator);
        }

        /// <summary>
        /// Selection changes are ignored while a rich text box command is executing. Otherwise the
        /// selection is validated on every change.
        /// </summary>
        internal void Selection_SelectionChanged(object sender, EventArgs e)
        {
            if (!RichTextBoxCommandExecuting)
            {
                EnsureValidSelection();

                if (!SelectionMonitoringSuspended)
                {
                    // Stopping and then starting _selectionTimer restarts its countdown, so a
                    // burst of selection changes keeps pushing the timed work back until the
                    // selection settles.
                    _selectionTimer.Stop();
                    _selectionTimer.Start();
                }
            }
        }

        /// <summary>
        /// When true, selection changes are still validated, but the timer is not restarted.
        /// </summary>
        public bool SelectionMonitoringSuspended { get; set; }

        #endregion
    }
}
