using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.relationships_2019_2.lists.webservices.netsuite.com")]
    public enum BillingAccountFrequency
    {
        _annually,

        _custom,

        _daily,

        _endOfPeriod,

        _everyFourWeeks,

        _everyThreeYears,

        _everyTwoMonths,

        _everyTwoWeeks,

        _everyTwoYears,

        _hourly,

        _monthly,

        _never,

        _oneTime,

        _quarterly,

        _startOfPeriod,

        _twiceAMonth,

        _twiceAYear,

        _weekly,
    }
}
