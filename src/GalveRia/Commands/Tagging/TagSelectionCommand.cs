/*
 * Turns the current document selection into XBRL tags for the taxonomy node the user picked.
 * CanTagSelection decides whether the command is enabled and also stores the chosen node and its
 * type in two fields, so it must run before DoTagSelectionAsync, which reads them throughout.
 * Execution asks the tagging preparation service to split the selection into SplitTagData
 * containers and handles each one in turn. A container either gets a new tag anchor (with inserted
 * text and a bookmark when needed), has the tag attached to an enclosing anchor, or, when the node
 * has no name, has that anchor's data object rebound. A private TaggingState gathers warnings,
 * errors, the value-update flag and one overwrite answer for the whole run, and its message is
 * shown once at the end.
 */
namespace GalveRia.Commands.Tagging
{
    using GalveRia.Commands.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using DataAdaptors.Common.Exceptions;
    using AddTagAnchorNameDialog;
    using TaxonomyData;
    using Services;
    using Calculations.Contracts.Services;
    using Common.Commands;
    using Common.Constants;
    using Common.DevExpressExtensions;
    using Common.Enums;
    using Common.Events;
    using Common.Extensions;
    using Services.Contracts;
    using Services.Contracts.Events;
    using Services.Contracts.Data;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Taxonomy;
    using Services.Contracts.Validation;
    using Data;
    using Data.Enums;
    using Data.Interfaces;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.API.Native.Implementation;
    using EnsureThat;
    using Unity;
    using Prism.Events;
    using Prism.Interactivity.InteractionRequest;
    using Prism.Logging;
    using GalveRia.DataTagsPanel;
    using GalveRia.TaggingInfrastructure;
    using global::Tagging.Contracts;
    using global::Tagging.Contracts.Scales;
    using global::Tagging.Contracts.TaxonomyExtension;
    using global::Tagging.Contracts.Units;
    using SuccincT.Options;
    using System.Windows;
    using static FormatProviders.Xbrl.Export.InlineXbrl.Extensions.DataTypeExtensions;

