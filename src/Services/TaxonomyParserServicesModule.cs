/*
 * Sets up services like the base module, but binds XML loading to a loader that reads from a
 * folder.
 */
using Unity;
using Services.Interfaces;
using EnsureThat;

namespace Services
{
    public sealed class TaxonomyParserServicesModule : ServicesModule
    {
        private readonly IUnityContainer _container;

        public TaxonomyParserServicesModule(IUnityContainer container)
            : base(container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Replaces the base module's loader registration, so resolving IXmlLoader yields
        /// XmlLoaderFromFolder.
        /// </summary>
        protected override void RegisterXmlLoader()
        {
            _container.RegisterType<IXmlLoader, XmlLoaderFromFolder>();
        }
    }
}
