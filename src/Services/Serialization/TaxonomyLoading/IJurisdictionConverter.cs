/*
 * Turns a configuration jurisdiction into a taxonomy selector item for the given parent item.
 */
using Data;
using Tax = Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface IJurisdictionConverter
    {
        TaxonomySelectorItem Convert(Tax.Jurisdiction jurisdiction, TaxonomySelectorItem parentItem);
    }
}
