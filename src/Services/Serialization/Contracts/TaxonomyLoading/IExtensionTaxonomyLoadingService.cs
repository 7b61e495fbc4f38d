/*
 * Builds an extension taxonomy from its XML text.
 */
using Data;

namespace Services.Serialization.Contracts.TaxonomyLoading
{
    public interface IExtensionTaxonomyLoadingService
    {
        ExtensionTaxonomy Load(string extensionXml);
    }
}
