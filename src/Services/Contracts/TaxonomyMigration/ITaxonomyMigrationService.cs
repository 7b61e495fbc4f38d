/*
 * Migrates a document to a given taxonomy and returns a TaxonomyMigrationResult.
 */
using Data;

namespace Services.Contracts.TaxonomyMigration
{
    public interface ITaxonomyMigrationService
    {
        TaxonomyMigrationResult MigrateDocumentTaxonomy(IRatDocument document, ApplicationTaxonomy taxonomy);
    }
}
