using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.accounting_2019_2.lists.webservices.netsuite.com")]
    public enum BillingScheduleRecurrenceRecurrenceUnits
    {
        _custom,

        _days,

        _months,

        _weeks,
    }
}
