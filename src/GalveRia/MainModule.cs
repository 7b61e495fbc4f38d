/*
 * Registers, when Prism initializes the module, this application's commands, services, view
 * models, event handlers, region views, dialogs and settings with the Unity container, the
 * interaction dialog service, the region manager and the settings container. Initialize runs six
 * registration steps in a fixed order; most steps only record mappings, so objects are built
 * later, when something resolves them. A recurring pattern makes a view model a container
 * singleton and then maps several named IHandles<T> event interfaces, and sometimes service
 * interfaces, to an InjectionFactory that resolves that singleton, so every route reaches one
 * shared instance. Dialogs are stored under a string key, either a literal or a view type's
 * assembly-qualified name, together with a fresh interaction request and the window settings the
 * dialog opens with.
 */
using GalveRia.Commands.Contracts;
using System;
using Common;
using Common.CustomInjections;
using Common.Events;
using Common.Interaction;
using Common.Navigation;
using Controls.TableEditor.Interfaces;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using Polly.Registry;
using Prism.Interactivity.InteractionRequest;
using Prism.Modularity;
using Prism.Regions;
using GalveRia.AddTagAnchorNameDialog;
using GalveRia.ApplicationCrashPrompt;
using GalveRia.AutoTagPane;
using GalveRia.CalculationHierarchyPane;
using GalveRia.ChangeTrackers;
using GalveRia.Commands;
using GalveRia.Commands.Export;
using GalveRia.Commands.Revision;
using GalveRia.Commands.Suppression;
using GalveRia.Commands.Tables;
using GalveRia.Commands.Tagging;
using GalveRia.Commands.TaxonomyExtension.ConfigureTable;
using GalveRia.Commands.TaxonomyExtension.SecondaryItem;
using GalveRia.Commands.TaxonomyExtension.Tag;
using GalveRia.CopyFromSegmentDialog;
using GalveRia.CustomSecondaryTags;
using GalveRia.CustomValidation;
using GalveRia.DataAdaptorConfiguration;
using GalveRia.DataTagsPanel;
using GalveRia.DeleteTagsPrompt;
using GalveRia.DpmServices;
using GalveRia.EnterExportedFileNameParamsDialog;
using GalveRia.Handlers;
using GalveRia.Interfaces;
using GalveRia.MappingPane;
using GalveRia.MessagesPanel;
using GalveRia.Options;
using GalveRia.PrimaryTagsHierarchyPane.Services;
using RefreshLinks;
using GalveRia.ReviewReport;
using GalveRia.RollForward;
using GalveRia.RollForwardRelationship.Commands;
using GalveRia.RollForwardRelationship.RollForwardRelationship;
using GalveRia.RollForwardRelationship.Services;
using GalveRia.SecondaryTagging;
using GalveRia.Tables;
using GalveRia.TagFootnote.Commands;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ChangeTagProperties;
using GalveRia.TaxonomyExtension.ConfigureTable;
using GalveRia.TaxonomyExtension.ConfigureTable.Axes;
using GalveRia.TaxonomyExtension.CreateTag;
using GalveRia.TaxonomyExtension.EditTag;
using GalveRia.TaxonomyExtension.SecondaryItem;
using GalveRia.TaxonomySelector;
using GalveRia.ValidationView;
using GalveRia.ValidateDocumentDialog;
using Services.Application.Contracts;
using Services.Application.Contracts.Settings;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Contracts.MessagePanel;
using Services.Presentation.Contracts.Events;
using Tagging.Contracts.TaxonomyExtension;
using EnsureThat;

namespace GalveRia
{
    /// <summary>
    /// Defines an application <see cref="MainModule"/>.
    /// </summary>
    public class MainModule : IModule
    {
        /// <summary>
        /// Every Register* step writes into this container. The Func registrations also capture it,
        /// so they resolve at the moment they are called rather than during Initialize.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Takes each dialog registration as a key, a new interaction request and an
        /// InteractionDialogAction. A caller can only open a dialog by asking for exactly the key
        /// used in this class.
        /// </summary>
        private readonly IInteractionDialogService _interactionDialogService;
        /// <summary>
        /// Used only by RegisterRegions to attach views to named regions.
        /// </summary>
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Used only by RegisterSettings, which adds two settings objects to it.
        /// </summary>
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;

        /// <summary>
        /// Constructs the instance of the <see cref="MainModule"/>.
        /// </summary>
        public MainModule(
            IUnityContainer container, 
            IInteractionDialogService interactionDialogService,
            IRegionManager regionManager,
            IApplicationSettingsContainer applicationSettingsContainer)
        {
            // EnsureThat throws ArgumentNullException, naming the parameter, when a dependency is
            // null. The module therefore cannot be built with a missing collaborator, and the
            // Register* methods use the fields without checking them.
            EnsureThat.Ensure.That(container, nameof(container)).IsNotNull();
            EnsureThat.Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            EnsureThat.Ensure.That(regionManager, nameof(regionManager)).IsNotNull();
            EnsureThat.Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer)).IsNotNull();

