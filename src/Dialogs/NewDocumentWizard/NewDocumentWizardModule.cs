using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.Services;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;

namespace Dialogs.NewDocumentWizard
{
    /// <summary>
    /// Dynamic module to handle the new doc dialog wizard.
    /// </summary>
    public class NewDocumentWizardModule : IModule
    {
        /// <summary>
        /// The container.
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewDocumentWizardModule"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public NewDocumentWizardModule(IUnityContainer container)
        {
            // The container is kept so that Initialize can register services into it later.
            _container = container;
        }

        /// <summary>
        /// Notifies the module that it has be initialized.
        /// </summary>
        public void Initialize()
        {
            // Registration happens here, not in the constructor, so the services can't be resolved
            // before Prism initializes this module.
            RegisterComponents();
        }

        /// <summary>
        /// Registers the components.
        /// </summary>
        private void RegisterComponents()
        {
            // Each service is registered as one shared instance per container, so every wizard
            // page that resolves it sees the same state.
            _container.RegisterType<IDocumentImportService, DocumentImportService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<ICountryService, CountryService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IPeriodsService, PeriodsService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<INewDocumentWizardService, NewDocumentWizardService>(
                new ContainerControlledLifetimeManager());
        }
    }
}
