/*
 * Registers the serialization layer's services into a Unity container as a Prism module.
 * Initialize fills the container in a fixed order: serializers, document readers and writers,
 * general services, taxonomy loading services, then taxonomy package services. Stateful taxonomy
 * services are container-wide singletons, while most readers, writers and converters use Unity's
 * default transient lifetime, so each resolve builds a new instance. Many document readers and
 * writers share one interface under distinct names so they can all coexist. The derived module
 * keeps every other registration but swaps the three implementations chosen in
 * RegisterMutableServices for folder-based ones.
 */
using EnsureThat;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using SuccincT.Functional;
using SuccincT.Options;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.DocumentOpening;
using Services.Serialization.Contracts.TaxonomyLoading;
using Services.Serialization.DocumentOpening;
using Services.Serialization.DocumentSegments;
using Services.Serialization.Readers;
using Services.Serialization.Readers.Configuration;
using Services.Serialization.TaxonomyLoading;
using Services.Serialization.Writers;

namespace Services.Serialization
{
    /// <summary>
    /// Prism module whose only job is to populate the injected container; it holds no state beyond
    /// the container itself.
    /// </summary>
    public class SerializationModule : IModule
    {
        /// <summary>
        /// Private, so a derived module cannot reach it and must keep its own copy of the same
        /// container.
        /// </summary>
        readonly IUnityContainer _container;

