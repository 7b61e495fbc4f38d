/*
 * Loads a document's taxonomy extension either only when needed or from an explicit file path,
 * optionally keeping usage indicators.
 */
using Data;

namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyExtensionLoadingService
    {
        void LoadTaxonomyExtensionIfNeeded(IRatDocument document);

        void LoadTaxonomyExtension(
            IRatDocument document,
            string filePath,
            bool shouldKeepUsageIndicators);
    }
}
