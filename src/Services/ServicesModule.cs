/*
 * Registers the services layer with a Unity container when Prism loads this module. Initialize
 * registers the XML loader first and then reaches every other service, event handler, change
 * tracker, factory and view-model factory through a chain of private helper methods. Registrations
 * given a ContainerControlledLifetimeManager keep one instance per container, and those without
 * one build a new object on each resolve. Handler registrations are named so that several
 * implementations of one event interface sit side by side. Several of them go through an
 * InjectionFactory that resolves a concrete class, so one object serves more than one interface.
 */
using System;
using Common;
using Common.Events;
using Common.Unity;
using Data;
using Data.ChangeTrackers;
using Data.Events;
using Data.Interfaces;
using DataAdaptors.Common.GenericDataConnection;
using DocumentSegments.Contracts.Events;
using EnsureThat;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using Unity.Resolution;
using Prism.Modularity;
using Services.AutomaticIncludes;
using Services.CalculationAdaptor;
using Services.CurrentDocument;
using Services.DimensionMappingService;
using Services.DocumentInitialization;
using Services.Events;
using Services.FormatSettings;
using Services.Handlers;
using Services.PatternProcessing;
using Services.Tagging;
using Services.TaxonomyExtension;
using Services.TaxonomyLicensing;
using Services.TaxonomyMigration;
using Common.CustomInjections;
using Common.ViewModelInfrastructure;
using Services.ChangeTrackers;
using Services.Contracts;
using Services.Contracts.CalculationAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Events;
using Services.Contracts.License;
using Services.Contracts.Mapping;
using Services.Contracts.PatternProcessing;
using Services.Contracts.ReportVariables;
using Services.Contracts.Tagging;
using Services.Contracts.Taxonomy;
using Services.Contracts.TaxonomyExtension;
using Services.Contracts.TaxonomyLicensing;
using Services.Contracts.TaxonomyMigration;
using Services.Contracts.Validation;
using Services.Contracts.Versioning;
using Services.Interfaces;
using Services.ReportVariables;
using Services.ReportVariables.ChangeTrackers;
using Services.ReportVariables.Factories;
using Services.ReportVariables.ValueProviders;
using Services.Versioning;

namespace Services
{
    /// <summary>
    /// A Prism module whose only state is the container it receives. Initialize is the single entry
    /// point that fills the container, and the two virtual methods let a subclass swap the XML
    /// loader or the taxonomy service without repeating the other registrations.
    /// </summary>
    public class ServicesModule : IModule
    {
        /// <summary>
        /// Every registration in this class targets this container. The factory lambdas below also
        /// capture it, so they resolve from it instead of from the container argument Unity passes
        /// to them.
        /// </summary>
        private readonly IUnityContainer _container;

        public ServicesModule(IUnityContainer container)
        {
            // The constructor fails straight away on a null container, so Initialize and the
            // factory lambdas can use the field without a null check.
            Ensure.That(container, "container").IsNotNull();

            _container = container;
        }

        public void Initialize()
        {
            // Unity resolves lazily, so this order only matters where the same interface and name
            // are registered twice: the later registration replaces the earlier one.
            RegisterXmlLoader();
            RegisterServices();
        }

        /// <summary>
        /// Virtual so a subclass can register another loader. With no lifetime manager, each
        /// resolve of IXmlLoader builds a new XmlLoaderFromArchive.
        /// </summary>
        protected virtual void RegisterXmlLoader()
        {
            _container.RegisterType<IXmlLoader, XmlLoaderFromArchive>();
        }

        /// <summary>
        /// Called from the middle of RegisterServices, not from Initialize, so an override runs
        /// between the data-service and tag-name registrations. The base version keeps one
        /// TaxonomyService per container.
        /// </summary>
        protected virtual void RegisterTaxonomyService()
        {
            _container.RegisterType<ITaxonomyService, TaxonomyService>(new ContainerControlledLifetimeManager());
        }    

