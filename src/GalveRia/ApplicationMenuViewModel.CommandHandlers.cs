/*
 * Provides the ribbon and backstage commands of the application menu view model and the handlers
 * behind them. Many command properties resolve a fresh lookup from the Unity container on every
 * read, so instance lifetime follows the container's registration. The handlers copy selected tags
 * to the clipboard, search the taxonomy, open templates, help files and support links, change the
 * licence, accept or cancel hypercube edits, exit, and refresh links. The three refresh-links
 * handlers share one guard order: skip while the window is closing, warn on a locked report, then
 * check for a Full licence. Each then sets IsRefreshLinksInProgress, clears any selection, updates
 * tags under the cursor, checks for external links, and clears the flag.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.RichEdit;
using log4net;
using Unity;
using Common;
using Common.Enums;
using Common.CustomConfiguration;
using Common.Events;
using Common.Extensions;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using FixedFormatTables.Contracts;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Export.Contracts.Commands;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using GalveRia.Commands;
using GalveRia.Commands.Export;
using GalveRia.DataTagsPanel;
using GalveRia.GetSelectedDPMTables;
using RefreshLinks;
using GalveRia.TaggingInfrastructure;
using GalveRia.ViewModelInfrastructure;


namespace GalveRia
{
    public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo, IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService,
                                            IHandles<CurrentDocumentSegmentChangedEvent>, 
                                            IHandles<DocumentSegments.Contracts.Events.SegmentCreatedAndAddedToHierarchyEvent>,
                                            IHandles<AnchorsCollectionChangedEvent>,
                                            IHandles<TagsCollectionChangedEvent>,
                                            IHandles<BackstageStatusChangeRequestedEvent>,
                                            IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>,
                                            IHandles<CurrentDocumentChangedEvent>, 
                                            IHandles<Services.Presentation.Contracts.Events.ChangeSelectionRequestedEvent>,
                                            IHandles<Services.Presentation.Contracts.Events.UpdateTagsRequestedEvent>,
                                            IHandles<MigrateInitializedTablesRequestedEvent>,
                                            IHandles<DocumentTablesInitializedEvent>, 
                                            IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>,
                                            IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>,
                                            IHandles<DocumentLockChangedEvent>,
                                            IHandles<ActiveTaxonomyChangedEvent>, 
                                            IDocumentEditorStateAware
    {
        // Each read calls Resolve, so bindings get whatever instance the container's registration
        // for the export interface supplies at that moment.
        public ICommand ExportToXHtmlCommand => _container.Resolve<IExportToXHtmlCommand>();
        public ICommand ExportToXbrlCommand => _container.Resolve<IExportToXbrlCommand>();
        public ICommand ExportToInlineXbrlCommand => _container.Resolve<IExportToInlineXbrlCommand>();

        public ICommand FieldBasedTOCCommand { get; }

        // The factory is invoked on every read; false asks for a direct print, and the preview
        // property below passes true for the same command type.
        public ICommand PrintDocumentCommand => _printDocumentCommandFactory(false);
        public ICommand PrintPreviewDocumentCommand => _printDocumentCommandFactory(true);

        // Context, unit, organisation and wizard commands are all container lookups made per
        // property read, like the export commands above.
        public ICommand PeriodContextCommand => _container.Resolve<PeriodContextCommand>();
        public ICommand CurrencyUnitsCommand => _container.Resolve<CurrencyUnitsCommand>();
        public ICommand OtherUnitsCommand => _container.Resolve<OtherUnitsCommand>();
        public ICommand EntityContextCommand => _container.Resolve<EntityContextCommand>();
        public ICommand ShowOrganisationsDialogCommand => _container.Resolve<ShowOrganisationsDialogCommand>();
        public ICommand ShowReportingTypesDialogCommand => _container.Resolve<ShowReportingTypesDialogCommand>();
        public ICommand ShowAdvanceOrRevertReportDialogCommand => _container.Resolve<ShowAdvanceOrRevertReportDialogCommand>();
        public ICommand OpenNewDocumentWizardCommand => _container.Resolve<OpenNewDocumentWizardCommand>();
        public ICommand OptionsCommand => _container.Resolve<IOpenOptionsDialogCommand>();

        public ICommand UpdateCalculationsCommand { get; private set; }

        #region CustomContextualCommands

        public ICommand ShowAutoTagPaneCommand { get; private set; }
        public ICommand AddReportLabelsContextMenuCommand { get; private set; }
        // The setter raises a change notification so that bound ribbon controls pick up a
        // replacement command object.
        public ApplyBorderCommand ApplyBorderCommand
        {
            get { return _applyBorderCommand; }
            set
            {
                _applyBorderCommand = value;
                OnPropertyChanged("ApplyBorderCommand");
            }
        }

        public RatChangeParagraphBackgroundColorCommand RatChangeParagraphBackgroundColorCommand
        {
            get { return _ratChangeParagraphBackgroundColorCommand; }
            set
            {
                _ratChangeParagraphBackgroundColorCommand = value;
                OnPropertyChanged("RatChangeParagraphBackgroundColorCommand");
            }
        }

        // The setter stores the value through an explicit cast, so assigning any ICommand other
        // than the wrapped margins command throws InvalidCastException; null passes through.
        public ICommand ChangePageMarginsTypeCommand
        {
            get { return _changePageMarginsTypeCommand; }
            set
            {
                _changePageMarginsTypeCommand = (RichTextBoxCommandWrapper<Telerik.Windows.Documents.RichTextBoxCommands.ChangePageMarginsTypeCommand>)value;
                OnPropertyChanged("ChangePageMarginsTypeCommand");
            }
        }

        // Review, roll-forward, import, clear, migration and entity commands below are also
        // resolved from the container on each read.
        public ICommand RunReviewReportCommand => _container.Resolve<GenerateReviewReportCommand>();

        public ICommand RollForwardCommand => _container.Resolve<RollForwardCommand>();
        public ICommand ApplyTableRowFormattingCommand => _container.Resolve<ApplyTableRowFormattingCommand>();

        public ICommand ImportValuesCommand => _container.Resolve<ImportValuesCommand>();
        public ICommand ClearValuesCommand => _container.Resolve<ClearValuesCommand>();
        public ICommand MigrateConnectionsAndMappingsCommand => _container.Resolve<MigrateConnectionsAndMappingsCommand>();
        public ICommand MigrateInitializedTablesCommand => _container.Resolve<MigrateInitializedTablesCommand>();
        public ICommand ShowMaintainEntitiesDialogCommand => _container.Resolve<ShowMaintainEntitiesDialogCommand>();
        public IAlignOnDecimalsCommand AlignOnDecimalsCommand { get; }
        public IRemoveAlignOnDecimalsCommand RemoveAlignOnDecimalsCommand { get; }

        public ICommand SetRollForwardRelationshipCommand { get; }

        public ICommand LoadTaxonomyPackageCommand { get; }

        public ICommand AddReportLabelsCommand { get; }
        #endregion

        // Expects CurrentDocument to be set, since it is dereferenced without a null check. DPM
        // documents keep their selection in table cells, while other documents keep it in segment
        // content, so the matching clear method is chosen.
        internal void ClearAnySelection()
        {
            if (CurrentDocument.IsDPMDocument)
            {
                ClearTableCellSelection();
            }
            else
            {
                ClearSegmentContentSelection();
            }
        }

        #region ContextualCommands
        // Enabled only when at least one contextual tag is selected; a null collection disables
        // the command.
        public bool CanExecuteCopyLabelXBRLMenuCommand(object parameter)
        {
            return ContextualSelectedTags != null && ContextualSelectedTags.Count > 0;
        }

        public void ExecuteCopyLabelXBRLMenuCommand(object parameter)
        {
            Logger.InfoFormat("Copy XBRL tag label from XBRL tab grid.");
            // Each tag's display value is appended with a trailing newline, so two tags A and B
            // produce "A\nB\n".
            var valueToCopy = string.Empty;
            ContextualSelectedTags.ToList()
                .ForEach(tag => valueToCopy += $"{TaggingHelper.GetPrimaryTagDisplayValue(tag, _taxonomyService)}\n");

            // Clipboard access can fail while another process holds the clipboard; the failure is
            // logged and the user sees an error message.
            try
            {
                Clipboard.SetText(valueToCopy);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("An exception during setting the text to the clipboard : {0}", ex));
                _messageService.ShowError(Properties.Resources.TagsPaneViewModelExecuteCopyPrimaryAndSecondaryTagsCommandLockedClipboardException);
            }
        }

        // Joins element names with "\n" and no trailing newline, so tags A and B give "A\nB",
        // unlike the label copy above.
        void DoCopyIdXbrlTag(object parameter)
        {
            Logger.InfoFormat("Copy XBRL tag Ids from XBRL tab grid.");
            var valueToCopy = string.Join("\n", ContextualSelectedTags.Select(t => t.ElementName));

            // Unlike the label copy, a clipboard failure here is only logged, and no message is
            // shown.
            try
            {
                Clipboard.SetText(valueToCopy);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("An error occurred when setting contextual tag names to clipboard: {0}", ex));
            }
        }

        bool CanCopyIdXbrlTag(object parameter)
        {
            return ContextualSelectedTags != null && ContextualSelectedTags.Count > 0;
        }

        // Requires a non-DPM document and exactly one contextual tag, because the search below
        // looks for a single element name.
        public bool CanExecuteFindInTaxonomyXBRLMenuCommand(object parameter)
        {
            return CurrentDocument != null && !CurrentDocument.IsDPMDocument && ContextualSelectedTags != null && ContextualSelectedTags.Count == 1 && ContextualSelectedTag != null;
        }

        public void ExecuteFindInTaxonomyXBRLMenuCommand(object parameter)
        {
            var tag = ContextualSelectedTag.ElementName;
            Logger.InfoFormat("Find tag in taxonomy : {0}", tag);
            // Focus is moved to the taxonomy tags viewer before the search text is set, so the
            // search and navigation run in that viewer.
            DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.TaxonomyPrimaryTagsViewer));
            // Wrapping the name in double quotes gives the viewer a quoted search term, for
            // example "Revenue" with the quotes included.
            _taxonomyViewModel.SearchText = $"\"{tag}\"";
            // Invoke at Send priority runs synchronously on the UI thread ahead of queued work.
            // The search is applied before moving down to the first match, and the move is
            // attempted only if the navigation command allows it.
            Dispatcher.Invoke(() =>
            {
                _taxonomyViewModel.SetSearchTextInTaxonomyViewer();
                if (_taxonomyViewModel.NavigateDownCommand.CanExecute(true))
                    _taxonomyViewModel.NavigateDownCommand.Execute(true);
            }, System.Windows.Threading.DispatcherPriority.Send);
        }

        private bool CanExecuteEditTemplateCommand(object parameter)
        {
            return true;
        }

        // Expects a NewDocumentWizardParameter. The template path is Folder joined with
        // Description plus ".rapt", so folder "Templates" and description "Annual" give
        // "Templates\Annual.rapt".
        private void ExecuteEditTemplateCommand(object parameter)
        {
            var param = parameter as NewDocumentWizardParameter;
            var file = Path.Combine(param.Folder, param.Description + ".rapt");
            Logger.InfoFormat("Edit template : {0}", file);
            // With no document open, the template is loaded into this window. Otherwise the path
            // is handed to Process.Start so the open document is left in place.
            if (CurrentDocument == null)
            {
                OpenFileCommand.Execute(file);
            }
            else
            {
                System.Diagnostics.Process.Start(file);
            }
            // The backstage view is closed in both branches.
            IsBackstageOpen = false;
        }

        private bool CanExecuteShowTemplateInFolderCommand(object parameter)
        {
            return true;
        }

        // Expects a NewDocumentWizardParameter whose Folder is opened in Explorer when it exists.
        private void ExecuteShowTemplateInFolderCommand(object parameter)
        {
            Logger.InfoFormat("Show template in folder.");
            var folder = (parameter as NewDocumentWizardParameter).Folder;
            if (Directory.Exists(folder))
            {
                Process.Start("explorer.exe", folder);
            }
            else
            {
                // For a missing folder, the nearest existing ancestor is found, the user is told
                // the folder is unavailable, and that ancestor is opened if one was found.
                folder  = FindValidAvailableLocation(folder);

                _messageService.ShowError(Properties.Resources.ApplicationMenuViewModelExecuteShowTemplateInFolderCommandMessage);

                if (!string.IsNullOrEmpty(folder))
                {
                    Process.Start("explorer.exe", folder);
                }
            }
        }

        // Starts from the parent of the given path and walks upward until a directory exists or no
        // parent remains. For "A\B\C" where only "A" exists, the parent "A\B" is missing, so the
        // method recurses on "A\B" and returns "A". A root path yields null and a bare relative
        // name yields an empty string, which the caller treats as nothing to open.
        private string FindValidAvailableLocation(string folderToOpen)
        {
            var baseFolder = Path.GetDirectoryName(folderToOpen);
            if(!string.IsNullOrEmpty(baseFolder) && !Directory.Exists(baseFolder))
            {
                baseFolder = FindValidAvailableLocation(baseFolder);
            }
            return baseFolder;
        }

        private void ExecuteLaunchPortalCommand(object parameter)
        {
            Logger.InfoFormat("Launch helpdesk portal.");
            // The parameter's string form is passed straight to Process.Start; any exception from
            // launching is logged and not shown to the user.
            var url = parameter.ToString();
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Exception thrown : {0}",ex);
            }
        }

        private void ExecuteLaunchEmailCommand(object parameter)
        {
            Logger.InfoFormat("Launch email client.");
            // The parameter is used as the address as given, while the subject is escaped. For
            // example, spaces in the subject become %20 so the mailto URI stays well formed.
            var url = String.Format("mailto:{0}?subject={1}", parameter, Uri.EscapeDataString("GalveRia Support Request"));
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Exception thrown : {0}",ex);
            }
        }

        private void ExecuteLaunchUserGuideCommand(object parameter)
        {
            Logger.InfoFormat("Launch free format user guide.");
            // Help files are located relative to the application's base directory, not the current
            // working directory.
            var appDir = AppDomain.CurrentDomain.BaseDirectory;
            var url = System.IO.Path.Combine(appDir, @"Help\rauth_user.xps");
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Exception thrown : {0}", ex);
            }
        }

        // Same launch pattern as the user guide: the path is built under the Help folder of the
        // base directory, and a failure is only logged.
        private void ExecuteLaunchQuickStartGuide(object parameter)
        {
            Logger.InfoFormat("Launch free format quickstart guide.");            
            var appDir = AppDomain.CurrentDomain.BaseDirectory;
            var url = System.IO.Path.Combine(appDir, @"Help\QuickStart.xps");
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Exception thrown : {0}", ex);
            }
        }
        // Enabled only when the application licence settings allow a user licence.
        public bool CanExecuteChangeLicenseCommand(object parameter)
        {
            return CustomApplicationSettings.ApplicationLicense.UseUserLicense;
        }

        void ExecuteChangeLicenseCommand(object parameter)
        {
            // Ignored while the main window is closing, so no dialog opens during shutdown.
            if (IsInWindowClosingProcess)
            {
                return;
            }

            Logger.InfoFormat("Change license.");

            // The licence may only change with no document open. After the dialog closes, the
            // notifications make bindings re-read licence details and whether taxonomy selection
            // is available.
            if (CurrentDocument == null)
            {
                _licenseService.ShowLicenseDialog();
                OnPropertyChanged("LicenseDetails");
                OnPropertyChanged("IsSelectTaxonomyButtonsAvailable");
                OnPropertyChanged("SelectTaxonomyBtnEnabled");
            }
            else
            {
                Logger.Info("Show 'Close Document before Changing License' Dialog");
                var dialogParameters = new Telerik.Windows.Controls.DialogParameters
                {
                    Owner = (ContentControl)Application.Current.MainWindow,
                    DialogStartupLocation = WindowStartupLocation.CenterScreen,
                    Content = new TextBlock
                    {
                        Text =  GalveRia.Properties.Resources.ChangeLicenseWhenDocumentOpenMessage,
                        TextWrapping = TextWrapping.Wrap,
                        Width = 350
                    },
                    Header = "GalveRia",
                };

                // With a document open, a modal alert centred on the main window asks the user to
                // close the document first, and the licence is not touched.
                Telerik.Windows.Controls.RadWindow.Alert(dialogParameters);
            }
        }

        // With no hypercubes loaded the command stays enabled. Otherwise at least one complete
        // hypercube must be found, which the helper signals by returning non-null.
        public bool CanExecuteAcceptHypercubeChanges(object parameter)
        {
            var result = true;
            if(ContextualSelectedTagHypercubes != null)
            {
                result = TaggingHelper.ValidateMinimumOneCompleteHypercube(ContextualSelectedTagHypercubes) != null;
            }
            return result;
        }

        public void ExecuteAcceptHypercubeChanges(object parameter)
        {
            Logger.Info("Accept hypercubes changes in XBRL tab.");
            // The document is marked dirty before the changes are applied, so the edit counts as
            // unsaved. The secondary tags split button is then allowed to close and is closed.
            CurrentDocument.IsDirty = true;
            ApplyContextualSelectedTagHypercubes();
            KeepOpenSecondarySplitButton = false;
            IsApplicationMenuSecondaryTagsSplitButtonOpen = false;
        }

        public bool CanExecuteCancelHypercubeChanges(object parameter)
        {
            return true;
        }

        public void ExecuteCancelHypercubeChanges(object parameter)
        {
            Logger.InfoFormat("Cancel hypercube change from XBRL tab.");
            // The split button is kept open while the hypercubes are reloaded, discarding the
            // pending edits.
            KeepOpenSecondarySplitButton = true;
            UpdateContextualSelectedTagHypercubes(false);
        }

        public bool CanExecuteExitCommand(object parameter)
        {
            return true;
        }

        public void ExecuteExitCommand(object parameter)
        {
            Logger.InfoFormat("Exit application.");
            // Closing the main window runs its normal closing path rather than ending the process
            // directly.
            Application.Current.MainWindow.Close();
        }
        // Public flag that is true while a refresh-links run is in progress; setting it raises no
        // change notification.
        public bool IsRefreshLinksInProgress { get; set; }
        private async Task ExecuteRefreshLinksAsync()
        {
            if (IsInWindowClosingProcess)
            {
                return;
            }

            // A locked report is rejected before the licence check, so a locked document gives the
            // lock warning, not a licence prompt.
            if (CurrentDocument?.IsLocked ?? false)
            {
                _messageService.ShowWarning(Properties.Resources.ReportIsLockedRefreshLinksMessage);
                return;
            }

            Logger.InfoFormat("Execute refresh links.");

            if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
                return;
            IsRefreshLinksInProgress = true;
            ClearAnySelection();
            UpdateTagsUnderCursor();
            // When the document has no external links, only an information message is shown and
            // the dialog is skipped.
            if (CheckForExternalLinks())
            {
                // Connections are reinitialised only for documents not based on a template, and
                // this must finish before the dialog starts.
                if (!_currentDocumentService.CurrentDocument.IsBasedOnTemplate)
                {
                    await ReinitializeUsedConnectionsAsync();
                }
                List<string> anchors = null;
                var isApplyValueChangesSelected = false;
                var areErrorsFound = false;

                Logger.Info("Show 'Refresh Links' Dialog");
                // The dialog runs synchronously on the UI thread at Send priority, and its results
                // are copied into locals for use afterwards. Undo history is cleared first, since
                // the refresh can rewrite linked values.
                Dispatcher.Invoke(() =>
                    {
                        ClearUndoHistory();
                        var refreshLinks = _container.Resolve<RefreshLinksStatusDialog>();
                        refreshLinks.Owner = Application.Current.MainWindow;
                        refreshLinks.RefreshLinksStatusViewModel.IsOpeningFile = IsOpeningFile;
                        refreshLinks.ShowDialog();
                        var result = refreshLinks.DialogResult;
                        // True only when DialogResult is true; false or null, as when the dialog
                        // is closed without applying, give false.
                        isApplyValueChangesSelected = result.GetValueOrDefault() == true && result.HasValue;
                        // The modified anchors are copied into a new list, and a null collection
                        // becomes an empty list. This keeps the completion event below from
                        // receiving null.
                        anchors = new List<string>(refreshLinks.ModifiedAnchors?.Clone() ?? new List<string>());
                        // An error counts as found when any status item reports a positive error
                        // count, or when applying values failed.
                        areErrorsFound = refreshLinks.RefreshLinksStatusViewModel.ValuesStatusItems.Any(it => it.ErrorsFound > 0) ||
                                         refreshLinks.RefreshLinksStatusViewModel.ErrorOccurredDuringApplyValues;
                    }, System.Windows.Threading.DispatcherPriority.Send);

                // The completion event is raised whether or not the user applied changes.
                DomainEvents.Raise(new RefreshLinksCompletedEvent(anchors));

                // While a file is being opened, anchor change notification and the data tags panel
                // refresh are skipped.
                if (!IsOpeningFile)
                {
                    RaiseAnchorCollectionChanged();        

                    // update Data tags
                    var dataTagsViewModel = _container.Resolve<DataTagsPanelViewModel>();
                    if (dataTagsViewModel != null && dataTagsViewModel.RefreshPanelCommand.CanExecute(false))
                        dataTagsViewModel.RefreshPanelCommand.Execute(false);
                }

                ReportRefreshLinksErrors(isApplyValueChangesSelected, areErrorsFound);
            }
            else
            {
                _messageService.ShowInformation(Properties.Resources.ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessage, Properties.Resources.ApplicationMenuViewModelNoExternalLinksCaption);
            }

            IsRefreshLinksInProgress = false;

            // For non-DPM documents, keyboard focus and the cursor are returned to the editor
            // after the dialog.
            if (CurrentDocument != null && !CurrentDocument.IsDPMDocument)
            {
                NewEditor.ForceCursor = true;
                NewEditor.Focus();
                Keyboard.Focus(NewEditor);
            }
        }
        async Task ReinitializeUsedConnectionsAsync()
        {
            // The busy token shows the downloading message for as long as the using block lasts.
            // Disposal after the await clears it even if reinitialisation throws.
            using (_busyService.GetBusyStateToken("MainBusyState", Properties.Resources.RefreshLinksStatusViewModelMetadataDownloadingBusyMessage))
            {
                // Reinitialisation runs on a thread-pool thread so the UI thread stays responsive
                // while the busy indicator is visible.
                await Task.Run(() => _dataConnectionsService.ReInitializeUsedConnections(_currentDocumentService.CurrentDocument));
            }
        }
        // Uses the same guard order as the whole-document refresh, but acts only on the currently
        // selected table.
        private void ExecuteRefreshLinksCurrentTableCommand(object parameter)
        {
            if (IsInWindowClosingProcess)
            {
                return;
            }

            if (CurrentDocument?.IsLocked ?? false)
            {
                _messageService.ShowWarning(Properties.Resources.ReportIsLockedRefreshLinksMessage);
                return;
            }

            Logger.InfoFormat("Execute refresh links for current table only.");

            if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
                return;
            IsRefreshLinksInProgress = true;
            ClearAnySelection();
            UpdateTagsUnderCursor();
            if (CheckForExternalLinksForSelectedTablesOnly(new List<ITableEditor> { _tdevm.SelectedTable }))
            {
                // Refreshes the cells of the selected table only, with a one-item list holding its
                // reference id.
                RunRefreshLinksOnTheSelectedTables(_tdevm.SelectedTable.Cells,
                                                   new List<string> { _tdevm.SelectedTable.Reference.ReferenceId });
            }
            else
            {
                _messageService.ShowInformation(Properties.Resources.ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessageForTable, Properties.Resources.ApplicationMenuViewModelNoExternalLinksCaption);
            }

            IsRefreshLinksInProgress = false;
        }

        // The table picker runs before the progress flag is set, so cancelling returns without
        // touching IsRefreshLinksInProgress.
        private void ExecuteRefreshLinksForSelectedTablesCommand(object parameter)
        {
            if (IsInWindowClosingProcess)
            {
                return;
            }

            if (CurrentDocument?.IsLocked ?? false)
            {
                _messageService.ShowWarning(Properties.Resources.ReportIsLockedRefreshLinksMessage);
                return;
            }

            Logger.InfoFormat("Execute refresh links for selected tables.");

            if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
                return;
            var cells = new List<ITableDataCellItem>();
            var getSelectedTablesDialog = _container.Resolve<GetSelectedDPMTablesDialog>();
            getSelectedTablesDialog.Owner = Application.Current.MainWindow;
            var results = getSelectedTablesDialog.ShowDialog();
            // A null or false dialog result means the user cancelled, and nothing else happens.
            if (!results.HasValue || !results.Value)
                return;
            // Cells from every selected table are gathered into one list, so two tables with 10
            // and 5 cells give 15 cells.
            if (getSelectedTablesDialog.GetSelectedDPMTablesViewModel.SelectedTables != null)
                foreach (var table in getSelectedTablesDialog.GetSelectedDPMTablesViewModel.SelectedTables)
                    cells.AddRange(table.Cells);

            IsRefreshLinksInProgress = true;
            ClearAnySelection();
            UpdateTagsUnderCursor();
            if (CheckForExternalLinksForSelectedTablesOnly(getSelectedTablesDialog.GetSelectedDPMTablesViewModel.SelectedTables))
            {
                // Reference ids are taken in the same order as the selected tables, matching the
                // gathered cells.
                var referenceIds = getSelectedTablesDialog.GetSelectedDPMTablesViewModel.SelectedTables.Select(tab => tab.Reference.ReferenceId).ToList();
                RunRefreshLinksOnTheSelectedTables(cells, referenceIds);
            }
            else
            {
                _messageService.ShowInformation(Properties.Resources.ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessageForTable, Properties.Resources.ApplicationMenuViewModelNoExternalLinksCaption);
            }
            IsRefreshLinksInProgress = false;
        }        

        #endregion ContextualCommands
    }
}