    /// <summary>
    /// Asynchronous relay command whose parameter is the TaggingOperation; the same operation value
    /// reaches both the can-execute check and the execute path, and several steps branch on whether
    /// it is AutoTag.
    /// </summary>
    internal sealed class TagSelectionCommand : AsyncRelayCommand<TaggingOperation>, ITagSelectionCommand
    {
        private readonly IUnityContainer _container;
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;
        private readonly IValidationService _validationService;
        private readonly IDataService _dataService;
        private readonly IPlaceholderObjectCreationService _placeholderObjectCreationService;
        private readonly DataTagsPanelViewModel _dataTagsPanelViewModel;
        private readonly ITaxonomyService _taxonomyService;
        private readonly Services.Application.Contracts.MessageService.IMessageService _messageService;
        private readonly Services.Interfaces.ILicensingService _licenseService;
        private readonly IXbrlTagBuilderFactory _xbrlTagBuilderFactory;
        private readonly IEventAggregator _eventAggregator;
        private readonly Services.Presentation.Contracts.IDocumentEditorState _documentEditorState;
        private readonly ITagAnchorFactory _tagAnchorFactory;
        private readonly ITagUnitService _tagUnitService;
        private readonly global::Tagging.Contracts.IAutomaticTableTaggingHelper _automaticTableTaggingHelper;
        private readonly IDataObjectScalesService _dataObjectScaleService;
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly Services.Presentation.Contracts.IDocumentEditorTypeService _documentEditorTypeService;
        private readonly IReportingSettingsService _reportingSettingsService;
        private readonly ITaxonomyTaggingModeService _taxonomyTaggingModeService;
        private readonly IValueParsingService _valueParsingService;
        private readonly ICoreToExtensionTaxonomyNodeMappingService _coreToExtensionTaxonomyNodeMappingService;
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;
        private readonly Services.Application.Contracts.IInteractionDialogService _interactionDialogService;
        private readonly Func<string, AddTagAnchorNameViewModel> _addTagAnchorNameViewModelFactory;
        private readonly ITaggingPreparationService _taggingPreparationService;
        private readonly IExtensionCalculationNodeAddingService _extensionCalculationNodeAddingService;
        private readonly Services.Application.Contracts.IBusyService _busyService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Node accepted by the last CanTagSelection call; it is reset to null when that check
        /// fails after reaching its node logic. Tag building, period lookup and data object
        /// creation all read it, so they assume the check has just run for the same selection.
        /// </summary>
        private TaxonomyNodeBase _selectedNode;
        /// <summary>
        /// XBRL type used for validation, numeric type lookup and placeholder creation. For a
        /// data-tag node chosen in the tags panel it holds the type resolved through the existing
        /// anchor's data, so it can differ from the node's declared Type.
        /// </summary>
        private string _selectedNodeType = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagSelectionCommand"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="taxonomyViewModel">The taxonomy view model.</param>
        /// <param name="currentlyTaggingStateService">The currently tagging state service.</param>
        /// <param name="validationService">The validation service.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="placeholderObjectCreationService">The placeholder object creation service.</param>
        /// <param name="dataTagsPanelViewModel">The data tags panel view model.</param>
        /// <param name="taxonomyService">The taxonomy service.</param>
        /// <param name="messageService">The message service.</param>
        /// <param name="licenseService">The license service.</param>
        /// <param name="xbrlTagBuilderFactory">The XBRL tag builder factory.</param>
        /// <param name="documentEditorState">The document editor state.</param>
        /// <param name="dataObjectScaleService">The data object scale service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="tagAnchorFactory">The tag anchor factory.</param>
        /// <param name="tagUnitService">The tag unit service.</param>
        /// <param name="automaticTableTaggingHelper">The automatic table tagging helper.</param>
        /// <param name="manualDataAdaptorFactory">The manual data adaptor factory.</param>
        /// <param name="genericDataObjectFactory">The generic data object factory</param>
        /// <param name="currentDocumentService">The current document service.</param>
        /// <param name="newCurrentDocumentEditorService">The editor services.</param>
        /// <param name="documentEditorTypeService">The document editor type service.</param>
        /// <param name="reportingSettingsService">The reporting settings service.</param>
        /// <param name="taxonomyTaggingModeService">The taxonomy tagging mode service.</param>
        /// <param name="valueParsingService">The value parsing service.</param>
        /// <param name="coreToExtensionTaxonomyNodeMappingService">
        /// The core to extension taxonomy node mapping service.
        /// </param>
        /// <param name="applicationMenuViewModel">
        /// The view model that holds information and properties for the UI elements in the application menu of the page.
        /// </param>
        /// <param name="interactionDialogService">The dialog presentation service.</param>
        /// <param name="addTagAnchorNameViewModelFactory">
        /// The view model that holds properties and information for the UI elements in the Add Tag Anchor Name Dialog.
        /// </param>
        /// <param name="taggingPreparationService">The service that provides methods to prepare a tagging operation.</param>
        /// <param name="extensionCalculationNodeAddingService">
        /// The service that provides methods for creating new calculation nodes for the extension taxonomy.
        /// </param>
        /// <param name="busyService">The busy service.</param>
        /// <param name="logger">The logger.</param>
        public TagSelectionCommand(
            IUnityContainer container,
            TaxonomyViewModel taxonomyViewModel,
            ICurrentlyTaggingStateService currentlyTaggingStateService,
            IValidationService validationService,
            IDataService dataService,
            IPlaceholderObjectCreationService placeholderObjectCreationService,
            DataTagsPanelViewModel dataTagsPanelViewModel,
            ITaxonomyService taxonomyService,
            Services.Application.Contracts.MessageService.IMessageService messageService,
            Services.Interfaces.ILicensingService licenseService,
            IXbrlTagBuilderFactory xbrlTagBuilderFactory,
            Services.Presentation.Contracts.IDocumentEditorState documentEditorState,
            IDataObjectScalesService dataObjectScaleService,
            IEventAggregator eventAggregator,
            ITagAnchorFactory tagAnchorFactory,
            ITagUnitService tagUnitService,
            global::Tagging.Contracts.IAutomaticTableTaggingHelper automaticTableTaggingHelper,
            Func<ManualDataAdaptor> manualDataAdaptorFactory,
            IGenericDataObjectFactory genericDataObjectFactory,
            ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            Services.Presentation.Contracts.IDocumentEditorTypeService documentEditorTypeService,
            IReportingSettingsService reportingSettingsService,
            ITaxonomyTaggingModeService taxonomyTaggingModeService,
            IValueParsingService valueParsingService,
            ICoreToExtensionTaxonomyNodeMappingService coreToExtensionTaxonomyNodeMappingService,
            ApplicationMenuViewModel applicationMenuViewModel,
            Services.Application.Contracts.IInteractionDialogService interactionDialogService,
            Func<string, AddTagAnchorNameViewModel> addTagAnchorNameViewModelFactory,
            ITaggingPreparationService taggingPreparationService,
            IExtensionCalculationNodeAddingService extensionCalculationNodeAddingService,
            Services.Application.Contracts.IBusyService busyService,
            ILoggerFacade logger)
        {
            // Dependencies are checked here so that a missing registration fails when the command
            // is built rather than in the middle of a tagging run.
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(taxonomyViewModel, "taxonomyViewModel").IsNotNull();
            Ensure.That(currentlyTaggingStateService, "currentlyTaggingStateService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(placeholderObjectCreationService, "placeholderObjectCreationService").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(dataTagsPanelViewModel, "dataTagsPanelViewModel").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(licenseService, "licenseService").IsNotNull();
            Ensure.That(xbrlTagBuilderFactory, "xbrlTagBuilderFactory").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(tagAnchorFactory, "tagAnchorFactory").IsNotNull();
            Ensure.That(tagUnitService, "tagUnitService").IsNotNull();
            Ensure.That(automaticTableTaggingHelper, "automaticTableTaggingHelper").IsNotNull();
            Ensure.That(manualDataAdaptorFactory, "manualDataAdaptorFactory").IsNotNull();
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(dataObjectScaleService, "dataObjectScaleService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(newCurrentDocumentEditorService, "newCurrentDocumentEditorService").IsNotNull();
            Ensure.That(reportingSettingsService, "reportingSettingsService").IsNotNull();
            Ensure.That(taxonomyTaggingModeService, "taxonomyTaggingModeService").IsNotNull();
            Ensure.That(valueParsingService, "valueParsingService").IsNotNull();
            Ensure.That(coreToExtensionTaxonomyNodeMappingService, "coreToExtensionTaxonomyNodeMappingService").IsNotNull();
            Ensure.That(applicationMenuViewModel, "applicationMenuViewModel").IsNotNull();
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
            Ensure.That(addTagAnchorNameViewModelFactory, "addTagAnchorNameViewModelFactory").IsNotNull();
            Ensure.That(taggingPreparationService, "taggingPreparationService").IsNotNull();
            Ensure.That(extensionCalculationNodeAddingService, "extensionCalculationNodeAddingService").IsNotNull();
            Ensure.That(busyService, "busyService").IsNotNull();
            Ensure.That(logger, "logger");

            _container = container;
            _taxonomyViewModel = taxonomyViewModel;
            _currentlyTaggingStateService = currentlyTaggingStateService;
            _validationService = validationService;
            _dataService = dataService;
            _placeholderObjectCreationService = placeholderObjectCreationService;
            _taxonomyService = taxonomyService;
            _dataTagsPanelViewModel = dataTagsPanelViewModel;
            _messageService = messageService;
            _licenseService = licenseService;
            _xbrlTagBuilderFactory = xbrlTagBuilderFactory;
            _eventAggregator = eventAggregator;
            _tagAnchorFactory = tagAnchorFactory;
            _tagUnitService = tagUnitService;
            _automaticTableTaggingHelper = automaticTableTaggingHelper;
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
            _genericDataObjectFactory = genericDataObjectFactory;
            _documentEditorState = documentEditorState;
            _dataObjectScaleService = dataObjectScaleService;
            _currentDocumentService = currentDocumentService;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _documentEditorTypeService = documentEditorTypeService;
            _reportingSettingsService = reportingSettingsService;
            _taxonomyTaggingModeService = taxonomyTaggingModeService;
            _valueParsingService = valueParsingService;
            _coreToExtensionTaxonomyNodeMappingService = coreToExtensionTaxonomyNodeMappingService;
            _applicationMenuViewModel = applicationMenuViewModel;
            _interactionDialogService = interactionDialogService;
            _addTagAnchorNameViewModelFactory = addTagAnchorNameViewModelFactory;
            _taggingPreparationService = taggingPreparationService;
            _extensionCalculationNodeAddingService = extensionCalculationNodeAddingService;
            _busyService = busyService;
            _logger = logger;
            // Registers DoTagSelectionAsync as the execute delegate and CanTagSelection as the
            // can-execute delegate with the base command.
            InitializeAsyncDelegates(DoTagSelectionAsync, CanTagSelection);
        }
        
        /// <summary>
        /// Read once when a run builds its TaggingState and again at the end of the run; if the two
        /// differ, the user is warned that the connection was interrupted.
        /// </summary>
        private bool ShouldUpdateDataAdaptorValue => !_dataTagsPanelViewModel.IsDataAdaptorValueUpdatingDisabled;

        /// <summary>
        /// Calls a method to determine whether the Insert command can execute, given the present state of the system and
        /// based on selection and taxonomy nodes. Sets the selected taxonomy node and type.
        /// </summary>
        /// <param name="operation">Based on partial or full tagging.</param>
        /// <returns>Returns whether Insert can execute.</returns>
        private bool CanTagSelection(TaggingOperation operation)
        {
            // Tagging requires an editable current segment, the main editor type and a selection
            // the current editor accepts. This early return leaves the stored node and type from
            // any earlier call untouched.
            if (!_documentEditorState.IsCurrentSegmentEditable || 
                _documentEditorTypeService.EditorType != Telerik.Windows.Documents.UI.DocumentEditorType.Main ||
                !_newCurrentDocumentEditorService.CurrentDocumentEditor.IsSuitableSelection())
            {
                return false;
            }

            bool canExecute = false;
            // The auto-tag context node takes precedence over the taxonomy tree selection. A node
            // is accepted only when it is not abstract and belongs to the item substitution group;
            // an abstract heading node, for example, leaves canExecute false and stores nothing.
            if (_taxonomyViewModel.SelectedNode != null ||
                _automaticTableTaggingHelper.AutoTagNodeContext?.TaxonomyNode != null)
            {
                var selectedNode = _automaticTableTaggingHelper.AutoTagNodeContext?.TaxonomyNode;
                if (selectedNode == null)
                {
                    selectedNode = _taxonomyViewModel.SelectedNode;
                }

                canExecute = selectedNode.IsAbstract == false && selectedNode.SubstitutionGroup == SubstitutionGroupType.Item;
                if (canExecute)
                {
                    _selectedNode = selectedNode;
                    _selectedNodeType = selectedNode.Type;
                }
            }
            
            // Finds the anchor bookmark tied to the selection: for AutoTag the first anchor
            // bookmark in the row outside the description column, otherwise the first anchor
            // bookmark over the selection. Its data type feeds the numeric check at the end.
            var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            var bookmark = operation == TaggingOperation.AutoTag ? TryGetBookmarkForAutoTagCommand(document) : document.Bookmarks.Get(document.Selection).FirstOrDefault(b => b.IsAnchorBookmark());
            var anchorData = bookmark != null ? _currentDocumentService.CurrentDocument.TagAnchors.Find(bookmark.GetTagAnchorId()).Data : null;
            var dataType = anchorData != null ? _validationService.GetTagDataType(anchorData.Type, _taxonomyViewModel.CurrentTaxonomy) : DataType.NotSet;

            // A node picked in the data tags panel replaces the taxonomy choice unless the
            // operation is AutoTag. It must be concrete and usable. For data-tag types its stored
            // type comes from the taxonomy service using the existing anchor data, which may be
            // null when no anchor was found.
            if (_dataTagsPanelViewModel.SelectedNode != null && operation != TaggingOperation.AutoTag)
            {
                canExecute = _dataTagsPanelViewModel.SelectedNode.IsAbstract == false && _dataTagsPanelViewModel.SelectedNode.IsUsable;
                if (canExecute)
                {
                    _selectedNode = _dataTagsPanelViewModel.SelectedNode;
                    _selectedNodeType = _taxonomyService.IsDataTagType(_currentDocumentService.CurrentDocument, _selectedNode.Type)
                        ? _taxonomyService.GetDataTagActualType(_currentDocumentService.CurrentDocument, anchorData, _selectedNode.Type)
                        : _dataTagsPanelViewModel.SelectedNode.Type;
                }
            }

            // Clearing here ensures execution never works with a node left over from an earlier
            // selection that has since become invalid.
            if (!canExecute)
            {
                _selectedNode = null;
                _selectedNodeType = string.Empty;
            }

            // Before validation of the operation we have to ensure that the required common information for reporting operation is supplied
            if (_currentDocumentService.CurrentDocument == null ||
                !_taxonomyTaggingModeService.IsInTagCreationMode && _currentDocumentService.CurrentDocument.CurrentSegment.NewContent.Selection.Length == 0 ||
                !canExecute ||
                _reportingSettingsService.CurrentEntity == null ||
                _reportingSettingsService.CurrentPeriod == null)
            {
                return false;
            }

            // A non-numeric node always passes. A numeric node passes only when there is no anchor
            // bookmark or the anchor's data is numeric. For example, applying a monetary node over
            // an anchor holding text data returns false.
            return _validationService.GetTagDataType(_selectedNodeType, _taxonomyViewModel.CurrentTaxonomy) != DataType.Numeric || bookmark == null || dataType == DataType.Numeric;
        }

        /// <summary>
        /// Looks at the row of the table cell at the selection start and asks the auto-tagging
        /// helper which column holds descriptions for that cell count. It returns the first anchor
        /// bookmark found in the remaining cells, in cell order, or null when there is none.
        /// </summary>
        private Bookmark TryGetBookmarkForAutoTagCommand(Document document)
        {
            var tableCell = document.Tables.GetTableCell(document.Selection.Start);
            var tableCells = tableCell.Row.Cells;
            var (descriptionColumn, _) = _automaticTableTaggingHelper.GetDescriptionWithNoteColumnIndices(tableCells.Count);
            return tableCells.Where(c => c.Index != descriptionColumn).Select(c => document.Bookmarks.Get(c.ContentRange).TryFirst(b => b.IsAnchorBookmark())).Choose().FirstOrDefault();
        }
        
        /// <summary>
        /// Calls a method to perform the tag selection based on the users choice of insert command, then handles any
        /// information returned from that operation.
        /// </summary>
        private async Task DoTagSelectionAsync(TaggingOperation operation)
        {
            // For operations other than AutoTag, the mapping service can refuse this node in the
            // current tagging control state. A refusal returns before BeginUpdate, so no EndUpdate
            // is owed.
            if (operation != TaggingOperation.AutoTag)
            {
                if (!_coreToExtensionTaxonomyNodeMappingService.CanTagAccordingToCurrentlyTaggingControlState(_taxonomyViewModel.CurrentTaxonomy, _selectedNode as TaxonomyNode, operation))
                {
                    return;
                }

                // Paired with EndUpdate at the bottom of the method. Exceptions are caught inside
                // the try, so EndUpdate also runs after a failure.
                _applicationMenuViewModel.BeginUpdate();
            }

            try
            {
                _logger.Debug("Entering InsertCommand.Execute()");
                var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
                // A null result from the hypercube check sends the run to the warning branch
                // below, and no tag is attempted.
                if (_taxonomyViewModel.SelectedTagsHypercubes.ValidateMinimumOneCompleteHypercube() != null)
                {
                    var tagInsertionResults = new List<bool>();
                    _logger.Info($"Attempt insert {_selectedNode.Name} tag of type {_selectedNodeType} using {operation} tag creation method");
                    var dataType = _validationService.GetTagDataType(_selectedNodeType, _taxonomyViewModel.CurrentTaxonomy);
                    // The containers describe where tags go. Later steps fill in each container's
                    // AnchorRef, AdaptorType, Start and End as tags are created or attached.
                    var listToTag = GetSplitTagDataContainers(operation, dataType);
                    // One TaggingState serves the whole run, so repeated messages are counted
                    // together, and a connection interruption or an overwrite answer carries over
                    // to later containers.
                    var taggingState = new TaggingState { UpdateValue = ShouldUpdateDataAdaptorValue };
                    var isConfiguringDataAdaptors = taggingState.UpdateValue && _taxonomyService.IsDataTagType(_currentDocumentService.CurrentDocument, _selectedNodeType);
                    // A configuring-data-adaptors message is shown when value updating is on and
                    // the node type is a data-tag type. A generic busy state is used for runs with
                    // several containers, and no token otherwise; using accepts the null token and
                    // simply disposes nothing.
                    using (isConfiguringDataAdaptors
                        ? _busyService.GetBusyStateToken("MainBusyState", GalveRia.Properties.Resources.TablesDocumentEditorViewModelConfiguringDataAdaptorsMessage)
                        : listToTag.Count > 1 ? _busyService.GetBusyStateToken("MainBusyState", Services.Application.Contracts.BusyState.UsePreviousMessage) : null)
                    {
                        // Numeric and date types go through InsertDateOrNumericTagAsync. Other
                        // types run the same per-container loop inline.
                        if (dataType != DataType.Numeric && dataType != DataType.Date)
                        {
                            // Containers are processed strictly in order, so a previous-period
                            // container can link to the anchor that was just created for the
                            // container before it.
                            for (var i = 0; i < listToTag.Count; i++)
                            {
                                var currentPeriodDOGuid = GetRollForwardDOGuid(operation, listToTag, i);
                                var result = await TryAddDataTagAsync(operation, listToTag[i], taggingState, document, currentPeriodDOGuid);
                                tagInsertionResults.Add(result);
                                if (result)
                                {
                                    _logger.Info($"Tag {listToTag[i].TaxonomyNodeName} inserted into ({listToTag[i].Start.ToInt()}, {listToTag[i].End.ToInt()}).");
                                }
                            }

                            // Only containers that ended with an anchor reference are refreshed in
                            // the menu, which includes containers attached to anchors that already
                            // existed.
                            var anchorIds = listToTag.Where(data => !string.IsNullOrEmpty(data.AnchorRef)).Select(data => data.AnchorRef).ToList();
                            _logger.Info($"{anchorIds.Count} tag(s) inserted.");
                            if (anchorIds.Count > 0)
                            {
                                _applicationMenuViewModel.UpdateVisualAnchorReadOnlyMode(anchorIds);
                                _applicationMenuViewModel.UpdateInlineTagsInternal(anchorIds, true, true);
                            }
                        }
                        else
                        {
                            await InsertDateOrNumericTagAsync(operation, listToTag, tagInsertionResults, document, taggingState);
                        }

                        _newCurrentDocumentEditorService.CurrentDocumentEditor.Refresh();
                        // A warning is shown only when no error was registered. When errors exist,
                        // the error dialog is used, and its text also lists any warnings with
                        // their counts.
                        if (taggingState.HasWarningResult())
                        {
                            _messageService.ShowWarning(taggingState.GetResultMessage());
                        }
                        else if (taggingState.HasErrorResult())
                        {
                            _messageService.ShowError(taggingState.GetResultMessage());
                        }

                        if (listToTag.Any())
                        {
                            // Replaces the user's selection with the ranges of the anchor
                            // bookmarks used by this run, so the tagged text is highlighted. A
                            // failure to add those ranges is only logged.
                            document.Selections.Clear();
                            var selections = listToTag.Where(td => !string.IsNullOrEmpty(td.AnchorRef)).Select(td => document.Bookmarks[td.AnchorRef.GetAnchorBookmarkName()]).Select(b => b.Range).ToList();
                            if (selections.Any())
                            {
                                try
                                {
                                    document.Selections.Add(selections);
                                }
                                catch (InvalidOperationException ex)
                                {
                                    _logger.Error("Error during tag selection: " + ex);
                                }
                            }

                            // A container that cleared its table cell before inserting text needs
                            // tags synchronized afterwards, which is announced through a domain
                            // event.
                            if (listToTag.Any(x => x.ShouldClearAssociatedCell))
                            {
                                DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
                            }
                        }
                        else if (operation != TaggingOperation.AutoTag)
                        {
                            // An empty container list means nothing could be tagged. Full licenses
                            // get the existing-mode message, extended with a second paragraph
                            // under report automation; other licenses get a try-again message.
                            if (_licenseService.CheckAccess(LicenseType.Full))
                            {
                                _logger.Info("Tag insertion failed : " + GalveRia.Properties.Resources.InsertTagCommandTagExistingModeMessage1);
                                _messageService.ShowError(GalveRia.Properties.Settings.Default.IsReportAutomation
                                    ? GalveRia.Properties.Resources.InsertTagCommandTagExistingModeMessage1 + "\r\n\r\n" +
                                      GalveRia.Properties.Resources.InsertTagCommandTagExistingModeMessage2
                                    : GalveRia.Properties.Resources.InsertTagCommandTagExistingModeMessage1);
                            }
                            else
                            {
                                _logger.Info("Tag insertion failed : " + GalveRia.Properties.Resources.InsertTagCommandCannotTagTryAgainMessage);
                                _messageService.ShowError(GalveRia.Properties.Resources.InsertTagCommandCannotTagTryAgainMessage);
                            }
                        }

                        // Raised whether or not any tag was inserted, so menu state follows the
                        // current anchors and selection.
                        _applicationMenuViewModel.RaiseAnchorCollectionChanged();
                        _applicationMenuViewModel.ForceSelectionChanged();

                        // Extension calculation nodes and the document's dirty flag are touched
                        // only if at least one container reported success.
                        if (tagInsertionResults.Any(r => r))
                        {
                            if (_taxonomyViewModel.IsTaxonomyExtensionSupported)
                            {
                                if (_selectedNode is TaxonomyNode selectedNode)
                                {
                                    _extensionCalculationNodeAddingService.AddCalculationNodesIfNeeded(_taxonomyViewModel.CurrentTaxonomy, selectedNode, _currentlyTaggingStateService.SelectedSection.Id);
                                }
                            }

                            _currentDocumentService.CurrentDocument.IsDirty = true;
                        }

                        // UpdateValue starts equal to this property. TryGetDataObject sets it to
                        // false after a ConnectionInterruptedException, so a mismatch here reports
                        // that interruption.
                        if (taggingState.UpdateValue != ShouldUpdateDataAdaptorValue)
                        {
                            _messageService.ShowWarning(GalveRia.Properties.Resources.ConnectionInterruptedMessage);
                        }
                    }
                }
                else
                {
                    // Reached when the hypercube check returns null. The user is warned with a
                    // caption about the invalid combination, and focus is sent back to tag
                    // selection.
                    var messageBuilder = new StringBuilder();
                    messageBuilder.AppendLine(GalveRia.Properties.Resources.InsertTagCommandExecuteSelectionAfterTaggingHandlingMessage1);
                    messageBuilder.AppendLine();
                    messageBuilder.Append(GalveRia.Properties.Resources.InsertTagCommandExecuteSelectionAfterTaggingHandlingMessage2);
                    _logger.Info($"Tag insertion failed : {messageBuilder}");
                    _messageService.ShowWarning(messageBuilder.ToString(), GalveRia.Properties.Resources.InsertTagCommandInvalidCombinationCaption);
                    DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.TagSelection));
                }

                _logger.Debug("Exiting InsertCommand.Execute()");
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the async command does not fault and the
                // EndUpdate below still runs.
                _logger.Error($"An exception occurred during Insert Tag Command - {ex}");
            }

            if (operation != TaggingOperation.AutoTag)
            {
                _applicationMenuViewModel.EndUpdate();
            }
        }

