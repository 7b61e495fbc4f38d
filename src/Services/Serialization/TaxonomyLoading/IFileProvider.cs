/*
 * Supplies a read-only collection of file paths to taxonomy loading.
 */
using System.Collections.Generic;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface IFileProvider
    {
        IReadOnlyCollection<string> GetPaths();
    }
}
