/*
 * Builds the application menu view model from the services and commands the Unity container
 * injects. The constructor rejects null arguments through EnsureThat, stores the services in
 * fields and the commands in public properties, and then runs a fixed sequence of initialization
 * steps. The class also acts as several services itself (bulk updates, reporting settings,
 * taxonomy tagging mode, data error info) and implements IHandles for a set of document, segment,
 * tag, table, lock and taxonomy events. A construction flag is raised for the whole build so other
 * members of this partial class can tell when they run during construction.
 */
namespace GalveRia
{
    using GalveRia.Commands.Contracts;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Unity;
    using Unity.Lifetime;
    using Unity.Injection;
    using Prism.Events;
    using GalveRia.Commands;
    using GalveRia.Commands.Revision;
    using GalveRia.Commands.Suppression;
    using GalveRia.Commands.Tables;
    using GalveRia.Commands.Tagging;
    using Common;
    using Common.Events;
    using Common.ViewModelInfrastructure;
    using Data;
    using Data.Events;
    using Data.Interfaces;
    using DocumentSegments.Contracts.Events;
    using FixedFormatTables.Contracts;
    using GalveRia.Properties;
    using RecentDocuments.Contracts;
    using GalveRia.RollForwardRelationship.Commands;
    using Services;
    using Services.Application.Contracts;
    using Services.Application.Contracts.MessageService;
    using Services.Application.Events;
    using Services.Contracts;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Data;
    using Services.Contracts.Events;
    using Services.Contracts.Mapping;
    using Services.Contracts.MessagePanel;
    using Services.Contracts.Tagging;
    using Services.Contracts.Validation;
    using Services.Interfaces;
    using Services.Presentation.Contracts;
    using Services.Presentation.Contracts.DocumentTables;
    using Services.Presentation.Contracts.Events;
    using Services.Serialization.Contracts.TaxonomyLoading;
    using Services.Tagging;
    using Tagging.Contracts.Scales;
    using Tagging.Contracts.Units;
    using EnsureThat;

