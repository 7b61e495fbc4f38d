/*
 * Tree node whose Children list is created empty and can only be filled, not replaced.
 */
using System.Collections.Generic;

namespace TaxonomyData
{
    public class TaxonomyNodeSlim : TaxonomyNodeBase
    {
        public ICollection<TaxonomyNodeSlim> Children { get; } = new List<TaxonomyNodeSlim>();
    }
}
