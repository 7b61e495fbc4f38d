/*
 * Typed domain item definition that forms a tree: a type string plus a Children list created
 * empty. Occurrences default to 1 through the base constructor.
 */
using System.Collections.Generic;

namespace TaxonomyData
{
    public class XbrlTypedDomainItemDefinition : TupleItemDefinition
    {
        public XbrlTypedDomainItemDefinition()
        {
            Children = new List<XbrlTypedDomainItemDefinition>();
        }
        public string Type { get; set; }
        public List<XbrlTypedDomainItemDefinition> Children { get; set; }
    }
}
