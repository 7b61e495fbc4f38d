// The SOAP web service's message and header types that NetSuiteService (generated with
// System.Web.Services) names and that came without it: written from the client's own calls. The
// data adaptor reads its figures over REST; of these it uses only RecordRef and the data center
// look-up, so the rest carry no members.
using System;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace NetSuite.com.netsuite.webservices
{
    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class ApplicationInfo : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class PartnerInfo : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class Passport : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class TokenPassport : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class Preferences : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class DocumentInfo : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com")]
    [XmlRoot(Namespace = "urn:messages_2019_2.platform.webservices.netsuite.com", IsNullable = false)]
    public partial class SearchPreferences : SoapHeader
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class AsyncResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class AsyncStatusResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class AttachReference
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class BudgetExchangeRateFilter
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class ChangeEmail
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class ChangePassword
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class CurrencyRateFilter
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class CustomizationType
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class DeletionReason
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class DetachReference
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetAllRecord
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetAllResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetBudgetExchangeRateResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetCurrencyRateResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetCustomizationIdResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetDataCenterUrlsResult
    {
        public DataCenterUrls dataCenterUrls { get; set; }
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class DataCenterUrls
    {
        public string webservicesDomain { get; set; }
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetDeletedFilter
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetDeletedResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetItemAvailabilityResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetPostingTransactionSummaryResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetSavedSearchRecord
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetSavedSearchResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetSelectValueFieldDescription
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetSelectValueResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class GetServerTimeResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class InitializeRecord
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class ItemAvailabilityFilter
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class PostingTransactionSummaryField
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class PostingTransactionSummaryFilter
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class ReadResponse
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class ReadResponseList
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class Record
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class SearchColumnField
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class SearchRecord
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class SearchResult
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class SessionResponse
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class SsoCredentials
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class SsoPassport
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class UpdateInviteeStatusReference
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class WriteResponse
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class WriteResponseList
    {
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    [XmlInclude(typeof(RecordRef))]
    public abstract partial class BaseRef
    {
        public string name { get; set; }
    }

    [XmlType(Namespace = "urn:core_2019_2.platform.webservices.netsuite.com")]
    public partial class RecordRef : BaseRef
    {
        [XmlAttribute]
        public string internalId { get; set; }
    }

    /// <summary>
    /// What an asynchronous call hands its completed event: the call's result, or the error it
    /// raised.
    /// </summary>
    public abstract class NetSuiteCompletedEventArgs<TResult> : AsyncCompletedEventArgs
    {
        private readonly object[] _results;

        protected NetSuiteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            _results = results;
        }

        public TResult Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (TResult)_results[0];
            }
        }
    }

    public delegate void loginCompletedEventHandler(object sender, loginCompletedEventArgs e);

    public class loginCompletedEventArgs : NetSuiteCompletedEventArgs<SessionResponse>
    {
        internal loginCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void ssoLoginCompletedEventHandler(object sender, ssoLoginCompletedEventArgs e);

    public class ssoLoginCompletedEventArgs : NetSuiteCompletedEventArgs<SessionResponse>
    {
        internal ssoLoginCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void mapSsoCompletedEventHandler(object sender, mapSsoCompletedEventArgs e);

    public class mapSsoCompletedEventArgs : NetSuiteCompletedEventArgs<SessionResponse>
    {
        internal mapSsoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void changePasswordCompletedEventHandler(object sender, changePasswordCompletedEventArgs e);

    public class changePasswordCompletedEventArgs : NetSuiteCompletedEventArgs<SessionResponse>
    {
        internal changePasswordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void changeEmailCompletedEventHandler(object sender, changeEmailCompletedEventArgs e);

    public class changeEmailCompletedEventArgs : NetSuiteCompletedEventArgs<SessionResponse>
    {
        internal changeEmailCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void logoutCompletedEventHandler(object sender, logoutCompletedEventArgs e);

    public class logoutCompletedEventArgs : NetSuiteCompletedEventArgs<SessionResponse>
    {
        internal logoutCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void addCompletedEventHandler(object sender, addCompletedEventArgs e);

    public class addCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal addCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void deleteCompletedEventHandler(object sender, deleteCompletedEventArgs e);

    public class deleteCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal deleteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void searchCompletedEventHandler(object sender, searchCompletedEventArgs e);

    public class searchCompletedEventArgs : NetSuiteCompletedEventArgs<SearchResult>
    {
        internal searchCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void searchMoreCompletedEventHandler(object sender, searchMoreCompletedEventArgs e);

    public class searchMoreCompletedEventArgs : NetSuiteCompletedEventArgs<SearchResult>
    {
        internal searchMoreCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void searchMoreWithIdCompletedEventHandler(object sender, searchMoreWithIdCompletedEventArgs e);

    public class searchMoreWithIdCompletedEventArgs : NetSuiteCompletedEventArgs<SearchResult>
    {
        internal searchMoreWithIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void searchNextCompletedEventHandler(object sender, searchNextCompletedEventArgs e);

    public class searchNextCompletedEventArgs : NetSuiteCompletedEventArgs<SearchResult>
    {
        internal searchNextCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void updateCompletedEventHandler(object sender, updateCompletedEventArgs e);

    public class updateCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal updateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void upsertCompletedEventHandler(object sender, upsertCompletedEventArgs e);

    public class upsertCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal upsertCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void addListCompletedEventHandler(object sender, addListCompletedEventArgs e);

    public class addListCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponseList>
    {
        internal addListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void deleteListCompletedEventHandler(object sender, deleteListCompletedEventArgs e);

    public class deleteListCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponseList>
    {
        internal deleteListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void updateListCompletedEventHandler(object sender, updateListCompletedEventArgs e);

    public class updateListCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponseList>
    {
        internal updateListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void upsertListCompletedEventHandler(object sender, upsertListCompletedEventArgs e);

    public class upsertListCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponseList>
    {
        internal upsertListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getCompletedEventHandler(object sender, getCompletedEventArgs e);

    public class getCompletedEventArgs : NetSuiteCompletedEventArgs<ReadResponse>
    {
        internal getCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getListCompletedEventHandler(object sender, getListCompletedEventArgs e);

    public class getListCompletedEventArgs : NetSuiteCompletedEventArgs<ReadResponseList>
    {
        internal getListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getAllCompletedEventHandler(object sender, getAllCompletedEventArgs e);

    public class getAllCompletedEventArgs : NetSuiteCompletedEventArgs<GetAllResult>
    {
        internal getAllCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getSavedSearchCompletedEventHandler(object sender, getSavedSearchCompletedEventArgs e);

    public class getSavedSearchCompletedEventArgs : NetSuiteCompletedEventArgs<GetSavedSearchResult>
    {
        internal getSavedSearchCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getCustomizationIdCompletedEventHandler(object sender, getCustomizationIdCompletedEventArgs e);

    public class getCustomizationIdCompletedEventArgs : NetSuiteCompletedEventArgs<GetCustomizationIdResult>
    {
        internal getCustomizationIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void initializeCompletedEventHandler(object sender, initializeCompletedEventArgs e);

    public class initializeCompletedEventArgs : NetSuiteCompletedEventArgs<ReadResponse>
    {
        internal initializeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void initializeListCompletedEventHandler(object sender, initializeListCompletedEventArgs e);

    public class initializeListCompletedEventArgs : NetSuiteCompletedEventArgs<ReadResponseList>
    {
        internal initializeListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getSelectValueCompletedEventHandler(object sender, getSelectValueCompletedEventArgs e);

    public class getSelectValueCompletedEventArgs : NetSuiteCompletedEventArgs<GetSelectValueResult>
    {
        internal getSelectValueCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getItemAvailabilityCompletedEventHandler(object sender, getItemAvailabilityCompletedEventArgs e);

    public class getItemAvailabilityCompletedEventArgs : NetSuiteCompletedEventArgs<GetItemAvailabilityResult>
    {
        internal getItemAvailabilityCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getBudgetExchangeRateCompletedEventHandler(object sender, getBudgetExchangeRateCompletedEventArgs e);

    public class getBudgetExchangeRateCompletedEventArgs : NetSuiteCompletedEventArgs<GetBudgetExchangeRateResult>
    {
        internal getBudgetExchangeRateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getCurrencyRateCompletedEventHandler(object sender, getCurrencyRateCompletedEventArgs e);

    public class getCurrencyRateCompletedEventArgs : NetSuiteCompletedEventArgs<GetCurrencyRateResult>
    {
        internal getCurrencyRateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getDataCenterUrlsCompletedEventHandler(object sender, getDataCenterUrlsCompletedEventArgs e);

    public class getDataCenterUrlsCompletedEventArgs : NetSuiteCompletedEventArgs<GetDataCenterUrlsResult>
    {
        internal getDataCenterUrlsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getPostingTransactionSummaryCompletedEventHandler(object sender, getPostingTransactionSummaryCompletedEventArgs e);

    public class getPostingTransactionSummaryCompletedEventArgs : NetSuiteCompletedEventArgs<GetPostingTransactionSummaryResult>
    {
        internal getPostingTransactionSummaryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getServerTimeCompletedEventHandler(object sender, getServerTimeCompletedEventArgs e);

    public class getServerTimeCompletedEventArgs : NetSuiteCompletedEventArgs<GetServerTimeResult>
    {
        internal getServerTimeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void attachCompletedEventHandler(object sender, attachCompletedEventArgs e);

    public class attachCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal attachCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void detachCompletedEventHandler(object sender, detachCompletedEventArgs e);

    public class detachCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal detachCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void updateInviteeStatusCompletedEventHandler(object sender, updateInviteeStatusCompletedEventArgs e);

    public class updateInviteeStatusCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponse>
    {
        internal updateInviteeStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void updateInviteeStatusListCompletedEventHandler(object sender, updateInviteeStatusListCompletedEventArgs e);

    public class updateInviteeStatusListCompletedEventArgs : NetSuiteCompletedEventArgs<WriteResponseList>
    {
        internal updateInviteeStatusListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncAddListCompletedEventHandler(object sender, asyncAddListCompletedEventArgs e);

    public class asyncAddListCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncAddListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncUpdateListCompletedEventHandler(object sender, asyncUpdateListCompletedEventArgs e);

    public class asyncUpdateListCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncUpdateListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncUpsertListCompletedEventHandler(object sender, asyncUpsertListCompletedEventArgs e);

    public class asyncUpsertListCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncUpsertListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncDeleteListCompletedEventHandler(object sender, asyncDeleteListCompletedEventArgs e);

    public class asyncDeleteListCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncDeleteListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncGetListCompletedEventHandler(object sender, asyncGetListCompletedEventArgs e);

    public class asyncGetListCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncGetListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncInitializeListCompletedEventHandler(object sender, asyncInitializeListCompletedEventArgs e);

    public class asyncInitializeListCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncInitializeListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void asyncSearchCompletedEventHandler(object sender, asyncSearchCompletedEventArgs e);

    public class asyncSearchCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal asyncSearchCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getAsyncResultCompletedEventHandler(object sender, getAsyncResultCompletedEventArgs e);

    public class getAsyncResultCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncResult>
    {
        internal getAsyncResultCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void checkAsyncStatusCompletedEventHandler(object sender, checkAsyncStatusCompletedEventArgs e);

    public class checkAsyncStatusCompletedEventArgs : NetSuiteCompletedEventArgs<AsyncStatusResult>
    {
        internal checkAsyncStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public delegate void getDeletedCompletedEventHandler(object sender, getDeletedCompletedEventArgs e);

    public class getDeletedCompletedEventArgs : NetSuiteCompletedEventArgs<GetDeletedResult>
    {
        internal getDeletedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

}
