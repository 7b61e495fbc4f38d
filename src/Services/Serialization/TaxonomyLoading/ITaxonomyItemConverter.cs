/*
 * Turns a configuration taxonomy item into a taxonomy selector item for the given parent item.
 */
using Data;
using Tax = Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ITaxonomyItemConverter
    {
        TaxonomySelectorItem Convert(Tax.TaxonomyItem taxonomyItem, TaxonomySelectorItem parentItem);
    }
}