        /// <summary>
        /// Gets the split tag data containers which will be used to transform the operation to tagging operation. Can return multiple containers if the selection spans table text and
        /// text that is not positioned inside a table. Multiple containers are needed because the two different types of selection correspond to two different insert operations.
        /// </summary>
        /// <param name="operation">The user selection of command used for insert.</param>
        /// <param name="dataType">The type of data for the tag data being determined.</param>
        /// <returns>The split tag data container list. Cannot be null</returns>
        private List<SplitTagData> GetSplitTagDataContainers(TaggingOperation operation, DataType dataType)
        {
            var containersToTag = new List<SplitTagData>();
            // Starting value of the period flag: true when the reporting settings' period category
            // is the current period. The preparation service receives it by ref and may change it
            // while building containers.
            var isCurrentPeriod = _reportingSettingsService.CurrentPeriodCategoryId == (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod;
            var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            var context = new TaggingPreparationContext
            {
                SelectedNodeType = _selectedNodeType,
                SelectedNode = _selectedNode,
                Taxonomy = _taxonomyViewModel.CurrentTaxonomy,
                TaggingOperation = operation,
                DataType = dataType,
                PeriodCategoryCurrentPeriod = GalveRia.Properties.Resources.PeriodCategoryCurrentPeriod,
                PeriodCategoryPreviousPeriod = GalveRia.Properties.Resources.PeriodCategoryPreviousPeriod
            };
            // When the service asks for multiple-selection conversion, each selection range is
            // handled separately and may prompt for an anchor name. Otherwise a single container
            // is built from the context.
            if (_taggingPreparationService.ShouldConvertMultipleSelectionToSplitTagDataContainers(document, context))
            {
                containersToTag.AddRange(ConvertMultipleSelectionToSplitTagDataContainers(document, context, ref isCurrentPeriod));
            }
            else
            {
                containersToTag.Add(_taggingPreparationService.GetTagDataContainer(context, ref isCurrentPeriod));
            }

            // Null containers returned by the service are dropped, so callers can index and
            // iterate the list without null checks.
            return containersToTag.Where(tc => tc != null).ToList();
        }

        /// <summary>
        /// Converts a multiple selection into split tag data containers. A single selection will also return a list of split tag data containers
        /// based on how paragraph selections mapped to table cell content are divided.
        /// </summary>
        /// <param name="document">The document whose selection we are trying to convert to split tag data containers.</param>
        /// <param name="context">The tagging preparation context.</param>
        /// <param name="isCurrentPeriod">
        /// The <see cref="bool"/> whose value will be assigned to the IsCurrentPeriod property of the container and
        /// will possibly be updated if default current/previous period determination algorithm should be used.
        /// </param>
        /// <returns>The converted split tag data containers from the selection.</returns>
        private IEnumerable<SplitTagData> ConvertMultipleSelectionToSplitTagDataContainers(Document document, TaggingPreparationContext context, ref bool isCurrentPeriod)
        {
            var containers = new List<SplitTagData>();
            // Each selection range shares the same ref period flag, so a period decision made for
            // one range is seen by the ranges after it.
            foreach (var selection in document.Selections.Cast<NativeDocumentRange>())
            {
                var tagAnchorNameOption = RequestTagAnchorName(context, document, selection);
                containers.AddRange(_taggingPreparationService.ProcessComplexSelectionRange(document, selection, context, tagAnchorNameOption, ref isCurrentPeriod));
            }

            return containers;
        }

        private Option<string> RequestTagAnchorName(TaggingPreparationContext context, Document document, NativeDocumentRange selection)
        {
            var tagAnchorName = Option<string>.None();
            // No dialog is shown, and None is returned, when no data tags panel node is selected,
            // for AutoTag, or when the range does not begin a table row.
            if (_dataTagsPanelViewModel.SelectedNode == null || context.TaggingOperation == TaggingOperation.AutoTag || !ShouldInsertDescription(context.TaggingOperation, document, selection))
            {
                return tagAnchorName;
            }

            // The confirmation callback writes into the captured local. Whatever it has assigned
            // by the time Raise returns is the result, and a dialog that was not confirmed leaves
            // None.
            GetAddTagAnchorNameDialogRequest().Raise(
                new Confirmation
                {
                    Title = GalveRia.Properties.Resources.GalveRiaDefaultCaption,
                    Content = _addTagAnchorNameViewModelFactory(_dataTagsPanelViewModel.SelectedNode.DisplayLabel)
                },
                (confirmation) =>
                {
                    if (!confirmation.Confirmed)
                    {
                        return;
                    }

                    var confirmedAddTagAnchorNameViewModel = (AddTagAnchorNameViewModel)confirmation.Content;
                    // The entered name is trimmed before it becomes an option.
                    tagAnchorName = confirmedAddTagAnchorNameViewModel.TagAnchorName.Trim().AsStringOption();
                });
            return tagAnchorName;
        }

        private InteractionRequest<Confirmation> GetAddTagAnchorNameDialogRequest()
        {
            return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("AddTagAnchorNameDialog");
        }

        private static bool ShouldInsertDescription(TaggingOperation taggingOperation, Document document, NativeDocumentRange selection)
        {
            // True for AddTag, AddTags or AutoTag when the range contains the start of the first
            // cell of the table row at its normalized start, meaning the selection begins at or
            // before that row's first cell.
            return (taggingOperation == TaggingOperation.AddTag || taggingOperation == TaggingOperation.AddTags || taggingOperation == TaggingOperation.AutoTag)
                   && selection.Contains(document.Tables.GetTableCell(selection.NormalizedStart).Row.FirstCell.Range.Start);
        }

        private CultureInfo GetCurrentDocumentFormatCultureInfo()
        {
            // A new CultureInfo is built from the document's FormatCulture name on each call; a
            // name the runtime does not recognise makes the constructor throw.
            return new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture);
        }

