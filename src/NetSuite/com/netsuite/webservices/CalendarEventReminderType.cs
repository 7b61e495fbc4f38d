using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.scheduling_2019_2.activities.webservices.netsuite.com")]
    public enum CalendarEventReminderType
    {
        _none,

        _eMail,

        _popupWindow,
    }
}
