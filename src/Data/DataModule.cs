/*
 * Records the Unity registrations the data layer needs when Prism loads the module. The
 * constructor keeps the container, and Initialize registers four groups in turn: documents,
 * per-document repositories, factories and mappers, and settings. Most mappings have no lifetime
 * manager, so each resolve builds a new object. The open-documents repository, the footnote change
 * tracker and the author settings are kept as one instance per container. Nothing is created here;
 * objects are built only when something later resolves them.
 */
using System;
using Common.ViewModelInfrastructure;
using Data.Interfaces;
using Data.Services;
using EnsureThat;
using Prism.Modularity;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Data
{
    /// <summary>
    /// Prism module that registers the document model: the document with its repositories, the
    /// factories and mappers that create and copy documents, and the author settings.
    /// </summary>
    public sealed class DataModule : IModule
    {
        /// <summary>
        /// The container the module registers into; it is set once in the constructor and is never
        /// null after that.
        /// </summary>
        private readonly IUnityContainer _container;

        public DataModule(IUnityContainer container)
        {
            // Throws at module creation when no container is given, rather than failing later
            // inside Initialize.
            Ensure.That(container, "container").IsNotNull();
            _container = container;
        }

        /// <summary>
        /// Prism calls this once when the module loads. Each step only records mappings, so
        /// swapping the order of the four steps does not change what is later resolved.
        /// </summary>
        public void Initialize()
        {
            RegisterDocument();
            RegisterDocumentRepositories();
            RegisterDocumentFactories();
            RegisterSettings();
        }

        /// <summary>
        /// Every resolve of a document builds a new one with repositories of its own, while all
        /// resolvers share one repository of open documents.
        /// </summary>
        private void RegisterDocument()
        {
            _container.RegisterType<IRatDocument, RatDocument>();
            _container.RegisterType<IRatDocumentsRepository, InMemoryRatDocumentsRepository>(new ContainerControlledLifetimeManager());
        }

        private void RegisterDocumentRepositories()
        {
            // Each repository is transient, so two resolves return two separate in-memory
            // repositories, and data held in one is not seen through the other.
            _container.RegisterType<ITableReferencesRepository, InMemoryTableReferencesRepository>();
            _container.RegisterType<ITableCellsRepository, InMemoryTableCellsRepository>();
            _container.RegisterType<ITagAnchorsRepository, InMemoryTagAnchorsRepository>();
            _container.RegisterType<IContentBookmarkRepository, InMemoryContentBookmarksRepository>();
            _container.RegisterType<IAnchorBookmarkRepository, InMemoryAnchorBookmarksRepository>();
            _container.RegisterType<ISuppressionBookmarksRepository, InMemorySuppressionBookmarksRepository>();
            _container.RegisterType<IXbrlTagsRepository, InMemoryXbrlTagsRepository>();
            _container.RegisterType<ITypedDomainItemsRepository, InMemoryTypedDomainItemsRepository>();
            _container.RegisterType<IDocumentSegmentsRepository, InMemoryDocumentSegmentsRepository>();
            _container.RegisterType<ICustomValidationRulesRepository, InMemoryCustomValidationRulesRepository>();
            _container.RegisterType<IXbrlTuplesRepository, InMemoryXbrlTuplesRepository>();
            _container.RegisterType<ITaxonomyReferencesRepository, InMemoryTaxonomyReferencesRepository>();
            _container.RegisterType<IXbrlFootnotesRepository, InMemoryXbrlFootnotesRepository>();
        }

        private void RegisterDocumentFactories()
        {
            // Factories and mappers are transient as well, so each consumer receives its own
            // instance.
            _container.RegisterType<IRatDocumentFactory, RatDocumentFactory>();
            _container.RegisterType<IRatDocumentPropertiesMapper, RatDocumentPropertiesMapper>();
            _container.RegisterType<IRatDocumentDeepCopyContentMapper, RatDocumentDeepCopyContentMapper>();
            _container.RegisterType<IRatDocumentShallowCopyContentMapper, RatDocumentShallowCopyContentMapper>();
            _container.RegisterType<IMappingTableFactory, MappingTableFactory>();
            _container.RegisterType<ITypedDomainItemFactory, TypedDomainItemFactory>();
            _container.RegisterType<ITableDataCellItemFactory, TableDataCellItemFactory>();
            _container.RegisterType<ICellCodeFactory, CellCodeFactory>();

            // ContainerControlledLifetimeManager keeps one tracker per container, so every
            // footnote built by the delegate below receives the same tracker instance.
            _container.RegisterType<IPropertyChangeTracker<XbrlFootnote>, XbrlFootnoteChangeTracker>(new ContainerControlledLifetimeManager());
            // The footnote factory hands the id and the tag id to each new footnote.
            _container.RegisterType<Func<string, string, IXbrlFootnote>>(
                new InjectionFactory(c => new Func<string, string, IXbrlFootnote>(
                    (id, tagId) => new XbrlFootnote(c.Resolve<IPropertyChangeTracker<XbrlFootnote>>(), id, tagId))));
            _container.RegisterType<IXbrlFootnoteFactory, XbrlFootnoteFactory>();

            // Like the other mappings in this method, these have no lifetime manager, so each
            // resolve creates a new implementation object.
            _container.RegisterType<IDocumentFactory, DocumentFactory>();
            _container.RegisterType<IRaSegmentContentFactory, RaSegmentContentFactory>();
            _container.RegisterType<IHeaderFooterService, HeaderFooterService>();
            _container.RegisterType<IRadDocumentFactory, RadDocumentFactory>();
            _container.RegisterType<IRadSectionFactory, RadSectionFactory>();
            _container.RegisterType<IRadDocumentEditorFactory, RadDocumentEditorFactory>();
        }

        /// <summary>
        /// One author settings object serves the whole session; the bootstrapper fills it from the
        /// application settings.
        /// </summary>
        private void RegisterSettings()
        {
            _container.RegisterType<IAuthorSettings, AuthorSettings>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAuthorSettingsFactory, AuthorSettingsFactory>();
        }
    }
}