        /// <summary>
        /// Calls a method that will be used to insert the tag of type date or numeric, and if this call is successful, attempts to insert the tag
        /// into the document.
        /// </summary>
        /// <param name="operation">Based on partial or full tagging.</param>
        /// <param name="listToTag">The generic objects that will be handled.</param>
        /// <param name="tagInsertionResults">If the tag was inserted or not.</param>
        /// <param name="document">The document that will be inserted into.</param>
        /// <param name="taggingState">The <see cref="TaggingState"/>.</param>
        private async Task InsertDateOrNumericTagAsync(
            TaggingOperation operation,
            IList<SplitTagData> listToTag,
            IList<bool> tagInsertionResults,
            Document document,
            TaggingState taggingState)
        {
            // Same ordered per-container loop as the inline path, so roll-forward links resolve to
            // anchors created earlier in this list.
            for (var i = 0; i < listToTag.Count; i++)
            {
                var currentPeriodDOGuid = GetRollForwardDOGuid(operation, listToTag, i);
                var insertionResult = await TryAddDataTagAsync(operation, listToTag[i], taggingState, document, currentPeriodDOGuid);
                tagInsertionResults.Add(insertionResult);
                if (insertionResult)
                {
                    _logger.Info($"Tag {listToTag[i].TaxonomyNodeName} inserted into ({listToTag[i].Start.ToInt()}, {listToTag[i].End.ToInt()}).");
                }
            }

            // Anchor ids are taken from containers with a non-empty AnchorRef, whether the anchor
            // was new or already existed.
            var anchorIds = GetRefreshableAnchorIds(listToTag);
            _logger.Info($"{anchorIds.Count} tag(s) inserted.");
            if (anchorIds.IsNotEmpty())
            {
                _applicationMenuViewModel.UpdateVisualAnchorReadOnlyMode(anchorIds);
                _applicationMenuViewModel.UpdateInlineTagsInternal(anchorIds, true, true);
            }
        }

        private string GetRollForwardDOGuid(TaggingOperation operation, IList<SplitTagData> listToTag, int index)
        {
            // Only AddTags and AutoTag link periods, and only for a previous-period container that
            // is not first. Example: containers [current, previous] give "" for index 0, and for
            // index 1 they give the AnchorRef that index 0 received when it was tagged a moment
            // earlier.
            return (operation == TaggingOperation.AddTags || operation == TaggingOperation.AutoTag) &&
                   listToTag[index].Category == GalveRia.Properties.Resources.PeriodCategoryPreviousPeriod && index > 0 ? listToTag[index - 1].AnchorRef : string.Empty;
        }

