using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.accounting_2019_2.lists.webservices.netsuite.com")]
    public enum BillingScheduleYearDowim
    {
        _first,

        _second,

        _third,

        _fourth,

        _last,
    }
}
