using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [Serializable, XmlTypeAttribute(Namespace="urn:types.core_2019_2.platform.webservices.netsuite.com")]
    public enum SearchTextNumberFieldOperator
    {
        between,
        empty,
        equalTo,
        greaterThan,
        greaterThanOrEqualTo,
        lessThan,
        lessThanOrEqualTo,
        notBetween,
        notEmpty,
        notEqualTo,
        notGreaterThan,
        notGreaterThanOrEqualTo,
        notLessThan,
        notLessThanOrEqualTo,
    }
}
