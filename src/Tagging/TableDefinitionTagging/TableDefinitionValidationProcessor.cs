/*
 * Runs table cells through validation processors that use only the taxonomy and the shared
 * dimensional key index. With no cache updater, nothing is written to the document and
 * ProcessTable returns the base class's empty id list.
 */
using Data;
using Tagging.Contracts;
using Tagging.TableDefinitionTagging.TableCellProcessors;

namespace Tagging.TableDefinitionTagging
{
    internal sealed class TableDefinitionValidationProcessor : TableDefinitionProcessorBase, ITableDefinitionValidationProcessor
    {
        public TableDefinitionValidationProcessor(
            ApplicationTaxonomy taxonomy,
            ICellProcessorFactory cellValidationProcessorFactory)
            : base(taxonomy, cellValidationProcessorFactory)
        {
        }

        protected override ITableCellProcessor CreateCellProcessor()
        {
            return CellProcessorFactory.CreateValidationProcessor(Taxonomy, ValidDimensionalKeysIndex);
        }
    }
}
