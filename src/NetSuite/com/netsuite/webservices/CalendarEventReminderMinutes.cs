using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.scheduling_2019_2.activities.webservices.netsuite.com")]
    public enum CalendarEventReminderMinutes
    {
        _none,

        _0minutes,

        _10minutes,

        _12hours,

        _15minutes,

        _1day,

        _1hour,

        _1week,

        _2days,

        _2hours,

        _30minutes,

        _3days,

        _3hours,

        _4hours,

        _5hours,

        _5minutes,

        _8hours,
    }
}
