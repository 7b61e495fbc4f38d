/*
 * Treats a request type as a migration when it is either migrate value, whether or not results are
 * displayed; every other value returns false.
 */
namespace Services.Contracts.TaxonomyMigration
{
    public static class TaxonomyUpdateRequestTypeExtensions
    {
        public static bool IsMigration(this TaxonomyUpdateRequestType taxonomyUpdateRequestType)
        {
            return
                taxonomyUpdateRequestType == TaxonomyUpdateRequestType.MigrateWithDisplayingResults ||
                taxonomyUpdateRequestType == TaxonomyUpdateRequestType.MigrateWithoutDisplayingResults;
        }
    }
}
