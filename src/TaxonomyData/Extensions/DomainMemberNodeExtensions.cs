/*
 * Collects a domain member and all of its descendants into one set by walking Children
 * recursively, depth first.
 */
using System.Collections.Generic;
using Common.Extensions;

namespace TaxonomyData.Extensions
{
    public static class DomainMemberNodeExtensions
    {
        public static ISet<IDomainMemberNode> GetAllDomains(this IDomainMemberNode domain)
        {
            var result = new HashSet<IDomainMemberNode>();
            result.Add(domain);
            foreach (IDomainMemberNode child in domain.Children)
            {
                // Each child's subtree set is merged into this one, so a member reached by two
                // paths is kept once, judged by the node type's equality.
                result.AddRange(child.GetAllDomains());
            }

            return result;
        }
    }
}
