/*
 * Turns a configuration taxonomy group into a taxonomy selector item for the given parent item.
 */
using Data;
using Tax = Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ITaxonomyGroupConverter
    {
        TaxonomySelectorItem Convert(Tax.TaxonomyGroup taxonomyGroup, TaxonomySelectorItem parentItem);
    }
}
