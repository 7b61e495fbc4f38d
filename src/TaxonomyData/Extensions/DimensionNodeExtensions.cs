/*
 * Flattens every domain tree of a dimension into one lazy sequence by calling GetAllDomains on
 * each root; a member shared by two roots appears twice.
 */
using System.Collections.Generic;
using System.Linq;

namespace TaxonomyData.Extensions
{
    public static class DimensionNodeExtensions
    {
        public static IEnumerable<IDomainMemberNode> GetAllDimensionDomains(this IDimensionNode dimension)
        {
            return dimension.Domains.SelectMany(dom => dom.GetAllDomains());
        }
    }
}
