/*
 * Keeps the main window's view model in step with the editor and the aggregated application
 * events. Property-change notifications pass through an override that first notifies bindings and
 * then cascades into dependent notifications, editor toggles, validation and tag-style refreshes.
 * Event handlers mostly turn incoming events into the same notifications or into command runs.
 * Editor callbacks move selection, command and error hooks to whichever rich text box becomes
 * active, and take tag and anchor snapshots before each editor command. A shared flag,
 * `_isUpdatingContextualSelectedTagDataObject`, stops tag visual styles from being refreshed while
 * a batch of notifications is cascading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Prism.Interactivity.InteractionRequest;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.UI;
using GalveRia.Commands;
using Common;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using DocumentSegments.Contracts.Events;
using FixedFormatTables.Contracts;
using GalveRia.Properties;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using GalveRia.Tables;
using GalveRia.ValidationView;

namespace GalveRia
{
    /// <summary>
    /// Implements the view logic for the main application.
    /// </summary>
    public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo,
                                           IBulkUpdateManager,
                                           IReportingSettingsService,
                                           ITaxonomyTaggingModeService,
                                           IHandles<CurrentDocumentSegmentChangedEvent>,
                                           IHandles<SegmentCreatedAndAddedToHierarchyEvent>,
                                           IHandles<AnchorsCollectionChangedEvent>,
                                           IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>,
                                           IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>,
                                           IHandles<CurrentDocumentChangedEvent>, IHandles<ChangeSelectionRequestedEvent>,
                                           IHandles<UpdateTagsRequestedEvent>,
                                           IHandles<MigrateInitializedTablesRequestedEvent>,
                                           IHandles<DocumentTablesInitializedEvent>,
                                           IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>,
                                           IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>,
                                           IHandles<DocumentLockChangedEvent>,
                                           IHandles<ActiveTaxonomyChangedEvent>,
                                           IDocumentEditorStateAware
    {

        // Shows the user-group assignment dialog seeded with the given groups and returns the
        // groups read back from it once it has run. If the command can't be resolved, it returns
        // an empty list rather than null.
        public List<string> ShowUserAssignmentDialog(List<string> userGroups)
        {
            List<string> result = new List<string>();

            // The dialog command is resolved from the container on every call, so each call works
            // with the instance the container hands out.
            ShowUserGroupAssignmentDialogCommand assignmentDialog = _container.Resolve<ShowUserGroupAssignmentDialogCommand>();
            if (assignmentDialog == null)
            {
                return result;
            }

            // The order matters: the groups are seeded before Execute shows the dialog, and they
            // are read back only after Execute returns.
            assignmentDialog.SetUserGroups(userGroups);

            assignmentDialog.Execute(null);

            result = assignmentDialog.GetUserGroups();

            return result;
        }

        internal void RefreshDataAdaptors()
        {
            // The data adaptor view model may not exist yet, so re-initialisation is skipped when
            // it is null.
            if (_dataAdaptorViewModel != null)
            {
                _dataAdaptorViewModel.Initialize();
            }
        }

        internal void UpdateIsEnabledButtons()
        {
            // Raising the notification is enough here, because bindings then re-read the
            // refresh-links button's enabled state.
            OnPropertyChanged("IsEnabledRefreshLinksButton");
        }

        internal void NotifyConnectionsChanged()
        {
            ConnectionsChanged.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Clears the undo history.
        /// </summary>
        public void ClearUndoHistory()
        {
            // The document's tag-anchor restore data is cleared together with the editor's undo
            // history.
            CurrentDocument.ClearTagAnchorRelatedRestorableData();
            // The editor model is cast to the rich-edit document model to reach its history.
            var model = (DevExpress.XtraRichEdit.Model.DocumentModel)NewEditor.Model;
            model.History.Clear();
            // Resetting Modified after the clear stops the editor from reporting unsaved changes
            // just because history existed before.
            model.History.Modified = false;
        }
        #region IDataErrorInfo Members
        // No object-level error is reported. Validation happens only per property, through the
        // indexer below.
        public string Error
        {
            get { return null; }
        }

        // Only the two value columns are validated, and every other column returns null. A message
        // is produced only when one tag is selected, taxonomy types are loaded and the data view
        // pane is active. For example, with two tags selected the result is null even if a value
        // is invalid.
        public string this[string columnName]
        {
            get
            {
                string result = null;

                if (columnName == "ContextualSelectedTagDataObjectValue" ||
                    columnName == "ContextualSelectedTagDataObjectInvariantCultureValue")
                {
                    // We need to check that _taxonomyViewModel.TaxonomyTypes is not null because the taxonomies
                    // can be still parsed at this time, and the rule fetcher requires the taxonomy types to
                    // deserialize some of the rules.
                    if (ContextualSelectedTag != null && _taxonomyViewModel != null &&
                        _taxonomyViewModel.TaxonomyTypes != null && _taxonomyViewModel.TaxonomyTypes.Count > 0 &&
                        !MultipleTagsSelected && ActivePane == PaneType.DataViewPane)
                    {
                        // The selected tag's value is checked against its XBRL type and element,
                        // using the document's format culture and the current DPM mode.
                        var validationResult = _validationService.ValidateValue(CurrentDocument.FormatCulture,
                            ContextualSelectedTagDataObjectValue,
                            ContextualSelectedTag.XbrlTypeName,
                            ContextualSelectedTag.ElementName,
                            ContextualSelectedTag.TaxonomyId,
                            IsDPMMode);
                        if (!validationResult.IsValid)
                        {
                            result = validationResult.ValidationMessage;
                        }
                    }
                }

                return result;
            }
        }
        #endregion

        // Every notification, including the cascaded calls from this switch, comes back through
        // this override. While `_isConstructing` is set, everything is swallowed: both the base
        // notification and all dependent work.
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_isConstructing)
            {
                return;
            }

            // The base notification goes out first, so bindings see the new value before any
            // dependent work below runs.
            base.OnPropertyChanged(e);

            switch (e.PropertyName)
            {
                case "LicenseDetails":
                    OnPropertyChanged("LicensedForFreeFormatReporting");
                    break;
                case "IsWindowClosing":
                    // Pending grid edits are cancelled only when closing starts, not when the flag
                    // is cleared again.
                    if (IsWindowClosing)
                    {
                        RaiseCancelGridEdits();
                    }
                    break;
                case "ShouldShowFormattingSymbols":
                    // The editor model's current hidden-text visibility is read so that it can be
                    // compared with the requested state.
                    var showHiddenText =
                        ((DevExpress.XtraRichEdit.Model.DocumentModel)NewEditor.Model).FormattingMarkVisibilityOptions.GetInstancePropertyValue<bool>("ShowHiddenText");
                    // ShowWhitespace toggles, so it runs only when the two states differ. For
                    // example, if symbols are requested and hidden text is off, one toggle turns
                    // it on. Running it while they already match would flip the display back out
                    // of step.
                    if ((ShouldShowFormattingSymbols && !showHiddenText) ||
                        (!ShouldShowFormattingSymbols && showHiddenText))
                    {
                        NewEditor.CommandProvider.ShowWhitespace.Execute(null);
                    }
                    break;
                case "IsCheckedTrackChangesButton":
                    // The document's track-changes flag follows the button whenever a document is
                    // open.
                    if (CurrentDocument != null)
                    {
                        CurrentDocument.IsTrackChangesOn = IsCheckedTrackChangesButton;
                    }
                    // The toggle command runs only when the button differs from the last recorded
                    // state, so an unchanged value does not flip tracking.
                    if (IsCheckedTrackChangesButton != _previousTrackChange)
                    {
                        RatToggleTrackChangesCommand.Execute();
                    }
                    // With no document open, track changes on the editor are forced off.
                    if (CurrentDocument == null && Editor != null)
                    {
                        Editor.IsTrackChangesEnabled = false;
                    }
                    break;
                case "ViewBookmarkEnabled":
                    // Bookmark visibility is applied only when the current segment has content.
                    // The layout is refreshed only while it isn't suspended.
                    if (CurrentDocument != null && CurrentDocument.CurrentSegment.Content != null)
                    {
                        Editor.Document.ShowBookmarks = ViewBookmarkEnabled;
                        if (IsEditorLayoutSuspended == false)
                        {
                            Editor.UpdateEditorLayout();
                        }
                    }
                    break;
                case "RowAndColumnSupressionEnabled":
                    // Variables declared in one switch section are in scope for the whole switch,
                    // so this variable is reused by the DragResizeEnabled case further down.
                    CustomLayersBuilder customLayersBuilder = Editor.UILayersBuilder as CustomLayersBuilder;
                    if (customLayersBuilder != null)
                    {
                        customLayersBuilder.ContentSuppresionEnabled = RowAndColumnSupressionEnabled;
                    }
                    if (Editor.ActiveEditorPresenter != null)
                    {
                        // The presenter's UI is rebuilt so that the layers pick up the new
                        // suppression setting.
                        Editor.ActiveEditorPresenter.RecreateUI();
                    }
                    break;
                case "IsInTagCreationMode":
                    if (CurrentDocument != null)
                    {
                        // Tag-creation mode maps to creating content; otherwise existing content
                        // is tagged.
                        CurrentDocument.TaggingMode = IsInTagCreationMode ? TaggingMode.CreateContent : TaggingMode.TagExisting;
                    }
                    break;
                case "CurrentDocument":
                    // Document-change handling runs before the buttons are re-evaluated, so button
                    // state reflects the new document.
                    OnCurrentDocumentChanged();
                    EnableDisableButtons();
                    break;
                case "Entities":
                    SelectDefaultEntity();
                    break;
                case "TagsForEdit":
                    UpdateContextualSelectedTag();
                    // The flag is set so that value notifications raised during this cascade skip
                    // the tag visual-style refresh. The per-tag updates run only when tags are
                    // selected, but the notifications below are raised either way.
                    _isUpdatingContextualSelectedTagDataObject = true;
                    if (TagsSelected)
                    {
                        UpdateSelectedPeriod();
                        UpdateSelectedEntity();
                        UpdateSelectedUnit();
                        UpdateContextualSelectedTagItems();
                        UpdateContextualSelectedTagHypercubes();
                        UpdateContextualSelectedTagCanUseReverseSignageConvention();
                        UpdateContextualSelectedTagUseReverseSignageConvention();
                        UpdateContextualSelectedTagDebitCreditIndicator();
                    }
                    OnPropertyChanged("ContextualSelectedTag");
                    OnPropertyChanged("ContextualSelectedTagAnchor");
                    OnPropertyChanged("ContextualSelectedTagDataObject");
                    OnPropertyChanged("ContextualSelectedTagIsOverrideable");
                    OnPropertyChanged("ContextualSelectedTagIsOverridden");
                    OnPropertyChanged("ContextualSelectedTags");
                    // The flag is cleared only after every dependent notification has been raised.
                    _isUpdatingContextualSelectedTagDataObject = false;
                    break;
                case "ContextualSelectedTagDataObject":
                    // The flag is set for the same reason as above. The value notification a few
                    // lines down enters the value case, which then skips the style refresh but
                    // still raises the enum-value notification.
                    _isUpdatingContextualSelectedTagDataObject = true;

                    OnPropertyChanged("ContextualSelectedTagDataType");
                    OnPropertyChanged("IsFormatSettingsVisible");
                    OnPropertyChanged("IsContextualSelectedTagDataTypeVisible");
                    OnPropertyChanged("ContextualSelectedTagDataObjectIsValueEnabled");
                    OnPropertyChanged("ContextualSelectedTagDataObjectValue");
                    OnPropertyChanged("ContextualSelectedTagDataObjectInvariantCultureValue");

                    // For DPM documents the items are recomputed before the
                    // ContextualSelectedTagItems notification, so bindings read fresh values.
                    if (CurrentDocument != null && CurrentDocument.IsDPMDocument)
                    {
                        UpdateContextualSelectedTagItems();
                    }

                    OnPropertyChanged("ContextualSelectedTagItems");
                    OnPropertyChanged("ContextualSelectedTagFormats");
                    OnPropertyChanged("ContextualSelectedTagDataObjectRoundingAdjustment");
                    OnPropertyChanged("ContextualSelectedTagDataObjectSignificantDecimals");
                    OnPropertyChanged("ContextualSelectedTagDataObjectTransformationRule");
                    OnPropertyChanged("ContextualSelectedTagDataObjectDestinationScale");
                    OnPropertyChanged("ContextualSelectedTagDataObjectSourceScale");
                    OnPropertyChanged("ContextualSelectedTagDataObjectAdaptorType");
                    OnPropertyChanged("ContextualSelectedTagDataObjectSupportsConfiguration");
                    OnPropertyChanged("ContextualSelectedTagDataObjectReverseValueSignage");
                    OnPropertyChanged("ContextualSelectedTagDataObjectIsSuppressed");
                    OnPropertyChanged("ContextualSelectedTagDataObjectCaseType");
                    OnPropertyChanged("ValueEditorSourcePosition");
                    OnPropertyChanged("ValueEditorTagAnchorName");
                    OnPropertyChanged("ValueEditorTagAnchorSuggestedName");
                    // The backing field is written directly, followed by a manual notification. If
                    // there is no anchor, the null-conditional chain short-circuits and the field
                    // becomes null.
                    _contextualSelectedTagAnchorName = ContextualSelectedTagAnchor?.Name.OrValue(string.Empty);
                    OnPropertyChanged("ContextualSelectedTagAnchorName");
                    OnPropertyChanged("ValueEditorTagAnchorPeriods");
                    OnPropertyChanged("ValueEditorSelectedTagAnchorPeriod");
                    OnPropertyChanged("IsContextualSelectedTagDataObjectCaseTypeEnabled");
                    OnPropertyChanged("IsEnabledSelectedDataObjectSignificantDecimals");
                    // The check of whether the adaptor type can change is recomputed here,
                    // alongside the enabled-state notifications.
                    UpdateContextualSelectedTagDataObjectAdaptorTypeCanChange();
                    OnPropertyChanged("IsEnabledSelectedDataObjectSourceScale");
                    OnPropertyChanged("IsEnabledSelectedDataObjectRoundingAdjustment");
                    OnPropertyChanged("IsEnabledSelectedDataObjectReverseSignage");
                    OnPropertyChanged("ContextualFixedFormatSelectedUnit");
                    OnPropertyChanged("IsContextualFixedFormatSelectedUnitEnabled");
                    OnPropertyChanged("ContextualSelectedNumericType");
                    OnPropertyChanged("SetRollForwardRelationshipCommand");

                    // The flag is reset before the change event is raised, so handlers of that
                    // event run with the flag clear.
                    _isUpdatingContextualSelectedTagDataObject = false;
                    ContextualSelectedTagDataObjectChanged.Raise(this, new EventArgs());
                    break;

                case "ContextualSelectedTags":

                    // With several tags selected, validity starts true and is ANDed with each
                    // anchor's value check. The first invalid value returns from the whole method.
                    // For example, with three anchors and the second one invalid, the third is
                    // never checked. With one tag selected, validity is left unchanged.
                    if (MultipleTagsSelected)
                    {
                        ContextualSelectedTagDataObjectValueIsValid = true;
                        foreach (var tagAnchorId in _dataTagAnchors)
                        {
                            // The anchor is looked up by id and its data object is checked
                            // alongside the matching display item, using the report culture.
                            IGenericDataObject dataObject = CurrentDocument.TagAnchors.TryFind(tagAnchorId).Data;
                            IXbrlDisplayItem xbrlTagData = ContextualSelectedTags.FirstOrDefault(t => t.AnchorRef == tagAnchorId);

                            ContextualSelectedTagDataObjectValueIsValid &= IsValidDataObjectValueWithReportCulture(dataObject, xbrlTagData);

                            if (!ContextualSelectedTagDataObjectValueIsValid)
                            {
                                return;
                            }
                        }
                    }
                    break;
                case "ContextualSelectedTagIsOverridden":
                    // Each of these cases forwards the change to the one property that depends on
                    // it.
                    OnPropertyChanged("ContextualSelectedTagOverrideDataValue");
                    break;
                case "ContextualSelectedTagOverrideDataValue":
                    OnPropertyChanged("ContextualSelectedTagOverrideDataEnumValue");
                    break;
                case "ContextualSelectedTagDataObjectDestinationScale":
                    OnPropertyChanged("ContextualSelectedTagDataObjectSourceScale");
                    break;
                case "ContextualSelectedTagDataObjectValue":
                case "ContextualSelectedTagDataObjectReverseValueSignage":
                case "ContextualSelectTagUseReverseSignageConvention":
                    // Styles are refreshed only when no batch update is running, the value is
                    // valid and the window isn't closing.
                    if (!_isUpdatingContextualSelectedTagDataObject
                        && ContextualSelectedTagDataObjectValueIsValid
                        && !IsWindowClosing)
                    {
                        Logger.DebugFormat("OnPropertyChanged - updating tag visual styles ({0})", e.PropertyName);
                        UpdateContextualSelectedTagDebitCreditIndicator();
                        // The refresh is skipped in the data view pane. Otherwise only the
                        // contextual anchor is refreshed, or, when there is none, every XBRL tag
                        // in TagsForEdit is refreshed by its anchor reference.
                        if (ActivePane != PaneType.DataViewPane)
                        {
                            if (ContextualSelectedTagAnchor != null)
                            {
                                RefreshTagVisualStylesInternal(new List<string>() { ContextualSelectedTagAnchor.Id });
                            }
                            else
                            {
                                RefreshTagVisualStylesInternal(TagsForEdit.Where(item => item is XbrlTagData)
                                                                          .Select(item => item.AnchorRef)
                                                                          .ToList());
                            }
                            // The editor layout is updated synchronously on the UI dispatcher
                            // after the styles change.
                            Dispatcher.Invoke(() =>
                            {
                                NewEditor.UpdateLayout();
                            });
                        }

                        Logger.DebugFormat("OnPropertyChanged - finished updating tag visual styles");
                    }
                    // The enum-value notification is raised whether or not the styles were
                    // refreshed.
                    OnPropertyChanged("ContextualSelectedTagDataObjectEnumValue");
                    break;
                case "IsBackstageOpen":
                    // Opening the backstage unselects the floating panes and refreshes the
                    // template list. Closing it resets the backstage to its recent page.
                    if (IsBackstageOpen)
                    {
                        UnSelectAllFloatingPanes.Raise(this, new EventArgs());
                        OnPropertyChanged("AvailableTemplates");
                    }
                    else
                    {
                        ShowRecentBackstage = true;
                        ShowHelpBackstage = false;
                        ShowNewBackstage = false;
                    }
                    break;
                case "ContextualSelectedTagHypercubes":
                    OnPropertyChanged("SecondaryTagsSplitButtonEnabled");
                    break;
                case "IsWorking":
                    if (Logger != null)
                    {
                        // The backing field is logged, and only when a logger is present.
                        Logger.DebugFormat("ApplicationMenuViewModel.IsWorking set to {0}", _isWorking);
                    }
                    break;
                case "ActiveDocumentEditorType":
                    {
                        // Asking WPF to re-query CanExecute lets command buttons reflect the new
                        // editor type.
                        CommandManager.InvalidateRequerySuggested();
                        OnPropertyChanged("TableOfContentsGpEnabled");
                    }
                    break;
                case "DragResizeEnabled":
                    // Unlike suppression, a drag-resize change also forces an editor layout update
                    // after the UI is rebuilt.
                    customLayersBuilder = Editor.UILayersBuilder as CustomLayersBuilder;
                    if (customLayersBuilder != null)
                    {
                        customLayersBuilder.DragResizeEnabled = DragResizeEnabled;
                    }
                    if (Editor.ActiveEditorPresenter != null)
                    {
                        Editor.ActiveEditorPresenter.RecreateUI();
                    }
                    Editor.UpdateEditorLayout();
                    break;
                case "IsInterfaceEnabled":
                    EnableDisableButtons();
                    break;
            }
        }

        #region IHandles<CurrentDocumentSegmentChangedEvent> Members
        public void Handle(CurrentDocumentSegmentChangedEvent eventArgs)
        {
            // The caret is reset before calculations are updated for the segment change.
            ResetEditorCaret();
            UpdateCalculationsIfCurrentDocumentSegmentWasChanged(eventArgs);
        }
        #endregion IHandles<CurrentDocumentSegmentChangedEvent> Members
        #region IHandles<SegmentCreatedAndAddedToHierarchyEvent> Members
        public void Handle(SegmentCreatedAndAddedToHierarchyEvent @event)
        {
            SetFocusCommand.Execute(SetFocusTo.Report);
        }
        #endregion IHandles<SegmentCreatedAndAddedToHierarchyEvent>

        #region IHandles<AnchorsCollectionChangedEvent> Members
        public void Handle(AnchorsCollectionChangedEvent @event)
        {
            // Any change to the anchors collection recalculates, passing true to
            // UpdateCalculations.
            UpdateCalculations(true);
        }
        #endregion IHandles<AnchorsCollectionChangedEvent>
        #region IHandles<TagsCollectionChangedEvent> Members
        public void Handle(TagsCollectionChangedEvent @event)
        {
            NewEditor.Refresh();
        }
        #endregion IHandles<TagsCollectionChangedEvent>

        #region IHandles<BackstageStatusChangeRequestedEvent> Members
        public void Handle(BackstageStatusChangeRequestedEvent @event)
        {
            // The UI pump is forced so that the backstage change shows immediately rather than
            // after the current work.
            IsBackstageOpen = @event.IsOpen;
            ForceUIPump();
        }
        #endregion

        #region IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent> Members
        public void Handle(ResetAdaptorsAndAuthoritiesRequestedEvent @event)
        {
            // Only the resolution itself matters here, because the returned instance isn't kept.
            // Panels are then configured before the adaptors are refreshed.
            _container.Resolve<ValidationViewModel>();

            ConfigurePanelsByPackage();

            RefreshDataAdaptors();
        }
        #endregion

        #region IHandles<CurrentDocumentChangedEvent> Members
        public void Handle(CurrentDocumentChangedEvent @event)
        {
            // This routes the event into the CurrentDocument case of OnPropertyChanged.
            OnPropertyChanged("CurrentDocument");
        }
        #endregion IHandles<CurrentDocumentChangedEvent> Members


        #region IHandles<ChangeSelectionRequestedEvent> Members
        public void Handle(ChangeSelectionRequestedEvent @event)
        {
            ForceSelectionChanged();
        }
        #endregion IHandles<ChangeSelectionRequestedEvent> Members

        #region IHandles<UpdateTagsRequestedEvent> Members
        public void Handle(UpdateTagsRequestedEvent @event)
        {
            OnPropertyChanged("ContextualSelectedTag");
        }
        #endregion IHandles<UpdateTagsRequestedEvent> Members

        #region IHandles<MigrateInitializedTablesRequestedEvent> Members
        public void Handle(MigrateInitializedTablesRequestedEvent @event)
        {
            // Passing null means the command runs without a parameter.
            MigrateInitializedTablesCommand.Execute(null);
        }
        #endregion IHandles<MigrateInitializedTablesRequestedEvent> Members

        #region IHandles<DocumentLockChangedEvent> Members
        public void Handle(DocumentLockChangedEvent @event)
        {
            // Lock changes for documents other than the current one are ignored.
            if (@event.Document != CurrentDocument)
            {
                return;
            }

            // The value editor's enabled state is re-evaluated and the document is marked dirty.
            OnPropertyChanged(nameof(ContextualSelectedTagDataObjectIsValueEnabled));
            CurrentDocument.MakeDirty();

            //when the document is not a DPM one, i.e. it has free-format reporting tags only, the anchors need to be updated, otherwise their read-only flag keeps the previous lock status.

            if (!CurrentDocument.IsDPMDocument)
            {
                // Each anchor's read-only flag is recomputed from the new lock state.
                foreach (var anchor in CurrentDocument.TagAnchors.Items)
                {
                    SetAnchorIsReadOnly(anchor);
                }
            }
        }
        #endregion

        public void Handle(ActiveTaxonomyChangedEvent @event)
        {
            // `??` binds tighter than `?:`, so each line tests `(IsEsefBasedTaxonomy ?? false)`. A
            // null taxonomy gives false, and therefore the plain inline XBRL texts.
            IsEsefBasedTaxonomy = @event.Taxonomy?.IsEsefBasedTaxonomy ?? false;
            ExportToInlineXbrlHeader = @event.Taxonomy?.IsEsefBasedTaxonomy ?? false ? Resources.ApplicationMenuViewBackstageExportToEsefHeader : Resources.ApplicationMenuViewBackstageExportToInlineXbrlHeader;
            ExportToInlineXbrlContent = @event.Taxonomy?.IsEsefBasedTaxonomy ?? false ? Resources.ApplicationMenuViewBackstageExportToEsefContent : Resources.ApplicationMenuViewBackstageExportToInlineXbrlContent;

            // Change notifications for both export texts are raised explicitly here.
            OnPropertyChanged(nameof(ExportToInlineXbrlHeader));
            OnPropertyChanged(nameof(ExportToInlineXbrlContent));
        }

        // After a zoom change, the editor scrolls to the caret's scaled position. For example, a
        // caret at Y=200 with a height scale of 1.5 scrolls to 300.
        private void Editor_ScaleFactorChanged(object sender, EventArgs e)
        {
            if (CurrentDocument != null)
            {
                Editor.ScrollToVerticalOffset(CurrentDocument.CurrentSegment.Content.CaretPosition.Location.Y * Editor.ScaleFactor.Height);
                Editor.ScrollToHorizontalOffset(CurrentDocument.CurrentSegment.Content.CaretPosition.Location.X * Editor.ScaleFactor.Width);
            }
        }

        // Handlers are removed from the previous editor before they are added to the new one, so
        // events aren't handled twice or from an editor that is no longer active. An active editor
        // that isn't a rich text box leaves the field null and hooks nothing.
        private void Editor_ActiveEditorChanged(object sender, ActiveDocumentEditorChangedEventArgs e)
        {
            if (_currentActiveEditor != null)
            {
                _currentActiveEditor.SelectionChanged -= Selection_SelectionChanged;
                _currentActiveEditor.CommandExecuting -= Editor_CommandExecuting;
                _currentActiveEditor.CommandError -= Editor_CommandError;
            }
            _currentActiveEditor = Editor.ActiveDocumentEditor as RadRichTextBox;
            if (_currentActiveEditor != null)
            {

                _currentActiveEditor.SelectionChanged += Selection_SelectionChanged;
                _currentActiveEditor.CommandExecuting += Editor_CommandExecuting;
                _currentActiveEditor.CommandError += Editor_CommandError;

                // Each newly active editor gets its own layers builder, resolved from the
                // container.
                _currentActiveEditor.UILayersBuilder = _container.Resolve<CustomLayersBuilder>();
            }
            _currentDocumentEditorService.CurrentDocumentEditor = Editor;
            Logger.DebugFormat("Active Editor Changed to {0}", e.DocumentEditorType);
            // Setting the type raises its own property-change case, which also invalidates
            // commands. The explicit call below invalidates once more after logging.
            ActiveDocumentEditorType = e.DocumentEditorType;
            CommandManager.InvalidateRequerySuggested();

        }

        private void Editor_CommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            // Only the command's type name is passed on, for example "PasteCommand".
            HandleCommandExecutingEvent(e.Command.GetType().Name);
        }

        private void HandleCommandExecutingEvent(string commandName)
        {
            LastRichTextBoxCommand = commandName;
            // A command counts as executing unless its name contains "MoveCaret" or "Select". For
            // example, "MoveCaretCommand" gives false and "PasteCommand" gives true. The matching
            // is case-sensitive.
            RichTextBoxCommandExecuting =  ! commandName.Contains("MoveCaret") && !commandName.Contains("Select");
            if (CurrentDocument != null)
            {
                // Tags and anchors are snapshotted before the command runs, so the state before
                // the edit is captured.
                _segmentTagsSynchronizationService.MakeTagsSnapshot(CurrentDocument.CurrentSegment);
                _freeFormatTableAnchorService.MakeAnchorsSnapshot(CurrentDocument);

                if (commandName == "UpdateFieldCommand")
                {
                    // Before a field update, all table-of-contents bookmarks are removed through a
                    // new editor over the current segment's content.
                    RadDocumentEditor currentDocumentEditor = new RadDocumentEditor(CurrentDocument.CurrentSegment.Content);
                    DeleteAllTOCBookmarks(currentDocumentEditor);
                }
                // Any command whose name contains "PasteCommand" matches. Outside the main editor,
                // data-tag annotation ranges are stripped from the clipboard; suppression markers
                // are stripped in every editor.
                if (commandName.Contains("PasteCommand"))
                {
                    if (ActiveDocumentEditorType != DocumentEditorType.Main)
                    {
                        RemoveDataTagAnnotationRangesFromClipboard();
                    }
                    RemoveSuppressionMarkersIfAnyInClipboard();
                }
            }
        }

        private void _taxonomyService_ForceUiPump(object sender, EventArgs e)
        {
            ForceUIPump();
        }

        #region Selection Code

        // The timer acts as a one-shot delay: it is stopped first, then the selection change is
        // forced.
        private void _selectionTimer_Tick(object sender, EventArgs e)
        {
            if (_selectionTimer != null)
                _selectionTimer.Stop();
            ForceSelectionChanged();
        }

        #endregion

        private void AnchorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Outside the data view pane, only changes to the anchor's Data property re-notify the
            // adaptor type.
            if (ActivePane != PaneType.DataViewPane)
            {
                if (e.PropertyName == "Data")
                {
                    OnPropertyChanged("ContextualSelectedTagDataObjectAdaptorType");
                }
            }
        }
        private void AnchorDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps the anchor data's property names onto the matching contextual properties,
            // outside the data view pane only. Note that "RoundAdjustment" maps to the
            // RoundingAdjustment property. Unlisted names are ignored.
            if (ActivePane != PaneType.DataViewPane)
            {
                switch (e.PropertyName)
                {
                    case "Value":
                        OnPropertyChanged("ContextualSelectedTagDataObjectValue");
                        OnPropertyChanged("ContextualSelectedTagDataObjectInvariantCultureValue");
                        break;
                    case "RoundAdjustment":
                        OnPropertyChanged("ContextualSelectedTagDataObjectRoundingAdjustment");
                        break;
                    case "SignificantDecimals":
                        OnPropertyChanged("ContextualSelectedTagDataObjectSignificantDecimals");
                        break;
                    case "TransformationRule":
                        OnPropertyChanged("ContextualSelectedTagDataObjectTransformationRule");
                        break;
                    case "DestinationScale":
                        OnPropertyChanged("ContextualSelectedTagDataObjectDestinationScale");
                        break;
                    case "SourceScale":
                        OnPropertyChanged("ContextualSelectedTagDataObjectSourceScale");
                        break;
                    case "ReverseValueSignage":
                        OnPropertyChanged("ContextualSelectedTagDataObjectReverseValueSignage");
                        break;
                    case "CaseType":
                        OnPropertyChanged("ContextualSelectedTagDataObjectCaseType");
                        break;
                }
            }
        }

        private void OnEditorLayoutChanged(object obj)
        {
            Editor.UpdateEditorLayout();
        }

        private void OnEditorLayoutInvalidated(object obj)
        {
            // The UI is rebuilt only when a presenter exists.
            if (Editor.ActiveEditorPresenter != null)
            {
                Editor.ActiveEditorPresenter.RecreateUI();
            }
        }

        private void OnEditorSelectionChanging(object obj)
        {
            // Selection monitoring is suspended between the selection-changing and
            // selection-changed callbacks.
            SelectionMonitoringSuspended = true;
        }
        private void OnEditorSelectionChanged(object obj)
        {
            SelectionMonitoringSuspended = false;
        }

        #region Properties
        // Interaction request for creating a new document. Its setter is private, so it can only
        // be assigned within this class.
        public InteractionRequest<Confirmation> CreateNewDocumentRequest
        {
            get;
            private set;
        }

        #endregion
    }
}