        private void RegisterServices()
        {
            // Registrations without a lifetime manager, like this one, are transient. The ones
            // passed a ContainerControlledLifetimeManager hand out one shared instance for the
            // life of the container.
            _container.RegisterType<ITagDataComplexTypeResolver, TagDataComplexTypeResolver>();
            _container.RegisterType<IFreeFormatTableAnchorService, FreeFormatTableAnchorService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IXmlSerializationService, XmlSerializationService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IXmlSerializer, XmlSerializer>();
            _container.RegisterType<IValidationService, ValidationService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IDataService, DataService>(new ContainerControlledLifetimeManager());
            
            RegisterTaxonomyService();
            _container.RegisterType<ITaxonomyTagNameService, TaxonomyTagNameService>();
            _container.RegisterType<ITagAnchorNamingService, TagAnchorNamingService>();
            _container.RegisterType<IAnchorValuesService, AnchorValuesService>();
            _container.RegisterType<IDomainMemberNamesComparer, DomainMemberNamesComparer>();
            _container.RegisterType<ITaxonomyHypercubesService, TaxonomyHypercubesService>();
            _container.RegisterType<ITagsUpdateService, TagsUpdateService>();
            _container.RegisterType<ICalculationsUpdateService, CalculationsUpdateService>();
            _container.RegisterType<ITagVisibleValuesUpdateService, TagVisibleValuesUpdateService>();
            // The current-document editor services are single instances, so every consumer of
            // either interface works with the same editor service object.
            _container.RegisterType<ICurrentDocumentEditorService, CurrentDocumentEditorService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<INewCurrentDocumentEditorService, NewCurrentDocumentEditorService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITableLayoutProcessor, TableLayoutProcessor>();
            _container.RegisterInstance<TableLayoutProcessor.ITableLayoutProcessorSettings>(new TableLayoutProcessor.TableLayoutProcessorSettings());
            _container.RegisterType<ILicensingService, LicensingService.LicenseService>(new ContainerControlledLifetimeManager());
            // No licence key ships with the program: the empty key reads no licence, so the check reports NotLicensed.
            _container.RegisterInstance(new EncryptionKey(string.Empty));
            // Anchor enumeration and position services are shared, while the duplicator registered
            // next is built anew on each resolve.
            _container.RegisterType<IAnchorEnumerationService, AnchorEnumerationService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAnchorPositionService, AnchorPositionService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAnchorDuplicator, AnchorDuplicator>();
            _container.RegisterInstanceFactory<IRatDocument, IAnchorDuplicator>("document");
            _container.RegisterType<IDataConnectionsService, DataConnectionsService>();
            _container.RegisterType<IMappingService, MappingService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICurrencySymbolService, CurrencySymbolService.CurrencySymbolService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITransformationRuleRegistryService, TransformationRuleRegistryService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IDimensionMappingService, DimensionMappingService.DimensionMappingService>(new ContainerControlledLifetimeManager());
            // Registered by concrete class with no interface, so consumers must ask for
            // EnterpriseWindowsService itself to get its single shared instance.
            _container.RegisterType<EnterpriseWindowsService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IUserEntryStoreService, UserEntryStoreService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICurrentDocumentService, CurrentDocumentService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IDocumentInitializationService, DocumentInitializationService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITaxonomyLicensingService, TaxonomyLicensingService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITemplatesService, TemplatesService>();
            _container.RegisterType<IDocumentImageFreezer, DocumentImageFreezer>();
            _container.RegisterType<IRatDocumentDataBundleConfiguration, RatDocumentDataBundleConfiguration>();
            // FileService is mapped under two different IFileService interfaces from two
            // namespaces, hence the full qualification. Only this registration carries a lifetime
            // manager; the next one has none.
            _container.RegisterType<Services.Interfaces.IFileService, FileService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<Services.Contracts.IFileService, FileService>();

            // One topological sort service is kept per container; the table-adaptor, removal and
            // circular-reference services that follow are transient.
            _container.RegisterType<ITopologicalSortService, TopologicalSortService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITableDataAdaptorResolutionService, TableDataAdaptorResolutionService>();
            _container.RegisterType<ICalculationDataObjectRemovalService, CalculationDataObjectRemovalService>();
            _container.RegisterType<ICircularReferenceResolutionService, CircularReferenceResolutionService>();

            _container.RegisterType<ITagAnchorIdsReassigningService, TagAnchorIdsReassigningService>();

            _container.RegisterType<ILicenseDataStore, LicensingService.LicenseDataStore>();

            _container.RegisterType<ITableMigrationService, TableMigrationService>();

            _container.RegisterType<IValueParsingService, ValueParsingService>();
            _container.RegisterType<IValueFormatSettingsFactory, ValueFormatSettingsFactory>();
            // Both placeholder creation services are single instances, while the parsing and
            // format-settings factory registered just above are built per resolve.
            _container.RegisterType<IPlaceholderObjectValueCreationService, PlaceholderObjectValueCreationService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IPlaceholderObjectCreationService, PlaceholderObjectCreationService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IContentSuppressionMarkerService, ContentSuppressionMarkerService>();
            _container.RegisterType<ISuggestedFileNameService, SuggestedFileNameService>();
            _container.RegisterType<ITableVectorRemovalService, TableVectorRemovalService>();
            _container.RegisterType<IVariableRowBlockedColumnDetector, VariableRowBlockedColumnDetector>();
            // The cached settings class is a singleton, so whatever it caches lasts as long as the
            // container instead of being rebuilt on each resolve.
            _container.RegisterType<INonPositiveValuesDisplayingSettings, NonPositiveValuesDisplayingCachedSettings>(new ContainerControlledLifetimeManager());
            // Qualified with Versioning so the class is taken from the Services.Versioning
            // namespace that the using list brings in.
            _container.RegisterType<ITimeStampGenerator, Versioning.UtcNowTimeStampGenerator>();
            _container.RegisterType<IDocumentTaxonomyFinder, DocumentTaxonomyFinder>();
            _container.RegisterType<ICellToolTipProvider, CellToolTipProvider>();
            _container.RegisterType<IFilingIndicatorFinder, FilingIndicatorFinder>();
            _container.RegisterType<IFilingIndicatorFinderFactory, FilingIndicatorFinderFactory>();
            _container.RegisterType<IReviewReportTableService, ReviewReportTableService>();
            _container.RegisterType<IBookmarkPositioningService, BookmarkPositioningService>();

            // Each helper below registers one group. Two of them register
            // IHandlesWithFilter<CurrentDocumentChangingEvent> under different names,
            // OldCurrentDocumentHandler and DocumentFilePathUnlocker, so both handlers stay
            // registered.
            RegisterPatternProcessingServices();
            RegisterTaxonomyExtensionServices();
            RegisterChangeTrackers();
            RegisterConnectionProviderFactory();
            RegisterSegmentTagsSynchronizationService();
            RegisterOldTemplateLinkHandler();
            RegisterOldCurrentDocumentHandler();
            RegisterGenericDataObjectFactory();
            RegisterClearTimeStampServiceAndVersionableEnumerators();
            RegisterRatDocumentService();
            RegisterDocumentFilePathUnlocker();
            RegisterReportVariablesServices();
            RegisterViewModelFactories();
            RegisterTaxonomyMigrationServices();
            RegisterAutomaticIncludesServices();
        }

