using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.accounting_2019_2.lists.webservices.netsuite.com")]
    public enum BillingScheduleFrequency
    {
        _annually,

        _custom,

        _daily,

        _endOfPeriod,

        _monthly,

        _never,

        _oneTime,

        _startOfPeriod,

        _weekly,
    }
}
