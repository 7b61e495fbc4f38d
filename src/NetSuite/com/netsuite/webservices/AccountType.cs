using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [SerializableAttribute]
    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [XmlTypeAttribute(Namespace = "urn:types.accounting_2019_2.lists.webservices.netsuite.com")]
    public enum AccountType
    {
        _accountsPayable,

        _accountsReceivable,

        _bank,

        _costOfGoodsSold,

        _creditCard,

        _deferredExpense,

        _deferredRevenue,

        _equity,

        _expense,

        _fixedAsset,

        _income,

        _longTermLiability,

        _nonPosting,

        _otherAsset,

        _otherCurrentAsset,

        _otherCurrentLiability,

        _otherExpense,

        _otherIncome,

        _statistical,

        _unbilledReceivable,
    }
}
