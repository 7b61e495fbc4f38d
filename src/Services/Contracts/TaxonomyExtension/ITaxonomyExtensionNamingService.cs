/*
 * Supplies file and package names for taxonomy extensions; one overload builds the package name
 * from an entity identifier and a closing year.
 */
namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyExtensionNamingService
    {
        string GetExtensionPackageFileName();

        string GetTaxonomyPackageName();

        string GetTaxonomyPackageName(
            string entityIdentifier,
            string currentPeriodClosingDateYear);
    }
}
