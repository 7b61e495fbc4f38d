using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [Serializable]
    [XmlTypeAttribute(Namespace="urn:types.common_2019_2.platform.webservices.netsuite.com")]
    public enum RecurrenceDowim
    {
        _first,
        _second,
        _third,
        _fourth,
        _last,
    }
}