        private void RegisterPatternProcessingServices()
        {
            // The pattern filter and adapter both map to Xeger-based classes, and all three
            // pattern services are transient.
            _container.RegisterType<IPatternFilter, XegerPatternFilter>();
            _container.RegisterType<IPatternAdapter, XegerPatternAdapter>();
            _container.RegisterType<IPatternExampleGenerator, PatternExampleGenerator>();
        }

        private void RegisterTaxonomyExtensionServices()
        {
            _container.RegisterType<ITaxonomyExtensionNamingService, TaxonomyExtensionNamingService>();

            // Named with the class name so this handler does not replace other
            // IHandles<UpdateExtensionRootNodeNameRequestedEvent> registrations. The lifetime
            // manager makes every resolve of that name return the same monitor.
            _container.RegisterType<IHandles<UpdateExtensionRootNodeNameRequestedEvent>, UpdateExtensionRootNodeNameMonitor>(
                nameof(UpdateExtensionRootNodeNameMonitor),
                new ContainerControlledLifetimeManager());

            // Presentation and definition extensions each get separate saving and loading
            // services. The combined loading and saving services registered after them are
            // transient.
            _container.RegisterType<ITaxonomyPresentationExtensionSavingService, TaxonomyPresentationExtensionSavingService>();
            _container.RegisterType<ITaxonomyDefinitionExtensionSavingService, TaxonomyDefinitionExtensionSavingService>();

            _container.RegisterType<ITaxonomyPresentationExtensionLoadingService, TaxonomyPresentationExtensionLoadingService>();
            _container.RegisterType<ITaxonomyDefinitionExtensionLoadingService, TaxonomyDefinitionExtensionLoadingService>();

            _container.RegisterType<ITaxonomyExtensionLoadingService, TaxonomyExtensionLoadingService>();
            _container.RegisterType<ITaxonomyExtensionSavingService, TaxonomyExtensionSavingService>();
            _container.RegisterType<IAutoTagPaneStateSavingService, AutoTagPaneStateSavingService>();
            _container.RegisterType<IAutoTagPaneStateLoadingService, AutoTagPaneStateLoadingService>();
        }

