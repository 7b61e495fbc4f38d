using DocumentCreationInfrastructure.Contracts;
using DocumentCreationInfrastructure.Services;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;

namespace DocumentCreationInfrastructure
{
    /// <summary>
    ///     The DocumentCreationInfrastructure reusable library.
    /// </summary>
    public sealed class DocumentCreationInfrastructureModule : IModule
    {
        /// <summary>
        /// The container
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DocumentCreationInfrastructureModule" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <exception cref="System.ArgumentNullException">container</exception>
        public DocumentCreationInfrastructureModule(IUnityContainer container)
        {
            Ensure.That(container, "container").IsNotNull();

            _container = container;
        }

        /// <summary>
        ///     Notifies the module that it has be initialized.
        /// </summary>
        public void Initialize()
        {
            _container.RegisterType<IXmlEnvelopeViewModelFactory, XmlEnvelopeViewModelFactory>();

            // Registered with a container-controlled lifetime, so every resolve shares one
            // default-values instance; the other registrations get a new instance per resolve.
            _container.RegisterType<IDefaultValuesService, DefaultValuesService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IAuthoritySelectionViewModel, AuthoritySelectionViewModel>();
            // The enveloped variant is registered under its own interface, so consumers that need
            // XML envelope details ask for it explicitly instead of the plain selector.
            _container.RegisterType<IEnvelopedAuthoritySelectionViewModel, EnvelopedAuthoritySelectionViewModel>();

            _container.RegisterType<IDocumentCreationService, DocumentCreationService>();
        }
    }
}
