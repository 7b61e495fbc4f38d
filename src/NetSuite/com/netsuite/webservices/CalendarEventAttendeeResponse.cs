using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.core_2019_2.platform.webservices.netsuite.com")]
    public enum CalendarEventAttendeeResponse
    {
        _accepted,

        _declined,

        _noResponse,

        _tentative,
    }
}
