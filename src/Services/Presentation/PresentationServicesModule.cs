/*
 * Registers the presentation-layer services and event handlers with the Unity container when Prism
 * initializes the module. Most interfaces map to a type that Unity builds anew on each resolve. A
 * few types are registered with ContainerControlledLifetimeManager so that one instance is shared:
 * the application mode state, the editor type service, the document editor state and the styles
 * synchronization service. Where one class handles several interfaces, an InjectionFactory
 * resolving the concrete type is registered under each of them, so all of them reach the same
 * object. The last step builds the anchor selection monitor, which starts listening to events as
 * soon as it exists.
 */
using EnsureThat;
using global::Services.Presentation.Contracts;
using global::Services.Presentation.DocumentEditorState;
using global::Services.Presentation.DocumentPageLayout;
using global::Services.Presentation.DocumentPosition;
using global::Services.Presentation.DocumentStyles;
using global::Services.Presentation.DocumentStyles.StyleIndentation;
using global::Services.Presentation.DocumentTables;
using Unity;
using Unity.Lifetime;
using Unity.Injection;

namespace Services.Presentation
{
   using DocumentSegments.Contracts.Events;
   using global::Services.Presentation.Contracts.DocumentTables;
   using global::Services.Presentation.DocumentEditorTypeService;
   using global::Services.Presentation.DocumentTagAnchorPosition;
   using global::Services.Presentation.Services;
   using Prism.Modularity;

   public class PresentationServicesModule : IModule
   {
      private readonly IUnityContainer _container;

      public PresentationServicesModule(IUnityContainer container)
      {
         Ensure.That(container, nameof(container)).IsNotNull();

         _container = container;
      }

      /// <summary>
      /// Prism calls Initialize after construction, and every registration happens here rather than
      /// in the constructor.
      /// </summary>
      public void Initialize()
      {
         RegisterServices();
      }

      private void RegisterServices()
      {
         // As a container-controlled singleton, every resolve of IApplicationModeState returns the
         // same object.
         _container.RegisterType<IApplicationModeState, ApplicationModeState>(new ContainerControlledLifetimeManager());
         _container.RegisterType<IDocumentPositionService, DocumentPositionService>();
         _container.RegisterType<IDocumentPageLayoutService, DocumentPageLayoutService>();
         // Unity keys registrations by interface and name, so named handlers for one event can sit
         // beside other handlers for that event. No factory or lifetime is given here, so each of
         // these resolves builds a new DocumentPageLayoutService, separate from the one returned
         // for IDocumentPageLayoutService.
         _container.RegisterType<Common.Events.IHandles<SegmentCreatedEvent>, DocumentPageLayoutService>(nameof(DocumentPageLayoutService));
         _container.RegisterType<Common.Events.IHandles<SegmentCopiedEvent>, DocumentPageLayoutService>(nameof(DocumentPageLayoutService));
         _container.RegisterType<Common.Events.IHandles<SegmentReplacedEvent>, DocumentPageLayoutService>(nameof(DocumentPageLayoutService));
         // Both HeaderFooterStateMonitor registrations use the same name. They do not overwrite
         // each other because their interfaces differ.
         _container.RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentSegmentChangedEvent>, HeaderFooterStateMonitor>(nameof(HeaderFooterStateMonitor));
         _container.RegisterType<Common.Events.IHandles<SegmentTypeChangedEvent>, HeaderFooterStateMonitor>(nameof(HeaderFooterStateMonitor));
         RegisterDocumentStylesService();
         RegisterDocumentEditorState();
         RegisterDocumentEditorStateServices();
         RegisterDocumentTableServices();

         _container.RegisterType<ITableSelectionStatusService, TableSelectionStatusService>();
         // The class name is fully qualified because the plain name DocumentEditorTypeService
         // would refer to the namespace of the same name inside Services.Presentation.
         _container.RegisterType<IDocumentEditorTypeService, global::Services.Presentation.DocumentEditorTypeService.DocumentEditorTypeService>(new ContainerControlledLifetimeManager());
         // Unity builds this type through its container constructor, marked InjectionConstructor,
         // so the table editor is only resolved on the first selection.
         _container.RegisterType<IFixedDocumentTagAnchorPositionService, FixedDocumentTagAnchorPostitionService>();
         _container.RegisterType<IFreeDocumentTagAnchorPositionService, FreeDocumentTagAnchorPositionService>();
         // The dispatcher holds only its three injected services, so building a new one per
         // resolve is harmless; it picks the fixed or free service on each call.
         _container.RegisterType<IDocumentTagAnchorPositionService, DocumentTagAnchorPositionService>();
         _container.RegisterType<ITagAnchorLocationService, TagAnchorLocationService>();
         _container.RegisterType<ITagAnchorSelectionService, TagAnchorSelectionService>();
         _container.RegisterType<ISpacingCorrectionService, SpacingCorrectionService>();
         _container.RegisterType<IBookmarkRenderingInfoCreationService, BookmarkRenderingInfoCreationService>();
         // This is the one registration that resolves at once, so it must come after the anchor
         // position services above. Building the monitor resolves
         // IDocumentTagAnchorPositionService and its dependencies. Keeping the instance in the
         // container keeps the monitor, and with it its event subscription, alive.
         _container.RegisterInstance(_container.Resolve<AnchorSelectionMonitor>(), new ContainerControlledLifetimeManager());
      }

