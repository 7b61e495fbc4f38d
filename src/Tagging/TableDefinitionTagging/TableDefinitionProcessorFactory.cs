/*
 * Resolves table definition processors from a Unity container, one interface for tagging and one
 * for validation, passing the taxonomy as a constructor parameter override so that each resolved
 * processor is built around the taxonomy given to that call.
 */
using Data;
using EnsureThat;
using Unity;
using Unity.Resolution;
using Tagging.Contracts;

namespace Tagging.TableDefinitionTagging
{
    internal sealed class TableDefinitionProcessorFactory : ITableDefinitionProcessorFactory
    {
        private readonly IUnityContainer _container;

        /// <summary>
        /// The container itself is kept, so each Create call resolves again and the taxonomy can
        /// differ from call to call.
        /// </summary>
        public TableDefinitionProcessorFactory(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        /// <summary>
        /// The override name must match the constructor parameter "taxonomy" of the resolved
        /// processor, or Unity cannot apply it.
        /// </summary>
        public ITableDefinitionProcessor CreateTaggingProccessor(ApplicationTaxonomy taxonomy)
        {
            return _container.Resolve<ITableDefinitionTaggingProcessor>(new ParameterOverride("taxonomy", taxonomy));
        }

        public ITableDefinitionProcessor CreateValidationProccessor(ApplicationTaxonomy taxonomy)
        {
            return _container.Resolve<ITableDefinitionValidationProcessor>(new ParameterOverride("taxonomy", taxonomy));
        }
    }
}