        /// <summary>
        /// Attempts to insert data into a tag at the desired location of the document. Returns true if the insertion
        /// was successful, otherwise returns false.
        /// </summary>
        /// <param name="operation">The operation the user selected for insertion.</param>
        /// <param name="data">The data object container that is being parsed for insertion with relevant information.</param>
        /// <param name="taggingState">The <see cref="TaggingState"/>.</param>
        /// <param name="document">The document to insert into.</param>
        /// <param name="currentPeriodDOGuid">The id of the tag anchor that holds the corresponding current period value.</param>
        /// <returns>Returns true if the insertion was success, otherwise returns false.</returns>
        private async Task<bool> TryAddDataTagAsync(
            TaggingOperation operation,
            SplitTagData data,
            TaggingState taggingState,
            Document document,
            string currentPeriodDOGuid)
        {
            // Finds the anchor that owns the container. Editable anchors must match the container
            // range exactly. A read-only anchor inside a table cell must start within that cell at
            // or before the container start, reach at least one position short of its end, and
            // overlap it. Outside tables, a read-only anchor must fully enclose the container.
            Bookmark anchorBookmark = document.Bookmarks
                .Where(b => b.IsAnchorBookmark())
            	.Where(b =>
            	{
            	    if (!IsReadOnly(b))
            	    {
                        return b.Range.Start == data.Start && b.Range.End == data.End;
                    }

                    var tableCell = document.Tables.GetTableCell(data.Start);
                    if (tableCell != null)
                    {
                        return tableCell.Range.Contains(b.Range.Start) && b.Range.Start <= data.Start && b.Range.End.ToInt() >= data.End.ToInt() - 1 && data.End > b.Range.Start;
                    }

                    return b.Range.Start <= data.Start && b.Range.End >= data.End && data.End > b.Range.Start;
                })
                .OrderBy(b => b.Range.Length)
                .FirstOrDefault();
            var existingTagAnchor = anchorBookmark == null ? null : _currentDocumentService.CurrentDocument.TagAnchors.Find(anchorBookmark.GetTagAnchorId());
            // Numeric type, unit, period and tagging context are all derived from the stored node
            // type and reporting settings. The unit may be null, which gives the context a null
            // unit id.
            var anchorNumericType = GetNumericType(_selectedNodeType);
            var unitForTag = _tagUnitService.GetUnitForType(anchorNumericType);
            var tagPeriod = TryGetTagPeriod(data, existingTagAnchor);
            var taggingContext = new TaggingContext(tagPeriod, _applicationMenuViewModel.CurrentEntity.Id, unitForTag?.Id);
            // The tag may be null when the node name is blank; later steps treat that as the
            // data-tag path.
            var tag = TryCreateTag(tagPeriod, unitForTag, operation);
            var result = new ValidationResult(true);
            // No owning anchor: a fresh data object is built from the container text and, if
            // validation allows, a new anchor is created.
            if (anchorBookmark == null)
            {
                // A destination scale is looked up only for numeric types and is applied to the
                // new data object below.
                var scaleForTag = anchorNumericType != NumericTypeEnum.NotSet ? _dataObjectScaleService.GetScaleByValueType(_currentDocumentService.CurrentDocument, anchorNumericType, _selectedNodeType) : null;
                // Data object creation runs on a thread-pool task after a 200 ms pause. Because
                // TryGetDataObject can set taggingState.UpdateValue to false, that flag may be
                // changed from the worker thread.
                var anchorData = await Task.Run(() =>
                {
                    Thread.Sleep(200);
                    return TryGetDataObject(_selectedNode.Type, data.Text, anchorNumericType, taggingContext, null, taggingState);
                });

                // Source scale rules: calculation adaptor data is taken as absolute; non-manual
                // data without a source scale gets the default source scale; all other data uses
                // the destination scale, so source and destination match.
                if (anchorData != null && scaleForTag != null)
                {
                    anchorData.DestinationScale = scaleForTag;
                    if (anchorData.AdaptorType == typeof(Services.CalculationAdaptor.CalculationDataAdaptor).FullName)
                    {
                        anchorData.SourceScale = Scale.Absolute;
                    }
                    else if (anchorData.SourceScale == null && anchorData.AdaptorType != typeof(Services.ManualDataAdaptor).FullName)
                    {
                        anchorData.SourceScale = _dataObjectScaleService.GetDefaultSourceDataScale();
                    }
                    else
                    {
                        anchorData.SourceScale = scaleForTag;
                    }
                }

                if (anchorData != null)
                {
                    result = ValidateTag(_currentDocumentService.CurrentDocument.FormatCulture, anchorData, tag);
                    // The container's data type comes from the tag when one exists, otherwise from
                    // the data object's type. It later drives formatting, read-only status and
                    // upper-case handling.
                    data.TagDataType = tag?.DataType ?? _validationService.GetTagDataType(anchorData.Type, _taxonomyViewModel.CurrentTaxonomy);
                    SetAnchorUpperCaseTypeIfNeeded(anchorData, data);

                    // In tag creation mode, an invalid value is replaced by a placeholder default.
                    // The whole object is swapped only when the adaptor types match; otherwise
                    // just the value is. The container is then marked for text insertion and
                    // validated again.
                    if (_taxonomyTaggingModeService.IsInTagCreationMode && !result.IsValid)
                    {
                        IGenericDataObject placeholderObject = GetPlaceholderObject(_selectedNodeType, anchorData.TaggingContext);
                        if (anchorData.AdaptorType == placeholderObject.AdaptorType)
                        {
                            anchorData = placeholderObject;
                        }
                        else
                        {
                            anchorData.Value = placeholderObject.Value;
                        }

                        if (scaleForTag != null)
                        {
                            anchorData.DestinationScale = scaleForTag;
                            anchorData.SourceScale = scaleForTag;
                        }

                        data.RequiresInsertion = true;
                        result = ValidateTag(_currentDocumentService.CurrentDocument.FormatCulture, anchorData, tag);
                    }

                    // Continues when validation passed, or when the container only needs text
                    // inserted without a tag.
                    if (result.IsValid || !data.RequiresTagging)
                    {
                        // An override forces a string-typed data object (a placeholder when text
                        // will be inserted). TryOverrideDataObject may then prompt the user; a
                        // cancelled prompt stops this container with false and no error.
                        if (result.RequiresOverride)
                        {
                            if (data.RequiresInsertion)
                            {
                                anchorData = GetPlaceholderObject("xbrli:stringItemType", anchorData.TaggingContext);
                            }
                            else
                            {
                                anchorData = TryGetDataObject("xbrli:stringItemType", data.Text, anchorNumericType, taggingContext, null, taggingState);
                            }

                            if (!TryOverrideDataObject(result, tag, anchorData))
                            {
                                return false;
                            }
                        }

                        // Formatting must be set before insertion, because InsertText writes the
                        // formatted display value into the document.
                        SetDataObjectPropertiesIfRequiresTagging(data, anchorData);
                        if (data.RequiresInsertion)
                        {
                            // Insertion is wrapped in executing and executed events, so other
                            // anchor bookmarks can be repositioned around the text change.
                            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
                            InsertText(document, anchorData, data);
                            DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());
                        }

                        if (data.RequiresTagging)
                        {
                            // The new anchor's id and adaptor type are written back to the
                            // container, so selection and refresh steps can find it later.
                            existingTagAnchor = CreateNewTagAnchor(data, anchorData, tag, currentPeriodDOGuid);
                            data.AnchorRef = existingTagAnchor.Id;
                            data.AdaptorType = existingTagAnchor.Data.AdaptorType;
                            existingTagAnchor.IsReadOnly = IsTagReadOnly(data.TagDataType, existingTagAnchor, tag);
                            string bookmarkName = existingTagAnchor.Id.GetAnchorBookmarkName();
                            // The bookmark spans the container range, which InsertText has already
                            // updated when text was inserted; its name is derived from the anchor
                            // id.
                            document.Bookmarks.Create(document.CreateRange(data.Start, data.DataRangeLength), bookmarkName);
                            _currentDocumentService.CurrentDocument.AnchorBookmarks.Add(bookmarkName, existingTagAnchor.DocumentSegmentId);
                            // Without a tag (blank node name), the anchor and its bookmark remain,
                            // but the container is reported as not inserted.
                            if (tag == null)
                            {
                                return false;
                            }

                            if (_taxonomyViewModel.IsTaxonomyExtensionSupported)
                            {
                                if (_selectedNode is TaxonomyNode selectedNode)
                                {
                                    _coreToExtensionTaxonomyNodeMappingService.TryMapTaxonomyNode(selectedNode);
                                }
                            }

                            // The tag is saved and the taxonomy is recorded as referenced by the
                            // document.
                            _currentDocumentService.CurrentDocument.XbrlTags.Add(tag);
                            _currentDocumentService.CurrentDocument.XbrlTags.SaveChanges();
                            _currentDocumentService.CurrentDocument.TaxonomyReferences.AddOrUpdate(_taxonomyViewModel.TaxonomyId);
                        }
                    }
                }
                else
                {
                    // An invalid result with no message fails silently. With a message it becomes
                    // a warning; when the container required tagging, the check at the end also
                    // registers it as an error, so the error dialog lists both.
                    if (string.IsNullOrEmpty(result.ValidationMessage))
                    {
                        return false;
                    }

                    _logger.Info("Tag insertion failed : " + result.ValidationMessage);
                    taggingState.RegisterWarning(result.ValidationMessage);
                }
            }
            else
            {
                // A named node adds its tag to the owning anchor. A blank name instead rebinds the
                // anchor's data object to the selected data-tag type.
                if (!string.IsNullOrWhiteSpace(_selectedNode.Name))
                {
                    if (!TryAddTagToExistingTagAnchor(
                        existingTagAnchor,
                        tagPeriod,
                        tag,
                        taggingContext,
                        anchorNumericType,
                        taggingState,
                        out result))
                    {
                        return false;
                    }
                }
                else
                {
                    result = DataTagDataObjectReplacement(existingTagAnchor, anchorNumericType, taggingState);
                }

                data.AnchorRef = existingTagAnchor.Id;
                data.AdaptorType = existingTagAnchor.Data.AdaptorType;
            }

            // Errors are counted only for containers that needed a tag; text-only containers fail
            // quietly.
            if (!result.IsValid)
            {
                if (data.RequiresTagging)
                {
                    taggingState.RegisterError(result.ValidationMessage);
                }

                return false;
            }

            return true;
        }
        
