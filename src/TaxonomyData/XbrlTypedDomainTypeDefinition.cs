/*
 * Custom type with a sequence of typed domain item definitions. Both constructors leave
 * SequenceMembers empty, and the converting constructor copies only TypeName.
 */
using System.Collections.Generic;

namespace TaxonomyData
{
    public class XbrlTypedDomainTypeDefinition : XbrlCustomType
    {
        public XbrlTypedDomainTypeDefinition()
        {
            SequenceMembers = new List<XbrlTypedDomainItemDefinition>();
        }

        public XbrlTypedDomainTypeDefinition(XbrlCustomType customType)
            : this()
        {
            TypeName = customType.TypeName;
        }

        public List<XbrlTypedDomainItemDefinition> SequenceMembers { get; set; }
    }
}
