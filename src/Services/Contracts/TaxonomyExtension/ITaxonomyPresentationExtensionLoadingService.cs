/*
 * Loads a presentation extension for a document from a zip archive, optionally keeping usage
 * indicators.
 */
using Data;
using Ionic.Zip;

namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyPresentationExtensionLoadingService
    {
        void LoadTaxonomyPresentationExtension(IRatDocument document, ZipFile zip, bool shouldKeepUsageIndicators);
    }
}
