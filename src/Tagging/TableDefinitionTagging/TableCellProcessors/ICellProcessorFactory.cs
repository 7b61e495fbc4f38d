/*
 * Factory for cell processors; the tagging variant also takes a document cache updater, the
 * validation variant does not.
 */
using Data;

namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
	internal interface ICellProcessorFactory
	{
		ITableCellProcessor CreateTaggingProcessor(ApplicationTaxonomy taxonomy, DimensionalKeyIndex validDimensionalKeys, IDocumentCacheUpdater documentCacheUpdater);
		ITableCellProcessor CreateValidationProcessor(ApplicationTaxonomy taxonomy, DimensionalKeyIndex validDimensionalKeys);
	}
}
