using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [Serializable]
    [XmlTypeAttribute(Namespace="urn:types.common_2019_2.platform.webservices.netsuite.com")]
    public enum SitemapPriority
    {
        _00,
        _01,
        _02,
        _03,
        _04,
        _05,
        _06,
        _07,
        _08,
        _09,
        _10,
        _auto,
    }
}
