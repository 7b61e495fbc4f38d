/*
 * Lists the requested actions for a taxonomy update.
 */
namespace Services.Contracts.TaxonomyMigration
{
    public enum TaxonomyUpdateRequestType
    {
        /// <summary>
        /// First member, so DoNothing is the enum's default value.
        /// </summary>
        DoNothing,
        Load,
        MigrateWithDisplayingResults,
        MigrateWithoutDisplayingResults
    }
}
