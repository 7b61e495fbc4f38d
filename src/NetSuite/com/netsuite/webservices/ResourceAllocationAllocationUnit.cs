using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [Serializable]
    [XmlTypeAttribute(Namespace="urn:types.scheduling_2019_2.activities.webservices.netsuite.com")]
    public enum ResourceAllocationAllocationUnit
    {
        _hours,
        _percentOfTime,
    }
}