        private XbrlPeriod TryGetTagPeriod(SplitTagData data, ITagAnchor tagAnchor)
        {
            // An explicit category on the container wins: the previous-period resource text
            // selects the previous period, and any other non-empty text selects the current
            // period. Otherwise the existing anchor's period category is reused, and otherwise the
            // reporting settings' current category applies.
            if (!string.IsNullOrEmpty(data.Category))
            {
                return GetSelectedNodePeriod(data.Category == GalveRia.Properties.Resources.PeriodCategoryPreviousPeriod ? (int)TaxonomyData.Enums.PeriodCategory.PreviousPeriod : (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod);
            }

            if (tagAnchor != null)
            {
                return GetSelectedNodePeriod(GetExistentTagAnchorPeriod(tagAnchor).CategoryId);
            }

            return GetSelectedNodePeriod();
        }

        private IXbrlTag TryCreateTag(XbrlPeriod tagPeriod, XbrlUnit unitForTag, TaggingOperation operation)
        {
            // A blank node name yields no tag at all. Otherwise the builder, chosen by whether the
            // document is a DPM document, assembles segment, node, hypercube dimensions, entity,
            // period and unit.
            var xbrlTag = string.IsNullOrWhiteSpace(_selectedNode.Name) ? null : _xbrlTagBuilderFactory
                .Create(_currentDocumentService.CurrentDocument.IsDPMDocument)
                .SetDocumentSegment(_currentDocumentService.CurrentDocument.CurrentSegment.SegmentId)
                .SetTaxonomyNode(_taxonomyViewModel.CurrentTaxonomy, _selectedNode)
                .SetSegmentAndScenarioContent(
                    ContextElementType.NotSet,
                    _taxonomyViewModel.SelectedTagsHypercubes,
                    _taxonomyViewModel.SelectedDimensionReferences)
                .SetEntity(_applicationMenuViewModel.CurrentEntity)
                .SetPeriod(tagPeriod)
                .SetUnit(unitForTag)
                .GetTag();
            if (xbrlTag == null)
            {
                return null;
            }

            if (operation == TaggingOperation.AutoTag)
            {
                // Only AutoTag copies the sign-reversal flag from the auto-tag node context.
                xbrlTag.UseReversedSignageConvention = _automaticTableTaggingHelper.AutoTagNodeContext.ShouldReverseSign;
            }

            if (_selectedNode is TaxonomyNode selectedNode && _taxonomyViewModel.IsTaxonomyExtensionSupported)
            {
                // The core section is kept from the builder for core nodes, is empty for manually
                // created extension nodes, and is otherwise looked up from the node's core section
                // code.
                xbrlTag.CoreSectionNodeId = !selectedNode.IsExtension 
                    ? xbrlTag.CoreSectionNodeId
                    : selectedNode.IsManuallyCreated 
                        ? string.Empty
                        : _taxonomyViewModel.CurrentTaxonomy.GetSectionNodeByCode(selectedNode.CoreSectionCode.Value).Id;
                // Either branch yields the currently selected section's id, because the second
                // branch is reached only when the node's section id equals it.
                xbrlTag.ExtensionSectionNodeId = !selectedNode.IsExtension || selectedNode.GetSectionNode().Id != _currentlyTaggingStateService.SelectedSection.Id
                    ? _currentlyTaggingStateService.SelectedSection.Id
                    : selectedNode.GetSectionNode().Id;
            }

            return xbrlTag;
        }

        private ITagAnchor CreateNewTagAnchor(SplitTagData data, IGenericDataObject anchorData, IXbrlTag xbrlTag, string currentPeriodDOGuid)
        {
            // The factory creates the anchor for the current document; this method fills it in,
            // stores it and returns it.
            var tagAnchor = _tagAnchorFactory.Create(_currentDocumentService.CurrentDocument);
            tagAnchor.Data = anchorData;
            tagAnchor.IsInsideTable = data.IsPositionInsideTable;
            tagAnchor.RollForwardDO = currentPeriodDOGuid;
            data.TagAnchorName.MatchExec(n => tagAnchor.Name = n);
            // Percent-type nodes whose text is being inserted get two significant decimals in
            // their display format.
            if (data.RequiresInsertion && _selectedNodeType.ToUpper().Contains("PERCENT"))
            {
                tagAnchor.Data.DisplayFormat.SignificantDecimals = 2;
            }

            if (xbrlTag != null)
            {
                // Anchor and tag are linked both ways: the anchor lists the tag id through a
                // tracked action, and the tag points back to the anchor id.
                tagAnchor.PerformTrackedAction(ta => ta.Tags.Add(xbrlTag.Id));
                xbrlTag.AnchorRef = tagAnchor.Id;
            }

            // The anchor is saved before the change-tracking event is published, so the segment
            // records an item that already exists.
            _currentDocumentService.CurrentDocument.TagAnchors.Add(tagAnchor);
            _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
            AddTagAnchorToSegmentForChangeTracking(tagAnchor);
            data.AnchorRef = tagAnchor.Id;
            return tagAnchor;
        }

        private static void InsertText(Document document, IGenericDataObject anchorData, SplitTagData data)
        {
            // The start offset is kept as an integer, because positions taken before the delete
            // and insert are rebuilt from it afterwards.
            var start = data.Start.ToInt();
            var (text, oldNewLineCount) = PrepareTextForInsertion(anchorData, data);
            if (
                data.IsPositionInsideTable
                && data.ShouldClearAssociatedCell
            )
            {
                // A table container marked to clear its cell has its old text deleted before the
                // new text goes in.
                document.Delete(document.CreateRange(start, data.End.ToInt() - start));
            }

            document.InsertText(document.CreatePosition(start), text);
            data.Start = document.CreatePosition(start);
            // The end is shortened by one position per line-break pair. For example, inserting
            // "a\r\nb" at 10 gives End 13 rather than 14.
            data.End = document.CreatePosition(start + text.Length - oldNewLineCount);
        }
        
        private static (string text, int oldNewLineCount) PrepareTextForInsertion(IGenericDataObject anchorData, SplitTagData data)
        {
            // Tagged containers insert the data object's formatted display value, or its raw value
            // when that is blank; untagged containers insert their own prepared text.
            var text = data.RequiresTagging ? string.IsNullOrWhiteSpace(anchorData.FormattedDisplayValue) ? anchorData.Value : anchorData.FormattedDisplayValue : data.TextForInsertion;
            // Counts '\r' and '\n' characters and halves the total. Example: two CRLF pairs give 4
            // characters, so oldNewLineCount is 2.
            var oldNewLineCount = text.Count(s => s == '\n' || s == '\r') / 2;
            return (text, oldNewLineCount);
        }

        private IReadOnlyCollection<string> GetRefreshableAnchorIds(IEnumerable<SplitTagData> listToTag)
        {
            return listToTag.Where(data => !string.IsNullOrEmpty(data.AnchorRef)).Select(data => data.AnchorRef).ToList();
        }

        /// <summary>
        /// Sets the specified period on the tagging context of the tag anchor and on all of its associated tags.
        /// </summary>
        /// <param name="document">The document that holds the tags.</param>
        /// <param name="tagAnchor">The TagAnchor to update.</param>
        /// <param name="period">The period that will be assigned.</param>
        private static void UpdateTagAnchorAndAssociatedTagsPeriod(IRatDocument document, ITagAnchor tagAnchor, XbrlPeriod period)
        {
		    // The anchor's context and every tag linked to it receive both the period id and the
		    // period object, so the two stay consistent.
		    tagAnchor.Data.TaggingContext.PeriodId = period.Id;
		    tagAnchor.Data.TaggingContext.Period = period;
		    foreach (var tag in document.XbrlTags.GetTags(tagAnchor.Tags))
		    {
		        tag.PeriodRef = period.Id;
		        tag.PeriodReference = period;
		    }
		}

        private bool IsReadOnly(Bookmark bookmark)
        {
            // An anchor id that is not found counts as not read-only, which sends the bookmark
            // through the exact-range match.
            return _currentDocumentService.CurrentDocument.TagAnchors.TryFind(bookmark.GetTagAnchorId())?.IsReadOnly ?? false;
        }

        private NumericTypeEnum GetNumericType(string xbrlType)
        {
            // The taxonomy is passed only when a taxonomy id is set; otherwise the validation
            // service gets null.
            return _validationService.GetNumericType(xbrlType, _taxonomyViewModel.TaxonomyId != null ? _taxonomyViewModel.CurrentTaxonomy : null);
        }
        
        private IGenericDataObject GetPlaceholderObject(string xbrlType, TaggingContext taggingContext)
        {
            return _placeholderObjectCreationService.GetPlaceholderObjectWithDefaultValue(
                new PlaceholderObjectContext(
                    xbrlType,
                    _taxonomyViewModel.CurrentTaxonomy,
                    GetCurrentDocumentFormatCultureInfo(),
                    taggingContext,
                    _currentDocumentService.CurrentDocument.AuthorSettings.DateCustomFormat.OrValue(string.Empty),
                    string.Empty,
                    _currentDocumentService.CurrentDocument.IsDPMDocument));
        }

        private XbrlPeriod GetExistentTagAnchorPeriod(ITagAnchor tagAnchor)
        {
            // Single requires exactly one document period matching the anchor's period id; zero or
            // several matches throw.
            return _currentDocumentService.CurrentDocument.Periods.Single(p => p.Id == tagAnchor.Data.TaggingContext.PeriodId);
        }

        private void SetDataObjectPropertiesIfRequiresTagging(SplitTagData data, IGenericDataObject anchorData)
        {
            // Containers that are only inserting text keep their data object untouched.
            if (!data.RequiresTagging)
            {
                return;
            }

            // Dates and numbers get display settings from culture-specific transformation rules
            // and the value itself, with manual adaptor data flagged separately, followed by both
            // display and XBRL formatted values.
            if (data.TagDataType == DataType.Date || data.TagDataType == DataType.Numeric)
            {
                var taxonomyId = _taxonomyViewModel.TaxonomyId != null ? _taxonomyViewModel.TaxonomyId.UniqueId : string.Empty;
                var transformRules = XbrlTransformationRule.GetXbrlTransformationRules(GetCurrentDocumentFormatCultureInfo(), _currentDocumentService.CurrentDocument.AuthorSettings.DateCustomFormat.OrValue(string.Empty));
                anchorData.DisplayFormat = _dataService.GetValueFormatSettings(
                    data.TagDataType,
                    transformRules,
                    anchorData.Value,
                    _currentDocumentService.CurrentDocument.FormatCulture,
                    anchorData.AdaptorType == typeof(ManualDataAdaptor).ToString(),
                    data.IsShortDateFormat);
                anchorData.FormattedDisplayValue = _validationService.GetFormattedValue(anchorData, taxonomyId, _currentDocumentService.CurrentDocument.IsDPMDocument);
                anchorData.FormattedXbrlValue = _validationService.GetFormattedValue(anchorData, taxonomyId, true, string.Empty, _currentDocumentService.CurrentDocument.IsDPMDocument);
            }

            if (data.RequiresInsertion)
            {
                // Inserted text is the formatted display value for dates and numbers and the raw
                // value for other types.
                data.Text = data.TagDataType == DataType.Date || data.TagDataType == DataType.Numeric ? anchorData.FormattedDisplayValue : anchorData.Value;
            }
        }

        private bool TryOverrideDataObject(ValidationResult result, IXbrlTag xbrlTag, IGenericDataObject anchorData)
        {
            IGenericDataObject newData;
            // Without overridden data supplied by validation, a manual copy of the anchor data is
            // given the tag's XBRL type name and the user is asked for a value; an empty answer
            // cancels the override.
            if (result.OverriddenData == null)
            {
                newData = _manualDataAdaptorFactory().GetDataObject(anchorData, string.Empty);
                newData.Type = xbrlTag.XbrlTypeName;
                var userValue = PromptUserForValue(newData);
                if (string.IsNullOrEmpty(userValue))
                {
                    return false;
                }

                newData.Value = userValue;
            }
            else
            {
                newData = result.OverriddenData;
            }

            // The tag is marked overridden and carries its own data, separate from the anchor's
            // data object.
            xbrlTag.IsOverridden = true;
            xbrlTag.Data = newData;
            return true;
        }
        
        private ValidationResult ValidateTag(string formatCulture, IGenericDataObject dataObject, IXbrlTag tag)
        {
            // Validates against the data object's own type; the other overload lets callers
            // validate against a different type, such as the selected node type.
            return ValidateTag(formatCulture, dataObject, dataObject.Type, tag);
        }

        private ValidationResult ValidateTag(string formatCulture, IGenericDataObject dataObject, string type, IXbrlTag tag)
        {
            return _validationService.ValidateTag(formatCulture, _taxonomyViewModel.TaxonomyTypes, dataObject, type, tag?.ElementName ?? string.Empty, GetTaxonomyId(tag), false);
        }

        private bool IsTagReadOnly(DataType dataType, ITagAnchor tagAnchor, IXbrlTag tag)
        {
            // Read-only only when the validation service says so for this type and the anchor's
            // data comes from the manual adaptor.
            return _validationService.IsTagReadOnly(dataType, tagAnchor.Data.Type, GetTaxonomyId(tag)) && tagAnchor.Data.AdaptorType == Services.ManualDataAdaptor.ManualDataAdaptorTypeFullName;
        }
		
		private string GetTaxonomyId(IXbrlTag tag)
        {
            // Falls back from the tag's taxonomy id to the view model's, then to empty. Example:
            // with no tag and no taxonomy id loaded, the result is "".
            return tag?.TaxonomyId ?? _taxonomyViewModel.TaxonomyId?.UniqueId ?? string.Empty;
        }

        private void AddTagAnchorToSegmentForChangeTracking(ITagAnchor tagAnchor)
        {
            // Publishes the new anchor with its segment id so the segment's change tracking
            // records it.
            _eventAggregator.GetEvent<DocumentSegments.Contracts.Events.TrackableSegmentItemContentAddedEvent>().Publish(new DocumentSegments.Contracts.Events.TrackableSegmentItemContentAddedEventPayload(tagAnchor.DocumentSegmentId, tagAnchor));
        }
        
        private string PromptUserForValue(IGenericDataObject overrideData)
        {
            _logger.Info("Show 'Value Input' Dialog");
            var userValue = string.Empty;

            // The value dialog is resolved from the container, owned by the main window, told the
            // expected type and shown modally.
            var valueInputDialog = _container.Resolve<GalveRia.ValueInputDialog.ValueInputDialog>();
            valueInputDialog.Owner = Application.Current.MainWindow;
            valueInputDialog.TypeName = overrideData.Type;
            var dialogResult = valueInputDialog.ShowDialog();
            // A type without enumeration members leaves nothing selected, and then no value.
            if (dialogResult != null && dialogResult.Value && valueInputDialog.SelectedValue != null)
            {
                userValue = new string(valueInputDialog.SelectedValue.Value.ToCharArray());
            }

            return userValue;
        }

        private void UpdateTypeAndScalesIfNeeded(ITagAnchor tagAnchor, IXbrlTag tag, NumericTypeEnum tagNumericType)
        {
            // Only an anchor with no tags yet can have its type and scales changed, and only when
            // the new tag is numeric.
            if (tagAnchor.Tags.Any() || tag.DataType != DataType.Numeric)
            {
                return;
            }

            var anchorNumericType = GetNumericType(tagAnchor.Data.Type);
            // Nothing changes when the anchor's numeric type is unset or already matches the tag's
            // numeric type.
            if (anchorNumericType == NumericTypeEnum.NotSet || anchorNumericType == tagNumericType)
            {
                return;
            }

            tagAnchor.Data.Type = tag.XbrlType;
            // Monetary anchors switching type get both scales set to hundredths for percent-based
            // tag types and to absolute otherwise.
            if (anchorNumericType == NumericTypeEnum.Monetary)
            {
                tagAnchor.Data.DestinationScale = tagAnchor.Data.SourceScale =
                    XbrliItemTypeNames.IsPercentBased(tag.XbrlType) ? Scale.Hundredths : Scale.Absolute;
                return;
            }

            // Internal adaptors change scale only when they are the manual adaptor, which takes
            // the author's default destination scale for both. External adaptors get separate
            // default destination and source scales.
            if (Services.InternalDataAdaptorTypes.Contains(tagAnchor.Data.AdaptorType))
            {
                if (tagAnchor.Data.AdaptorType == Services.InternalDataAdaptorTypes.Manual)
                {
                    tagAnchor.Data.DestinationScale = tagAnchor.Data.SourceScale = _currentDocumentService.CurrentDocument.AuthorSettings.DefaultDestinationScale;
                }
            }
            else
            {
                tagAnchor.Data.DestinationScale = _currentDocumentService.CurrentDocument.AuthorSettings.DefaultDestinationScale;
                tagAnchor.Data.SourceScale = _currentDocumentService.CurrentDocument.AuthorSettings.DefaultSourceDataScale;
            }
        }

        private bool TryAddTagToExistingTagAnchor(
            ITagAnchor tagAnchor,
            XbrlPeriod tagPeriod,
            IXbrlTag xbrlTag,
            TaggingContext taggingContext,
            NumericTypeEnum numericType,
            TaggingState taggingState,
            out ValidationResult result)
        {
            var tagAnchorPeriod = GetExistentTagAnchorPeriod(tagAnchor);
            result = new ValidationResult(false);
            // An anchor without tags simply adopts the new tag's period, unit and entity.
            if (!tagAnchor.Tags.Any())
            {
                if (tagAnchorPeriod.Id != tagPeriod.Id)
                {
                    tagAnchor.Data.TaggingContext.PeriodId = tagPeriod.Id;
                    tagAnchor.Data.TaggingContext.Period = tagPeriod;
                }

                if (tagAnchor.Data.TaggingContext.UnitId != taggingContext.UnitId)
                {
                    tagAnchor.Data.TaggingContext.UnitId = taggingContext.UnitId;
                }

                if (tagAnchor.Data.TaggingContext.EntityId != taggingContext.EntityId)
                {
                    tagAnchor.Data.TaggingContext.EntityId = taggingContext.EntityId;
                }
            }
            else
            {
                // When the period types match, the existing context is cloned with the new period
                // before comparing, so a period change alone does not cause a mismatch; otherwise
                // the unchanged context is compared.
                var clonedContext = tagAnchorPeriod.Type == tagPeriod.Type ?
                    tagAnchor.Data.TaggingContext.Clone(tagPeriod) :
                    tagAnchor.Data.TaggingContext;
                if (!clonedContext.Equals(taggingContext))
                {
                    _logger.Info("Tag insertion failed : " + GalveRia.Properties.Resources.InsertTagCommandTaggingContextMismatchMessage);
                    taggingState.RegisterWarning(GalveRia.Properties.Resources.InsertTagCommandTaggingContextMismatchMessage);
                    return false;
                }
                
                // updates the period of any related tags & reference to the anchor
                UpdateTagAnchorAndAssociatedTagsPeriod(_currentDocumentService.CurrentDocument, tagAnchor, tagPeriod);
            }

            // Validation uses an empty format culture and the selected node type, not the anchor
            // data's own type.
            result = ValidateTag(string.Empty, tagAnchor.Data, _selectedNodeType, xbrlTag);
            if (result.IsValid)
            {
                if (result.RequiresOverride)
                {
                    if (!TryOverrideDataObject(result, xbrlTag, tagAnchor.Data))
                    {
                        return false;
                    }
                }

                var document = _currentDocumentService.CurrentDocument;
                // If the anchor data's type, resolved against its first existing tag's taxonomy,
                // maps to a different data type than the new tag, the anchor type becomes the
                // string item type (after an override) or the tag's XBRL type.
                if (_validationService.GetTagDataType(tagAnchor.Data.Type, tagAnchor.Tags.TryFirst().FastMap(ti => document.XbrlTags.Find(ti).TaxonomyId).OrValue(string.Empty)) != xbrlTag.DataType)
                {
                    tagAnchor.Data.Type = result.RequiresOverride ? "xbrli:stringItemType" : xbrlTag.XbrlType;
                }
                
                UpdateTypeAndScalesIfNeeded(tagAnchor, xbrlTag, numericType);
                xbrlTag.AnchorRef = tagAnchor.Id;
                // Computed before the tag id is added, so a numeric tag is hidden only when the
                // anchor already carried another tag.
                xbrlTag.IsHidden = xbrlTag.DataType == DataType.Numeric && tagAnchor.Tags.Any();

                tagAnchor.PerformTrackedAction(ta => ta.Tags.Add(xbrlTag.Id));
                if (_taxonomyViewModel.IsTaxonomyExtensionSupported)
                {
                    if (_selectedNode is TaxonomyNode selectedNode)
                    {
                        _coreToExtensionTaxonomyNodeMappingService.TryMapTaxonomyNode(selectedNode);
                    }
                }

                document.XbrlTags.Add(xbrlTag);
                document.XbrlTags.SaveChanges();
                document.TaxonomyReferences.AddOrUpdate(_taxonomyViewModel.TaxonomyId);
            }

            // Returns true even when validation failed; the caller then reads result.IsValid and
            // registers the error. False means the run stopped without an error entry, after a
            // context mismatch warning or a cancelled override.
            return true;
        }

        private ValidationResult DataTagDataObjectReplacement(ITagAnchor tagAnchor, NumericTypeEnum numericType, TaggingState taggingState)
        {
            // Builds a new data object of the selected type from the anchor's current value and
            // context, passing the anchor so the taxonomy service can use its data.
            var newAnchorData = TryGetDataObject(_selectedNode.Type, tagAnchor.Data.Value, numericType, tagAnchor.Data.TaggingContext, null, tagAnchor, taggingState);
            // Type compatibility is judged before the new object takes the anchor's type on the
            // next line.
            var result = ValidateDataObjectCompatibility(tagAnchor.Data, newAnchorData);
            newAnchorData.Type = tagAnchor.Data.Type;
            if (result.IsValid)
            {
                var originalValue = newAnchorData.Value;
                
                // checking validation on a clone of the dataobject as there are collection setters 
                // that should not be permanently changing the state of the data object when unable to save to the repository
                var temporaryValidationObject = _genericDataObjectFactory.Clone(newAnchorData);
                // Copies the old anchor's data onto the new object; scale and rounding adjustment
                // are then reset on top of that copy.
                newAnchorData.CopyDataFrom(tagAnchor.Data);
                // Non-manual adaptors whose scales are not linked get the default source scale;
                // otherwise the source scale follows the destination scale.
                newAnchorData.SourceScale = newAnchorData.AdaptorType != typeof(ManualDataAdaptor).FullName && !newAnchorData.LinkSourceAndDestinationScale ? _dataObjectScaleService.GetDefaultSourceDataScale() : newAnchorData.DestinationScale;
                newAnchorData.RoundingAdjustment = 0;

                var xbrlTag = TryGetFirstTag(tagAnchor);
                result = ValidateTag(string.Empty, temporaryValidationObject, xbrlTag);
                // The new object's own value is kept only if it was non-empty and passed
                // validation on the clone; otherwise the anchor's previous value is used.
                if (!string.IsNullOrEmpty(originalValue))
                {
                    newAnchorData.Value = result.IsValid ? originalValue : tagAnchor.Data.Value;
                }
                else
                {
                    newAnchorData.Value = tagAnchor.Data.Value;
                }

                result = ValidateTag(string.Empty, newAnchorData, xbrlTag);
                if (result.IsValid)
                {
                    var originalAdaptorDetails = _dataService.GetAdaptorDetails(tagAnchor.Data.AdaptorType);
                    var newAdaptorDetails = _dataService.GetAdaptorDetails(newAnchorData.AdaptorType);
                    var shouldOverwrite = true;
                    // Moving from an adaptor that supports individual configuration to one that
                    // does not asks for confirmation first.
                    if (originalAdaptorDetails.SupportsIndividualConfiguration && !newAdaptorDetails.SupportsIndividualConfiguration)
                    {
                        var messageBuilder = new StringBuilder();
                        messageBuilder.AppendLine(GalveRia.Properties.Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage1);
                        messageBuilder.AppendLine();
                        messageBuilder.AppendLine(GalveRia.Properties.Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage2);
                        messageBuilder.AppendLine();
                        messageBuilder.Append(GalveRia.Properties.Resources.ApplicationMenuViewModelSetDataAdaptorDetailsMessage3);
                        
                        // The first answer is stored in TaggingState and reused for every later
                        // anchor in the same run. Example: OK on the first anchor overwrites all
                        // following ones without asking, while cancel skips them all.
                        shouldOverwrite = taggingState.IsOwerwriteConfirmed ?? (taggingState.IsOwerwriteConfirmed = (_messageService.ShowWarningQuestion(messageBuilder.ToString(), false) == MessageBoxResult.OK)).Value;
                    }

                    //Overwrite
                    if (shouldOverwrite)
                    {
                        // The anchor and table cell stores are saved only after an overwrite. A
                        // declined overwrite still returns the valid result, so the caller counts
                        // the container as successful.
                        tagAnchor.Data = newAnchorData;
                        _currentDocumentService.CurrentDocument.TagAnchors.Update(tagAnchor);
                        _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
                        _currentDocumentService.CurrentDocument.TableCells.SaveChanges();
                    }
                }                
            }

            return result;
        }

        private IGenericDataObject TryGetDataObject(string type, string text, NumericTypeEnum numericType, TaggingContext taggingContext, ITagAnchor tagAnchor, TaggingState taggingState)
        {
            // Convenience overload that passes no override type.
            return TryGetDataObject(type, text, numericType, taggingContext, null, tagAnchor, taggingState);
        }
        
        private XbrlPeriod GetSelectedNodePeriod()
        {
            return GetSelectedNodePeriod(_reportingSettingsService.CurrentPeriodCategoryId);
        }
        
        private XbrlPeriod GetSelectedNodePeriod(int periodCategoryId)
        {
            // The period comes from reporting settings, using the selected node's period type, its
            // label type and the given category.
            return _reportingSettingsService.GetPeriodReference(_selectedNode.PeriodType, _selectedNode.LabelType, periodCategoryId);
        }

        /// <summary>
        /// Checks if a given source data object can be replaced with a given destination data object.
        /// </summary>
        /// <param name="sourceDataObject">The source data object.</param>
        /// <param name="newDataObject">The destination data object.</param>
        /// <returns>The validation result of the check.</returns>
        private ValidationResult ValidateDataObjectCompatibility(IGenericDataObject sourceDataObject, IGenericDataObject newDataObject)
        {
            var sourceDataType = _validationService.GetTagDataType(sourceDataObject.Type, _taxonomyViewModel.CurrentTaxonomy);
            var newDataType = _validationService.GetTagDataType(newDataObject.Type, _taxonomyViewModel.CurrentTaxonomy);
            if (sourceDataType != newDataType)
            {
                // Different data types are allowed only when both are text types; any other pair
                // returns a message naming the new type.
                if (!sourceDataType.IsTextType() || !newDataType.IsTextType())
                {
                    return new ValidationResult(false)
                    {
                        ValidationMessage = string.Format(GalveRia.Properties.Resources.TagSelectionCommandDataObjectTypesIncompatibilityMessage, newDataObject.Type)
                    };
                }
            }            

            return new ValidationResult(true);
        }

        private IXbrlTag TryGetFirstTag(ITagAnchor tagAnchor)
        {
            // Returns null for an anchor without tags, which leaves validation without an element
            // name and falls back to the view model's taxonomy id.
            if (!tagAnchor.Tags.Any())
            {
                return null;
            }

            return _currentDocumentService.CurrentDocument.XbrlTags.TryFind(tagAnchor.Tags.First());
        }

        private IGenericDataObject TryGetDataObject(
            string type,
            string text,
            NumericTypeEnum numericType,
            TaggingContext taggingContext,
            string overrideType,
            ITagAnchor tagAnchor,
            TaggingState taggingState)
        {
            try
            {
                // The first attempt uses the run's current UpdateValue setting.
                return GetDataObject(type, text, numericType, taggingContext, overrideType, tagAnchor, taggingState.UpdateValue);
            }
            catch (ConnectionInterruptedException)
            {
                // After a connection interruption the run stops updating values: the flag stays
                // false for later containers and the call is retried once without updating.
                taggingState.UpdateValue = false;
                return GetDataObject(type, text, numericType, taggingContext, overrideType, tagAnchor, false);
            }
        }

        private IGenericDataObject GetDataObject(
            string type,
            string text,
            NumericTypeEnum numericType,
            TaggingContext taggingContext,
            string overrideType,
            ITagAnchor tagAnchor,
            bool updateValue)
        {
            IGenericDataObject anchorData = null;
            if (_taxonomyService.IsDataTagType(_currentDocumentService.CurrentDocument, type))
            {
                // Data-tag types are built by the taxonomy service; numeric text is first
                // converted using the XBRL type resolved from the anchor's data when there is an
                // anchor.
                var data = numericType != NumericTypeEnum.NotSet ? ConvertNumericValue(text, _taxonomyService.TryGetXbrlType(_currentDocumentService.CurrentDocument, tagAnchor?.Data, type)) : text;
                anchorData = _taxonomyService.GetDataTagDataObject(type, data, numericType, _currentDocumentService.CurrentDocument, taggingContext, tagAnchor, updateValue);
            }
            else
            {
                // Other types get a manual adaptor data object holding the converted or raw text
                // and the requested type.
                anchorData = _dataService.GetDataObject(null, typeof(ManualDataAdaptor).FullName);
                anchorData.Value = numericType != NumericTypeEnum.NotSet
                    ? ConvertNumericValue(text, type)
                    : text;

                anchorData.Type = type;
            }

            if (!string.IsNullOrEmpty(overrideType))
            {
                anchorData.Type = overrideType;
            }

            // Only the data-tag branch can reach here with null, because the manual branch has
            // already used its object; a null object is returned as it is.
            if (anchorData != null)
            {
                anchorData.TaggingContext = taggingContext;
            }

            return anchorData;
        }

        private string ConvertNumericValue(string text, string dataType)
        {
            // Brackets mean a negative value, and a lone dash means zero. Example: "(1,234)"
            // becomes "-1,234" before parsing, and "-" becomes "0".
            var textAfterInitialConversions = text.StartsWith("(") && text.EndsWith(")")
                ? "-" + RemoveBrackets(text)
                : ReplaceSingleDashByZero(text);
            var value = ToInvariantString(textAfterInitialConversions, dataType);

            // Text that does not parse, such as "n/a", yields the "NotANumber" marker instead of
            // null or an empty value.
            if (string.IsNullOrWhiteSpace(value))
            {
                return "NotANumber";
            }

            return value;
        }

        private static string RemoveBrackets(string numericValue)
        {
            return numericValue.TrimStart('(').TrimEnd(')');
        }

        private static string ReplaceSingleDashByZero(string numericValue)
        {
            return numericValue.IsDash() ? "0" : numericValue;
        }

        private string ToInvariantString(string numericValue, string dataType)
        {
            // Parsing uses the document format culture's number format and the data type; a null
            // result is passed back as null, and anything else is written in invariant culture.
            var value = _valueParsingService.TryParseCulturedOrInvariantValue(numericValue, _taxonomyViewModel.TaxonomyId?.UniqueId, dataType, new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture).NumberFormat);
            if (value == null)
            {
                return null;
            }

            return value.NumberToString(CultureInfo.InvariantCulture);
        }

