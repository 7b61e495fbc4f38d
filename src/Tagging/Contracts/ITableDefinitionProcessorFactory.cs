/*
 * Creates table definition processors for a taxonomy, with one method for tagging and one for
 * validation.
 */
using Data;

namespace Tagging.Contracts
{
    public interface ITableDefinitionProcessorFactory
    {
        ITableDefinitionProcessor CreateTaggingProccessor(ApplicationTaxonomy taxonomy);

        ITableDefinitionProcessor CreateValidationProccessor(ApplicationTaxonomy taxonomy);
    }
}
