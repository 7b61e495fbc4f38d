/*
 * Turns a configuration submitting authority into a taxonomy selector item for the given parent
 * item.
 */
using Data;
using Tax = Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    internal interface ISubmittingAuthorityConverter
    {
        TaxonomySelectorItem Convert(Tax.SubmittingAuthority element, TaxonomySelectorItem parentItem);
    }
}