        private void SetAnchorUpperCaseTypeIfNeeded(IGenericDataObject dataObject, SplitTagData splitTagData)
        {
            // Upper-case text keeps its case only for enumeration and date tags.
            if (splitTagData.IsUpperCaseText && (splitTagData.TagDataType == DataType.Enumeration || splitTagData.TagDataType == DataType.Date))
            {
                dataObject.CaseType = CaseType.UpperCase;
            }
        }
        
        /// <summary>
        /// The state of tagging
        /// </summary>
        private sealed class TaggingState
        {
            /// <summary>
            /// Each message maps to how many times it was registered, so repeated failures collapse
            /// into one line that carries a count.
            /// </summary>
            private readonly Dictionary<string, int> _errors = new Dictionary<string, int>();
            private readonly Dictionary<string, int> _warnings = new Dictionary<string, int>();

            /// <summary>
            /// Gets or sets a value indicating whether to update the value.
            /// </summary>
            public bool UpdateValue { get; set; }

            /// <summary>
            /// Gets or sets if owerwrite (rebind in the case of data tag) has been confirmed.
            /// </summary>
            public bool? IsOwerwriteConfirmed { get; set; }

            public void RegisterError(string error)
            {
                // The first registration adds the key with 0, and the same path then increments
                // it, so one call leaves a count of 1.
                if (!_errors.TryGetValue(error, out var value))
                {
                    _errors.Add(error, value = 0);
                }

                _errors[error] = value + 1;
            }

