using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.RichEdit.Import.Rtf;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Bookmarks.Contracts;
using GalveRia.Commands;
using GalveRia.Commands.Contracts;
using GalveRia.Commands.Export;
using GalveRia.Commands.Tables;
using GalveRia.Commands.Tagging;
using GalveRia.Commands.TaxonomyExtension.ConfigureTable;
using Common;
using Common.Collections;
using Common.Constants;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Events;
using Data.Interfaces;
using static Data.QName;
using Data.Services;
using DataAdaptors.Common;
using DataAdaptors.Common.Contracts;
using DocumentManagement.Contracts;
using DocumentManagement.Contracts.Events;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.Events;
using FixedFormatTables.Contracts;
using GalveRia.Interfaces;
using RecentDocuments.Contracts;
using Services;
using Services.Application;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Export.Contracts.Commands;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using Tagging.Contracts;
using TaxonomyData;
using Validation.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.RichTextBoxUI;

using Point = System.Windows.Point;
using XbrlUnit = Data.XbrlUnit;
using Telerik.Windows.Controls.RichTextBoxUI.Dialogs;
using CheckBox = System.Windows.Controls.CheckBox;

namespace GalveRia
{
    /// <summary>
    /// view model for Application Menu bar
    /// </summary>
    public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo, IBulkUpdateManager, IReportingSettingsService,
        ITaxonomyTaggingModeService, IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandles<SegmentCreatedAndAddedToHierarchyEvent>, IHandles<AnchorsCollectionChangedEvent>,
        IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>,
        IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>, IHandles<CurrentDocumentChangedEvent>,
        IHandles<ChangeSelectionRequestedEvent>, IHandles<UpdateTagsRequestedEvent>,
        IHandles<MigrateInitializedTablesRequestedEvent>, IHandles<DocumentTablesInitializedEvent>,
        IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>,
        IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>, IHandles<DocumentLockChangedEvent>,
        IHandles<ActiveTaxonomyChangedEvent>, IDocumentEditorStateAware
    {
        #region destinationscale

        /// <summary>
        /// Destination scale of the selected tag.
        /// </summary>
        public IScale ContextualSelectedTagDataObjectDestinationScale
        {
            // Returns null when no data object is selected, so bound controls show an empty scale
            // rather than failing.
            get => ContextualSelectedTagDataObject?.DestinationScale;
            set
            {
                // A null value or a missing data object skips every change, but the notification
                // below is still raised so the control re-reads and shows the unchanged scale.
                if (value != null && ContextualSelectedTagDataObject != null)
                {
                    // The current scale is kept in a local so the lambda below can put it back
                    // after the new value has been assigned.
                    var storedDestinationScale = ContextualSelectedTagDataObject.DestinationScale;
                    ContextualSelectedTagDataObject.DestinationScale = value;
                    // The new scale is assigned first so the validation sees the value with it
                    // applied; the lambda only restores the stored scale, and
                    // ValidateValueTakingAccountScalesThenRestoreIfInvalid decides whether to run
                    // it.
                    ValidateValueTakingAccountScalesThenRestoreIfInvalid(() => { ContextualSelectedTagDataObject.DestinationScale = storedDestinationScale; });
                    // The adaptor is compared by the full type name string that Type.ToString
                    // returns, so only data objects whose adaptor type name equals
                    // ManualDataAdaptor's full name take this branch, and only outside DPM
                    // documents.
                    if (!CurrentDocument.IsDPMDocument && ContextualSelectedTagDataObjectAdaptorType == typeof(ManualDataAdaptor).ToString())
                    {
                        // Going through the source scale property rather than the field runs that
                        // setter's own validation, dirty marking, input refresh and notification,
                        // so for a manual adaptor choosing a destination scale of thousands also
                        // sets the source scale to thousands.
                        ContextualSelectedTagDataObjectSourceScale = value;
                    }
                    // Set after validation in every case, whether or not the stored scale was put
                    // back.
                    CurrentDocument.IsDirty = true;
                    // Reformats the value shown for the tag with the scale now stored on the data
                    // object.
                    UpdateContextualInputValue();
                }
                // Raised even when the assignment was skipped, so a binding that pushed a null
                // gets the current scale back.
                OnPropertyChanged("ContextualSelectedTagDataObjectDestinationScale");
            }
        }

        /// <summary>
        /// Source scale of the selected tag.
        /// </summary>
        public IScale ContextualSelectedTagDataObjectSourceScale
        {
            // Null when no data object is selected, mirroring the destination scale getter.
            get => ContextualSelectedTagDataObject?.SourceScale;
            set
            {
                // Same guard as the destination scale: null values and a missing data object leave
                // the model untouched but still notify.
                if (value != null && ContextualSelectedTagDataObject != null)
                {
                    // Held so the restore callback can reinstate the previous source scale.
                    var storedSourceScale = ContextualSelectedTagDataObject.SourceScale;
                    ContextualSelectedTagDataObject.SourceScale = value;
                    // Unlike the destination setter, this one never propagates to the other scale,
                    // so a manual adaptor's destination scale is unaffected when the source
                    // changes directly.
                    ValidateValueTakingAccountScalesThenRestoreIfInvalid(() => { ContextualSelectedTagDataObject.SourceScale = storedSourceScale; });
                    CurrentDocument.IsDirty = true;
                    UpdateContextualInputValue();
                }
                OnPropertyChanged("ContextualSelectedTagDataObjectSourceScale");
            }
        }

        /// <summary>
        /// The number of significant digits. Displayed to the right of the decimal separator.
        /// </summary>
        public uint ContextualSelectedTagDataObjectSignificantDecimals
        {
            // Returns 0 when there is no data object or it has no DisplayFormat, since the count
            // is stored on the display format.
            get { return ContextualSelectedTagDataObject?.DisplayFormat == null ? (uint)0 : ContextualSelectedTagDataObject.DisplayFormat.SignificantDecimals; }
            set
            {
                // Without a display format the setter returns early and raises no notification,
                // unlike the scale setters which always notify.
                if (ContextualSelectedTagDataObject?.DisplayFormat == null)
                {
                    return;
                }
                // Stored on the display format, so the decimals belong to how the value is shown
                // for this data object.
                ContextualSelectedTagDataObject.DisplayFormat.SignificantDecimals = value;
                CurrentDocument.IsDirty = true;
                UpdateContextualInputValue();
                OnPropertyChanged("ContextualSelectedTagDataObjectSignificantDecimals");
            }
        }

        /// <summary>
        /// RoundingAdjustment of the selected tag's DataObject.RoundingAdjustment.
        /// </summary>
        public int ContextualSelectedTagDataObjectRoundingAdjustment
        {
            // Falls back to 0 when no data object is selected.
            get { return ContextualSelectedTagDataObject?.RoundingAdjustment ?? 0; }
            set
            {
                // Returns without notifying when nothing is selected.
                if (ContextualSelectedTagDataObject == null)
                {
                    return;
                }
                ContextualSelectedTagDataObject.RoundingAdjustment = value;
                CurrentDocument.IsDirty = true;
                UpdateContextualInputValue();
                OnPropertyChanged("ContextualSelectedTagDataObjectRoundingAdjustment");
            }
        }

        /// <summary>
        /// Should the sign of the value for the ContextualSelectedTagDataObject be reversed.
        /// </summary>
        public bool ContextualSelectedTagDataObjectReverseValueSignage
        {
            // Comparing with true maps a missing data object to false.
            get { return ContextualSelectedTagDataObject?.ReverseValueSignage == true; }
            set
            {
                if (ContextualSelectedTagDataObject == null)
                {
                    return;
                }
                // The flag is only stored here; UpdateContextualInputValue is what shows the
                // effect on the displayed value.
                ContextualSelectedTagDataObject.ReverseValueSignage = value;
                CurrentDocument.IsDirty = true;
                UpdateContextualInputValue();
                OnPropertyChanged("ContextualSelectedTagDataObjectReverseValueSignage");
            }
        }

        /// <summary>
        /// Transformation rule of the selected tag's DataObject.DisplayFormat.TransformationRule.
        /// </summary>
        public IXbrlTransformationRule ContextualSelectedTagDataObjectTransformationRule
        {
            // Null when either the data object or its display format is missing.
            get { return ContextualSelectedTagDataObject?.DisplayFormat?.TransformationRule; }
            set
            {
                // Both the data object and its display format must exist, because the rule lives
                // on the display format.
                if (ContextualSelectedTagDataObject?.DisplayFormat == null)
                {
                    return;
                }
                ContextualSelectedTagDataObject.DisplayFormat.TransformationRule = value;
                CurrentDocument.IsDirty = true;
                UpdateContextualInputValue();
                OnPropertyChanged("ContextualSelectedTagDataObjectTransformationRule");
            }
        }

        /// <summary>
        /// The type of the selected tag.
        /// </summary>
        public DataType ContextualSelectedTagDataType => GetContextualSelectedDataObjectDataType();

        /// <summary>
        /// The numeric type of the selected tag.
        /// </summary>
        public NumericTypeEnum ContextualSelectedNumericType
        {
            // Only DPM documents with a selected anchor have a numeric type; every other case
            // gives NotSet.
            get
            {
                if (CurrentDocument == null || !CurrentDocument.IsDPMDocument || ContextualSelectedTagAnchor == null)
                {
                    return NumericTypeEnum.NotSet;
                }

                // Only the anchor's first tag is looked up, so the anchor is expected to carry at
                // least one tag; First throws on an empty collection.
                var tag = CurrentDocument.XbrlTags.Find(ContextualSelectedTagAnchor.Tags.First());

                // The validation service works out the numeric type from the tag's XBRL type name
                // within the taxonomy that owns it.
                return _validationService.GetNumericType(tag.XbrlTypeName, tag.TaxonomyId);
            }
        }

        /// <summary>
        /// Gets whether or not the controls to display the number format are visible.
        /// </summary>
        public bool IsFormatSettingsVisible
        {
            // Format controls belong to non-DPM documents only.
            get
            {
                // A missing document and a DPM document both hide the controls.
                if (CurrentDocument == null || CurrentDocument.IsDPMDocument)
                {
                    return false;
                }

                var dataType = GetContextualSelectedDataObjectDataType();
                // Only Text and Numeric data objects have a display format to edit; every other
                // data type hides the controls.
                return dataType == DataType.Text || dataType == DataType.Numeric;
            }
        }

        /// <summary>
        /// get or sets the case type for the string data object for the contextually selected tag
        /// </summary>
        public CaseType ContextualSelectedTagDataObjectCaseType
        {
            // DoNotChange is reported when no data object is selected, so the picker still has a
            // valid entry.
            get => ContextualSelectedTagDataObject?.CaseType ?? Data.Enums.CaseType.DoNotChange;

            set
            {
                // Same pattern as the scale setters: changes apply only with a selected data
                // object, and the notification is raised either way.
                if (ContextualSelectedTagDataObject != null)
                {
                    ContextualSelectedTagDataObject.CaseType = value;
                    CurrentDocument.IsDirty = true;
                    UpdateContextualInputValue();
                }
                OnPropertyChanged("ContextualSelectedTagDataObjectCaseType");
            }
        }

        /// <summary>
        /// check whether the case type for the string data object for the contextually selected tag can be modified
        /// </summary>
        public bool IsContextualSelectedTagDataObjectCaseTypeEnabled
        {
            get
            {
                // Returns false only when the data type is Text and the adaptor type name equals
                // ManualDataAdaptor's full name; any other combination returns true and the case
                // type can be edited.
                return !(GetContextualSelectedDataObjectDataType() == DataType.Text && ContextualSelectedTagDataObjectAdaptorType == typeof(ManualDataAdaptor).ToString());
            }
        }


        /// <summary>
        /// The unit for for the contextually selected tag for a Fixed Format document.
        /// </summary>
        public XbrlUnit ContextualFixedFormatSelectedUnit
        {
            get
            {
                // The null-coalescing false makes a missing document count as non-DPM, so a unit
                // is offered only for DPM documents with a selected anchor.
                if (!(CurrentDocument?.IsDPMDocument ?? false) ||
                    ContextualSelectedTagAnchor == null)
                {
                    return null;
                }

                // The unit is matched by id against Currencies; when no currency carries the
                // tagging context's UnitId the result is null.
                return Currencies.FirstOrDefault(c => c.Id == ContextualSelectedTagAnchor.Data.TaggingContext.UnitId);
            }
            set
            {
                // Returns early when no anchor is selected or when the value equals the unit now
                // shown; the static Equals treats two nulls as equal.
                if (ContextualSelectedTagAnchor == null
                    || Equals(ContextualFixedFormatSelectedUnit, value))
                {
                    return;
                }
                // The unit is changed through the tag unit update service by anchor id and unit id
                // rather than on the data object directly.
                _tagUnitUpdateService.TrySetUnitForTag(ContextualSelectedTagAnchor.Id, value.Id);
                // The document is marked dirty once the service has been called, whatever the
                // service returned.
                CurrentDocument.MakeDirty();
                OnPropertyChanged("ContextualFixedFormatSelectedUnit");
            }
        }

        /// <summary>
        /// Whether or not the unit for the contextually selected tag can be modified.
        /// </summary>
        public bool IsContextualFixedFormatSelectedUnitEnabled
        {
            get
            {
                // The checks short-circuit, so CanTagCurrencyBeChanged is only asked about a DPM
                // document's non-null anchor.
                return CurrentDocument != null
                       && CurrentDocument.IsDPMDocument
                       && ContextualSelectedTagAnchor != null
                       && _tdevm.CanTagCurrencyBeChanged(ContextualSelectedTagAnchor.Id);
            }
        }

        /// <summary>
        /// The comparison with false is true both when there is no document and when it is a DPM
        /// document, so in those cases this property is true without asking the validation service.
        /// </summary>
        public bool IsContextualSelectedTagDataTypeVisible
        {
            get
            {
                if (CurrentDocument?.IsDPMDocument != false)
                {
                    return true;
                }

                // For non-DPM documents the result is whatever IsTagReadOnly returns for the data
                // type, the data object's Type and the tag's table reference id; the last two can
                // be null when nothing is selected.
                return _validationService.IsTagReadOnly(ContextualSelectedTagDataType, ContextualSelectedTagDataObject?.Type, ContextualSelectedTag?.TableReferenceId);
            }
        }

        /// <summary>
        /// States whether the button that rolls forward the value for a tag should be visible on the
        /// context menu or the value editor pane.
        /// </summary>
        public bool ShouldSetRollForwardButtonBeVisibleOnValueEditorPane => IsContextualSelectedTagDataTypeVisible && !(ApplicationModeState == ApplicationMode.Value);

        /// <summary>
        /// Selected tags dropdown items.
        /// </summary>
        public SyncObservableCollection<EnumMember> ContextualSelectedTagItems
        {
            get => _contextualSelectedTagItems;
            set
            {
                // Assigned without an equality check, so every set raises the notification, even
                // with the same instance.
                _contextualSelectedTagItems = value;
                OnPropertyChanged("ContextualSelectedTagItems");
            }
        }

        /// <summary>
        /// Selected tags hypercubes.
        /// </summary>
        public ObservableCollection<HypercubeNode> ContextualSelectedTagHypercubes
        {
            get => _contextualSelectedTagHypercubes;
            set
            {
                // Replaces the whole collection, so bindings re-read it instead of tracking item
                // changes on the old one.
                _contextualSelectedTagHypercubes = value;
                OnPropertyChanged("ContextualSelectedTagHypercubes");
            }
        }

        /// <summary>
        /// Formats dropdown items.
        /// </summary>
        public ObservableCollection<XbrlTransformationRule> ContextualSelectedTagFormats
        {
            // A new collection is built on every read and nothing is cached, so each binding
            // refresh gets a fresh list of rules.
            get
            {
                var returnValue = new ObservableCollection<XbrlTransformationRule>();
                if (ContextualSelectedTagDataObject != null)
                {
                    // Rules are produced for the document's format culture and the author's custom
                    // date format, with an empty string given when OrValue finds no format, then
                    // kept only where the rule's data type equals the selected tag's data type.
                    XbrlTransformationRule.GetXbrlTransformationRules(new CultureInfo(CurrentDocument.FormatCulture), CurrentDocument.AuthorSettings.DateCustomFormat.OrValue(string.Empty))
                        .Where(trule => trule.DataType == ContextualSelectedTagDataType).ToList()
                        .ForEach(trule => returnValue.Add(trule));
                }

                // Empty when no data object is selected.
                return returnValue;
            }
        }

        #endregion

        /// <summary>
        /// A saved document shows its file name before the application name, so a document saved at
        /// Reports\Q1.ra shows "Q1.ra - " followed by ApplicationInfo.Name; unsaved or missing
        /// documents show the application name alone.
        /// </summary>
        public string WindowTitle => CurrentDocument?.IsSaved == true
                ? Path.GetFileName(CurrentDocument.FilePath) + " - " + ApplicationInfo.Name
                : ApplicationInfo.Name;

        /// <summary>
        /// Licensed taxonomies are initialized again on every read; true when the licensed root has
        /// at least one child.
        /// </summary>
        public bool LicensedForFreeFormatReporting =>
            TaxonomyLicensing.InitializeLicensedTaxonomies(false).Children.Count > 0;

        /// <summary>
        /// Contains the rich text box editor
        /// </summary>
        public RadRichTextBox Editor => _container.Resolve<IEditorView>()?.Editor;

        /// <summary>
        /// Comes from the editor service, so it can be null when no document editor is current;
        /// callers use null-conditional access.
        /// </summary>
        public RichEditControl NewEditor => _newCurrentDocumentEditorService.CurrentDocumentEditor;

        public bool ShouldShowGridLines
        {
            get
            {
                return _shouldShowGridLines;
            }
            set
            {
                // SetValue reports false when the value is unchanged, and the early return then
                // avoids an editor refresh that would change nothing.
                if (!SetValue(ref _shouldShowGridLines, value, nameof(ShouldShowGridLines)))
                {
                    return;
                }

                // The editor is refreshed so grid lines are redrawn or removed right away.
                NewEditor?.Refresh();
            }
        }

        public bool RowAndColumnSupressionEnabled
        {
            get { return _rowAndColumnSupressionEnabled; }
            set
            {
                // Stored without an equality check, so a notification follows every set.
                _rowAndColumnSupressionEnabled = value;
                OnPropertyChanged("RowAndColumnSupressionEnabled");
            }
        }

        public bool DragResizeEnabled
        {
            get { return _dragResizeEnabled; }
            set
            {
                _dragResizeEnabled = value;
                OnPropertyChanged("DragResizeEnabled");
            }
        }

        public bool ShouldShowFormattingSymbols
        {
            get { return _shouldShowFormattingSymbols; }
            // SetValue raises the notification only when the value actually changes.
            set { SetValue(ref _shouldShowFormattingSymbols, value, nameof(ShouldShowFormattingSymbols)); }
        }

        /// <summary>
        /// The root folder for all RA configuration files.
        /// </summary>
        public string ConfigurationBaseFolder { get; private set; }

        /// <summary>
        /// Null when no license service is available.
        /// </summary>
        public LicenseDisplayDetails LicenseDetails => _licenseService?.GetDisplayDetails();

        public string BuildVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public ObservableCollection<string> SupportedLanguages
        {
            get => _supportedLanguages;
            set
            {
                _supportedLanguages = value;
                OnPropertyChanged("SupportedLanguages");
            }
        }

        // taxonomies from taxonomy __can__ use available GalveRia.DataAdaptors.
        // user can select all of GalveRia.DataAdaptors, or just some of them.
        /// <summary>
        /// Gets or sets the available GalveRia.DataAdaptors.
        /// </summary>
        public ObservableCollection<DataAdaptorInfo> AvailableAdaptors { get; private set; }

        public bool IsOpeningFile { get; set; }

        /// <summary>
        /// Is this a DPM document?
        /// </summary>
        public bool IsDPMMode => CurrentDocument != null && CurrentDocument.IsDPMDocument;

        /// <summary>
        /// Gets the ModeIndependentInsertXbrlTagCommand
        /// </summary>
        public ICommand ModeIndependentInsertTagCommand => _container.Resolve<ModeIndependentInsertTagCommand>();

        public ICommand ExportDPMTablesToExcelCommand => _container.Resolve<ExportDPMTablesToExcelCommand>();

        public ICommand UpdateImportTemplateCommand => _container.Resolve<IUpdateImportTemplateCommand>();

        /// <summary>
        /// True only when some licensed taxonomy group has a child of its own, so a root whose only
        /// child is empty makes LicensedForFreeFormatReporting true but this false.
        /// </summary>
        public bool IsSelectTaxonomyButtonsAvailable => TaxonomyLicensing.InitializeLicensedTaxonomies(false).Children.SelectMany(c => c.Children).Any();

        public bool IsDocumentSegmentsOutlinePanelPinned
        {
            get { return _isDocumentSegmentsOutlinePanelPinned; }
            set
            {
                // Not compared with the old value, so the property notification and the event
                // below run on every set.
                _isDocumentSegmentsOutlinePanelPinned = value;
                OnPropertyChanged(nameof(IsDocumentSegmentsOutlinePanelPinned));

                // Raised after the property notification, so subscribers see the new pinned state
                // already stored.
                IsDocumentSegmentsOutlinePanelPinnedChanged.Raise(this, new IsPinnedEventArgs { IsPinned = value });
            }
        }

        /// <summary>
        /// The outline panel is offered only for non-DPM documents, matching where the format
        /// settings are shown.
        /// </summary>
        public bool IsDocumentSegmentsOutlinePanelEnabled => CurrentDocument != null && !CurrentDocument.IsDPMDocument;

        /// <summary>
        /// Gets the state of the document editor.
        /// </summary>
        public IDocumentEditorState DocumentEditorState => _documentEditorState;

        /// <summary>
        /// Private flag this class uses to track whether a rich text box command is running.
        /// </summary>
        private bool RichTextBoxCommandExecuting { get; set; }

        private string LastRichTextBoxCommand { get; set; }

        /// <summary>
        /// Counted rather than flagged, so the layout stays reported as suspended until every
        /// suspension has been undone and the count is back to zero.
        /// </summary>
        public bool IsEditorLayoutSuspended => SuspendLayoutCalled > 0;

        private int SuspendLayoutCalled { get; set; }

        private bool UpdateTagsUnderCursorRunning { get; set; }

        /// <summary>
        /// The factory is invoked on every read; whether it returns the same view model each time
        /// depends on the factory.
        /// </summary>
        public IRecentDocumentsAndPlacesViewModel RecentDocumentsAndPlacesViewModel => _recentDocumentsAndPlacesViewModelFactory();

        public bool IsEsefBasedTaxonomy
        {
            get { return _isEsefBasedTaxonomy; }
            set
            {
                // Stored without an equality check, so a notification follows every set.
                _isEsefBasedTaxonomy = value;
                OnPropertyChanged("IsEsefBasedTaxonomy");
            }
        }

        #region * Editor Commands *

        /// <summary>
        /// Get-only auto properties like these can be assigned only in a constructor or
        /// initializer, so these editor commands are fixed for the view model's lifetime.
        /// </summary>
        public ICommand AcceptAllRevisionsCommand { get; }
        public ICommand RejectAllRevisionsCommand { get; }
        public ICommand AddOrEditTagFootnoteCommand { get; }

        public ICommand RemoveTagFootnotesCommand { get; }

        #endregion

        #region * Commands *

        /// <summary>
        /// Private setters let the class replace these commands after construction while bindings
        /// can only read them.
        /// </summary>
        public ICommand RefreshLinksCommand { get; private set; }

        public ICommand RefreshLinksCurrentTableCommand { get; private set; }

        public ICommand RefreshLinksForSelectedTablesCommand { get; private set; }

        public ICommand ChangeLicenseCommand { get; private set; }
        public ICommand ExitCommand { get; private set; }
        public ICommand AcceptHypercubeChanges { get; private set; }
        public ICommand CancelHypercubeChanges { get; private set; }
        public ICommand LaunchUserGuide { get; private set; }
        public ICommand LaunchQuickStartGuide { get; private set; }
        public ICommand LaunchEmail { get; private set; }
        public ICommand LaunchPortal { get; private set; }

        public ICommand EditTemplateCommand { get; private set; }

        public ICommand ShowTemplateInFolderCommand { get; private set; }

        public ICommand OpenTaxonomySelectorCommand { get; }

        public ICommand PasteTabularInformationCommand { get; }

        public ICommand ShowAutoFitDialogCommand { get; }

        /// <summary>
        /// Resolved from the container on every read; the instance returned depends on how the
        /// command type is registered.
        /// </summary>
        public ICommand DeleteTagsCommand => _container.Resolve<IDeleteTagsCommand>();

        public ICommand DeleteSegmentItemTagsCommand { get; }

        public ICommand InsertTagCommand => _container.Resolve<IInsertTagCommand>();

        public ICommand AutoTagTableContentCommand => _container.Resolve<IAutoTagTableContentCommand>();

        public ICommand ConfigureTableCommand => _container.Resolve<IConfigureTableCommand>();

        public ICommand AutoGenerateCustomValidationsCommand => _container.Resolve<IAutoGenerateCustomValidationsCommand>();

        public ICommand AutoGenerateCustomSuppressionRuleCommand => _container.Resolve<IAutoGenerateCustomSuppressionRuleCommand>();

        public ICommand AddCustomValidationRuleCommand => _container.Resolve<IAddCustomValidationRuleCommand>();
        public ICommand CreateSubtotalCommand => _container.Resolve<ICreateSubtotalCommand>();

        public ICommand TagSegmentItemCommand => _container.Resolve<ITagSegmentItemCommand>();

        /// <summary>
        /// Menu command to copy a XBRL label for the selected tag.
        /// </summary>
        public ICommand CopyLabelXBRLMenuCommand { get; set; }

        /// <summary>
        /// Menu command to copy a XBRL ID for the selected tag.
        /// </summary>
        public ICommand CopyIdXbrlMenuCommand { get; set; }

        /// <summary>
        /// Menu command to find the selected tag in a Taxonomy.
        /// </summary>
        public ICommand FindInTaxonomyXBRLMenuCommand { get; set; }


        public ICommand InsertCrossReferenceCommand { get; }

        public ICommand InsertHyperlinkCommand { get; }

        public ICommand InsertNoteNumberCommand { get; }
        public ICommand InsertSequenceCommand { get; }

        public ICommand ShowManageBookmarksDialogCommand { get; }

        public ICommand InsertSuppressionMarkerCommand { get; }

        public ICommand EditSuppressionMarkerCommand { get; }

        public ICommand DeleteContentSuppressionMarkerCommand { get; }

        public ICommand InsertTableCommand { get; }

        public ICommand DeleteTableRowsCommand { get; }

        public ICommand DeleteTableColumnsCommand { get; }

        public ICommand CopyHeadersAndFootersFromSegmentCommand { get; }

        /// <summary>
        /// Unlike the get-only commands, this one can be replaced, and the setter notifies so bound
        /// toggle controls pick up the new command.
        /// </summary>
        public RatToggleTrackChangesCommand RatToggleTrackChangesCommand
        {
            get => _ratToggleTrackChangesCommand;
            set
            {
                _ratToggleTrackChangesCommand = value;

                OnPropertyChanged(nameof(RatToggleTrackChangesCommand));
            }
        }

        /// <summary>
        /// Like the other expression-bodied commands, these are resolved from the container each
        /// time a binding reads them.
        /// </summary>
        public IOpenLogFileLocationCommand OpenLogFileLocationCommand => _container.Resolve<IOpenLogFileLocationCommand>();

        public IOpenLocalTaxonomyFileLocationCommand OpenLocalTaxonomyFileLocationCommand => _container.Resolve<IOpenLocalTaxonomyFileLocationCommand>();

        public EmailAllLogFilesCommand EmailAllLogFilesCommand => _container.Resolve<EmailAllLogFilesCommand>();

        public ShowChangeDestinationScaleDialogCommand ShowChangeDestinationScaleDialogCommand => _container.Resolve<ShowChangeDestinationScaleDialogCommand>();

        /// <summary>
        /// Concrete command types resolved here are not behind an interface, so the container
        /// builds them from their own registration or constructor.
        /// </summary>
        public ICommand ExpandRowUsingCSTCommand => _container.Resolve<ExpandRowUsingCSTCommand>();

        public ICommand ShowDataAdaptorDialogCommand => _container.Resolve<ShowDataAdaptorDialogCommand>();

        public ICommand ShowDataConnectionManagerDialogCommand => _container.Resolve<ShowDataConnectionManagerDialogCommand>();

        public ICommand ShowCreateExcelDPMAdaptorsDialogCommand => _container.Resolve<ShowCreateExcelDPMAdaptorsDialogCommand>();

        /// <summary>
        /// Command to start a search for unmapped data objects.
        /// </summary>
        public ICommand FindUnMappedDataObjectsCommand => _container.Resolve<FindUnMappedDataObjectsCommand>();

        /// <summary>
        /// Command to delete recent file.
        /// </summary>
        public ICommand DeleteFileCommand => _container.Resolve<DeleteFileCommand>();

        /// <summary>
        /// Resolved by interface, so the container registration decides which implementation
        /// handles dropped files.
        /// </summary>
        public ICommand DropRAFileCommand => _container.Resolve<IDropRAFileCommand>();

        public ICommand SaveFileCommand => _container.Resolve<ISaveFileCommand>();

        public ICommand SaveFileAsCommand => _container.Resolve<ISaveFileAsCommand>();

        public ICommand ShowFormattedTableDialogCommand => _container.Resolve<IShowFormattedTableDialogCommand>();

        /// <summary>
        /// Resolved per read, like the commands above it.
        /// </summary>
        public ICommand SetFocusCommand => _container.Resolve<SetFocusCommand>();

        #endregion

        #region Event Handling

        /// <summary>
        /// Command that can be used to explicitly open a local file as if the user has selected
        /// a file to open from the RA open file dialog.
        /// </summary>
        public ICommand OpenFileCommand => _container.Resolve<IOpenFileCommand>();

        /// <summary>
        /// Resolved from the container on each read, the same way as OpenFileCommand.
        /// </summary>
        public ICommand CloseFileCommand => _container.Resolve<ICloseFileCommand>();

        /// <summary>
        /// Command to export the current document to a Word document.
        /// </summary>
        public ICommand ExportToDocxCommand => _container.Resolve<IExportToDocxCommand>();

        /// <summary>
        /// Command to export the current document to a Pdf document.
        /// </summary>
        public ICommand ExportToPdfCommand => _container.Resolve<IExportToPdfCommand>();

        #endregion
    }
}
