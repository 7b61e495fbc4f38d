/*
 * Creates table cell processors from the Unity container. The container supplies their services,
 * while the values for one run are passed as parameter overrides: the taxonomy, the valid
 * dimensional keys and, for tagging, a document cache updater. The tagging and validation
 * processors are resolved under their own interfaces but handed back as ITableCellProcessor.
 */
using Data;
using EnsureThat;
using Unity;
using Unity.Resolution;

namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
	internal sealed class CellProcessorFactory : ICellProcessorFactory
    {
        private readonly IUnityContainer _container;
        
        public CellProcessorFactory(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        public ITableCellProcessor CreateTaggingProcessor(
            ApplicationTaxonomy taxonomy,
            DimensionalKeyIndex validDimensionalKeys,
            IDocumentCacheUpdater documentCacheUpdater)
        {
            var parameters = CreateTaggingParameters(taxonomy, validDimensionalKeys, documentCacheUpdater);
            // Resolves a new tagging processor with the three overrides applied.
            return _container.Resolve<ITableCellTaggingProcessor>(parameters);
        }

        public ITableCellProcessor CreateValidationProcessor(
            ApplicationTaxonomy taxonomy,
            DimensionalKeyIndex validDimensionalKeys)
        {
            var parameters = CreateValidationParameters(taxonomy, validDimensionalKeys);
            // The validation processor receives no cache updater, only the taxonomy and the keys.
            return _container.Resolve<ITableCellValidationProcessor>(parameters);
        }

        /// <summary>
        /// Each override name must equal a constructor parameter name of the resolved processor. If
        /// a parameter is renamed, it no longer receives the value.
        /// </summary>
        private ParameterOverride[] CreateTaggingParameters(
            ApplicationTaxonomy taxonomy,
            DimensionalKeyIndex validDimensionalKeys,
            IDocumentCacheUpdater documentCacheUpdater)
        {
            return new[]
                       {   
                           new ParameterOverride("taxonomy", taxonomy),
                           new ParameterOverride("validDimensionalKeys", validDimensionalKeys),
                           new ParameterOverride("documentCacheUpdater", documentCacheUpdater),
                       };
        }

        private ParameterOverride[] CreateValidationParameters(
            ApplicationTaxonomy taxonomy,
            DimensionalKeyIndex validDimensionalKeys)
        {
            return new[]
                       {     
                           new ParameterOverride("taxonomy", taxonomy),
                           new ParameterOverride("validDimensionalKeys", validDimensionalKeys)
                       };
        }
    }
}
