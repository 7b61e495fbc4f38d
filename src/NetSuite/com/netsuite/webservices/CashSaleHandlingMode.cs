using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.sales_2019_2.transactions.webservices.netsuite.com")]
    public enum CashSaleHandlingMode
    {
        _process,

        _recordExternalEvent,

        _saveOnly,
    }
}
