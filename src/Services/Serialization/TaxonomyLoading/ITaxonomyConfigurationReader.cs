/*
 * Tries to read a taxonomy configuration from the named file.
 */
using Tax = Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ITaxonomyConfigurationReader
    {
        Tax.TaxonomyConfiguration TryRead(string fileName);
    }
}
