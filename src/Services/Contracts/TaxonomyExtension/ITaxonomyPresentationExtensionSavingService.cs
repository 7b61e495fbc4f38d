/*
 * Saves a taxonomy's presentation extension to a temporary archive path.
 */
using Data;

namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyPresentationExtensionSavingService
    {
        void SaveTaxonomyPresentationExtension(ApplicationTaxonomy taxonomy, string tempArchiveFilePath);
    }
}
