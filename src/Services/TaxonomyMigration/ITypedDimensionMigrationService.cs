/*
 * Declares migrating a document's typed dimensions to a given application taxonomy.
 */
using Data;

namespace Services.TaxonomyMigration
{
    internal interface ITypedDimensionMigrationService
    {
        void MigrateTypedDimensions(IRatDocument document, ApplicationTaxonomy taxonomy);
    }
}
