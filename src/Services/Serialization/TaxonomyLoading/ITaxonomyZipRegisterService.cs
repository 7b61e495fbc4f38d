/*
 * Extends the taxonomy register service so it can register a single entry from a DotNetZip
 * archive.
 */
using Ionic.Zip;
using Services.Serialization.Contracts.TaxonomyLoading;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ITaxonomyZipRegisterService : ITaxonomyRegisterService
    {
        TaxonomyRegisterResult Register(ZipEntry entry);
    }
}
