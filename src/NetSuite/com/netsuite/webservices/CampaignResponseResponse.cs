using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.marketing_2019_2.lists.webservices.netsuite.com")]
    public enum CampaignResponseResponse
    {
        _bounced,

        _clickedThru,

        _purchased,

        _received,

        _responded,

        _sent,

        _subscribed,

        _unsubscribed,
    }
}
