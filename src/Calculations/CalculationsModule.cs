/*
 * Sets up the calculations feature in a Unity container when Prism loads the module. Initialize
 * calls five registration steps. Repositories are created at once as shared instances, so every
 * service and monitor that resolves one sees the same in-memory hierarchy. Services, search
 * engines and the command handler are mapped as types and built only when resolved. The three
 * monitors are registered by name as handlers of data-loaded, presentation-loaded and
 * document-closing events, which fill or clear those shared repositories.
 */
using Calculations.Contracts;
using Calculations.Contracts.Handlers;
using Calculations.Contracts.Services;
using Calculations.Handlers;
using Calculations.Monitors;
using Calculations.Repositories;
using Calculations.SearchEngines;
using Calculations.Services;
using Common.Events;
using EnsureThat;
using Prism.Modularity;
using Services.Contracts.Events;
using Unity;
using Data.Events;
using CalculationEntryPointsRepository = Calculations.Repositories.InMemoryCalculationEntryPointsRepository;
using CalculationsRepository = Calculations.Repositories.InMemoryCalculationsRepository;
using InMemoryCalculationHierarchyRepository = Calculations.Repositories.InMemoryCalculationHierarchyRepository;
using InMemoryExtensionCalculationHierarchyRepository = Calculations.Repositories.InMemoryExtensionCalculationHierarchyRepository;

namespace Calculations
{
    public sealed class CalculationsModule : IModule
    {
        /// <summary>
        /// EnsureThat throws on a null container, so a module can never be built without one; the
        /// container is only stored here and is first used when Initialize runs.
        /// </summary>
        public CalculationsModule(IUnityContainer container)
        {
            Ensure.That(container, "container").IsNotNull();
            _container = container;
        }

        /// <summary>
        /// Prism calls this once while loading the module. Only the repository step creates
        /// objects; every other step just records a mapping, so nothing is resolved before all
        /// mappings exist.
        /// </summary>
        public void Initialize()
        {
            RegisterSearchEngines();
            RegisterRepositories();
            RegisterMonitors();
            RegisterServices();
            RegisterHandlers();
        }

        private void RegisterRepositories()
        {
            // RegisterInstance makes the container hand back this same object on every resolve, so
            // each repository keeps its state for the container's lifetime.
            _container.RegisterInstance<ICalculationsRepository>(new CalculationsRepository());
            _container.RegisterInstance<Contracts.ICoreCalculationsHierarchyRepository>(
                new InMemoryCalculationHierarchyRepository());
            _container.RegisterInstance<ICalculationEntryPointsRepository>(new CalculationEntryPointsRepository());
            // One object is registered under two same-named interfaces from different namespaces,
            // so code that depends on either interface reads and writes the same extension
            // hierarchy.
            var repository = new InMemoryExtensionCalculationHierarchyRepository();
            _container.RegisterInstance<Repositories.IExtensionCalculationHierarchyRepository>(repository);
            _container.RegisterInstance<Contracts.IExtensionCalculationHierarchyRepository>(repository);
        }

        private void RegisterMonitors()
        {
            // Each monitor is registered under its own class name. This keeps it separate from any
            // other IHandles registration for the same event type, which an unnamed registration
            // would replace.
            _container
                .RegisterType<IHandles<CalculationsLoadedEvent>, UpdateRepositoryOnCalculationSourceLoadedMonitor>(
                    nameof(UpdateRepositoryOnCalculationSourceLoadedMonitor));
            _container.RegisterType<IHandles<TaxonomyPresentationLoadedEvent>,
                UpdateCalculationHierarchyOnTaxonomyPresentationLoadedMonitor>(
                nameof(UpdateCalculationHierarchyOnTaxonomyPresentationLoadedMonitor));
            _container.RegisterType<IHandles<DocumentClosingEvent>, ClearCalculationHierarchyOnDocumentClosingMonitor>(
                nameof(ClearCalculationHierarchyOnDocumentClosingMonitor));
        }

        private void RegisterServices()
        {
            // RegisterType with no lifetime manager gives Unity's default, so each resolve builds
            // a new service.
            _container.RegisterType<ICalculationsLoader, CalculationsLoader>();
            _container.RegisterType<ICalculationHierarchyParser, CalculationHierarchyParser>();
            _container.RegisterType<Contracts.Services.ICalculationHierarchyPaneInitializationService,
                CalculationHierarchyPaneInitializationService>();
            _container.RegisterType<ITableCalculationAddingService, TableCalculationAddingService>();
            // The same class is mapped under two removal-service interfaces. Unlike the extension
            // repository, these are type mappings, so each interface resolves to its own fresh
            // instance and no state is shared through them.
            _container.RegisterType<Services.ITableCalculationRemovalService, TableCalculationRemovalService>();
            _container.RegisterType<Contracts.ITableCalculationRemovalService,
                Services.TableCalculationRemovalService>();
            _container
                .RegisterType<IDocumentTablesCalculationUpdateService, DocumentTablesCalculationUpdateService>();
            _container.RegisterType<IExcelTableCalculationAddingService, ExcelTableCalculationAddingService>();
            _container.RegisterType<IExcelTableCalculationRemovalService, ExcelTableCalculationRemovalService>();
            _container.RegisterType<IUsedTagsCalculationHierarchyNodeIndexSearchService,
                UsedTagsCalculationHierarchyNodeIndexSearchService>();
            _container.RegisterType<Contracts.Services.IExtensionCalculationNodeAddingService,
                ExtensionCalculationNodeAddingService>();
            _container.RegisterType<Contracts.Services.IExtensionCalculationNodeEditingService,
                ExtensionCalculationNodeEditingService>();
            _container.RegisterType<Contracts.Services.IExtensionCalculationNodeRemovalService,
                ExtensionCalculationNodeRemovalService>();
            _container.RegisterType<Contracts.Services.IExtensionCalculationNodesMovingService,
                ExtensionCalculationNodesMovingService>();
            _container.RegisterType<Contracts.Services.ICalculationsExtensionLoadingService,
                CalculationsExtensionLoadingService>();
            _container.RegisterType<Contracts.Services.ICalculationsExtensionSavingService,
                CalculationsExtensionSavingService>();
            _container.RegisterType<Contracts.Services.ICalculationHierarchyValidationService,
                CalculationHierarchyValidationService>();
            _container.RegisterType<Contracts.ICalculationHierarchyToRulesConverter,
                CalculationHierarchyToRulesConverter>();
            _container
                .RegisterType<ICalculationHierarchySynchronizationService, CalculationHierarchySynchronizationService
                >();
        }

        private void RegisterSearchEngines()
        {
            _container.RegisterType<ICellSearchEngine, CellSearchEngine>();
            _container.RegisterType<INodeSearchEngine, NodeSearchEngine>();
        }

        private void RegisterHandlers() =>
            _container.RegisterType<ISelectCalculationCommandHandler, SelectCalculationCommandHandler>();

        private readonly IUnityContainer _container;
    }
}
