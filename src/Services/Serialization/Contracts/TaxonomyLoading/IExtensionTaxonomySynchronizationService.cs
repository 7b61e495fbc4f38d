/*
 * Synchronizes labels between an extension taxonomy and an application taxonomy.
 */
using Data;

namespace Services.Serialization.Contracts.TaxonomyLoading
{
    public interface IExtensionTaxonomySynchronizationService
    {
        void SynchronizeLabels(ExtensionTaxonomy extensionTaxonomy, ApplicationTaxonomy taxonomy);
    }
}