      private void RegisterDocumentEditorState()
      {
         // The factory resolves the concrete DocumentEditorState, which is registered as a
         // singleton on the next line. Both IDocumentEditorState and IDocumentEditorStateInternal
         // therefore give the same object.
         var fact = new InjectionFactory(x => x.Resolve<global::Services.Presentation.DocumentEditorState.DocumentEditorState>());
         _container.RegisterType<global::Services.Presentation.DocumentEditorState.DocumentEditorState>(new ContainerControlledLifetimeManager());
         _container.RegisterType<IDocumentEditorState>(fact);
         _container.RegisterType<IDocumentEditorStateInternal>(fact);
      }

      private void RegisterDocumentEditorStateServices()
      {
         _container.RegisterType<IDocumentEditorModeUpdater, DocumentEditorModeUpdater>();
         _container.RegisterType<IPageLayoutControlUpdater, PageLayoutControlUpdater>();

         // One factory serves all four handler interfaces below. Each of them gets whatever Unity
         // returns for the concrete DocumentEditorModeHandler.
         var documentEditorModeHandlerFact = new InjectionFactory(x => x.Resolve<DocumentEditorModeHandler>());
         _container.RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentChangedEvent>>(
            nameof(DocumentEditorModeHandler), documentEditorModeHandlerFact);
         _container.RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentTemplateReferencePathChangedEvent>>(
            nameof(DocumentEditorModeHandler), documentEditorModeHandlerFact);
         _container.RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentSegmentChangedEvent>>(
            nameof(DocumentEditorModeHandler), documentEditorModeHandlerFact);
         // The read-only status event is registered as IHandlesWithFilter, not IHandles, so it is
         // found only where that interface is resolved.
         _container.RegisterType<Common.Events.IHandlesWithFilter<SegmentReadOnlyStatusChangedEvent>>(
            nameof(DocumentEditorModeHandler), documentEditorModeHandlerFact);

         // Same pattern as above: three handler interfaces all resolve the concrete
         // PageLayoutControlUpdateOnEditorTypeChangeMonitor through one factory.
         var pageLayoutControlUpdateOnEditorTypeChangeMonitorFact = new InjectionFactory(x => x.Resolve<PageLayoutControlUpdateOnEditorTypeChangeMonitor>());
         _container
            .RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentChangedEvent>>(
               nameof(PageLayoutControlUpdateOnEditorTypeChangeMonitor), pageLayoutControlUpdateOnEditorTypeChangeMonitorFact);
         _container
            .RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentSegmentChangedEvent>>(
               nameof(PageLayoutControlUpdateOnEditorTypeChangeMonitor), pageLayoutControlUpdateOnEditorTypeChangeMonitorFact);
         _container
            .RegisterType<Common.Events.IHandlesWithFilter<SegmentTypeChangedEvent>>(
               nameof(PageLayoutControlUpdateOnEditorTypeChangeMonitor), pageLayoutControlUpdateOnEditorTypeChangeMonitorFact);
      }

