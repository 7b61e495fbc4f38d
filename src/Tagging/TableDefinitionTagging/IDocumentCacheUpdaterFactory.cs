/*
 * Declares creating a document cache updater for one table reference.
 */
namespace Tagging.TableDefinitionTagging
{
    using Data.Interfaces;

    internal interface IDocumentCacheUpdaterFactory
    {
        IDocumentCacheUpdater Create(ITableReference tableReference);
    }
}