            public void RegisterWarning(string warning)
            {
                if (!_warnings.TryGetValue(warning, out var value))
                {
                    _warnings.Add(warning, value = 0);
                }

                _warnings[warning] = value + 1;
            }

            public bool HasWarningResult()
            {
                // Warnings count as the result only when there are no errors; any error makes the
                // run an error result.
                return _errors.IsEmpty() && _warnings.IsNotEmpty();
            }

            public bool HasErrorResult()
            {
                return _errors.IsNotEmpty();
            }

            public string GetResultMessage()
            {
                // One distinct message is returned bare, without a count. Otherwise errors are
                // listed first, then warnings, each with its count. Example: error "A" twice and
                // warning "B" once give "A (2 errors)" and "B (1 warning)" on separate lines; a
                // blank half is trimmed away.
                return (_warnings.Count + _errors.Count) switch
                {
                    0 => string.Empty,
                    1 => _warnings.Count == 1 ? _warnings.Keys.Single() : _errors.Keys.Single(),
                    _ => (string.Join(Environment.NewLine, _errors.Select(kv => $"{kv.Key} ({kv.Value} error{(kv.Value > 1 ? "s" : string.Empty)})")) +
                          Environment.NewLine +
                          string.Join(Environment.NewLine, _warnings.Select(kv => $"{kv.Key} ({kv.Value} warning{(kv.Value > 1 ? "s" : string.Empty)})"))).Trim()
                };
            }
        }
    }
}
