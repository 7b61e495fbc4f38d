/*
 * Saves a document's taxonomy extension to a temporary archive path when one is needed.
 */
using Data;

namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyExtensionSavingService
    {
        void SaveTaxonomyExtensionIfNeeded(IRatDocument document, string tempArchiveFilePath);
    }
}