        private void RegisterChangeTrackers()
        {
            // Each tracker is a singleton keyed by its generic argument. For example, resolving
            // IPropertyChangeTracker<XbrlTagData> always returns the one XbrlTagDataChangeTracker
            // for this container.
            _container.RegisterType<IPropertyChangeTracker<DataRowViewModel>, DataRowChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<GenericDataConnection>, GenericDataConnectionChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<GenericDataObject>, GenericDataObjectChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<InlineTagAnchor>, InlineTagAnchorChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<XbrlTagData>, XbrlTagDataChangeTracker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPropertyChangeTracker<ValueFormatSettings>, ValueFormatSettingsChangeTracker>(new ContainerControlledLifetimeManager());
        }

        private void RegisterConnectionProviderFactory()
        {
            // Consumers get a delegate that takes a Type and returns _container.Resolve(type) cast
            // to IConnectionProvider. A type whose resolved object does not implement that
            // interface throws InvalidCastException at the cast. The factory's own container
            // argument c is not used.
            _container.RegisterType<Func<Type, IConnectionProvider>>(new InjectionFactory(c => new Func<Type, IConnectionProvider>(type => (IConnectionProvider)_container.Resolve(type))));
        }

        private void RegisterSegmentTagsSynchronizationService()
        {
            // The factory resolves the concrete class at resolve time. Because the next line makes
            // that class a singleton, the handler and the service interface below both receive the
            // same SegmentTagsSynchronizationService object.
            var synchronizationServiceFactory = new InjectionFactory(x => x.Resolve<SegmentTagsSynchronizationService>());
            _container.RegisterType<SegmentTagsSynchronizationService>(new ContainerControlledLifetimeManager());
            // The handler registration is named, so it sits beside other
            // IHandles<SegmentItemDeletedEvent> registrations. The service interface on the
            // following line is the unnamed default.
            _container.RegisterType<IHandles<SegmentItemDeletedEvent>>(nameof(SegmentTagsSynchronizationService), synchronizationServiceFactory);
            _container.RegisterType<ISegmentTagsSynchronizationService>(synchronizationServiceFactory);
        }

        private void RegisterOldTemplateLinkHandler()
        {
            // One factory serves two event interfaces, so a single OldTemplateLinkHandler instance
            // handles both TemplateDataAdaptorFoundEvent and CurrentDocumentChangedEvent.
            var oldTemplateLinkHandlerFactory = new InjectionFactory(x => x.Resolve<OldTemplateLinkHandler>());

            _container.RegisterType<OldTemplateLinkHandler>(new ContainerControlledLifetimeManager());
            // The same name is used for both event interfaces without clashing, because Unity keys
            // registrations by interface type and name together.
            _container.RegisterType<IHandles<TemplateDataAdaptorFoundEvent>>(nameof(OldTemplateLinkHandler), oldTemplateLinkHandlerFactory);
            _container.RegisterType<IHandles<CurrentDocumentChangedEvent>>(nameof(OldTemplateLinkHandler), oldTemplateLinkHandlerFactory);
        }

        private void RegisterOldCurrentDocumentHandler()
        {
            // Mapped directly with no lifetime manager or factory, so each resolve of this named
            // handler builds a new OldCurrentDocumentHandler.
            _container.RegisterType<IHandlesWithFilter<CurrentDocumentChangingEvent>, OldCurrentDocumentHandler>(
                nameof(OldCurrentDocumentHandler));
        }

        private void RegisterGenericDataObjectFactory()
        {
            _container.RegisterType<IGenericDataObjectFactory, GenericDataObjectFactory>();
        }

        private void RegisterClearTimeStampServiceAndVersionableEnumerators()
        {
            // No lifetime manager is given for ClearTimeStampService before this factory, so the
            // named handler gets whatever plain resolution of that class produces each time it is
            // resolved.
            var clearTimeStampServiceFactory = new InjectionFactory(x => x.Resolve<ClearTimeStampService>());

            _container.RegisterType<IHandles<ClearAllTimeStampsRequestedEvent>>(nameof(ClearTimeStampService), clearTimeStampServiceFactory);

            // These calls give five IVersionableEnumerator registrations, each named by its full
            // type name, so none replaces another.
            RegisterVersionableEnumerator<CustomValidationRuleViewModelEnumerator>();
            RegisterVersionableEnumerator<GenericDataConnectionEnumerator>();
            RegisterVersionableEnumerator<MappingTableEnumerator>();
            RegisterVersionableEnumerator<RaSegmentHierarchyItemEnumerator>();
            RegisterVersionableEnumerator<TypeDomainItemEnumerator>();
        }

