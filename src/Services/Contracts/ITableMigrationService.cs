/*
 * Tries to migrate tables from a source document to a destination document against a taxonomy,
 * returning nothing.
 */
using Data;

namespace Services.Contracts
{
    public interface ITableMigrationService
    {
        void TryMigrate(IRatDocument sourceDocument, IRatDocument destinationDocument, ApplicationTaxonomy taxonomy);
    }
}