            // The fields are assigned only after all four checks have passed, so a failed check
            // leaves no partly set up instance behind.
            _container = container;
            _interactionDialogService = interactionDialogService;
            _regionManager = regionManager;
            _applicationSettingsContainer = applicationSettingsContainer;
        }

        /// <summary>
        /// Notifies the module that it has be initialized.
        /// </summary>
        public void Initialize()
        {
            // The steps run in this order. Regions are attached after the components because Prism
            // can create a region's view as soon as it is registered, if that region already
            // exists, and the view's dependencies must be resolvable by then. Settings are added
            // last.
            RegisterPolicyRegistry();
            RegisterCommands();
            RegisterMonitorServices();
            RegisterComponents();
            RegisterRegions();
            RegisterSettings();
        }

        private void RegisterPolicyRegistry()
        {
            // One PolicyRegistry object is registered under both the writable and the read-only
            // interface. Policies added through IPolicyRegistry<string> are therefore visible to
            // code that resolves IReadOnlyPolicyRegistry<string>. RegisterInstance keeps that one
            // object for the container's lifetime.
            var policyRegistry = new PolicyRegistry();
            _container.RegisterInstance<IPolicyRegistry<string>>(policyRegistry);
            _container.RegisterInstance<IReadOnlyPolicyRegistry<string>>(policyRegistry);
        }

        private void RegisterCommands()
        {
            // The commands in this method are mapped without a lifetime manager, so Unity builds a
            // new command object each time one is resolved, and no instance is shared between two
            // resolutions.
            _container.RegisterType<IExportToDocxCommand, ExportToDocxCommand>();
            _container.RegisterType<IExportToXbrlCommand, ExportToXbrlCommand>();
            _container.RegisterType<IExportToInlineXbrlCommand, ExportToInlineXbrlCommand>();

            // RegisterTypeFactory is the custom extension from the shared injection helpers. Here
            // it pairs a bool argument with the name "shouldShowPrintPreview" for
            // IPrintDocumentCommand. The plain mapping on the next line names the concrete
            // PrintDocumentCommand that the interface resolves to.
            _container.RegisterTypeFactory<bool, IPrintDocumentCommand>("shouldShowPrintPreview");
            _container.RegisterType<IPrintDocumentCommand, PrintDocumentCommand>();

            _container.RegisterType<IFieldBasedTOCCommand, FieldBasedTOCCommand>();

            _container.RegisterType<IAcceptAllRevisionsCommand, AcceptAllRevisionsCommand>();
            _container.RegisterType<IRejectAllRevisionsCommand, RejectAllRevisionsCommand>();

            _container.RegisterType<IOpenTaxonomySelectorCommand, OpenTaxonomySelectorCommand>();

            _container.RegisterType<IPasteTabularInformationCommand, PasteTabularInformationCommand>();

            // Both types are written with their full namespaces so that this mapping binds exactly
            // these two types, whatever the many imported namespaces also contain.
            _container.RegisterType<GalveRia.Commands.Contracts.IAddOrEditTagFootnoteCommand, GalveRia.TagFootnote.Commands.AddOrEditTagFootnoteCommand>();
            _container.RegisterType<IRemoveTagFootnotesCommand, RemoveTagFootnotesCommand>();

            _container.RegisterType<IUpdateImportTemplateCommand, UpdateImportTemplateCommand>();

            _container.RegisterType<IShowAutoFitDialogCommand, ShowAutoFitDialogCommand>();

            _container.RegisterType<IInsertTagCommand, InsertTagCommand>();

            // The auto-tag, validation, selection and report-label commands that follow are plain
            // one-to-one transient mappings. Each interface resolves to its own class.
            _container.RegisterType<IAutoTagTableContentCommand, AutoTagTableContentCommand>();

            _container.RegisterType<IAutoGenerateCustomValidationsCommand, AutoGenerateCustomValidationsCommand>();
            _container.RegisterType<IAddCustomValidationRuleCommand, AddCustomValidationRuleCommand>();

            _container.RegisterType<IAlternateTagSelectionCommand, AlternateTagSelectionCommand>();

            _container.RegisterType<ITagSelectionCommand, TagSelectionCommand>();

            _container.RegisterType<IAddReportLabelsCommand, AddReportLabelsCommand>();
            // A helper is registered here among the commands with the same transient lifetime, so
            // each resolution gets its own helper.
            _container.RegisterType<IAutomaticTableTaggingHelper, AutomaticTableTaggingHelper>();

            _container.RegisterType<ICreateSubtotalCommand, CreateSubtotalCommand>();

            _container.RegisterType<ITagSegmentItemCommand, TagSegmentItemCommand>();
            // The three delete commands are separate interfaces with separate classes. Resolving
            // one of them does not give an instance of the others.
            _container.RegisterType<IDeleteTagsCommand, DeleteTagsCommand>();
            _container.RegisterType<IDeleteSelectedTagsCommand, DeleteSelectedTagsCommand>();
            _container.RegisterType<IDeleteSegmentItemTagsCommand, DeleteSegmentItemTagsCommand>();

            // The content suppression marker commands cover insert, edit and delete. Each is a
            // transient mapping from interface to class.
            _container.RegisterType<IInsertContentSuppressionMarkerCommand, InsertContentSuppressionMarkerCommand>();
            _container.RegisterType<IEditContentSuppressionMarkerCommand, EditContentSuppressionMarkerCommand>();
            _container.RegisterType<IDeleteContentSuppressionMarkerCommand, DeleteContentSuppressionMarkerCommand>();

            _container.RegisterType<IInsertTableCommand, InsertTableCommand>();
            _container.RegisterType<IShowFormattedTableDialogCommand, ShowFormattedTableDialogCommand>();

            _container.RegisterType<IDeleteTableRowsCommand, DeleteTableRowsCommand>();
            _container.RegisterType<IDeleteTableColumnsCommand, DeleteTableColumnsCommand>();

            _container.RegisterType<IOpenOptionsDialogCommand, OpenOptionsDialogCommand>();
            _container.RegisterType<IOpenLocalTaxonomyFileLocationCommand, OpenLocalTaxonomyFileLocationCommand>();

            // DropRAFileCommand is mapped like the other commands. Its interface name is used as
            // it stands.
            _container.RegisterType<IDropRAFileCommand, DropRAFileCommand>();

            _container.RegisterType<ISuggestTagsHelper, SuggestTagsHelper>();

            _container.RegisterType<ICopyHeadersAndFootersFromSegmentCommand, CopyHeadersAndFootersFromSegmentCommand>();

            // The extension tag and secondary item commands are spelled out with
            // Commands.Contracts and Commands.TaxonomyExtension. This keeps them apart from the
            // types in the GalveRia.TaxonomyExtension namespaces that are also imported.
            _container.RegisterType<Commands.Contracts.IAddExtensionTagCommand, Commands.TaxonomyExtension.Tag.AddExtensionTagCommand>();
            _container.RegisterType<Commands.Contracts.IEditExtensionTagCommand, Commands.TaxonomyExtension.Tag.EditExtensionTagCommand>();
            _container.RegisterType<Commands.Contracts.IDeleteExtensionTagCommand, Commands.TaxonomyExtension.Tag.DeleteExtensionTagCommand>();
            _container.RegisterType<
                Commands.Contracts.IAddExtensionSecondaryItemCommand,
                Commands.TaxonomyExtension.SecondaryItem.AddExtensionSecondaryItemCommand>();
            _container.RegisterType<
                Commands.Contracts.IEditExtensionSecondaryItemCommand,
                Commands.TaxonomyExtension.SecondaryItem.EditExtensionSecondaryItemCommand>();
            _container.RegisterType<
                Commands.Contracts.IDeleteExtensionSecondaryItemCommand,
                Commands.TaxonomyExtension.SecondaryItem.DeleteExtensionSecondaryItemCommand>();

            // Each of the six extension commands mapped above also gets a factory that takes an
            // ITaxonomyViewModel, all under the same name, "taxonomyViewModel". The name is
            // repeated in each of the six calls, so changing it means changing every one of them.
            _container.RegisterTypeFactory<
                ITaxonomyViewModel,
                Commands.Contracts.IAddExtensionTagCommand>("taxonomyViewModel");
            _container.RegisterTypeFactory<
                ITaxonomyViewModel,
                Commands.Contracts.IEditExtensionTagCommand>("taxonomyViewModel");
            _container.RegisterTypeFactory<
                ITaxonomyViewModel, 
                Commands.Contracts.IDeleteExtensionTagCommand>("taxonomyViewModel");

            _container.RegisterTypeFactory<
                ITaxonomyViewModel,
                Commands.Contracts.IAddExtensionSecondaryItemCommand>("taxonomyViewModel");
            _container.RegisterTypeFactory<
                ITaxonomyViewModel,
                Commands.Contracts.IEditExtensionSecondaryItemCommand>("taxonomyViewModel");
            _container.RegisterTypeFactory<
                ITaxonomyViewModel,
                Commands.Contracts.IDeleteExtensionSecondaryItemCommand>("taxonomyViewModel");
        }

        private void RegisterMonitorServices()
        {
            // The monitor exists only as a named IHandles<TagSegmentItemRequestedEvent>, with a
            // container-controlled lifetime, so repeated resolutions of that name return one
            // monitor. The name "TagSegmentItemMonitor" lets it stand beside other handlers of the
            // same event.
            _container.RegisterType<IHandles<TagSegmentItemRequestedEvent>, TagSegmentItemMonitor>(
                "TagSegmentItemMonitor",
                new ContainerControlledLifetimeManager());
        }

        private void RegisterComponents()
        {
            // The panel manager and the editor view are container singletons. Every consumer of
            // IPanelManager or IEditorView gets the same object, which matters for a view that
            // must exist only once in the window.
            _container.RegisterType<IPanelManager, RadPanelManager>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEditorView, EditorView>(new ContainerControlledLifetimeManager());
            // These two are registered by their concrete type, with no interface. The singleton
            // lifetime means each resolve of the find-and-replace dialog or of CustomLayersBuilder
            // returns the same object, so anything held on it carries over between uses.
            _container.RegisterType(typeof(CustomFindAndReplaceDialog.CustomFindReplaceDialog), new ContainerControlledLifetimeManager());
            _container.RegisterType<CustomLayersBuilder>(new ContainerControlledLifetimeManager());

            // The helper calls below only record registrations, so their relative order matters
            // only where two of them register the same interface and name. In that case the later
            // registration replaces the earlier one.
            RegisterAutoTagPaneViewModel();

            RegisterTagsPaneViewModel();

            RegisterMessagePanel();

            RegisterDataTagsPanelViewModel();

            // No lifetime manager is given, so each resolve builds a new
            // TableGridEditorAdapterViewModel. IApplyTag and IAddCustomValidationRule just below
            // are singletons instead, so all their consumers share one view model.
            _container.RegisterType<TableGridEditorAdapterViewModel>();
            _container.RegisterType<IApplyTag, ApplyTagViewModel>(new ContainerControlledLifetimeManager());
            // IManageStylesheetViewModel is transient: every resolution gets its own view model,
            // and no instance is shared between callers.
            _container.RegisterType<IManageStylesheetViewModel, ManageStylesheetViewModel>();
            _container.RegisterType<IAddCustomValidationRule, AddCustomValidationRuleViewModel>(new ContainerControlledLifetimeManager());

            // One TypedDimensionNameService serves the whole container.
            _container.RegisterType<ITypedDimensionNameService, TypedDimensionNameService>(new ContainerControlledLifetimeManager());

            // global:: makes Services resolve from the root namespace, not from a nested namespace
            // named Services that might be visible inside GalveRia.
            _container.RegisterType<IBookmarkHighlightingResolutionService, global::Services.BookmarkHighlightingResolutionService>();

            _container.RegisterType<IPreviewReviewReportGenerationService, PreviewReviewReportGenerationService>();
            _container.RegisterType<IRefreshLinksDocumentUpdateService, RefreshLinksDocumentUpdateService>();

            _container.RegisterType<IDocumentImageFreezer, DocumentImageFreezer>();

            _container.RegisterType<IDraggedPrimaryTagFactory, DraggedPrimaryTagFactory>();

            // Each resolve of Data.ITypedDomainItem yields a new TypedDomainItem, so items
            // obtained from the container are independent of each other.
            _container.RegisterType<Data.ITypedDomainItem, Data.TypedDomainItem>();

            _container.RegisterType<IAutoTagPaneExportToExcelService, AutoTagPaneExportToExcelService>();

            // Each handler gets a distinct name. In Unity, ResolveAll returns only named
            // registrations, and a second registration with the same event type and name would
            // replace the first. These handlers have no lifetime manager, so each resolution
            // builds a new handler.
            _container.RegisterType<IHandles<DocumentManagement.Contracts.Events.ContentSelectionCleanupRequestedEvent>, Handlers.ContentSelectionCleanupHandler>("ContentSelectionCleanupHandler");
            _container.RegisterType<IHandles<DocumentManagement.Contracts.Events.DocumentEditorHeaderFooterEditModeExitRequestedEvent>, DocumentEditorCleanupHandler>("DocumentEditorCleanupHandler");
            // Three handlers share SaveCompletedEvent. They coexist only because their names
            // differ: refresh window title, update available adaptors, and update visual anchor
            // read-only mode.
            _container.RegisterType<IHandles<DocumentManagement.Contracts.Events.SaveCompletedEvent>, RefreshWindowTitleHandler>("RefreshWindowTitleHandler");
            _container.RegisterType<IHandles<DocumentManagement.Contracts.Events.SaveCompletedEvent>, UpdateAvailableAdaptorsHandler>("UpdateAvailableAdaptorsHandler");
            _container.RegisterType<IHandles<DocumentManagement.Contracts.Events.SaveCompletedEvent>, UpdateVisualAnchorReadOnlyModeHandler>("UpdateVisualAnchorReadOnlyModeHandler");
            _container.RegisterType<IHandles<UpdateInlineTagsRequestedEvent>, UpdateInlineTagsHandler>("UpdateInlineTagsHandler");
            _container.RegisterType<IHandles<ReportVariablesChangedEvent>, ReportVariableChangedHandler>("ReportVariableChangedHandler");

            // Each of the three helpers below pairs an Executing and an Executed event with one
            // singleton handler.
            RegisterAnchorBookmarkRepositionHandlers();
            RegisterBookmarkRepositionInTableHandlers();
            RegisterSuppressionBookmarksDeletionHandlers();

            // The remaining helpers register services, view models with their event routes, and
            // dialogs. Each one is described at its own definition.
            RegisterDpmServices();

            RegisterRollForward();

            RegisterApplicationMenuViewModel();

            RegisterDataAdaptorViewModel();

            RegisterTaxonomyViewModel();

            RegisterMappingTableViewModelFactory();

            RegisterChangeTrackers();

            RegisterTypedDomainViewModelFactory();

            RegisterTaxonomyNodeUsageIndicatorUpdater();

            RegisterValidationViewModel();

            RegisterCustomValidationViewModel();

            RegisterDataTagsPanelViewModel();

            RegisterEditorViewModel();
            RegisterMappingPaneViewModel();
            RegisterTablesDocumentEditorViewModel();

            RegisterCustomSecondaryTagsViewModel();

            RegisterCalculationHierarchyViewModel();

            RegisterApplicationCrashPrompt();

            RegisterValidateDocumentDialog();

            RegisterTaxonomySelectorDialog();

            RegisterAddTagAnchorNameDialog();

            RegisterDeleteTagsPromptDialog();

            RegisterSelectSuppressionRuleDialog();

            RegisterAddOrEditTagFootnoteDialog();

            RegisterUpdateImportTemplateDialog();

            RegisterCustomXbrlNamingDialog();

            RegisterExtensionTagDialogs();

            RegisterDataAdaptorResourceDictionariesContainer();

            RegisterAutoMapAdaptors();

            RegisterConfigureTable();

            RegisterEnterExportedFileNameParamsDialog();

            RegisterCopyFromSegmentDialog();

            RegisterAutoGenerateCustomSuppressionRuleDialog();

            RegisterManageFilingIndicatorsDialog();

            RegisterNewDocumentWizardDialog();
        }

        /// <summary>
        /// The wizard ApplicationMenuViewModel's CreateNewDocumentRequest raises: the request is the
        /// one registered here under "NewDocumentWizardDialog"; the view shows the pages of the
        /// wizard view model the request carries.
        /// </summary>
        private void RegisterNewDocumentWizardDialog()
        {
            // The wizard dialog has a fixed 700 by 640 window and sets no SizeToContent, so the
            // window keeps that size whatever the wizard page holds.
            _interactionDialogService.Register(
                "NewDocumentWizardDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Dialogs.NewDocumentWizard.Views.NewDocumentWizardView),
                    DialogWindowWidth = 700,
                    DialogWindowHeight = 640
                });
        }

        private void RegisterAnchorBookmarkRepositionHandlers()
        {
            // The factory is created before the concrete type is registered. This is fine because
            // its lambda runs only when an event interface is resolved, and by then the singleton
            // registration on the next line exists.
            var injectionFactory = new InjectionFactory(x => x.Resolve<AnchorBookmarkRepositionHandler>());
            // The singleton lifetime is what makes both the Executing and the Executed
            // registration return the same handler. Without it, each event would reach a separate
            // instance, and nothing could be carried from before a command to after it.
            _container.RegisterType<AnchorBookmarkRepositionHandler>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandles<CommandThatRequiresAnchorBookmarkRepositionExecutingEvent>>("AnchorBookmarkRepositionHandler", injectionFactory);
            _container.RegisterType<IHandles<CommandThatRequiresAnchorBookmarkRepositionExecutedEvent>>("AnchorBookmarkRepositionHandler", injectionFactory);
        }

        private void RegisterBookmarkRepositionInTableHandlers()
        {
            // This follows the same pattern as the anchor handler: one
            // BookmarkRepositionInTableHandler instance answers both the Executing and the
            // Executed event of table commands, under the name "BookmarkRepositionInTableHandler".
            var injectionFactory = new InjectionFactory(x => x.Resolve<BookmarkRepositionInTableHandler>());
            _container.RegisterType<BookmarkRepositionInTableHandler>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandles<CommandThatRequiresBookmarkRepositionInTableExecutingEvent>>("BookmarkRepositionInTableHandler", injectionFactory);
            _container.RegisterType<IHandles<CommandThatRequiresBookmarkRepositionInTableExecutedEvent>>("BookmarkRepositionInTableHandler", injectionFactory);
        }

        private void RegisterSuppressionBookmarksDeletionHandlers()
        {
            // This is the same pattern again: SuppressionBookmarksDeletionHandler is one shared
            // instance reached through both event interfaces under one name.
            var injectionFactory = new InjectionFactory(x => x.Resolve<SuppressionBookmarksDeletionHandler>());
            _container.RegisterType<SuppressionBookmarksDeletionHandler>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandles<CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent>>("SuppressionBookmarksDeletionHandler", injectionFactory);
            _container.RegisterType<IHandles<CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent>>("SuppressionBookmarksDeletionHandler", injectionFactory);
        }

        private void RegisterDpmServices()
        {
            // The DPM services are transient mappings. Each consumer that resolves one of them
            // gets its own instance.
            _container.RegisterType<IClearTableService, ClearTableService>();
            _container.RegisterType<ITypedDomainMemberRemovalService, TypedDomainMemberRemovalService>();
            _container.RegisterType<IVariableRowTableRemovalService, VariableRowTableRemovalService>();
            _container.RegisterType<ITypedDomainItemLinkingService, TypedDomainItemLinkingService>();
            _container.RegisterType<ITypedDomainItemValidator, TypedDomainItemValidator>();
            _container.RegisterType<IUpdateImportTemplateService, UpdateImportTemplateService>();
            _container.RegisterType<IVariableRowExplicitDimensionProcessor, VariableRowExplicitDimensionProcessor>();
            _container.RegisterType<IVariableRowImportTemplateParser, VariableRowImportTemplateParser>();
            _container.RegisterType<IVariableRowTypedDimensionProcessor, VariableRowTypedDimensionProcessor>();
            _container.RegisterType<ISqlVariableRowSourceResolver, SqlVariableRowSourceResolver>();
            _container.RegisterType<IVariableRowSourceParser, VariableRowSourceParser>();
            _container.RegisterType<ISqlVariableRowSourceParser, SqlVariableRowSourceParser>();
            _container.RegisterType<ITablesImportRowValidationDataFormatter, TablesImportRowValidationDataFormatter>();
            _container.RegisterType<ISqlLinkManager, SqlLinkManager>();
            _container.RegisterType<IAdaptorLinkManager, AdaptorLinkManager>();

            // Consumers receive a Func, and each call goes back to the container for a new
            // ImportVariableRowTemplateService. The service is built on demand, at the call,
            // rather than when the consumer itself is constructed.
            _container.RegisterInstance<Func<IImportVariableRowTemplateService>>(
                () => _container.Resolve<ImportVariableRowTemplateService>());
        }

        private void RegisterRollForward()
        {
            // The roll-forward commands, resolvers and services below are transient mappings.
            // Data.Services qualifies the legacy resolver interface to pick that namespace's type.
            _container.RegisterType<ISetRollForwardRelationshipCommand, SetRollForwardRelationshipCommand>();
            _container.RegisterType<ISetRollForwardRelationshipAmongstObjectsCommand, SetRollForwardRelationshipAmongstObjectsCommand>();
            _container.RegisterType<IClearRollForwardRelationshipAmongstObjectsCommand, ClearRollForwardRelationshipAmongstObjectsCommand>();

            _container.RegisterType<IRollForwardRelationshipResolver, RollForwardRelationshipResolver>();
            _container.RegisterType<ITableSelectedTagNumericAnchorsProvider, TableSelectedTagNumericAnchorsProvider>();
            _container.RegisterType<IRollForwardRelationshipHierarchyService, RollForwardRelationshipHierarchyService>();
            _container.RegisterType<IRollForwardValidationService, RollForwardValidationService>();

            _container.RegisterType<IPeriodRollForwardService, PeriodRollForwardService>();
            _container.RegisterType<INumericAnchorRollForwardService, NumericAnchorRollForwardService>();

            _container.RegisterType<ILegacyTaggedAnchorRollForwardRelationshipResolver, LegacyTaggedAnchorRollForwardRelationshipResolver>();
            _container.RegisterType<ILegacyTableUntaggedAnchorRollForwardRelationshipResolver, LegacyTableUntaggedAnchorRollForwardRelationshipResolver>();
            _container.RegisterType<Data.Services.ILegacyRollForwardRelationshipResolver, LegacyRollForwardRelationshipResolver>();

            // The factory lets RollForwardRelationshipViewModel be obtained for a Data.ITagAnchor
            // supplied under the name "currentAnchor".
            _container.RegisterTypeFactory<Data.ITagAnchor, RollForwardRelationshipViewModel>("currentAnchor");

            // The key is the view type's assembly-qualified name, so a caller opens the dialog by
            // that same string. The request is typed
            // Confirmation<RollForwardRelationshipViewModel>, so the confirmation carries that
            // view model. WidthAndHeight sizing with no fixed size lets the content set both
            // window dimensions.
            _interactionDialogService.Register(
                typeof(RollForwardRelationshipView).AssemblyQualifiedName,
                new InteractionRequest<Confirmation<RollForwardRelationshipViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(RollForwardRelationshipView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false
                });


            // RollForwardView is keyed and sized the same way. Its request carries a
            // RollForwardViewModel.
            _interactionDialogService.Register(
                typeof(RollForwardView).AssemblyQualifiedName,
                new InteractionRequest<Confirmation<RollForwardViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(RollForwardView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false
                });
        }

        private void RegisterTypedDomainViewModelFactory()
        {
            // One TypedDomainItemViewModelFactory is shared by all consumers of the
            // CustomSecondaryTags factory interface.
            _container.RegisterType<CustomSecondaryTags.ITypedDomainItemViewModelFactory, TypedDomainItemViewModelFactory>(new ContainerControlledLifetimeManager());
        }

        private void RegisterChangeTrackers()
        {
            // Each tracker is a singleton per view-model type, so every consumer that tracks
            // MappingTableViewModel or TypedDomainItemViewModel changes works with the same
            // tracker object.
            _container.RegisterType<Common.ViewModelInfrastructure.IPropertyChangeTracker<MappingTableViewModel>, MappingTableChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<Common.ViewModelInfrastructure.IPropertyChangeTracker<CustomSecondaryTags.TypedDomainItemViewModel>, TypedDomainItemChangeTracker>(new ContainerControlledLifetimeManager());
        }

        private void RegisterMappingTableViewModelFactory()
        {
            // MappingTableViewModel is transient. The factory on the next line lets one be created
            // for a given Data.MappingTable under the name "table", so each table can get its own
            // view model.
            _container.RegisterType<IMappingTableViewModel, MappingTableViewModel>();
            _container.RegisterTypeFactory<Data.MappingTable, IMappingTableViewModel>("table");
        }

        private void RegisterRegions()
        {
            // Each region name must equal the name its hosting region was created with, or Prism
            // never places the view. For example, MessagePanelView is shown only where a region
            // called "MessagePanelRegion" exists.
            _regionManager.RegisterViewWithRegion(
                "MessagePanelRegion",
                typeof(MessagesPanel.MessagePanelView));

            _regionManager.RegisterViewWithRegion(
                "AutoTagPanelRegion",
                typeof(AutoTagPane.AutoTagPaneView));

            _regionManager.RegisterViewWithRegion(
                "TagsPanelRegion",
                typeof(TagsPaneView.TagsPaneView));

            _regionManager.RegisterViewWithRegion(
                "ValidationPanelRegion",
                typeof(ValidationView.ValidationView));

            _regionManager.RegisterViewWithRegion(
                "CustomValidationPanelRegion",
                typeof(CustomValidation.CustomValidationView));

            _regionManager.RegisterViewWithRegion(
                "CalculationHierarchyPanelRegion",
                typeof(CalculationHierarchyPane.CalculationHierarchyView));

            // The options view's stylesheet load and export.
            _regionManager.RegisterViewWithRegion(
                "ManageStylesheetRegion",
                typeof(Options.ManageStylesheetView));
        }

        private void RegisterSettings()
        {
            // Both the application's and Common's default Settings objects are added, so the
            // settings container holds the settings of both assemblies.
            _applicationSettingsContainer.Register(Properties.Settings.Default);
            _applicationSettingsContainer.Register(Common.Properties.Settings.Default);
        }

        private void RegisterApplicationMenuViewModel()
        {
            // Every registration in this method uses this one factory. The singleton
            // ApplicationMenuViewModel is therefore the object reached through each event
            // interface and through both service interfaces below.
            var applicationMenuViewModelInjectionFactory =
                new InjectionFactory(x => x.Resolve<ApplicationMenuViewModel>());

            _container.RegisterType<ApplicationMenuViewModel>(new ContainerControlledLifetimeManager());
            // All of these routes share the name "ApplicationMenuViewModel" but use different
            // event types, so none replaces another. A new event for the menu can be added with
            // the same name and the same factory.
            _container.RegisterType<IHandles<Data.Events.CurrentDocumentSegmentChangedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<DocumentSegments.Contracts.Events.SegmentCreatedAndAddedToHierarchyEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<AnchorsCollectionChangedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<TagsCollectionChangedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<Services.Application.Events.BackstageStatusChangeRequestedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<Services.Application.Events.ResetAdaptorsAndAuthoritiesRequestedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<ChangeSelectionRequestedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<UpdateTagsRequestedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<FixedFormatTables.Contracts.MigrateInitializedTablesRequestedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.DocumentTablesInitializedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            // The tags-synchronization Executing and Executed events both reach the one menu view
            // model, so it sees both the start and the end of such a command.
            _container.RegisterType<IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.DocumentLockChangedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            _container.RegisterType<IHandles<ActiveTaxonomyChangedEvent>>(
                "ApplicationMenuViewModel",
                applicationMenuViewModelInjectionFactory);

            // These are unnamed registrations: the default resolve of IReportingSettingsService or
            // ITaxonomyTaggingModeService yields the menu view model itself. Those services then
            // share state with what the menu shows.
            _container.RegisterType<IReportingSettingsService>(applicationMenuViewModelInjectionFactory);
            _container.RegisterType<ITaxonomyTaggingModeService>(applicationMenuViewModelInjectionFactory);
        }

        private void RegisterAutoTagPaneViewModel()
        {
            // The singleton AutoTagPaneViewModel receives three events and also serves as the
            // default IAutoTagPaneStateService, so the pane's state and the service are one
            // object.
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<AutoTagPaneViewModel>());

            _container.RegisterType<AutoTagPaneViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<CurrentlyTaggingSectionChangedEvent>>(
                "AutoTagPaneViewModel",
                viewModelInjectionFactory);
            _container.RegisterType<IHandles<ActiveTaxonomyChangedEvent>>(
                "AutoTagPaneViewModel",
                viewModelInjectionFactory);
            _container.RegisterType<IHandles<TaxonomyPresentationLoadedEvent>>(
                "AutoTagPaneViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IAutoTagPaneStateService>(viewModelInjectionFactory);
        }

        private void RegisterTagsPaneViewModel()
        {
            // The tags pane view model is one instance that hears segment changes, document
            // changes and tag update requests under the name "TagsPaneViewModel".
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<TagsPaneView.TagsPaneViewModel>());

            _container.RegisterType<TagsPaneView.TagsPaneViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentSegmentChangedEvent>>(
                "TagsPaneViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "TagsPaneViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<UpdateTagsRequestedEvent>>(
                "TagsPaneViewModel",
                viewModelInjectionFactory);
        }

        private void RegisterDataAdaptorViewModel()
        {
            // DataAdaptorViewModel handles both CurrentDocumentChangingEvent and
            // CurrentDocumentChangedEvent, so the same instance is notified before and after a
            // document switch, as well as on adaptor configuration changes.
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<DataAdaptorViewModel>());

            _container.RegisterType<DataAdaptorViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentSegmentChangedEvent>>(
                "DataAdaptorViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "DataAdaptorViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangingEvent>>(
                "DataAdaptorViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Services.Application.Contracts.Events.DataAdaptorsConfigurationChangedEvent>>(
                "DataAdaptorViewModel",
                viewModelInjectionFactory);
        }

        private void RegisterTaxonomyViewModel()
        {
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<TaxonomyViewModel>());

            _container.RegisterType<TaxonomyViewModel>(
                new ContainerControlledLifetimeManager());

            // This uses IHandlesOnUIContext rather than IHandles. Code that collects plain
            // IHandles<ActiveTaxonomyChangedEvent> handlers does not find this registration. The
            // name from nameof is the plain string "TaxonomyViewModel".
            _container.RegisterType<IHandlesOnUIContext<ActiveTaxonomyChangedEvent>>(
                nameof(TaxonomyViewModel),
                viewModelInjectionFactory);
            // The default ITaxonomyViewModel is the singleton, so it is the same object the
            // extension command factories are declared with.
            _container.RegisterType<ITaxonomyViewModel>(viewModelInjectionFactory);
        }

        private void RegisterTaxonomyNodeUsageIndicatorUpdater()
        {
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<TaxonomyNodeUsageIndicatorUpdater>());

            _container.RegisterType<TaxonomyNodeUsageIndicatorUpdater>(new ContainerControlledLifetimeManager());
            // These routes use IHandlesWithFilter, a different interface from IHandles. They are
            // found only by code that looks up that interface for the document changing and
            // changed events.
            _container.RegisterType<IHandlesWithFilter<Data.Events.CurrentDocumentChangingEvent>>(
                "TaxonomyNodeUsageIndicatorUpdater",
                viewModelInjectionFactory);
            _container.RegisterType<IHandlesWithFilter<Data.Events.CurrentDocumentChangedEvent>>(
                "TaxonomyNodeUsageIndicatorUpdater",
                viewModelInjectionFactory);
        }

        private void RegisterValidationViewModel()
        {
            // ValidationViewModel is reached under two names, "ValidationViewModel" and
            // "ValidatableViewModel". Each name is paired with different event types, so all four
            // registrations coexist and resolve the same singleton.
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<ValidationViewModel>());

            _container.RegisterType<ValidationViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "ValidationViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangingEvent>>(
                "ValidationViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Services.Contracts.Events.FormulaLinkbaseValidationsLoadedEvent>>(
                "ValidatableViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Validation.Contracts.Events.LoadValidationResultsRequestedEvent>>(
                "ValidatableViewModel",
                viewModelInjectionFactory);
        }

        private void RegisterCustomValidationViewModel()
        {
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<CustomValidationViewModel>());

            _container.RegisterType<CustomValidationViewModel>(new ContainerControlledLifetimeManager());

            // The unnamed ICustomValidationViewModel and both named event routes resolve one
            // CustomValidationViewModel.
            _container.RegisterType<ICustomValidationViewModel>(viewModelInjectionFactory);

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "CustomValidationViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<RefreshLinksCompletedEvent>>(
                "CustomValidationViewModel",
                viewModelInjectionFactory);
        }

        private void RegisterEditorViewModel()
        {
            // EditorViewModel is a singleton that hears only document changes.
            var injectionFactory = new InjectionFactory(x => x.Resolve<EditorViewModel>());

            _container.RegisterType<EditorViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "EditorViewModel",
                injectionFactory);
        }

        private void RegisterMappingPaneViewModel()
        {
            // MappingPaneViewModel is one instance that handles document changes and completed
            // link refreshes.
            var injectionFactory = new InjectionFactory(x => x.Resolve<MappingPaneViewModel>());

            _container.RegisterType<MappingPaneViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "MappingPaneViewModel",
                injectionFactory);

            _container.RegisterType<IHandles<RefreshLinksCompletedEvent>>(
                "MappingPaneViewModel",
                injectionFactory);
        }

        private void RegisterTablesDocumentEditorViewModel()
        {
            var injectionFactory = new InjectionFactory(x => x.Resolve<TablesDocumentEditorViewModel>());
            _container.RegisterType<TablesDocumentEditorViewModel>(new ContainerControlledLifetimeManager());
            // The Func returns the container singleton, so every call yields the same
            // TablesDocumentEditorViewModel. It lets a consumer defer getting the view model until
            // it needs it.
            _container.RegisterInstance<Func<TablesDocumentEditorViewModel>>(
                () => _container.Resolve<TablesDocumentEditorViewModel>());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                nameof(TablesDocumentEditorViewModel),
                injectionFactory);

            // The new-document wizard's AddTablesRequestedEvent also reaches the tables editor
            // singleton. The literal name at the RefreshLinksCompletedEvent route below is the
            // same string that nameof gives.
            _container.RegisterType<IHandles<Dialogs.NewDocumentWizard.Events.AddTablesRequestedEvent>>(
            nameof(TablesDocumentEditorViewModel),
            injectionFactory);

            _container.RegisterType<IHandles<FixedFormatTables.Contracts.TableMigrationFinishedEvent>>(
                nameof(TablesDocumentEditorViewModel),
                injectionFactory);

            _container.RegisterType<IHandles<RefreshLinksCompletedEvent>>(
                "TablesDocumentEditorViewModel",
                injectionFactory);

            _container.RegisterType<IHandles<SelectedTableCellsUpdatedEvent>>(
                nameof(TablesDocumentEditorViewModel),
                injectionFactory);

            // The unnamed ITablesDocumentEditor and ITableCellsSelector both resolve the tables
            // editor view model, so the editor and the cell selector are one object.
            _container.RegisterType<Data.Interfaces.ITablesDocumentEditor>(injectionFactory);
            _container.RegisterType<Data.Interfaces.ITableCellsSelector>(injectionFactory);
        }

        private void RegisterCustomSecondaryTagsViewModel()
        {
            // CustomSecondaryTagsViewModel is a singleton that hears document changes, link
            // refreshes and taxonomy changes under its nameof name.
            var injectionFactory = new InjectionFactory(x => x.Resolve<CustomSecondaryTagsViewModel>());
            _container.RegisterType<CustomSecondaryTagsViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                nameof(CustomSecondaryTagsViewModel),
                injectionFactory);

            _container.RegisterType<IHandles<RefreshLinksCompletedEvent>>(
                nameof(CustomSecondaryTagsViewModel),
                injectionFactory);

            _container.RegisterType<IHandles<ActiveTaxonomyChangedEvent>>(
                nameof(CustomSecondaryTagsViewModel),
                injectionFactory);
        }

        /// <summary>
        /// The message panel view model itself is the singleton; IMessagePanel and the notification
        /// handler resolve that one instance, so messages reach the view model the pane shows.
        /// </summary>
        private void RegisterMessagePanel()
        {
            var injectionFactory = new InjectionFactory(x => x.Resolve<MessagePanelViewModel>());
            _container.RegisterType<MessagePanelViewModel>(new ContainerControlledLifetimeManager());
            // nameof(IMessagePanel) gives the name "IMessagePanel" for the
            // SendUserNotificationMessagesEvent route.
            _container.RegisterType<IMessagePanel>(injectionFactory);
            _container
                .RegisterType<IHandles<Data.Events.SendUserNotificationMessagesEvent>>(nameof(IMessagePanel),
                    injectionFactory);
        }

        private void RegisterCalculationHierarchyViewModel()
        {
            // The CalculationHierarchyViewModel singleton gets the document-changing event and the
            // two calculation events: hierarchy constructed and node selection requested.
            var viewModelInjectionFactory = new InjectionFactory(x => x.Resolve<CalculationHierarchyViewModel>());

            _container.RegisterType<CalculationHierarchyViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangingEvent>>(
                 "CalculationHierarchyViewModel",
                 viewModelInjectionFactory);

            _container.RegisterType<IHandles<Calculations.Contracts.Events.CalculationHierarchyConstructedEvent>>(
                "CalculationHierarchyViewModel",
                viewModelInjectionFactory);

            _container.RegisterType<IHandles<Calculations.Contracts.Events.SelectCalculationNodeRequestedEvent>>(
                "CalculationHierarchyViewModel",
                viewModelInjectionFactory);
        }

        private void RegisterApplicationCrashPrompt()
        {
            // The crash prompt's three commands are transient. The dialog uses Notification, not
            // Confirmation, so it gives no confirmed result. Its width is fixed at 500 while its
            // height follows the content.
            _container.RegisterType<IEmailBugReportCommand, EmailBugReportCommand>();
            _container.RegisterType<IRecoverCurrentDocumentCommand, RecoverCurrentDocumentCommand>();
            _container.RegisterType<IOpenLogFileLocationCommand, OpenLogFileLocationCommand>();

            _interactionDialogService.Register(
                "ApplicationCrashPromptDialog",
                new InteractionRequest<Notification>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(ApplicationCrashPromptView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 500
                });
        }

        private void RegisterTaxonomySelectorDialog()
        {
            // The taxonomy selector opens at a fixed 800 by 600 with no scroll viewer and no
            // resizing, so the view's own layout must fit that space.
            _interactionDialogService.Register(
                "TaxonomySelectorDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(TaxonomySelectorDialogView),
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowHeight = 600,
                    DialogWindowWidth = 800
                });
        }

        private void RegisterAddTagAnchorNameDialog()
        {
            // The factory creates AddTagAnchorNameViewModel from a string supplied under the name
            // "defaultTagAnchorName". The dialog that follows is 500 wide with its height sized to
            // content.
            _container.RegisterTypeFactory<string, AddTagAnchorNameViewModel>("defaultTagAnchorName");

            _interactionDialogService.Register(
                "AddTagAnchorNameDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(AddTagAnchorNameDialogView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 500
                });
        }

        private void RegisterDeleteTagsPromptDialog()
        {
            // A DeleteTagsPromptParams value, named "deleteTagsPromptParams", is what the prompt's
            // view model is created from. The prompt window is 410 wide.
            _container.RegisterTypeFactory<DeleteTagsPromptParams, DeleteTagsPromptViewModel>("deleteTagsPromptParams");

            _interactionDialogService.Register(
                "DeleteTagsPromptDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(DeleteTagsPromptView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 410
                });
        }

        private void RegisterSelectSuppressionRuleDialog()
        {
            // The suppression rule dialog's view model is built from
            // SelectSuppressionRuleDialogParams. The window sizes itself in both directions.
            _container.RegisterTypeFactory<ContentSuppression.SelectSuppressionRuleDialogParams, ContentSuppression.SelectSuppressionRuleViewModel>("selectSuppressionRuleDialogParams");

            _interactionDialogService.Register(
                "SelectSuppressionRuleDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(ContentSuppression.SelectSuppressionRuleDialogView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        private void RegisterAddOrEditTagFootnoteDialog()
        {
            // The key is "EditTagFootnoteDialog" even though the view handles both adding and
            // editing, so callers must use this key in both cases. The window is fixed at 520 by
            // 400.
            _interactionDialogService.Register(
                "EditTagFootnoteDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(TagFootnote.AddOrEditTagFootnoteDialogView),
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowHeight = 400,
                    DialogWindowWidth = 520
                });
        }

        private void RegisterValidateDocumentDialog()
        {
            // The validation service is transient. The factory creates the dialog's view model for
            // a given ValidateDocumentDialogMode.
            _container.RegisterType<IXbrlDocumentValidationService, XbrlDocumentValidationService>();

            _container.RegisterTypeFactory<ValidateDocumentDialogMode, ValidateDocumentDialogViewModel>("validateDocumentDialogMode");
            _interactionDialogService.Register(
                "ValidateDocumentDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(ValidateDocumentDialogView),
                    DialogWindowWidth = 480,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }
        private void RegisterUpdateImportTemplateDialog()
        {
            // The request is typed with UpdateImportTemplateViewModel, so the confirmation carries
            // that view model to whoever handles the result.
            _interactionDialogService.Register(
                "UpdateImportTemplateDialog",
                new InteractionRequest<Confirmation<UpdateImportTemplateDialog.UpdateImportTemplateViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(UpdateImportTemplateDialog.UpdateImportTemplateView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false
                });
        }

        private void RegisterCustomXbrlNamingDialog()
        {
            // The custom XBRL naming dialog has a fixed 450 width and a content-sized height.
            _interactionDialogService.Register(
                "CustomXbrlNamingDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(Commands.Export.CustomXbrlNaming.CustomXbrlNamingDialogView),
                    DialogWindowWidth = 450, 
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        private void RegisterExtensionTagDialogs()
        {
            // Two arguments, a TaxonomyNode named "taxonomyNode" and a DisplayMode named
            // "displayMode", create a ChangeTagPropertiesViewModel. The mapper beside it is
            // transient.
            _container.RegisterTypeFactory<
                TaxonomyData.TaxonomyNode,
                DisplayMode,
                ChangeTagPropertiesViewModel>("taxonomyNode", "displayMode");
            _container.RegisterType<IChangeTagPropertiesViewModelMapper, ChangeTagPropertiesViewModelMapper>();

            // The three dialog registrations below come after the shared factory and mapper. They
            // are only keyed window setups, so this order is not needed for resolution.
            RegisterCreateExtensionTagDialog();
            RegisterEditExtensionTagDialog();
            RegisterEditOrCreateExtensionSecondaryItemDialog();
        }

        private void RegisterCreateExtensionTagDialog()
        {
            // The create and edit extension tag dialogs share a 620 width and content-sized
            // height. They differ only in key and view type.
            _interactionDialogService.Register(
                "CreateExtensionTagDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(CreateExtensionTagDialogView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 620
                });
        }

        private void RegisterEditExtensionTagDialog()
        {
            _interactionDialogService.Register(
                "EditExtensionTagDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(EditExtensionTagDialogView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 620
                });
        }

        private void RegisterEditOrCreateExtensionSecondaryItemDialog()
        {
            // One key serves both editing and creating a secondary item, with a window 520 wide.
            _interactionDialogService.Register(
                "EditOrCreateExtensionSecondaryItemDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(EditOrCreateExtensionSecondaryItemView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 520
                });
        }

        private void RegisterDataTagsPanelViewModel()
        {
            // DataTagsPanelViewModel is a singleton reached for report variable changes, data tag
            // changes and document changes under the name "DataTagsPanelViewModel".
            var injectionFactory = new InjectionFactory(x => x.Resolve<DataTagsPanelViewModel>());

            _container.RegisterType<DataTagsPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandles<ReportVariablesChangedEvent>>("DataTagsPanelViewModel", injectionFactory);
            _container.RegisterType<IHandles<Services.Events.DataTagsChangedEvent>>("DataTagsPanelViewModel", injectionFactory);
            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>("DataTagsPanelViewModel", injectionFactory);
        }

        private void RegisterDataAdaptorResourceDictionariesContainer()
        {
            _container.RegisterType<IDataAdaptorResourceDictionariesContainer, DataAdaptorResourceDictionariesContainer>(new ContainerControlledLifetimeManager());
            // The factory resolves the interface rather than the concrete class. It therefore
            // returns the same singleton that the previous line registered for
            // IDataAdaptorResourceDictionariesContainer.
            _container.RegisterType<IHandles<Data.Events.CurrentDocumentChangedEvent>>(
                "DataAdaptorResourceDictionariesContainer",
                new InjectionFactory(c => c.Resolve<IDataAdaptorResourceDictionariesContainer>()));
        }

        private void RegisterAutoMapAdaptors()
        {
            // The auto-map view model is created from a dimension node and a table editor, named
            // "dimensionNode" and "tableEditor". The generic helper then registers its dialog.
            _container.RegisterTypeFactory<TaxonomyData.TaxonomyNodeBase, Data.Interfaces.ITableEditor, AutoMapAdaptors.AutoMapAdaptorsViewModel>("dimensionNode", "tableEditor");
            RegisterView<AutoMapAdaptors.AutoMapAdaptorsView, AutoMapAdaptors.AutoMapAdaptorsViewModel>();
        }

        private void RegisterView<TView, TViewModel>()
        {
            // Any view registered through this helper is keyed by its assembly-qualified type name
            // and gets a request whose confirmation carries TViewModel. Opening it therefore needs
            // typeof(TView).AssemblyQualifiedName. It sizes to content with no scroll viewer.
            _interactionDialogService.Register(
                typeof(TView).AssemblyQualifiedName,
                new InteractionRequest<Confirmation<TViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(TView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        private void RegisterConfigureTable()
        {
            // The configure-table commands and the two definition node services are transient
            // mappings.
            _container.RegisterType<IAddAxisCommand, AddAxisCommand>();
            _container.RegisterType<IConfigureTableCommand, ConfigureTableCommand>();
            _container.RegisterType<IAddDomainMemberCommand, AddDomainMemberCommand>();
            _container.RegisterType<IRenameDefinitionNodeCommand, RenameDefinitionNodeCommand>();
            _container.RegisterType<IDefinitionNodeManagingService, DefinitionNodeManagingService>();
            _container.RegisterType<IDefinitionNodeChangingService, DefinitionNodeChangingService>();

            // ConfigureTableView uses Notification, so it returns no confirmed flag. The add-axis
            // and definition node dialogs below use Confirmation.
            _interactionDialogService.Register(
                "ConfigureTableView",
                new InteractionRequest<Notification>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(ConfigureTableView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 700
                });

            _interactionDialogService.Register(
                "AddAxisView",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(AddAxisView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 500
                });

            // Both factory arguments are strings, "name" and "nameSuffix", so only their names and
            // order tell them apart. Swapping them at a call site would not be caught by the
            // compiler.
            _container.RegisterTypeFactory<string, string, AddOrUpdateDefinitionNodeViewModel>(
                "name",
                "nameSuffix");

            // The key "AddOrRenameDefinitionNodeView" differs from the view type
            // AddOrUpdateDefinitionNodeView. Callers must use the key string, not the type name.
            _interactionDialogService.Register(
                "AddOrRenameDefinitionNodeView",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(AddOrUpdateDefinitionNodeView),
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false,
                    DialogWindowWidth = 500
                });
        }

        private void RegisterEnterExportedFileNameParamsDialog()
        {
            // The exported file name params provider is transient. Its dialog is 480 wide, and its
            // height follows the content.
            _container.RegisterType<IExportedFileNameParamsProvider, ExportedFileNameParamsProvider>();

            _interactionDialogService.Register(
                "EnterExportedFileNameParamsDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(EnterExportedFileNameParamsDialogView),
                    DialogWindowWidth = 480,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        private void RegisterCopyFromSegmentDialog()
        {
            // The copy-from-segment dialog is fixed at 800 by 400 with no scrolling and no
            // resizing.
            _interactionDialogService.Register(
                "CopyFromSegmentDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(CopyFromSegmentDialogView),
                    DialogWindowWidth = 800,
                    DialogWindowHeight = 400, 
                    IsScrollViewerEnabled = false,
                    IsResizable = false
                });
        }

        private void RegisterAutoGenerateCustomSuppressionRuleDialog()
        {
            // The auto-generate suppression rule command is transient. Its dialog is 400 wide, and
            // its height follows the content.
            _container.RegisterType<Commands.Contracts.IAutoGenerateCustomSuppressionRuleCommand, Commands.AutoGenerateCustomSuppressionRuleCommand>();

            _interactionDialogService.Register(
                "AutoGenerateSuppressionRuleDialog",
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(AutoGenerateSuppressionRuleDialog.AutoGenerateSuppressionRuleDialogView),
                    DialogWindowWidth = 400,
                    SizeToContent = System.Windows.SizeToContent.Height,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        /// <summary>
        /// The filing indicators dialog that ApplicationMenuViewModel's request opens, keyed and
        /// filled by the view's name (FixedFormatTablesModule registers the view under it).
        /// </summary>
        private void RegisterManageFilingIndicatorsDialog()
        {
            // The same ViewNames constant is used both as the dialog key and as
            // DialogWindowContentName, so the key and the named content always match. The window
            // is fixed at 500 by 400.
            _interactionDialogService.Register(
                FixedFormatTables.Contracts.ViewNames.ManageFilingIndicatorsDialogViewName,
                new InteractionRequest<Confirmation>(),
                new InteractionDialogAction
                {
                    DialogWindowContentName = FixedFormatTables.Contracts.ViewNames.ManageFilingIndicatorsDialogViewName,
                    DialogWindowWidth = 500,
                    DialogWindowHeight = 400
                });
        }
    }
}