        private void RegisterRatDocumentService()
        {
            // RatDocumentService is transient, so each resolve of IRatDocumentService builds a new
            // one.
            _container.RegisterType<IRatDocumentService, RatDocumentService>();
        }

        private void RegisterDocumentFilePathUnlocker()
        {
            // This follows the same pattern as the segment synchronizer: the concrete unlocker is
            // a singleton, and the named filtered handler resolves through the factory to that one
            // instance.
            var documentFilePathUnlockerFactory = new InjectionFactory(x => x.Resolve<DocumentFilePathUnlocker>());

            _container.RegisterType<DocumentFilePathUnlocker>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHandlesWithFilter<CurrentDocumentChangingEvent>>(nameof(DocumentFilePathUnlocker), documentFilePathUnlockerFactory);
        }

        private void RegisterReportVariablesServices()
        {
            // The report-variable service and both containers are single instances, so every
            // consumer sees the same report-variable data objects. The hierarchy builder stays
            // transient.
            _container.RegisterType<IReportVariableService, Services.ReportVariables.ReportVariableService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IReportVariablesSourceDocumentContainer, ReportVariablesSourceDocumentContainer>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IReportVariablesHierarchyBuilder, ReportVariablesHierarchyBuilder>();
            _container.RegisterType<IReportVariablesContainer, ReportVariablesContainer>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IReportVariableItemUsageFilter, ReportVariableItemUsageFilter>();

            _container.RegisterType<IReportVariablesFactory, ReportVariablesFactory>();

            // Eight IReportVariableFactory implementations are registered, each named after its
            // class so they coexist under the one interface.
            _container.RegisterType<IReportVariableFactory, ManualReportVariableFactory>(nameof(ManualReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, CurrentPeriodHeadingReportVariableFactory>(nameof(CurrentPeriodHeadingReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, DefaultCurrencyUnitReportVariableFactory>(nameof(DefaultCurrencyUnitReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, DefaultEntityIdentifierReportVariableFactory>(nameof(DefaultEntityIdentifierReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, DefaultEntityNameReportVariableFactory>(nameof(DefaultEntityNameReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, DefaultScaleReportVariableFactory>(nameof(DefaultScaleReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, PriorPeriodHeadingReportVariableFactory>(nameof(PriorPeriodHeadingReportVariableFactory));
            _container.RegisterType<IReportVariableFactory, ReportNameReportVariableFactory>(nameof(ReportNameReportVariableFactory));

            // Six more factories are registered under IReportVariableFactoryWithParams, also named
            // by class, and kept apart from the eight parameterless ones above.
            _container.RegisterType<IReportVariableFactoryWithParams, CurrencyUnitReportVariableFactory>(nameof(CurrencyUnitReportVariableFactory));
            _container.RegisterType<IReportVariableFactoryWithParams, EntityIdentifierReportVariableFactory>(nameof(EntityIdentifierReportVariableFactory));
            _container.RegisterType<IReportVariableFactoryWithParams, EntityNameReportVariableFactory>(nameof(EntityNameReportVariableFactory));
            _container.RegisterType<IReportVariableFactoryWithParams, PeriodEndDateReportVariableFactory>(nameof(PeriodEndDateReportVariableFactory));
            _container.RegisterType<IReportVariableFactoryWithParams, PeriodStartDateReportVariableFactory>(nameof(PeriodStartDateReportVariableFactory));
            _container.RegisterType<IReportVariableFactoryWithParams, ScaleReportVariableFactory>(nameof(ScaleReportVariableFactory));

            // The settings are shared as one instance, so every transient
            // ReportVariablesChangeTracker built from the next line sees the same settings object.
            _container.RegisterType<IReportVariablesChangeTrackingSettings, ReportVariablesChangeTrackingSettings>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IReportVariablesChangeTracker, ReportVariablesChangeTracker>();

            // The per-variable, entity and period trackers are unnamed transient registrations,
            // unlike the named document trackers that follow.
            _container.RegisterType<IReportVariableChangeTracker, ReportVariableChangeTracker>();
            _container.RegisterType<IEntityChangeTracker, EntityChangeTracker>();
            _container.RegisterType<IPeriodChangeTracker, PeriodChangeTracker>();

            // Eight IDocumentChangeTracker implementations are registered, each named by its class
            // so all eight stay registered under one interface.
            _container.RegisterType<IDocumentChangeTracker, AuthorSettingsChangeTracker>(nameof(AuthorSettingsChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, DocumentChangeTracker>(nameof(DocumentChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, EntityCollectionChangeTracker>(nameof(EntityCollectionChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, ExistingEntitiesChangeTracker>(nameof(ExistingEntitiesChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, ExistingPeriodsChangeTracker>(nameof(ExistingPeriodsChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, PeriodCollectionChangeTracker>(nameof(PeriodCollectionChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, TableSettingsChangeTracker>(nameof(TableSettingsChangeTracker));
            _container.RegisterType<IDocumentChangeTracker, UnitCollectionChangeTracker>(nameof(UnitCollectionChangeTracker));

            // The value and icon providers are transient and unnamed, so each interface has
            // exactly one implementation here.
            _container.RegisterType<ICurrencyValueProvider, CurrencyValueProvider>();
            _container.RegisterType<IDateValueProvider, DateValueProvider>();
            _container.RegisterType<IIconSourceProvider, IconSourceProvider>();
            _container.RegisterType<IScaleValueProvider, ScaleValueProvider>();
        }

        private void RegisterViewModelFactories()
        {
            // Each call of the registered delegate resolves a fresh view model and then registers
            // it as the event handler under a fixed name. A second call therefore replaces the
            // first view model's handler registration, so only the most recently created view
            // model is held under that name.
            _container.RegisterType<Func<ReportVariableMultiAdaptorConfigurationViewModel>>(new InjectionFactory(c => new Func<ReportVariableMultiAdaptorConfigurationViewModel>(() =>
            {
                // Unity can build a concrete class with no registration of its own; this module
                // gives this view model no lifetime manager.
                var viewModel = _container.Resolve<ReportVariableMultiAdaptorConfigurationViewModel>();

                _container.RegisterInstance<IHandles<ReportVariablesChangedEvent>>(
                    nameof(ReportVariableMultiAdaptorConfigurationViewModel), viewModel,
                    new ExternallyControlledLifetimeManagerWithDefaultValue());

                return viewModel;
            })));

            // The delegate builds a row view model for a given parent. The ParameterOverride
            // matches by parameter name, so the row's constructor parameter must stay named
            // "parent". Otherwise the override matches nothing and Unity tries to resolve that
            // parameter itself.
            _container.RegisterType<Func<ReportVariableMultiAdaptorConfigurationViewModel, ReportVariableMultiAdaptorRowViewModel>>(
                new InjectionFactory(c => new Func<ReportVariableMultiAdaptorConfigurationViewModel, ReportVariableMultiAdaptorRowViewModel>(configurationViewModel => _container.Resolve<ReportVariableMultiAdaptorRowViewModel>(new ParameterOverride("parent", configurationViewModel)))));
        }

        private void RegisterTaxonomyMigrationServices()
        {
            // All migration services and the command handler are transient and unnamed.
            _container.RegisterType<ITaxonomyMigrationService, TaxonomyMigrationService>();
            _container.RegisterType<ITypedDimensionMigrationService, TypedDimensionMigrationService>();
            _container.RegisterType<ITaxonomyMigrationCommandHandler, TaxonomyMigrationCommandHandler>();
            _container.RegisterType<IXbrlTagMigrationService, XbrlTagMigrationService>();
            _container.RegisterType<IXbrlTuplesMigrationService, XbrlTuplesMigrationService>();
        }

        private void RegisterAutomaticIncludesServices()
        {
            // The automatic-includes exporters and factory are transient, so each resolve gets its
            // own exporter objects.
            _container.RegisterType<IAutomaticIncludesExportService, AutomaticIncludesExportService>();
            _container.RegisterType<ITupleAutomaticIncludesExporter, TupleAutomaticIncludesExporter>();
            _container.RegisterType<ITagAutomaticIncludesExporter, TagAutomaticIncludesExporter>();
            _container.RegisterType<ITagAutomaticIncludesFactory, TagAutomaticIncludesFactory>();
            _container.RegisterType<IFilingIndicatorsExporter, FilingIndicatorsExporter>();
        }

        /// <summary>
        /// The constraint makes registering a class that is not an IVersionableEnumerator a compile
        /// error. The registration name is the namespace-qualified type name, so two enumerators
        /// with the same short name in different namespaces still get distinct registrations.
        /// </summary>
        private void RegisterVersionableEnumerator<T>()
            where T : IVersionableEnumerator
        {
            _container.RegisterType<IVersionableEnumerator, T>(typeof(T).FullName);
        }
    }
}
