/*
 * Loads a taxonomy definition extension for a document from an open Ionic zip archive.
 */
using Data;
using Ionic.Zip;

namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyDefinitionExtensionLoadingService
    {
        void LoadTaxonomyDefinitionExtension(IRatDocument document, ZipFile zip);
    }
}
