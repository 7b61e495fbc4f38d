/*
 * Loads taxonomy packages from a path and returns a collection of load results.
 */
using System.Collections.Generic;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ITaxonomyPackageService
    {
        IReadOnlyCollection<LoadTaxonomyPackageResult> Load(string path);
    }
}
