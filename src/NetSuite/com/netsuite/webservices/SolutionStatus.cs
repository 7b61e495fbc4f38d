using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [Serializable]
    [XmlTypeAttribute(Namespace="urn:types.support_2019_2.lists.webservices.netsuite.com")]
    public enum SolutionStatus
    {
        _approved,
        _unapproved,
    }
}