      private void RegisterDocumentTableServices()
      {
         _container.RegisterType<IDocumentTableSelectionService, DocumentTableSelectionService>();
         _container.RegisterType<IDecimalTabStopService, DecimalTabStopService>();
         _container.RegisterType<ITableCellDecimalTabStopService, TableCellDecimalTabStopService>();
         _container.RegisterType<ITableConfigurationService, TableConfigurationService>();
      }

      private void RegisterDocumentStylesService()
      {
         _container.RegisterType<IDocumentStylesService, DocumentStylesService>();
         _container.RegisterType<IStylesheetLoadService, StylesheetLoadService>();
         _container.RegisterType<IStylesSnapshotProcessor, StylesSnapshotProcessor>();
         _container.RegisterType<IReportOptionsSnapshotProcessor, ReportOptionsSnapshotProcessor>();

         // Together with the singleton registration below, the handler interfaces and
         // IDocumentStylesSynchronizationService all reach one
         // DocumentStylesSynchronizationService. Segment events, segment changes, document closing
         // and direct service calls therefore act on one object.
         var documentStylesSynchronizationServiceFact = new InjectionFactory(x =>
            x.Resolve<DocumentStylesSynchronizationService>());
         _container.RegisterType<DocumentStylesSynchronizationService>(new ContainerControlledLifetimeManager());
         _container.RegisterType<Common.Events.IHandlesOnUIContext<SegmentCreatedEvent>>(
            nameof(DocumentStylesSynchronizationService), documentStylesSynchronizationServiceFact);
         _container
            .RegisterType<Common.Events.IHandlesOnUIContext<SegmentCopiedEvent>>(
               nameof(DocumentStylesSynchronizationService), documentStylesSynchronizationServiceFact);
         _container.RegisterType<Common.Events.IHandlesOnUIContext<SegmentReplacedEvent>>(
            nameof(DocumentStylesSynchronizationService), documentStylesSynchronizationServiceFact);
         _container
            .RegisterType<Common.Events.IHandlesOnUIContext<SegmentImportedEvent>>(
               nameof(DocumentStylesSynchronizationService), documentStylesSynchronizationServiceFact);
         // Segment changing and document closing are handled through IHandles, while the segment
         // events above use IHandlesOnUIContext.
         _container.RegisterType<Common.Events.IHandles<Data.Events.CurrentDocumentSegmentChangingEvent>>(
            nameof(DocumentStylesSynchronizationService), documentStylesSynchronizationServiceFact);
         _container.RegisterType<Common.Events.IHandles<Data.Events.DocumentClosingEvent>>(
            nameof(DocumentStylesSynchronizationService), documentStylesSynchronizationServiceFact);
         // This unnamed registration is the default for IDocumentStylesSynchronizationService, and
         // it goes through the same factory as the event handlers.
         _container.RegisterType<IDocumentStylesSynchronizationService>(documentStylesSynchronizationServiceFact);

         RegisterIndentationUpdaters();
      }

      private void RegisterIndentationUpdaters()
      {
         _container.RegisterType<IStyleIndentationUpdateService, StyleIndentationUpdateService>();
         // Each updater has its own name, so all three stay registered under
         // IStyleIndentationUpdater. Unity's ResolveAll, which returns named registrations only,
         // can fetch them together.
         _container.RegisterType<IStyleIndentationUpdater, BasicIndentationUpdater>(nameof(BasicIndentationUpdater));
         _container.RegisterType<IStyleIndentationUpdater, NoteHeadingIndentationUpdater>(nameof(NoteHeadingIndentationUpdater));
         _container.RegisterType<IStyleIndentationUpdater, TableIndentationUpdater>(nameof(TableIndentationUpdater));
      }
   }
}
