/*
 * Wires the document segments feature into a Prism application through Unity. Initialize first
 * registers the feature's repositories, services, hierarchy command and query handlers, content
 * duplication and update handlers, document assembly processors, view models, commands, monitors
 * and event handlers, then attaches the outline panel view to its region. RegisterComponents calls
 * the private helpers in a fixed order. Every helper only records mappings, except
 * RegisterRaSegmentContentViewModelFactory, which resolves an object immediately. Several classes
 * are registered once as container singletons and then exposed under extra interfaces and names
 * through injection factories that resolve that concrete type, so each of those lookups returns
 * the same instance.
 */
using DocumentSegments.Converters;
using DocumentSegments.Services.DocumentAssembly.Postprocessors;
using Common.CustomInjections;
using Data.DocumentSegments;
using Data.Events;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using DocumentSegments.Services.Content;
using DocumentSegments.Services.Content.Duplicators;
using DocumentSegments.Services.Content.DuplicationHandlers;
using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
using DocumentSegments.Services.Content.UpdateHadlers;
using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;
using DocumentSegments.Services.Content.Updaters;
using DocumentSegments.Services.DocumentAssembly.Processors;
using DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors;
using DocumentSegments.Services.Hierarchy.Handlers;
using DocumentSegments.ViewModels;
using DocumentSegments.ViewModels.ChangeTrackers;
using DocumentSegments.ViewModels.Commands;
using DocumentSegments.ViewModels.Handlers;
using DocumentSegments.ViewModels.Helpers;
using DocumentSegments.Views;
using Common.Events;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using Unity.Resolution;
using Prism.Modularity;
using Prism.Regions;
using System;
using Common.ViewModelInfrastructure;
using DocumentSegments.Events;

using Services.Contracts.Events;

namespace DocumentSegments
{
    public sealed class DocumentSegmentsModule : IModule
    {
        /// <summary>
        /// All registrations below go into this container, and the factory lambdas in the view
        /// model helpers capture it through this field rather than using the container argument
        /// they receive.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Used only by RegisterViews to attach the outline panel view to a named region.
        /// </summary>
        private readonly IRegionManager _regionManager;