    /// <summary>
    /// The application menu's ViewModel that hooks up to the application data.
    /// </summary>
    public partial class ApplicationMenuViewModel
        : ViewModel,
        IDataErrorInfo,
        IBulkUpdateManager,
        IReportingSettingsService,
        ITaxonomyTaggingModeService,
        IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandles<SegmentCreatedAndAddedToHierarchyEvent>,
        IHandles<AnchorsCollectionChangedEvent>,
        IHandles<TagsCollectionChangedEvent>,
        IHandles<BackstageStatusChangeRequestedEvent>,
        IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>,
        IHandles<CurrentDocumentChangedEvent>,
        IHandles<ChangeSelectionRequestedEvent>,
        IHandles<UpdateTagsRequestedEvent>,
        IHandles<MigrateInitializedTablesRequestedEvent>,
        IHandles<DocumentTablesInitializedEvent>,
        IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>,
        IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>,
        IHandles<DocumentLockChangedEvent>,
        IHandles<ActiveTaxonomyChangedEvent>,
        IDocumentEditorStateAware
    {
        /// <summary>
        /// Resource text for the backstage export-to-inline-XBRL entry is read when the instance is
        /// created, because auto-property initializers run before the constructor body. The private
        /// setter means only this class can replace it.
        /// </summary>
        public string ExportToInlineXbrlHeader { get; private set; } = Resources.ApplicationMenuViewBackstageExportToInlineXbrlHeader;

        /// <summary>
        /// Filled the same way as the header above, from its own resource entry, and equally
        /// settable only from inside this class.
        /// </summary>
        public string ExportToInlineXbrlContent { get; private set; } = Resources.ApplicationMenuViewBackstageExportToInlineXbrlContent;

        /// <summary>
        /// Starts as true. The public setter lets any caller, including a binding, switch it off.
        /// </summary>
        public bool IsPeriodNewMetadataMode { get; set; } = true;

        /// <summary>
        /// The spell-check preference is copied once from the saved user settings when the instance
        /// is created. Later changes to Settings.Default do not reach this field unless code
        /// assigns it again.
        /// </summary>
        private bool _shouldSpellCheckAsYouType = Settings.Default.ShouldSpellCheckAsYouType;

        /// <summary>
        /// Starts as an empty dictionary, not null, so lookups and adds work before any currency
        /// has been recorded. Keys are strings with default comparison, so "USD" and "usd" are
        /// separate entries. Add throws on a duplicate key, while the indexer overwrites the
        /// existing entry.
        /// </summary>
        private IDictionary<string, XbrlUnit> _currencyByNumeratorValue = 
            new Dictionary<string, XbrlUnit>();

        /// <summary>
        /// The auto-tag pane is hidden by default until code in this class sets this to false.
        /// </summary>
        private bool _shouldHideAutoTagPane = true;
        /// <summary>
        /// A private, readonly lock token. No outside code can lock on it, and the reference cannot
        /// be swapped, so every lock on it in this class uses one monitor.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// InjectionConstructor makes Unity choose this constructor when it resolves the type,
        /// whatever other constructors exist. Unity resolves each parameter from the container. The
        /// Func parameters arrive as delegates that are stored for later calls, so they do not
        /// build anything during construction.
        /// </summary>
        [InjectionConstructor]
        public ApplicationMenuViewModel(
            IUnityContainer container,
            IValidationService validationService,
            ILicensingService licenseService,
            TaxonomyViewModel taxonomyViewModel,
            IDataService dataService,
            IReportVariableService reportVariableService,
            IMappingService mappingService,
            IMessageService messageService,
            IMessagePanel messagePanel,
            ICurrentDocumentService currentDocumentService,
            ICurrentDocumentEditorService currentDocumentEditorService,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            ISegmentTagsSynchronizationService segmentTagsSynchronizationService,
            IAnchorPositionService anchorPositionService,
            IEventAggregator eventAggregator,
            IDocumentEditorState documentEditorState,
            ITagsUpdateService tagsUpdateService,
            IDataObjectScalesService dataObjectScaleService,
            IDataConnectionsService dataConnectionsService,
            IRatDocumentService documentService,
            IXbrlTagFactory xbrlTagFactory,
            Func<ManualDataAdaptor> manualDataAdaptorFactory,
            IDocumentTableSelectionService tableSelectionService,
            IFreeFormatTableAnchorService freeFormatTableAnchorService,
            ITagUnitUpdateService tagUnitUpdateService,
            ITableSelectionStatusService tableSelectionStatusService,
            ITagAnchorNamingService tagAnchorNamingService,
            ITaxonomyRegisterService taxonomyRegisterService,
            IBusyService busyService,
            Func<IRecentDocumentsAndPlacesViewModel> recentDocumentsAndPlacesViewModelFactory,
            IFieldBasedTOCCommand fieldBasedTocCommand,
            Func<bool, IPrintDocumentCommand> printDocumentCommandFactory,
            GalveRia.Commands.Contracts.IAlignOnDecimalsCommand alignOnDecimalsCommand,
            GalveRia.Commands.Contracts.IRemoveAlignOnDecimalsCommand removeAlignOnDecimalsCommand,
            Bookmarks.Contracts.IInsertCrossReferenceCommand insertCrossReferenceCommand,
            Bookmarks.Contracts.IInsertHyperlinkCommand insertHyperlinkCommand,
            Bookmarks.Contracts.IInsertNoteNumberCommand insertNoteNumberCommand,
            Bookmarks.Contracts.IInsertSequenceCommand insertSequenceCommand,
            Bookmarks.Contracts.IShowManageBookmarksDialogCommand showManageBookmarksDialogCommand,
            IAcceptAllRevisionsCommand acceptAllRevisionsCommand,
            IRejectAllRevisionsCommand rejectAllRevisionsCommand,
            GalveRia.Commands.Contracts.IAddOrEditTagFootnoteCommand addOrEditTagFootnoteCommand,
            GalveRia.Commands.Contracts.IRemoveTagFootnotesCommand removeTagFootnotesCommand,
            IOpenTaxonomySelectorCommand openTaxonomySelectorCommand,
            IPasteTabularInformationCommand pasteTabularInformationCommand,
            IShowAutoFitDialogCommand showAutoFitDialogCommand,
            IDeleteSegmentItemTagsCommand deleteSegmentItemTagsCommand,
            IInsertContentSuppressionMarkerCommand insertContentSuppressionMarkerCommand,
            IEditContentSuppressionMarkerCommand editContentSuppressionMarkerCommand,
            IDeleteContentSuppressionMarkerCommand deleteContentSuppressionMarkerCommand,
            IInsertTableCommand insertTableCommand,
            IDeleteTableRowsCommand deleteTableRowsCommand,
            IDeleteTableColumnsCommand deleteTableColumnsCommand,
            ISetRollForwardRelationshipCommand setRollForwardRelationshipCommand,
            IApplicationModeState applicationModeState,
            ILoadTaxonomyPackageCommand loadTaxonomyPackageCommand,
            IAddReportLabelsCommand addReportLabelsCommand,
            ICopyHeadersAndFootersFromSegmentCommand copyHeadersAndFootersFromSegmentCommand)
        {
            // The flag is raised before any other work and cleared only on the last line.
            // Everything the Initialize steps trigger therefore runs while it is true. If an
            // exception escapes, the flag is never cleared, but the caller never receives the
            // instance either.
            _isConstructing = true;

            // Each check throws ArgumentNullException carrying the given parameter name when the
            // value is null. A missing or null registration therefore fails here with a clear name
            // instead of later with a NullReferenceException. The checks run top to bottom, so
            // only the first null argument in this list is reported.
            EnsureThat.Ensure.That(container, "container")
                .IsNotNull();

            EnsureThat.Ensure.That(validationService, "validationService")
                .IsNotNull();

            EnsureThat.Ensure.That(licenseService, "licenseService")
                .IsNotNull();

            EnsureThat.Ensure.That(taxonomyViewModel, "taxonomyViewModel")
                .IsNotNull();
            
            // The quoted names must match the parameter names. If a parameter is renamed, its
            // string must change too, or the exception will name the wrong argument.
            EnsureThat.Ensure.That(currentDocumentService, "currentDocumentService")
                .IsNotNull();

            EnsureThat.Ensure.That(currentDocumentEditorService, "currentDocumentEditorService")
                .IsNotNull();

            EnsureThat.Ensure.That(newCurrentDocumentEditorService, "newCurrentDocumentEditorService")
                .IsNotNull();

            EnsureThat.Ensure.That(segmentTagsSynchronizationService, "segmentTagsSynchronizationService")
                .IsNotNull();

            EnsureThat.Ensure.That(anchorPositionService, "anchorPositionService")
                .IsNotNull();

            EnsureThat.Ensure.That(dataService, "dataService")
                .IsNotNull();

            EnsureThat.Ensure.That(reportVariableService, "reportVariableService")
                .IsNotNull();
                           
            EnsureThat.Ensure.That(mappingService, "mappingService")
                .IsNotNull();

            EnsureThat.Ensure.That(messageService, "messageService")
                .IsNotNull();

            EnsureThat.Ensure.That(messagePanel, "messagePanel")
                .IsNotNull();

            EnsureThat.Ensure.That(eventAggregator, "eventAggregator")
                .IsNotNull();

            EnsureThat.Ensure.That(documentEditorState, "documentEditorState")
                .IsNotNull();

            EnsureThat.Ensure.That(tagsUpdateService, "tagsUpdateService")
               .IsNotNull();

            EnsureThat.Ensure.That(dataObjectScaleService, "dataObjectScaleService")
                .IsNotNull();

            EnsureThat.Ensure.That(dataConnectionsService, "dataConnectionsService")
                .IsNotNull();

            EnsureThat.Ensure.That(xbrlTagFactory, "xbrlTagFactory")
                .IsNotNull();

            // Only the factory delegate is checked here. The adaptors it produces are not created
            // or checked until it is invoked.
            EnsureThat.Ensure.That(manualDataAdaptorFactory, "manualDataAdaptorFactory")
                .IsNotNull();

            EnsureThat.Ensure.That(tableSelectionService, "tableSelectionService")
                .IsNotNull();

            EnsureThat.Ensure.That(freeFormatTableAnchorService, "freeFormatTableAnchorService")
                .IsNotNull();

            EnsureThat.Ensure.That(tagUnitUpdateService, "tagUnitUpdateService")
                .IsNotNull();

            EnsureThat.Ensure.That(tableSelectionStatusService, "tableSelectionStatusService")
                .IsNotNull();

            EnsureThat.Ensure.That(tagAnchorNamingService, "tagAnchorNamingService")
                .IsNotNull();

            EnsureThat.Ensure.That(taxonomyRegisterService, "taxonomyRegisterService")
                .IsNotNull();
            
            EnsureThat.Ensure.That(busyService, "busyService")
                .IsNotNull();

            // This factory is validated like the others. No view model is created from it during
            // construction.
            EnsureThat.Ensure.That(recentDocumentsAndPlacesViewModelFactory, "recentDocumentsAndPlacesViewModelFactory")
                .IsNotNull();
            EnsureThat.Ensure.That(fieldBasedTocCommand, "fieldBasedTocCommand")
                .IsNotNull();

            // The delegate takes a bool and returns a print command. Only the delegate is checked,
            // so no print command exists until code in this class calls it.
            EnsureThat.Ensure.That(printDocumentCommandFactory, "printDocumentCommandFactory")
                .IsNotNull();
            EnsureThat.Ensure.That(alignOnDecimalsCommand, "alignOnDecimalsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(removeAlignOnDecimalsCommand, "removeAlignOnDecimalsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(insertCrossReferenceCommand, "insertCrossReferenceCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(insertHyperlinkCommand, "insertHyperlinkCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(insertNoteNumberCommand, "insertNoteNumberCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(insertSequenceCommand, "insertSequenceCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(showManageBookmarksDialogCommand, "showManageBookmarksDialogCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(acceptAllRevisionsCommand, "acceptAllRevisionsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(rejectAllRevisionsCommand, "rejectAllRevisionsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(addOrEditTagFootnoteCommand, "addOrEditTagFootnoteCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(removeTagFootnotesCommand, "removeTagFootnotesCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(openTaxonomySelectorCommand, "openTaxonomySelectorCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(pasteTabularInformationCommand, "pasteTabularInformationCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(showAutoFitDialogCommand, "showAutoFitDialogCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(deleteSegmentItemTagsCommand, "deleteSegmentItemTagsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(insertContentSuppressionMarkerCommand, "insertContentSuppressionMarkerCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(editContentSuppressionMarkerCommand, "editContentSuppressionMarkerCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(deleteContentSuppressionMarkerCommand, "deleteContentSuppressionMarkerCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(insertTableCommand, "insertTableCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(deleteTableRowsCommand, "deleteTableRowsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(deleteTableColumnsCommand, "deleteTableColumnsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(applicationModeState, "applicationModeState")
                .IsNotNull();
            EnsureThat.Ensure.That(loadTaxonomyPackageCommand, "loadTaxonomyPackageCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(addReportLabelsCommand, "addReportLabelsCommand")
                .IsNotNull();
            EnsureThat.Ensure.That(copyHeadersAndFootersFromSegmentCommand, "copyHeadersAndFootersFromSegmentCommand")
                .IsNotNull();

            // Assignment starts only after every check above has passed, so a failed check never
            // leaves a partly filled set of fields behind.
            _container = container;
            _validationService = validationService;
            _licenseService = licenseService;
            _taxonomyViewModel = taxonomyViewModel;
            _currentDocumentService = currentDocumentService;
            _currentDocumentEditorService = currentDocumentEditorService;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _segmentTagsSynchronizationService = segmentTagsSynchronizationService;
            _anchorPositionService = anchorPositionService;
            _dataService = dataService;
            _reportVariableService = reportVariableService;
            _mappingService = mappingService;
            _messageService = messageService;
            _messagePanel = messagePanel;
            _eventAggregator = eventAggregator;
            _documentEditorState = documentEditorState;
            _tagsUpdateService = tagsUpdateService;
            _dataObjectScaleService = dataObjectScaleService;
            _dataConnectionsService = dataConnectionsService;
            _documentService = documentService;
            _xbrlTagFactory = xbrlTagFactory;
            // The factory itself is stored, not an adaptor. Each later call returns whatever the
            // delegate yields for that call.
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
            _tableSelectionService = tableSelectionService;
            _freeFormatTableAnchorService = freeFormatTableAnchorService;
            _tagUnitUpdateService = tagUnitUpdateService;
            _tableSelectionStatusService = tableSelectionStatusService;
            _tagAnchorNamingService = tagAnchorNamingService;
            _taxonomyRegisterService = taxonomyRegisterService;
            _applicationModeState = applicationModeState;
            _busyService = busyService;
            // The busy state is fetched once by its fixed name and kept in BusyState. The view
            // model uses the state the busy service returns for that name rather than making one
            // of its own. This line needs busyService to be non-null, which the earlier check
            // guarantees.
            BusyState = busyService.GetBusyState("MainBusyState");
            // Like the manual adaptor factory, this is stored as a delegate for later use, not
            // invoked.
            _recentDocumentsAndPlacesViewModelFactory = recentDocumentsAndPlacesViewModelFactory;
            // The print command factory is kept so a command can be produced later with the bool
            // it needs.
            _printDocumentCommandFactory = printDocumentCommandFactory;
            // The injected command objects are exposed as they are through public properties, so
            // the menu works with the exact instances the container supplied.
            FieldBasedTOCCommand = fieldBasedTocCommand;
            AlignOnDecimalsCommand = alignOnDecimalsCommand;
            RemoveAlignOnDecimalsCommand = removeAlignOnDecimalsCommand;
            InsertCrossReferenceCommand = insertCrossReferenceCommand;
            InsertHyperlinkCommand = insertHyperlinkCommand;
            InsertNoteNumberCommand = insertNoteNumberCommand;
            InsertSequenceCommand = insertSequenceCommand;
            ShowManageBookmarksDialogCommand = showManageBookmarksDialogCommand;
            AcceptAllRevisionsCommand = acceptAllRevisionsCommand;
            RejectAllRevisionsCommand = rejectAllRevisionsCommand;
            AddOrEditTagFootnoteCommand = addOrEditTagFootnoteCommand;
            RemoveTagFootnotesCommand = removeTagFootnotesCommand;
            OpenTaxonomySelectorCommand = openTaxonomySelectorCommand;
            PasteTabularInformationCommand = pasteTabularInformationCommand;
            ShowAutoFitDialogCommand = showAutoFitDialogCommand;
            DeleteSegmentItemTagsCommand = deleteSegmentItemTagsCommand;
            // Names change on the way in: the content suppression insert and edit commands land in
            // InsertSuppressionMarkerCommand and EditSuppressionMarkerCommand. The delete command
            // keeps its full name in DeleteContentSuppressionMarkerCommand.
            InsertSuppressionMarkerCommand = insertContentSuppressionMarkerCommand;
            EditSuppressionMarkerCommand = editContentSuppressionMarkerCommand;
            DeleteContentSuppressionMarkerCommand = deleteContentSuppressionMarkerCommand;
            InsertTableCommand = insertTableCommand;
            DeleteTableRowsCommand = deleteTableRowsCommand;
            DeleteTableColumnsCommand = deleteTableColumnsCommand;
            // Unlike the other commands, this property and the next receive the injected object's
            // Command member rather than the object itself. The value is read once, here, so a
            // later change to that member is not picked up.
            SetRollForwardRelationshipCommand = setRollForwardRelationshipCommand.Command;
            // Same pattern as the line above: the Command member of the injected package loader is
            // read once and stored.
            LoadTaxonomyPackageCommand = loadTaxonomyPackageCommand.Command;
            // This command and the next are assigned directly, like most of the commands above.
            AddReportLabelsCommand = addReportLabelsCommand;
            CopyHeadersAndFootersFromSegmentCommand = copyHeadersAndFootersFromSegmentCommand;

            // The five initialization steps run only after every field and command property is
            // set, so each step can use any injected service or command. Their order is fixed:
            // commands, then handlers, then fields and properties, then timers, then requests.
            InitializeCommands();
            // Runs after InitializeCommands, so the commands it creates already exist when
            // handlers are attached.
            AttachHandlers();
            // Runs while the construction flag is still true, so any setter that checks the flag
            // can tell that this is initial setup.
            InitializeFieldsAndProperties();
            // Timers are set up only after handlers and fields are in place.
            InitializeTimers();
            // This is the last initialization step and still runs before the Dispatcher is
            // registered in the container.
            InitializeRequests();
            // Registers this view model's Dispatcher in the container with a container-controlled
            // lifetime, so later resolutions of that type from this container return this same
            // object. It happens after all initialization steps, so none of them can resolve it
            // from the container. Each new instance repeats the registration, and the newest one
            // replaces the last.
            _container.RegisterInstance(Dispatcher, new ContainerControlledLifetimeManager());
            // The flag is cleared only after the Dispatcher registration, so the object counts as
            // under construction until every step has completed.
            _isConstructing = false;
        }
    }
}
