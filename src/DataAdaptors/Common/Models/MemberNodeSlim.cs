/*
 * Gives member nodes their own type; it adds nothing to TaxonomyNodeSlim.
 */
using TaxonomyData;

namespace DataAdaptors.Common.Models
{
    public class MemberNodeSlim : TaxonomyNodeSlim
    {
    }
}