        public DocumentSegmentsModule(
            IUnityContainer container,
            IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        /// <summary>
        /// Components are registered before views because Prism can create a view as soon as it is
        /// registered with a region that already exists, and resolving that view needs its
        /// dependencies already in the container.
        /// </summary>
        public void Initialize()
        {
            RegisterComponents();
            RegisterViews();
        }

        /// <summary>
        /// A mapping registered without a lifetime manager yields a new instance on every resolve.
        /// ContainerControlledLifetimeManager keeps one instance per container for that mapping.
        /// Because mappings are resolved lazily, helper order only matters around the eager resolve
        /// in RegisterRaSegmentContentViewModelFactory, which RegisterViewModels reaches after the
        /// hierarchy, content and assembly services are mapped.
        /// </summary>
        private void RegisterComponents()
        {
            // Singleton, so every consumer works against one repository instance, while the mapper
            // beside it is transient.
            _container.RegisterType<ISuppressionRuleRepository, SuppressionRuleRepository>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ISuppressionRuleMapper, SuppressionRuleMapper>();

            _container.RegisterType<ISuppressionRulesExecutionService, SuppressionRulesExecutionService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IRaCurrentDocumentService, RaCurrentDocumentService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IRaSegmentItemConverter, RaSegmentItemConverter>();
            _container.RegisterType<IRaSegmentItemValidationService, RaSegmentItemValidationService>();

            _container.RegisterType<IRaSegmentHierarchyTreeBuilder, RaSegmentHierarchyTreeBuilder>();
            _container.RegisterType<IRaSegmentItemOrderUpdateService, RaSegmentItemOrderUpdateService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IRaPermittedSegmentHierarchyService, RaPermittedSegmentHierarchyService>();
            _container.RegisterType<IPageNumberSettingsViewModel, PageNumberSettingsViewModel>();

            _container.RegisterType<IHeaderFooterConfigurator, HeaderFooterConfigurator>();

            RegisterRaSegmentHierarchyService();
            RegisterSegmentHierarchyHandlers();
            RegisterSegmentContentServices();
            RegisterDocumentAssemblyServices();

            RegisterViewModels();

            RegisterMonitorServices();

            RegisterChangeTrackers();

            RegisterEventHandlers();
        }

        /// <summary>
        /// Each closed generic IPropertyChangeTracker&lt;T&gt; gets its own singleton. Any consumer
        /// asking for the tracker of, say, RaSegmentViewModel always receives the same
        /// RaSegmentChangeTracker.
        /// </summary>
        private void RegisterChangeTrackers()
        {
            _container.RegisterType<IPropertyChangeTracker<PageNumberSettingsViewModel>, PageNumberSettingsChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<RaSegmentViewModel>, RaSegmentChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<RaSegmentFolderViewModel>, RaSegmentFolderChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<RaSegmentHierarchyRootViewModel>, RaSegmentHierarchyRootChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<RaSegmentHierarchyTreeViewModel>, RaSegmentHierarchyTreeChangeTracker>(new ContainerControlledLifetimeManager());
        }

        private void RegisterRaSegmentHierarchyService()
        {
            // Two interfaces with the same simple name live in the Contracts and Services
            // namespaces, so both are qualified. Each maps to RaSegmentHierarchyService with its
            // own container-controlled lifetime manager.
            _container.RegisterType<Contracts.IRaSegmentHierarchyService, RaSegmentHierarchyService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<Services.IRaSegmentHierarchyService, RaSegmentHierarchyService>(new ContainerControlledLifetimeManager());

            // The delegate resolves the Services interface only when it is invoked, not when it is
            // injected. A consumer can therefore be constructed before the hierarchy service
            // exists and obtain the container-controlled instance on each call.
            _container.RegisterType<Func<Services.IRaSegmentHierarchyService>>(
                new InjectionFactory(c => new Func<Services.IRaSegmentHierarchyService>(() => c.Resolve<Services.IRaSegmentHierarchyService>())));
        }

        /// <summary>
        /// Every query and command handler is transient, so each resolve creates a fresh handler.
        /// </summary>
        private void RegisterSegmentHierarchyHandlers()
        {
            _container.RegisterType<IFindSegmentHierarchyItemQueryHandler, FindSegmentHierarchyItemQueryHandler>();
            _container.RegisterType<IGetRootQueryHandler, GetRootQueryHandler>();

            _container.RegisterType<ICheckSegmentItemNameQueryHandler, CheckSegmentItemNameQueryHandler>();
            _container.RegisterType<IChangeSegmentItemOrderCommandHandler, ChangeSegmentItemOrderCommandHandler>();
            _container.RegisterType<IChangeSegmentItemNameCommandHandler, ChangeSegmentItemNameCommandHandler>();
            _container.RegisterType<ISuggestDefaultNameQueryHandler, SuggestDefaultNameQueryHandler>();
            _container.RegisterType<IIsSegmentContentAllowedToBeEditedInReportsQueryHandler, IsSegmentContentAllowedToBeEditedInReportsQueryHandler>();
            _container.RegisterType<IGetSegmentTypeQueryHandler, GetSegmentTypeQueryHandler>();
            _container.RegisterType<IGetSegmentItemFullNameQueryHandler, GetSegmentItemFullNameQueryHandler>();
            _container.RegisterType<IGetSegmentItemOrderQueryHandler, GetSegmentItemOrderQueryHandler>();

            _container.RegisterType<IAddNewSegmentItemCommandHandler, AddNewSegmentItemCommandHandler>();
            _container.RegisterType<IRemoveSegmentItemCommandHandler, RemoveSegmentItemCommandHandler>();
            _container.RegisterType<IEditSegmentItemCommandHandler, EditSegmentItemCommandHandler>();
            _container.RegisterType<IMoveSegmentItemCommandHandler, MoveSegmentItemCommandHandler>();
            _container.RegisterType<IChangeRootNameCommandHandler, ChangeRootNameCommandHandler>();
            _container.RegisterType<IAddNewRootSegmentWithoutContentCommandHandler, AddNewRootSegmentWithoutContentCommandHandler>();
            _container.RegisterType<IUpdateSegmentItemTimeStampCommandHandler, UpdateSegmentTimeStampCommandHandler>();
            _container.RegisterType<ISynchronizeDocumentSegmentsCommandHandler, SynchronizeDocumentSegmentsCommandHandler>();
            _container.RegisterType<ICopySegmentItemCommandHandler, CopySegmentItemCommandHandler>();
            _container.RegisterType<IReplaceSegmentItemCommandHandler, ReplaceSegmentItemCommandHandler>();
            _container.RegisterType<INormalizeSegmentItemContainerChildrenOrderCommandHandler, NormalizeSegmentItemContainerChildrenOrderCommandHandler>();
            _container.RegisterType<IFillSegmentEmptyTimeStampsCommandHandler, FillSegmentEmptyTimeStampsCommandHandler>();
        }

        private void RegisterSegmentContentServices()
        {
            // The tracking service is the only singleton in this group. The content service,
            // splitter, duplicators, updaters, anchor cache and document splitter are all created
            // anew per resolve.
            _container.RegisterType<IRaSegmentContentTrackingService, RaSegmentContentTrackingService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IRaSegmentContentService, RaSegmentContentService>();

            _container.RegisterType<IRaSegmentContentSplitter, RaSegmentContentSplitter>();

            _container.RegisterType<IRaSegmentContentDuplicator, RaSegmentContentDuplicator>();
            _container.RegisterType<IRaFolderContentDuplicator, RaFolderContentDuplicator>();

            _container.RegisterType<IRaSegmentContentUpdater, RaSegmentContentUpdater>();
            _container.RegisterType<IRaFolderContentUpdater, RaFolderContentUpdater>();
            // Transient, so each consumer gets its own cache and cached anchor values are not
            // shared between them.
            _container.RegisterType<INumericAnchorValuesCache, NumericAnchorValuesCache>();

            _container.RegisterType<IDocumentSplitter, DocumentSplitter>();

            RegisterDuplicationHandlers();
            RegisterUpdateHandlers();
        }

        /// <summary>
        /// Unity keeps one registration per interface and name, so the names let several handlers
        /// share one interface and be returned together when all registrations of that interface
        /// are resolved. Reusing a name for the same interface would replace the earlier mapping.
        /// </summary>
        private void RegisterDuplicationHandlers()
        {
            _container.RegisterType<IRaSegmentContentDuplicationHandler, ContentDuplicationHandler>("ContentDuplicationHandler");

            _container.RegisterType<IRaSegmentContentDuplicationHandler, RaSegmentAnchorsDuplicationHandler>("RaSegmentAnchorsDuplicationHandler");
            _container.RegisterType<IRaFolderContentDuplicationHandler, RaFolderAnchorsDuplicationHandler>("RaFolderAnchorsDuplicationHandler");

            _container.RegisterType<IRaSegmentItemContentDuplicationHandler, TagsDuplicationHandler>("TagsDuplicationHandler");
            _container.RegisterType<IRaSegmentItemContentDuplicationHandler, FootnoteDuplicationHandler>("FootnoteDuplicationHandler");
            _container.RegisterType<IRaSegmentItemContentDuplicationHandler, TuplesDuplicationHandler>("TuplesDuplicationHandler");
            _container.RegisterType<IRaSegmentItemContentDuplicationHandler, BookmarksDuplicationHandler>("BookmarksDuplicationHandler");
        }

        /// <summary>
        /// Mirrors the duplication handlers one for one: content, segment anchors, folder anchors,
        /// tags, footnote, tuples and bookmarks. Each is a named, transient registration under its
        /// interface.
        /// </summary>
        private void RegisterUpdateHandlers()
        {
            _container.RegisterType<IRaSegmentContentUpdateHandler, ContentUpdateHandler>("ContentUpdateHandler");

            _container.RegisterType<IRaSegmentContentUpdateHandler, RaSegmentAnchorsUpdateHandler>("RaSegmentAnchorsUpdateHandler");
            _container.RegisterType<IRaFolderContentUpdateHandler, RaFolderAnchorsUpdateHandler>("RaFolderAnchorsUpdateHandler");

            _container.RegisterType<IRaSegmentItemContentUpdateHandler, TagsUpdateHandler>("TagsUpdateHandler");
            _container.RegisterType<IRaSegmentItemContentUpdateHandler, FootnoteUpdateHandler>("FootnoteUpdateHandler");
            _container.RegisterType<IRaSegmentItemContentUpdateHandler, TuplesUpdateHandler>("TuplesUpdateHandler");
            _container.RegisterType<IRaSegmentItemContentUpdateHandler, BookmarksUpdateHandler>("BookmarksUpdateHandler");
        }

        /// <summary>
        /// The concrete processors are registered separately from the two factories, so the
        /// factories' products can be resolved from these mappings when assembly runs.
        /// </summary>
        private void RegisterDocumentAssemblyServices()
        {
            RegisterDocumentAssemblyService();

            _container.RegisterType<IDocumentContentAssemblyService, DocumentContentAssemblyService>();

            _container.RegisterType<IDocumentAssemblyProcessorFactory, DocumentAssemblyProcessorFactory>();
            _container.RegisterType<IDocumentAssemblyPostprocessorFactory, DocumentAssemblyPostprocessorFactory>();

            RegisterDocumentAssemblyProcessors();
            RegisterDocumentAssemblyPostprocessors();
        }

        private void RegisterDocumentAssemblyProcessors()
        {
            _container.RegisterType<IDocumentListProcessor, DocumentListProcessor>();
            _container.RegisterType<ISectionProcessor, SectionProcessor>();
            _container.RegisterType<IStyleProcessor, StyleProcessor>();
            _container.RegisterType<IDocumentPropertiesProcessor, DocumentPropertiesProcessor>();
            _container.RegisterType<IOddEvenPageHeaderFooterProcessor, OddEvenPageHeaderFooterProcessor>();

            _container.RegisterType<IDocumentAssemblySegmentProcessorFactory, DocumentAssemblySegmentProcessorFactory>();

            _container.RegisterType<IHeaderProcessor, HeaderProcessor>();
            _container.RegisterType<IFooterProcessor, FooterProcessor>();
            _container.RegisterType<IPageNumbersProcessor, PageNumbersProcessor>();
            _container.RegisterType<ITableOfContentsProcessor, TableOfContentsProcessor>();
        }

        private void RegisterDocumentAssemblyPostprocessors()
        {
            _container.RegisterType<IContentSuppressionPostprocessor, ContentSuppressionPostprocessor>();
            _container.RegisterType<ITagsUpdatePostprocessor, TagsUpdatePostprocessor>();
            _container.RegisterType<IDocumentFieldsUpdatePostprocessor, DocumentFieldsUpdatePostprocessor>();
            _container.RegisterType<IDataTagAnnotationRangesRemovePostprocessor, DataTagAnnotationRangesRemovePostprocessor>();
            _container.RegisterType<IRevisionsAcceptancePostprocessor, RevisionsAcceptancePostprocessor>();
        }

        private void RegisterDocumentAssemblyService()
        {
            _container.RegisterType<IDocumentAssemblyService, DocumentAssemblyService>();
        }

        /// <summary>
        /// Only the hierarchy tree view model is a singleton here. Segment, folder, root and dialog
        /// view models are transient, so each resolve builds a new view model.
        /// </summary>
        private void RegisterViewModels()
        {
            RegisterRaSegmentItemSelectorViewModel();

            RegisterRaSegmentContentViewModelFactory();
            RegisterCreateNewSegmentDialogViewModelFactory();

            RegisterSegmentHierarchyViewModel();

            RegisterViewModelCommands();

            _container.RegisterType<IRaSegmentViewModel, RaSegmentViewModel>();
            _container.RegisterType<IRaSegmentFolderViewModel, RaSegmentFolderViewModel>();
            _container.RegisterType<IRaSegmentHierarchyRootViewModel, RaSegmentHierarchyRootViewModel>();

            _container.RegisterType<ICreateNewSegmentFolderDialogViewModel, CreateNewSegmentFolderDialogViewModel>();
            _container.RegisterType<IEditSegmentDialogViewModel, EditSegmentDialogViewModel>();
            _container.RegisterType<IEditSegmentFolderDialogViewModel, EditSegmentFolderDialogViewModel>();
            _container.RegisterType<IRaSegmentHierarchyTreeViewModel, RaSegmentHierarchyTreeViewModel>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// The selector view model is registered as a concrete singleton and then exposed under
        /// three further registrations, all through one shared factory. The selector interface and
        /// both event handler registrations therefore return that single instance.
        /// </summary>
        private void RegisterRaSegmentItemSelectorViewModel()
        {
            var injectionFactory = new InjectionFactory(x => x.Resolve<RaSegmentItemSelectorViewModel>());

            _container.RegisterType<RaSegmentItemSelectorViewModel>(new ContainerControlledLifetimeManager());
            // The handler registrations are named so they can coexist with other handlers of the
            // same event interface instead of replacing them.
            _container.RegisterType<IHandles<SegmentItemDroppedEvent>>("RaSegmentItemSelectorViewModel", injectionFactory);
            _container.RegisterType<IHandles<ActiveSegmentChangeRequestedEvent>>("RaSegmentItemSelectorViewModel", injectionFactory);

            // This is the default, unnamed mapping that constructor injection of
            // IRaSegmentItemSelectorViewModel will use.
            _container.RegisterType<IRaSegmentItemSelectorViewModel>(injectionFactory);
        }

        private void RegisterRaSegmentContentViewModelFactory()
        {
            _container.RegisterType<IRaSegmentContentViewModel, RaSegmentContentViewModel>();
            // The registered delegate builds a content view model for a given content object. It
            // also records that view model as the suppression-marker handler for the content's
            // segment. A null content would fail at content.SegmentId, after the view model has
            // already been resolved.
            _container.RegisterType<Func<IRaSegmentContent, IRaSegmentContentViewModel>>(
                new InjectionFactory(c => (Func<IRaSegmentContent, IRaSegmentContentViewModel>)(content =>
                {
                    // ParameterOverride matches by parameter name. The view model's constructor
                    // parameter must stay named segmentContent, or the supplied content is not
                    // used for it.
                    var viewModel = _container.Resolve<IRaSegmentContentViewModel>(new ParameterOverride("segmentContent", content));
                    // The handler is registered under the segment id string, so a second view
                    // model for the same segment replaces the first registration.
                    // ExternallyControlledLifetimeManager lets the container hold the instance
                    // only weakly, without keeping it alive. The cast throws if the view model
                    // does not implement this handler interface.
                    _container.RegisterInstance<IHandles<ContentSuppressionMarkerChangedEvent>>(content.SegmentId.ToString(), (IHandles<ContentSuppressionMarkerChangedEvent>)viewModel, new ExternallyControlledLifetimeManager());
                    return viewModel;
                })));

            // This is the one eager resolve during initialization. The factory and everything it
            // depends on must already be mappable at this point, including the delegate registered
            // just above.
            var segmentContentViewModelFactory = _container.Resolve<RaSegmentContentViewModelFactory>();

            // Registering the resolved object as an instance makes every later resolve of the
            // factory interface return this same factory.
            _container.RegisterInstance<IRaSegmentContentViewModelFactory>(segmentContentViewModelFactory);
        }

        private void RegisterCreateNewSegmentDialogViewModelFactory()
        {
            _container.RegisterType<ICreateNewSegmentDialogViewModel, CreateNewSegmentDialogViewModel>();
            _container.RegisterTypeFactory<IRaSegmentItemContainerViewModel, ICreateNewSegmentDialogViewModel>("parent");
        }

        /// <summary>
        /// Same singleton pattern as the selector. The hierarchy view model is exposed as its own
        /// interface and as two UI-context event handlers under one name, and all three resolve to
        /// the one instance.
        /// </summary>
        private void RegisterSegmentHierarchyViewModel()
        {
            var injectionFactory = new InjectionFactory(c => c.Resolve<RaSegmentHierarchyViewModel>());

            _container.RegisterType<RaSegmentHierarchyViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IRaSegmentHierarchyViewModel>(injectionFactory);
            _container.RegisterType<IHandlesOnUIContext<CurrentDocumentChangedEvent>>("RaSegmentHierarchyViewModel", injectionFactory);
            _container.RegisterType<IHandlesOnUIContext<SegmentHierarchySynchronizedWithTemplateEvent>>("RaSegmentHierarchyViewModel", injectionFactory);
        }

        private void RegisterViewModelCommands()
        {
            _container.RegisterType<ICreateNewSegmentCommand, CreateNewSegmentCommand>();
            _container.RegisterType<IAddNewSegmentFromWordCommand, AddNewSegmentFromWordCommand>();
            _container.RegisterType<ICreateNewFolderCommand, CreateNewFolderCommand>();
            _container.RegisterType<IRemoveSelectedSegmentItemCommand, RemoveSelectedSegmentItemCommand>();
            _container.RegisterType<IReorderSegmentItemCommand, ReorderSegmentItemCommand>();
            _container.RegisterType<IEditSelectedSegmentItemCommand, EditSelectedSegmentItemCommand>();
            _container.RegisterType<IPrintCurrentSegmentCommand, PrintCurrentSegmentCommand>();
            _container.RegisterType<IMoveSegmentItemCommand, MoveSegmentItemCommand>();
            _container.RegisterType<ISplitSegmentCommand, SplitSegmentCommand>();
            _container.RegisterType<IUpdateRootNameCommand, UpdateRootNameCommand>();
        }

        /// <summary>
        /// Each monitor is exposed under a single handler interface, so it is registered directly
        /// as a named singleton without a separate concrete registration.
        /// </summary>
        private void RegisterMonitorServices()
        {
            _container.RegisterType<IHandles<SegmentHierarchyTreeSelectedItemChangedEvent>, SegmentHierarchyTreeSelectedItemMonitorService>(
                "SegmentHierarchyTreeSelectedItemMonitorService", new ContainerControlledLifetimeManager());

            _container.RegisterType<IHandles<RefreshSegmentItemTaggedStateRequestedEvent>, SegmentItemTaggedStateMonitor>(
                nameof(SegmentItemTaggedStateMonitor), new ContainerControlledLifetimeManager());

            RegisterReportNameMonitorService();
        }

        /// <summary>
        /// The report name monitor handles two event interfaces. It uses the
        /// concrete-singleton-plus-factory pattern so both named registrations share one instance.
        /// </summary>
        private void RegisterReportNameMonitorService()
        {
            InjectionFactory injectionFactory = new InjectionFactory(c => c.Resolve<ReportNameMonitorService>());

            _container.RegisterType<ReportNameMonitorService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandles<RaSegmentHierarchyRootNameChangedEvent>>("ReportNameMonitorService", injectionFactory);
            _container.RegisterType<IHandlesWithFilter<ReportVariablesChangedEvent>>("ReportNameMonitorService", injectionFactory);
        }

        /// <summary>
        /// Named like the other handlers so it can sit beside other handlers of the same event
        /// interface. It has no lifetime manager, so each resolve creates a new handler.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _container.RegisterType<IHandlesWithFilter<DocumentTypeChangedEvent>,
                DocumentTypeChangedHandler>("DocumentTypeChangedHandler");
        }

        /// <summary>
        /// The registration is kept by the region manager until a region named OutlinePanelRegion
        /// exists. The view is then created and added to it, so the name must match the region
        /// declared in the hosting shell.
        /// </summary>
        private void RegisterViews()
        {
            _regionManager.RegisterViewWithRegion("OutlinePanelRegion", typeof(DocumentSegmentsOutlinePanelView));
        }
    }
}
