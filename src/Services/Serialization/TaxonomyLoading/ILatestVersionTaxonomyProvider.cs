/*
 * Returns a read-only collection of taxonomy paths.
 */
using System.Collections.Generic;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ILatestVersionTaxonomyProvider
    {
        IReadOnlyCollection<string> GetPaths();
    }
}