        public SerializationModule(IUnityContainer container)
        {
            // EnsureThat throws ArgumentNullException here, so every Register method can use the
            // field without a null check.
            Ensure.That(container, "container").IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Runs once when Prism loads the module, after construction, so fields set in a derived
        /// constructor are already assigned when the virtual hook runs. The order matters.
        /// RegisterTaxonomyLoadingServices resolves a service eagerly, so whatever that service
        /// needs must already be registered by then. RegisterTaxonomyPackageServices resolves
        /// IInteractionDialogService, which this module never registers, so that service must
        /// already be in the container or Resolve throws.
        /// </summary>
        public void Initialize()
        {
            RegisterMutableServices();

            RegisterSerializers();

            RegisterDocumentReaders();

            RegisterDocumentWriters();

            RegisterServices();

            RegisterTaxonomyLoadingServices();

            #region TaxonomyPackages

            RegisterTaxonomyPackageServices();

            #endregion TaxonomyPackages
        }

        /// <summary>
        /// Virtual hook, called first, for the three services whose implementation differs by host.
        /// An override that does not call base means the base implementations are never registered.
        /// </summary>
        protected virtual void RegisterMutableServices()
        {
            // ContainerControlledLifetimeManager keeps one instance per container, so every
            // consumer of these three interfaces shares the same object and any state it caches.
            _container.RegisterType<ITaxonomyConfigurationReader, TaxonomyConfigurationReaderBase>(new ContainerControlledLifetimeManager());
            // Qualified with the TaxonomyLoading contracts namespace so it names that
            // ITaxonomyMetadataReader interface and no other type visible through the imports.
            _container.RegisterType<Contracts.TaxonomyLoading.ITaxonomyMetadataReader, TaxonomyMetadataReader>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILatestVersionTaxonomyProvider, LatestVersionTaxonomyProvider>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// No lifetime manager is given, so each resolve of these serializers returns a fresh
        /// instance.
        /// </summary>
        void RegisterSerializers()
        {
            _container.RegisterType<IXbrlCustomTypeSerializer, XbrlCustomTypeSerializer>();
            _container.RegisterType<IXbrlMeasureSerializer, XbrlMeasureSerializer>();
            _container.RegisterType<IXmlStringSerializer, XmlStringSerializer>();
        }

        void RegisterDocumentReaders()
        {
            // Registers the segment data readers, including one more named IRatDocumentReader,
            // before the main reader list. The names differ, so the order does not affect which
            // reader wins.
            RegisterLegacyDocumentSegmentsContentReaders();

            _container.RegisterType<IDataObjectReader, DataObjectReader>();

            _container.RegisterType<IDateTimeReader, DateTimeReader>();

            // Each reader is registered under its own name. A second unnamed mapping for
            // IRatDocumentReader would replace the first, while named ones coexist, and Unity's
            // ResolveAll returns all named registrations. A new reader needs a name that is not
            // already used.
            _container.RegisterType<IRatDocumentReader, AuthorSettingsReader>("AuthorSettingsReader");
            _container.RegisterType<IRatDocumentReader, BookmarksReader>("BookmarksReader");
            _container.RegisterType<IRatDocumentReader, ComparativePeriodsCountReader>("ComparativePeriodsCountReader");
            _container.RegisterType<IRatDocumentReader, ConnectionsReader>("ConnectionsReader");
            _container.RegisterType<IRatDocumentReader, CustomValidationsReader>("CustomValidationsReader");
            _container.RegisterType<IRatDocumentReader, DocumentSegmentsReader>("DocumentSegmentsReader");
            _container.RegisterType<IRatDocumentReader, EntitiesReader>("EntitiesReader");
            _container.RegisterType<IRatDocumentReader, FormatCultureReader>("FormatCultureReader");
            _container.RegisterType<IRatDocumentReader, FrequencyReader>("FrequencyReader");
            _container.RegisterType<IRatDocumentReader, InlineTagAnchorsReaderBase>("InlineTagAnchorsReaderBase");
            _container.RegisterType<IRatDocumentReader, InlineTagAnchorsReader>("InlineTagAnchorsReader");
            _container.RegisterType<IRatDocumentReader, IsDpmDocumentReader>("IsDpmDocumentReader");
            _container.RegisterType<IRatDocumentReader, IsDpmDocumentFlagReader>("IsDpmDocumentFlagReader");
            _container.RegisterType<IRatDocumentReader, IsLockedReader>("IsLockedReader");
            _container.RegisterType<IRatDocumentReader, IsRefreshLinksSuccessfulReader>("IsRefreshLinksSuccessfulReader");
            _container.RegisterType<IRatDocumentReader, IsTrackChangesOnReader>("IsTrackChangesOnReader");
            _container.RegisterType<IRatDocumentReader, LegacyRaDocumentIdReader>("LegacyRaDocumentIdReader");
            _container.RegisterType<IRatDocumentReader, LegacyRaTemplateIdReader>("LegacyRaTemplateIdReader");
            _container.RegisterType<IRatDocumentReader, LegacyRaTemplatePathReader>("LegacyRaTemplatePathReader");
            _container.RegisterType<IRatDocumentReader, LegacyTemplateReferencePathReader>("LegacyTemplateReferencePathReader");
            _container.RegisterType<IRatDocumentReader, MappingTablesReader>("MappingTablesReader");
            _container.RegisterType<IRatDocumentReader, PeriodsReader>("PeriodsReader");
            _container.RegisterType<IRatDocumentReader, PeriodsModeReader>("PeriodsModeReader");
            _container.RegisterType<IRatDocumentReader, ReportDateReader>("ReportDateReader");
            _container.RegisterType<IRatDocumentReader, TableRulesExclusionListReader>("TableRulesExclusionListReader");
            _container.RegisterType<IRatDocumentReader, TableSettingsReader>("TableSettingsReader");
            _container.RegisterType<IRatDocumentReader, TaggingModeReader>("TaggingModeReader");
            _container.RegisterType<IRatDocumentReader, TagsReader>("TagsReader");
            _container.RegisterType<IRatDocumentReader, ReferencedTaxonomiesReader>("ReferencedTaxonomiesReader");
            _container.RegisterType<IRatDocumentReader, TemplateIdReader>("TemplateIdReader");
            _container.RegisterType<IRatDocumentReader, TemplateReferenceIdReader>("TemplateReferenceIdReader");
            _container.RegisterType<IRatDocumentReader, TemplateReferencePathReader>("TemplateReferencePathReader");
            _container.RegisterType<IRatDocumentReader, TitleReader>("TitleReader");
            _container.RegisterType<IRatDocumentReader, TuplesReader>("TuplesReader");
            _container.RegisterType<IRatDocumentReader, FootnotesReader>("FootnotesReader");
            _container.RegisterType<IRatDocumentReader, TypedDomainMembersReader>("TypedDomainMembersReader");
            _container.RegisterType<IRatDocumentReader, TypeReader>("TypeReader");
            _container.RegisterType<IRatDocumentReader, UnitsReader>("UnitsReader");
            // Transient like the readers, so each consumer receives its own configuration object.
            _container.RegisterType<IRatDocumentReaderConfiguration, RatDocumentReaderConfiguration>();

            RegisterDocumentReaderFactory();

            _container.RegisterType<IDocumentOpeningService, DocumentOpeningService>();

            _container.RegisterType<ILegacyDocumentOpeningService, LegacyDocumentOpeningService>();
        }

        void RegisterLegacyDocumentSegmentsContentReaders()
        {
            _container.RegisterType<ISingleSegmentDocumentDataReader, SingleSegmentDocumentDataReader>();
            _container.RegisterType<IMultiSegmentDocumentDataReader, MultiSegmentDocumentDataReader>();

            // services for document segments:
            _container.RegisterType<IRatDocumentReader, DocumentDataReader>("DocumentDataReader");
        }

        /// <summary>
        /// Split out so the factory's registration sits apart from the readers it serves; it adds
        /// only the single unnamed factory mapping.
        /// </summary>
        void RegisterDocumentReaderFactory()
        {
            // Resolver for IRatDocumentReader instances
            _container.RegisterType<IRatDocumentReaderFactory, RatDocumentReaderFactory>();
        }

        void RegisterDocumentWriters()
        {
            // Writer services
            _container.RegisterType<IRatDocumentWriter, DocumentSegmentsWriter>("DocumentSegmentsWriter");
            _container.RegisterType<IRatDocumentWriter, TemplateIdWriter>("TemplateIdWriter");
            _container.RegisterType<IRatDocumentWriter, TemplateReferenceIdWriter>("TemplateReferenceIdWriter");
            _container.RegisterType<IRatDocumentWriter, TemplateReferencePathWriter>("TemplateReferencePathWriter");
            _container.RegisterType<IRatDocumentWriterFactory, RatDocumentWriterFactory>();

            // The writers from here down are unnamed single mappings, one implementation per
            // interface, so a later unnamed registration of the same interface would replace them.
            _container.RegisterType<IGenericDataObjectWriter, GenericDataObjectWriter>();

            _container.RegisterType<ITagAnchorsWriter, TagAnchorsWriter>();
            _container.RegisterType<ITagsWriter, TagsWriter>();
            _container.RegisterType<IBookmarksWriter, BookmarksWriter>();
            _container.RegisterType<ITuplesWriter, TuplesWriter>();

            _container.RegisterType<IDocumentSavingService, DocumentSavingService>();
        }

        void RegisterServices()
        {
            // Singleton, so the configuration folder is located by a single shared instance for
            // the life of the container.
            _container.RegisterType<IConfigurationFolderLocator, ConfigurationFolderLocator>(
                new ContainerControlledLifetimeManager()
            );

            _container.RegisterType<ITransformationRuleRegistryReader, TransformationRuleRegistryReader>();

            _container.RegisterType<IRaSegmentChildrenConverter, RaSegmentChildrenConverter>();
            _container.RegisterType<IRaSegmentSerializationConverter, RaSegmentSerializationConverter>();

            _container.RegisterType<IRestrictionValueExampleGenerator, RestrictionValueExampleGenerator>();
        }

        void RegisterTaxonomyLoadingServices()
        {
            _container.RegisterType<ITaxonomyZipRegisterService, TaxonomyRegisterService>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterType<ITaxonomyFileReader, TaxonomyFileReader>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterType<IDatFileProvider, DatFileProvider>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterType<IUserTaxFileProvider, UserTaxFileProvider>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterType<ILocalTaxFileProvider, LocalTaxFileProvider>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterType<ILatestVersionTaxFileProvider, LatestVersionTaxFileProvider>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterType<ITaxonomyLoadingService, TaxonomyLoadingService>(
                new ContainerControlledLifetimeManager()
            );
            _container.RegisterInstance<ITaxonomyRegisterService>(_container.Resolve<ITaxonomyZipRegisterService>());
            _container.RegisterType<IJurisdictionConverter, JurisdictionConverter>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ISubmittingAuthorityConverter, SubmittingAuthorityConverter>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITaxonomyGroupConverter, TaxonomyGroupConverter>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITaxonomyItemConverter, TaxonomyItemConverter>(new ContainerControlledLifetimeManager());
            // Unlike the loading services above, the two extension taxonomy services are
            // transient, so each consumer gets a new instance.
            _container.RegisterType<IExtensionTaxonomyLoadingService, ExtensionTaxonomyLoadingService>();
            _container.RegisterType<IExtensionTaxonomySynchronizationService, ExtensionTaxonomySynchronizationService>();
        }

        void RegisterTaxonomyPackageServices()
        {
            _container.RegisterType<ILoadTaxonomyPackageCommand, LoadTaxonomyPackageCommand>();
            _container.RegisterType<ITaxonomyPackageService, TaxonomyPackageService>();
            // Resolves the dialog service from the container and registers a dialog keyed by the
            // view's full type name. The key is paired with a new interaction request carrying the
            // result view model's notification type. The dialog sizes to its content and is not
            // resizable or scrollable.
            _container.Resolve<IInteractionDialogService>()
                      .Register(
                          typeof(LoadTaxonomyPackageResultView).FullName,
                          new Prism.Interactivity.InteractionRequest.InteractionRequest<
                              Common.Interaction.Notification<LoadTaxonomyPackageResultViewModel>>(),
                          new Common.Interaction.InteractionDialogAction
                          {
                              DialogWindowContentType = typeof(LoadTaxonomyPackageResultView),
                              SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                              IsResizable = false,
                              IsScrollViewerEnabled = false
                          }
                      );
        }

    }

    /// <summary>
    /// Variant for the taxonomy parser host; everything but RegisterMutableServices comes unchanged
    /// from the base.
    /// </summary>
    public sealed class TaxonomyParserSerializationModule : SerializationModule
    {
        /// <summary>
        /// Separate copy of the container, needed because the base field is private and the
        /// override below must register into the same container.
        /// </summary>
        readonly IUnityContainer _container;

        public TaxonomyParserSerializationModule(IUnityContainer container) 
            : base(container)
        {
            // The base constructor already rejects null with the same check, so this repeat never
            // changes the outcome.
            Ensure.That(container, "container").IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Replaces the base hook entirely, without calling base. The three interfaces get
        /// folder-based implementations instead of the base ones, each still a container-wide
        /// singleton.
        /// </summary>
        protected override void RegisterMutableServices()
        {
            _container.RegisterType<ITaxonomyConfigurationReader, TaxonomyConfigurationReaderFromFolder>(new ContainerControlledLifetimeManager());
            _container.RegisterType<Contracts.TaxonomyLoading.ITaxonomyMetadataReader, TaxonomyMetadataReaderFromFolder>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILatestVersionTaxonomyProvider, TaxonomyParserFileProvider>(new ContainerControlledLifetimeManager());
        }
    }
}
