using DataAdaptors.Common.Contracts;
using EnsureThat;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Prism.Modularity;

namespace DataAdaptors.Common {
    /// <summary>
    /// Defines the <see cref="T:DataAdaptorsCommonModule" /> class.
    /// </summary>
    public class DataAdaptorsCommonModule : IModule {
        /// <summary>
        /// Defines the _container
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAdaptorsCommonModule"/> class.
        /// </summary>
        /// <param name="container">The container<see cref="IUnityContainer"/></param>
        public DataAdaptorsCommonModule(IUnityContainer container) {
            // Fails at construction when no container is given, so a missing container never
            // surfaces later as a null reference during Initialize.
            Ensure.That(container, "container").IsNotNull();
            this._container = container;
        }

        /// <summary>
        /// The Initialize
        /// </summary>
        public void Initialize() {
            // Prism calls this once when the module loads; the registrations must exist before any
            // consumer resolves these contracts.
            RegisterGenericDataConnectionFactory();
        }

        /// <summary>
        /// Registers a service for generic data connections.
        /// </summary>
        private void RegisterGenericDataConnectionFactory() {
            // Each Resolve of the contract builds a new GenericDataConnection, since no lifetime
            // manager is given.
            _container.RegisterType<IGenericDataConnection, GenericDataConnection.GenericDataConnection>();

            _container.RegisterType<global::Common.ViewModelInfrastructure.IPropertyChangeTracker<GenericDataConnection.GenericDataConnection>, GenericDataConnection.GenericDataConnectionChangeTracker>();

            // The Func factory passes the id through and always forces allowsAutomationPanelUpdate
            // to false. The override names must match the constructor parameter names exactly, or
            // the overrides are silently ignored.
            _container.RegisterType<System.Func<System.Guid, IGenericDataConnection>>(
                new InjectionFactory(
                    c => new System.Func<System.Guid, IGenericDataConnection>(id => c.Resolve<IGenericDataConnection>(
                                                                             new ParameterOverride("id", id),
                                                                             new ParameterOverride("allowsAutomationPanelUpdate", false)))));

            _container.RegisterType<IGenericDataConnectionFactory, GenericDataConnection.GenericDataConnectionFactory>();
        }
    }
}
