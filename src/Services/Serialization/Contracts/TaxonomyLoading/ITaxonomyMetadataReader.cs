/*
 * Reads taxonomy metadata from a path or an open stream, returning an optional result.
 */
using System.IO;
using Services.Serialization.Contracts.TaxonomyLoading.Tax;
using SuccincT.Options;

namespace Services.Serialization.Contracts.TaxonomyLoading
{
    public interface ITaxonomyMetadataReader
    {
        Option<TaxonomyMetadata> TryRead(string taxPath);
        Option<TaxonomyMetadata> TryRead(Stream taxStream, string taxPath);
    }
}
