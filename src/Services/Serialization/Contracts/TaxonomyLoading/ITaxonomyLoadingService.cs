/*
 * Loads a taxonomy and returns it as a selector item.
 */
using Data;

namespace Services.Serialization.Contracts.TaxonomyLoading
{
    public interface ITaxonomyLoadingService
    {
        TaxonomySelectorItem Load();
    }
}
