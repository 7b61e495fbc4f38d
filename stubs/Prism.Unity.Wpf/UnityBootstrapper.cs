// Stands in for Prism 6's Prism.Unity.UnityBootstrapper (not served by any registry here): starts
// the program on a Unity container, step by step, each step a method the program may override.
using System;
using System.Windows;
using CommonServiceLocator;
using Prism.Events;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity
{
    public abstract class UnityBootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        public IUnityContainer Container { get; protected set; }

        protected DependencyObject Shell { get; set; }

        /// <summary>
        /// Logger, module catalog, container and its registrations, service locator, shell, then
        /// the modules, each after those it depends on.
        /// </summary>
        public void Run()
        {
            Logger = CreateLogger() ?? throw new InvalidOperationException("CreateLogger returned no logger.");
            ModuleCatalog = CreateModuleCatalog() ?? throw new InvalidOperationException("CreateModuleCatalog returned no catalog.");

            Container = CreateContainer();
            ConfigureContainer();
            ConfigureServiceLocator();

            Shell = CreateShell();
            if (Shell != null)
                RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());

            Logger.Log("Initializing the modules.", Category.Debug, Priority.None);
            InitializeModules();
        }

        protected abstract ILoggerFacade CreateLogger();

        protected abstract IModuleCatalog CreateModuleCatalog();

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        /// <summary>
        /// Registers what the modules take from the bootstrapper: the logger, the module catalog,
        /// the service locator, one event aggregator and one region manager.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(Logger);
            Container.RegisterInstance(ModuleCatalog);
            Container.RegisterInstance<IServiceLocator>(new UnityServiceLocatorAdapter(Container));
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
        }

        protected virtual void ConfigureServiceLocator()
        {
            var locator = Container.Resolve<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected abstract DependencyObject CreateShell();

        /// <summary>
        /// Builds each module through the container, so that it gets what the modules before it
        /// registered, and initialises it.
        /// </summary>
        protected virtual void InitializeModules()
        {
            foreach (var moduleInfo in ModuleCatalog.InDependencyOrder())
            {
                var moduleType = Type.GetType(moduleInfo.ModuleType, true);
                var module = (IModule)Container.Resolve(moduleType);
                module.Initialize();
                Logger.Log("Module " + moduleInfo.ModuleName + " initialized.", Category.Debug, Priority.None);
            }
        }
    }
}
