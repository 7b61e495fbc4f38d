using System;
using EnsureThat;
using Prism.Modularity;
using Services.Contracts.Data;
using Unity;
using System.Diagnostics.CodeAnalysis;

namespace DataAdaptors.Common.BaseClasses
{
    /// <summary>
    /// Base module for all data adaptors.
    /// </summary>
    public abstract class DataAdaptorModuleBase : IModule
    {
        private readonly IDataService _dataService;

        protected readonly Unity.IUnityContainer Container;

        /// <summary>
        /// Constructor for base module for all data adaptors.
        /// </summary>
        /// <param name="dataService">Registering module will be using this service to register data adapter.</param>
        /// <param name="container">Register dependecy using this container.</param>
        protected DataAdaptorModuleBase(IDataService dataService, IUnityContainer container)
        {
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(container, "container").IsNotNull();

            _dataService = dataService;
            Container = container;
        }

        /// <summary>
        /// Dependency registration method
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Registers dataAdaptor in service container
        /// </summary>
        /// <typeparam name="T">Type of the dataadaptor implementation</typeparam>
        /// <param name="scope">Lifespan</param>
        protected void RegisterDataAdaptor<T>(DataAdaptorScope scope = DataAdaptorScope.BothFormats)
            where T : global::Data.IDataAdaptor
        {
            // The adaptor is resolved through the container so its dependencies get injected, and
            // only then handed to the data service.
            var adaptor = Container.Resolve<T>();
            // The default scope is BothFormats unless the caller says otherwise.
            _dataService.RegisterAdaptor(adaptor, scope);
        }
    }
}
