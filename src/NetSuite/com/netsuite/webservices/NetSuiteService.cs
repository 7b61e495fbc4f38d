using System;

#pragma warning disable 1591, 1572, 1571

namespace NetSuite.com.netsuite.webservices {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NetSuiteBinding", Namespace="urn:platform_2019_2.webservices.netsuite.com")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SearchColumnField))]
    public class NetSuiteService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private ApplicationInfo applicationInfoField;
        
        private PartnerInfo partnerInfoField;
        
        private System.Threading.SendOrPostCallback loginOperationCompleted;
        
        private System.Threading.SendOrPostCallback ssoLoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback mapSsoOperationCompleted;
        
        private Passport passportField;
        
        private System.Threading.SendOrPostCallback changePasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback changeEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback logoutOperationCompleted;
        
        private TokenPassport tokenPassportField;
        
        private Preferences preferencesField;
        
        private DocumentInfo documentInfoField;
        
        private System.Threading.SendOrPostCallback addOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteOperationCompleted;
        
        private SearchPreferences searchPreferencesField;
        
        private System.Threading.SendOrPostCallback searchOperationCompleted;
        
        private System.Threading.SendOrPostCallback searchMoreOperationCompleted;
        
        private System.Threading.SendOrPostCallback searchMoreWithIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback searchNextOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateOperationCompleted;
        
        private System.Threading.SendOrPostCallback upsertOperationCompleted;
        
        private System.Threading.SendOrPostCallback addListOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteListOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateListOperationCompleted;
        
        private System.Threading.SendOrPostCallback upsertListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getOperationCompleted;
        
        private System.Threading.SendOrPostCallback getListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAllOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSavedSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCustomizationIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback initializeOperationCompleted;
        
        private System.Threading.SendOrPostCallback initializeListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelectValueOperationCompleted;
        
        private System.Threading.SendOrPostCallback getItemAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBudgetExchangeRateOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCurrencyRateOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDataCenterUrlsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getPostingTransactionSummaryOperationCompleted;
        
        private System.Threading.SendOrPostCallback getServerTimeOperationCompleted;
        
        private System.Threading.SendOrPostCallback attachOperationCompleted;
        
        private System.Threading.SendOrPostCallback detachOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateInviteeStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateInviteeStatusListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncAddListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncUpdateListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncUpsertListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncDeleteListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncGetListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncInitializeListOperationCompleted;
        
        private System.Threading.SendOrPostCallback asyncSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAsyncResultOperationCompleted;
        
        private System.Threading.SendOrPostCallback checkAsyncStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDeletedOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public NetSuiteService() {
            this.Url = Common.CustomAppSettingsSectionBase<NetSuiteAppSettings>.Current.WebServiceUrl;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public ApplicationInfo applicationInfo {
            get {
                return this.applicationInfoField;
            }
            set {
                this.applicationInfoField = value;
            }
        }
        
        public PartnerInfo partnerInfo {
            get {
                return this.partnerInfoField;
            }
            set {
                this.partnerInfoField = value;
            }
        }
        
        public Passport passport {
            get {
                return this.passportField;
            }
            set {
                this.passportField = value;
            }
        }
        
        public TokenPassport tokenPassport {
            get {
                return this.tokenPassportField;
            }
            set {
                this.tokenPassportField = value;
            }
        }
        
        public Preferences preferences {
            get {
                return this.preferencesField;
            }
            set {
                this.preferencesField = value;
            }
        }
        
        public DocumentInfo documentInfo {
            get {
                return this.documentInfoField;
            }
            set {
                this.documentInfoField = value;
            }
        }
        
        public SearchPreferences searchPreferences {
            get {
                return this.searchPreferencesField;
            }
            set {
                this.searchPreferencesField = value;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event loginCompletedEventHandler loginCompleted;
        
        public event ssoLoginCompletedEventHandler ssoLoginCompleted;
        
        public event mapSsoCompletedEventHandler mapSsoCompleted;
        
        public event changePasswordCompletedEventHandler changePasswordCompleted;
        
        public event changeEmailCompletedEventHandler changeEmailCompleted;
        
        public event logoutCompletedEventHandler logoutCompleted;
        
        public event addCompletedEventHandler addCompleted;
        
        public event deleteCompletedEventHandler deleteCompleted;
        
        public event searchCompletedEventHandler searchCompleted;
        
        public event searchMoreCompletedEventHandler searchMoreCompleted;
        
        public event searchMoreWithIdCompletedEventHandler searchMoreWithIdCompleted;
        
        public event searchNextCompletedEventHandler searchNextCompleted;
        
        public event updateCompletedEventHandler updateCompleted;
        
        public event upsertCompletedEventHandler upsertCompleted;
        
        public event addListCompletedEventHandler addListCompleted;
        
        public event deleteListCompletedEventHandler deleteListCompleted;
        
        public event updateListCompletedEventHandler updateListCompleted;
        
        public event upsertListCompletedEventHandler upsertListCompleted;
        
        public event getCompletedEventHandler getCompleted;
        
        public event getListCompletedEventHandler getListCompleted;
        
        public event getAllCompletedEventHandler getAllCompleted;
        
        public event getSavedSearchCompletedEventHandler getSavedSearchCompleted;
        
        public event getCustomizationIdCompletedEventHandler getCustomizationIdCompleted;
        
        public event initializeCompletedEventHandler initializeCompleted;
        
        public event initializeListCompletedEventHandler initializeListCompleted;
        
        public event getSelectValueCompletedEventHandler getSelectValueCompleted;
        
        public event getItemAvailabilityCompletedEventHandler getItemAvailabilityCompleted;
        
        public event getBudgetExchangeRateCompletedEventHandler getBudgetExchangeRateCompleted;
        
        public event getCurrencyRateCompletedEventHandler getCurrencyRateCompleted;
        
        public event getDataCenterUrlsCompletedEventHandler getDataCenterUrlsCompleted;
        
        public event getPostingTransactionSummaryCompletedEventHandler getPostingTransactionSummaryCompleted;
        
        public event getServerTimeCompletedEventHandler getServerTimeCompleted;
        
        public event attachCompletedEventHandler attachCompleted;
        
        public event detachCompletedEventHandler detachCompleted;
        
        public event updateInviteeStatusCompletedEventHandler updateInviteeStatusCompleted;
        
        public event updateInviteeStatusListCompletedEventHandler updateInviteeStatusListCompleted;
        
        public event asyncAddListCompletedEventHandler asyncAddListCompleted;
        
        public event asyncUpdateListCompletedEventHandler asyncUpdateListCompleted;
        
        public event asyncUpsertListCompletedEventHandler asyncUpsertListCompleted;
        
        public event asyncDeleteListCompletedEventHandler asyncDeleteListCompleted;
        
        public event asyncGetListCompletedEventHandler asyncGetListCompleted;
        
        public event asyncInitializeListCompletedEventHandler asyncInitializeListCompleted;
        
        public event asyncSearchCompletedEventHandler asyncSearchCompleted;
        
        public event getAsyncResultCompletedEventHandler getAsyncResultCompleted;
        
        public event checkAsyncStatusCompletedEventHandler checkAsyncStatusCompleted;
        
        public event getDeletedCompletedEventHandler getDeletedCompleted;
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("login", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sessionResponse")]
        public SessionResponse login(Passport passport) {
            object[] results = this.Invoke("login", new object[] {
                        passport});
            return ((SessionResponse)(results[0]));
        }
        
        public void loginAsync(Passport passport) {
            this.loginAsync(passport, null);
        }
        
        public void loginAsync(Passport passport, object userState) {
            if ((this.loginOperationCompleted == null)) {
                this.loginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnloginOperationCompleted);
            }
            this.InvokeAsync("login", new object[] {
                        passport}, this.loginOperationCompleted, userState);
        }
        
        private void OnloginOperationCompleted(object arg) {
            if ((this.loginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.loginCompleted(this, new loginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ssoLogin", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sessionResponse")]
        public SessionResponse ssoLogin(SsoPassport ssoPassport) {
            object[] results = this.Invoke("ssoLogin", new object[] {
                        ssoPassport});
            return ((SessionResponse)(results[0]));
        }
        
        public void ssoLoginAsync(SsoPassport ssoPassport) {
            this.ssoLoginAsync(ssoPassport, null);
        }
        
        public void ssoLoginAsync(SsoPassport ssoPassport, object userState) {
            if ((this.ssoLoginOperationCompleted == null)) {
                this.ssoLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnssoLoginOperationCompleted);
            }
            this.InvokeAsync("ssoLogin", new object[] {
                        ssoPassport}, this.ssoLoginOperationCompleted, userState);
        }
        
        private void OnssoLoginOperationCompleted(object arg) {
            if ((this.ssoLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ssoLoginCompleted(this, new ssoLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("mapSso", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sessionResponse")]
        public SessionResponse mapSso(SsoCredentials ssoCredentials) {
            object[] results = this.Invoke("mapSso", new object[] {
                        ssoCredentials});
            return ((SessionResponse)(results[0]));
        }
        
        public void mapSsoAsync(SsoCredentials ssoCredentials) {
            this.mapSsoAsync(ssoCredentials, null);
        }
        
        public void mapSsoAsync(SsoCredentials ssoCredentials, object userState) {
            if ((this.mapSsoOperationCompleted == null)) {
                this.mapSsoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnmapSsoOperationCompleted);
            }
            this.InvokeAsync("mapSso", new object[] {
                        ssoCredentials}, this.mapSsoOperationCompleted, userState);
        }
        
        private void OnmapSsoOperationCompleted(object arg) {
            if ((this.mapSsoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.mapSsoCompleted(this, new mapSsoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("changePassword", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sessionResponse")]
        public SessionResponse changePassword([System.Xml.Serialization.XmlElementAttribute("changePassword")] ChangePassword changePassword1) {
            object[] results = this.Invoke("changePassword", new object[] {
                        changePassword1});
            return ((SessionResponse)(results[0]));
        }
        
        public void changePasswordAsync(ChangePassword changePassword1) {
            this.changePasswordAsync(changePassword1, null);
        }
        
        public void changePasswordAsync(ChangePassword changePassword1, object userState) {
            if ((this.changePasswordOperationCompleted == null)) {
                this.changePasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnchangePasswordOperationCompleted);
            }
            this.InvokeAsync("changePassword", new object[] {
                        changePassword1}, this.changePasswordOperationCompleted, userState);
        }
        
        private void OnchangePasswordOperationCompleted(object arg) {
            if ((this.changePasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.changePasswordCompleted(this, new changePasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("changeEmail", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sessionResponse")]
        public SessionResponse changeEmail([System.Xml.Serialization.XmlElementAttribute("changeEmail")] ChangeEmail changeEmail1) {
            object[] results = this.Invoke("changeEmail", new object[] {
                        changeEmail1});
            return ((SessionResponse)(results[0]));
        }
        
        public void changeEmailAsync(ChangeEmail changeEmail1) {
            this.changeEmailAsync(changeEmail1, null);
        }
        
        public void changeEmailAsync(ChangeEmail changeEmail1, object userState) {
            if ((this.changeEmailOperationCompleted == null)) {
                this.changeEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnchangeEmailOperationCompleted);
            }
            this.InvokeAsync("changeEmail", new object[] {
                        changeEmail1}, this.changeEmailOperationCompleted, userState);
        }
        
        private void OnchangeEmailOperationCompleted(object arg) {
            if ((this.changeEmailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.changeEmailCompleted(this, new changeEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("logout", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sessionResponse")]
        public SessionResponse logout() {
            object[] results = this.Invoke("logout", new object[0]);
            return ((SessionResponse)(results[0]));
        }
        
        public void logoutAsync() {
            this.logoutAsync(null);
        }
        
        public void logoutAsync(object userState) {
            if ((this.logoutOperationCompleted == null)) {
                this.logoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnlogoutOperationCompleted);
            }
            this.InvokeAsync("logout", new object[0], this.logoutOperationCompleted, userState);
        }
        
        private void OnlogoutOperationCompleted(object arg) {
            if ((this.logoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.logoutCompleted(this, new logoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("add", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse add(Record record) {
            object[] results = this.Invoke("add", new object[] {
                        record});
            return ((WriteResponse)(results[0]));
        }
        
        public void addAsync(Record record) {
            this.addAsync(record, null);
        }
        
        public void addAsync(Record record, object userState) {
            if ((this.addOperationCompleted == null)) {
                this.addOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddOperationCompleted);
            }
            this.InvokeAsync("add", new object[] {
                        record}, this.addOperationCompleted, userState);
        }
        
        private void OnaddOperationCompleted(object arg) {
            if ((this.addCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addCompleted(this, new addCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("delete", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse delete(BaseRef baseRef, DeletionReason deletionReason) {
            object[] results = this.Invoke("delete", new object[] {
                        baseRef,
                        deletionReason});
            return ((WriteResponse)(results[0]));
        }
        
        public void deleteAsync(BaseRef baseRef, DeletionReason deletionReason) {
            this.deleteAsync(baseRef, deletionReason, null);
        }
        
        public void deleteAsync(BaseRef baseRef, DeletionReason deletionReason, object userState) {
            if ((this.deleteOperationCompleted == null)) {
                this.deleteOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteOperationCompleted);
            }
            this.InvokeAsync("delete", new object[] {
                        baseRef,
                        deletionReason}, this.deleteOperationCompleted, userState);
        }
        
        private void OndeleteOperationCompleted(object arg) {
            if ((this.deleteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteCompleted(this, new deleteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("searchPreferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("search", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public SearchResult search(SearchRecord searchRecord) {
            object[] results = this.Invoke("search", new object[] {
                        searchRecord});
            return ((SearchResult)(results[0]));
        }
        
        public void searchAsync(SearchRecord searchRecord) {
            this.searchAsync(searchRecord, null);
        }
        
        public void searchAsync(SearchRecord searchRecord, object userState) {
            if ((this.searchOperationCompleted == null)) {
                this.searchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchOperationCompleted);
            }
            this.InvokeAsync("search", new object[] {
                        searchRecord}, this.searchOperationCompleted, userState);
        }
        
        private void OnsearchOperationCompleted(object arg) {
            if ((this.searchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchCompleted(this, new searchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("searchPreferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("searchMore", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("searchResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public SearchResult searchMore(int pageIndex) {
            object[] results = this.Invoke("searchMore", new object[] {
                        pageIndex});
            return ((SearchResult)(results[0]));
        }
        
        public void searchMoreAsync(int pageIndex) {
            this.searchMoreAsync(pageIndex, null);
        }
        
        public void searchMoreAsync(int pageIndex, object userState) {
            if ((this.searchMoreOperationCompleted == null)) {
                this.searchMoreOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchMoreOperationCompleted);
            }
            this.InvokeAsync("searchMore", new object[] {
                        pageIndex}, this.searchMoreOperationCompleted, userState);
        }
        
        private void OnsearchMoreOperationCompleted(object arg) {
            if ((this.searchMoreCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchMoreCompleted(this, new searchMoreCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("searchPreferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("searchMoreWithId", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("searchResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public SearchResult searchMoreWithId(string searchId, int pageIndex) {
            object[] results = this.Invoke("searchMoreWithId", new object[] {
                        searchId,
                        pageIndex});
            return ((SearchResult)(results[0]));
        }
        
        public void searchMoreWithIdAsync(string searchId, int pageIndex) {
            this.searchMoreWithIdAsync(searchId, pageIndex, null);
        }
        
        public void searchMoreWithIdAsync(string searchId, int pageIndex, object userState) {
            if ((this.searchMoreWithIdOperationCompleted == null)) {
                this.searchMoreWithIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchMoreWithIdOperationCompleted);
            }
            this.InvokeAsync("searchMoreWithId", new object[] {
                        searchId,
                        pageIndex}, this.searchMoreWithIdOperationCompleted, userState);
        }
        
        private void OnsearchMoreWithIdOperationCompleted(object arg) {
            if ((this.searchMoreWithIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchMoreWithIdCompleted(this, new searchMoreWithIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("searchPreferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("searchNext", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("searchResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public SearchResult searchNext() {
            object[] results = this.Invoke("searchNext", new object[0]);
            return ((SearchResult)(results[0]));
        }
        
        public void searchNextAsync() {
            this.searchNextAsync(null);
        }
        
        public void searchNextAsync(object userState) {
            if ((this.searchNextOperationCompleted == null)) {
                this.searchNextOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchNextOperationCompleted);
            }
            this.InvokeAsync("searchNext", new object[0], this.searchNextOperationCompleted, userState);
        }
        
        private void OnsearchNextOperationCompleted(object arg) {
            if ((this.searchNextCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchNextCompleted(this, new searchNextCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("update", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse update(Record record) {
            object[] results = this.Invoke("update", new object[] {
                        record});
            return ((WriteResponse)(results[0]));
        }
        
        public void updateAsync(Record record) {
            this.updateAsync(record, null);
        }
        
        public void updateAsync(Record record, object userState) {
            if ((this.updateOperationCompleted == null)) {
                this.updateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateOperationCompleted);
            }
            this.InvokeAsync("update", new object[] {
                        record}, this.updateOperationCompleted, userState);
        }
        
        private void OnupdateOperationCompleted(object arg) {
            if ((this.updateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateCompleted(this, new updateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("upsert", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse upsert(Record record) {
            object[] results = this.Invoke("upsert", new object[] {
                        record});
            return ((WriteResponse)(results[0]));
        }
        
        public void upsertAsync(Record record) {
            this.upsertAsync(record, null);
        }
        
        public void upsertAsync(Record record, object userState) {
            if ((this.upsertOperationCompleted == null)) {
                this.upsertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupsertOperationCompleted);
            }
            this.InvokeAsync("upsert", new object[] {
                        record}, this.upsertOperationCompleted, userState);
        }
        
        private void OnupsertOperationCompleted(object arg) {
            if ((this.upsertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upsertCompleted(this, new upsertCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("addList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponseList")]
        public WriteResponseList addList([System.Xml.Serialization.XmlElementAttribute("record")] Record[] record) {
            object[] results = this.Invoke("addList", new object[] {
                        record});
            return ((WriteResponseList)(results[0]));
        }
        
        public void addListAsync(Record[] record) {
            this.addListAsync(record, null);
        }
        
        public void addListAsync(Record[] record, object userState) {
            if ((this.addListOperationCompleted == null)) {
                this.addListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddListOperationCompleted);
            }
            this.InvokeAsync("addList", new object[] {
                        record}, this.addListOperationCompleted, userState);
        }
        
        private void OnaddListOperationCompleted(object arg) {
            if ((this.addListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addListCompleted(this, new addListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("deleteList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponseList")]
        public WriteResponseList deleteList([System.Xml.Serialization.XmlElementAttribute("baseRef")] BaseRef[] baseRef, DeletionReason deletionReason) {
            object[] results = this.Invoke("deleteList", new object[] {
                        baseRef,
                        deletionReason});
            return ((WriteResponseList)(results[0]));
        }
        
        public void deleteListAsync(BaseRef[] baseRef, DeletionReason deletionReason) {
            this.deleteListAsync(baseRef, deletionReason, null);
        }
        
        public void deleteListAsync(BaseRef[] baseRef, DeletionReason deletionReason, object userState) {
            if ((this.deleteListOperationCompleted == null)) {
                this.deleteListOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteListOperationCompleted);
            }
            this.InvokeAsync("deleteList", new object[] {
                        baseRef,
                        deletionReason}, this.deleteListOperationCompleted, userState);
        }
        
        private void OndeleteListOperationCompleted(object arg) {
            if ((this.deleteListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteListCompleted(this, new deleteListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("updateList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponseList")]
        public WriteResponseList updateList([System.Xml.Serialization.XmlElementAttribute("record")] Record[] record) {
            object[] results = this.Invoke("updateList", new object[] {
                        record});
            return ((WriteResponseList)(results[0]));
        }
        
        public void updateListAsync(Record[] record) {
            this.updateListAsync(record, null);
        }
        
        public void updateListAsync(Record[] record, object userState) {
            if ((this.updateListOperationCompleted == null)) {
                this.updateListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateListOperationCompleted);
            }
            this.InvokeAsync("updateList", new object[] {
                        record}, this.updateListOperationCompleted, userState);
        }
        
        private void OnupdateListOperationCompleted(object arg) {
            if ((this.updateListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateListCompleted(this, new updateListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("upsertList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponseList")]
        public WriteResponseList upsertList([System.Xml.Serialization.XmlElementAttribute("record")] Record[] record) {
            object[] results = this.Invoke("upsertList", new object[] {
                        record});
            return ((WriteResponseList)(results[0]));
        }
        
        public void upsertListAsync(Record[] record) {
            this.upsertListAsync(record, null);
        }
        
        public void upsertListAsync(Record[] record, object userState) {
            if ((this.upsertListOperationCompleted == null)) {
                this.upsertListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupsertListOperationCompleted);
            }
            this.InvokeAsync("upsertList", new object[] {
                        record}, this.upsertListOperationCompleted, userState);
        }
        
        private void OnupsertListOperationCompleted(object arg) {
            if ((this.upsertListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upsertListCompleted(this, new upsertListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("get", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("readResponse")]
        public ReadResponse get(BaseRef baseRef) {
            object[] results = this.Invoke("get", new object[] {
                        baseRef});
            return ((ReadResponse)(results[0]));
        }
        
        public void getAsync(BaseRef baseRef) {
            this.getAsync(baseRef, null);
        }
        
        public void getAsync(BaseRef baseRef, object userState) {
            if ((this.getOperationCompleted == null)) {
                this.getOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetOperationCompleted);
            }
            this.InvokeAsync("get", new object[] {
                        baseRef}, this.getOperationCompleted, userState);
        }
        
        private void OngetOperationCompleted(object arg) {
            if ((this.getCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCompleted(this, new getCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("readResponseList")]
        public ReadResponseList getList([System.Xml.Serialization.XmlElementAttribute("baseRef")] BaseRef[] baseRef) {
            object[] results = this.Invoke("getList", new object[] {
                        baseRef});
            return ((ReadResponseList)(results[0]));
        }
        
        public void getListAsync(BaseRef[] baseRef) {
            this.getListAsync(baseRef, null);
        }
        
        public void getListAsync(BaseRef[] baseRef, object userState) {
            if ((this.getListOperationCompleted == null)) {
                this.getListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetListOperationCompleted);
            }
            this.InvokeAsync("getList", new object[] {
                        baseRef}, this.getListOperationCompleted, userState);
        }
        
        private void OngetListOperationCompleted(object arg) {
            if ((this.getListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getListCompleted(this, new getListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getAll", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetAllResult getAll(GetAllRecord record) {
            object[] results = this.Invoke("getAll", new object[] {
                        record});
            return ((GetAllResult)(results[0]));
        }
        
        public void getAllAsync(GetAllRecord record) {
            this.getAllAsync(record, null);
        }
        
        public void getAllAsync(GetAllRecord record, object userState) {
            if ((this.getAllOperationCompleted == null)) {
                this.getAllOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAllOperationCompleted);
            }
            this.InvokeAsync("getAll", new object[] {
                        record}, this.getAllOperationCompleted, userState);
        }
        
        private void OngetAllOperationCompleted(object arg) {
            if ((this.getAllCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAllCompleted(this, new getAllCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getSavedSearch", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetSavedSearchResult getSavedSearch(GetSavedSearchRecord record) {
            object[] results = this.Invoke("getSavedSearch", new object[] {
                        record});
            return ((GetSavedSearchResult)(results[0]));
        }
        
        public void getSavedSearchAsync(GetSavedSearchRecord record) {
            this.getSavedSearchAsync(record, null);
        }
        
        public void getSavedSearchAsync(GetSavedSearchRecord record, object userState) {
            if ((this.getSavedSearchOperationCompleted == null)) {
                this.getSavedSearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetSavedSearchOperationCompleted);
            }
            this.InvokeAsync("getSavedSearch", new object[] {
                        record}, this.getSavedSearchOperationCompleted, userState);
        }
        
        private void OngetSavedSearchOperationCompleted(object arg) {
            if ((this.getSavedSearchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getSavedSearchCompleted(this, new getSavedSearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getCustomizationId", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetCustomizationIdResult getCustomizationId(CustomizationType customizationType, bool includeInactives) {
            object[] results = this.Invoke("getCustomizationId", new object[] {
                        customizationType,
                        includeInactives});
            return ((GetCustomizationIdResult)(results[0]));
        }
        
        public void getCustomizationIdAsync(CustomizationType customizationType, bool includeInactives) {
            this.getCustomizationIdAsync(customizationType, includeInactives, null);
        }
        
        public void getCustomizationIdAsync(CustomizationType customizationType, bool includeInactives, object userState) {
            if ((this.getCustomizationIdOperationCompleted == null)) {
                this.getCustomizationIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCustomizationIdOperationCompleted);
            }
            this.InvokeAsync("getCustomizationId", new object[] {
                        customizationType,
                        includeInactives}, this.getCustomizationIdOperationCompleted, userState);
        }
        
        private void OngetCustomizationIdOperationCompleted(object arg) {
            if ((this.getCustomizationIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCustomizationIdCompleted(this, new getCustomizationIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("initialize", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("readResponse")]
        public ReadResponse initialize(InitializeRecord initializeRecord) {
            object[] results = this.Invoke("initialize", new object[] {
                        initializeRecord});
            return ((ReadResponse)(results[0]));
        }
        
        public void initializeAsync(InitializeRecord initializeRecord) {
            this.initializeAsync(initializeRecord, null);
        }
        
        public void initializeAsync(InitializeRecord initializeRecord, object userState) {
            if ((this.initializeOperationCompleted == null)) {
                this.initializeOperationCompleted = new System.Threading.SendOrPostCallback(this.OninitializeOperationCompleted);
            }
            this.InvokeAsync("initialize", new object[] {
                        initializeRecord}, this.initializeOperationCompleted, userState);
        }
        
        private void OninitializeOperationCompleted(object arg) {
            if ((this.initializeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.initializeCompleted(this, new initializeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("initializeList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("readResponseList")]
        public ReadResponseList initializeList([System.Xml.Serialization.XmlElementAttribute("initializeRecord")] InitializeRecord[] initializeRecord) {
            object[] results = this.Invoke("initializeList", new object[] {
                        initializeRecord});
            return ((ReadResponseList)(results[0]));
        }
        
        public void initializeListAsync(InitializeRecord[] initializeRecord) {
            this.initializeListAsync(initializeRecord, null);
        }
        
        public void initializeListAsync(InitializeRecord[] initializeRecord, object userState) {
            if ((this.initializeListOperationCompleted == null)) {
                this.initializeListOperationCompleted = new System.Threading.SendOrPostCallback(this.OninitializeListOperationCompleted);
            }
            this.InvokeAsync("initializeList", new object[] {
                        initializeRecord}, this.initializeListOperationCompleted, userState);
        }
        
        private void OninitializeListOperationCompleted(object arg) {
            if ((this.initializeListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.initializeListCompleted(this, new initializeListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getSelectValue", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetSelectValueResult getSelectValue(GetSelectValueFieldDescription fieldDescription, int pageIndex) {
            object[] results = this.Invoke("getSelectValue", new object[] {
                        fieldDescription,
                        pageIndex});
            return ((GetSelectValueResult)(results[0]));
        }
        
        public void getSelectValueAsync(GetSelectValueFieldDescription fieldDescription, int pageIndex) {
            this.getSelectValueAsync(fieldDescription, pageIndex, null);
        }
        
        public void getSelectValueAsync(GetSelectValueFieldDescription fieldDescription, int pageIndex, object userState) {
            if ((this.getSelectValueOperationCompleted == null)) {
                this.getSelectValueOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetSelectValueOperationCompleted);
            }
            this.InvokeAsync("getSelectValue", new object[] {
                        fieldDescription,
                        pageIndex}, this.getSelectValueOperationCompleted, userState);
        }
        
        private void OngetSelectValueOperationCompleted(object arg) {
            if ((this.getSelectValueCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getSelectValueCompleted(this, new getSelectValueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getItemAvailability", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetItemAvailabilityResult getItemAvailability(ItemAvailabilityFilter itemAvailabilityFilter) {
            object[] results = this.Invoke("getItemAvailability", new object[] {
                        itemAvailabilityFilter});
            return ((GetItemAvailabilityResult)(results[0]));
        }
        
        public void getItemAvailabilityAsync(ItemAvailabilityFilter itemAvailabilityFilter) {
            this.getItemAvailabilityAsync(itemAvailabilityFilter, null);
        }
        
        public void getItemAvailabilityAsync(ItemAvailabilityFilter itemAvailabilityFilter, object userState) {
            if ((this.getItemAvailabilityOperationCompleted == null)) {
                this.getItemAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetItemAvailabilityOperationCompleted);
            }
            this.InvokeAsync("getItemAvailability", new object[] {
                        itemAvailabilityFilter}, this.getItemAvailabilityOperationCompleted, userState);
        }
        
        private void OngetItemAvailabilityOperationCompleted(object arg) {
            if ((this.getItemAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getItemAvailabilityCompleted(this, new getItemAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getBudgetExchangeRate", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetBudgetExchangeRateResult getBudgetExchangeRate(BudgetExchangeRateFilter budgetExchangeRateFilter) {
            object[] results = this.Invoke("getBudgetExchangeRate", new object[] {
                        budgetExchangeRateFilter});
            return ((GetBudgetExchangeRateResult)(results[0]));
        }
        
        public void getBudgetExchangeRateAsync(BudgetExchangeRateFilter budgetExchangeRateFilter) {
            this.getBudgetExchangeRateAsync(budgetExchangeRateFilter, null);
        }
        
        public void getBudgetExchangeRateAsync(BudgetExchangeRateFilter budgetExchangeRateFilter, object userState) {
            if ((this.getBudgetExchangeRateOperationCompleted == null)) {
                this.getBudgetExchangeRateOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetBudgetExchangeRateOperationCompleted);
            }
            this.InvokeAsync("getBudgetExchangeRate", new object[] {
                        budgetExchangeRateFilter}, this.getBudgetExchangeRateOperationCompleted, userState);
        }
        
        private void OngetBudgetExchangeRateOperationCompleted(object arg) {
            if ((this.getBudgetExchangeRateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getBudgetExchangeRateCompleted(this, new getBudgetExchangeRateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getCurrencyRate", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetCurrencyRateResult getCurrencyRate(CurrencyRateFilter currencyRateFilter) {
            object[] results = this.Invoke("getCurrencyRate", new object[] {
                        currencyRateFilter});
            return ((GetCurrencyRateResult)(results[0]));
        }
        
        public void getCurrencyRateAsync(CurrencyRateFilter currencyRateFilter) {
            this.getCurrencyRateAsync(currencyRateFilter, null);
        }
        
        public void getCurrencyRateAsync(CurrencyRateFilter currencyRateFilter, object userState) {
            if ((this.getCurrencyRateOperationCompleted == null)) {
                this.getCurrencyRateOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCurrencyRateOperationCompleted);
            }
            this.InvokeAsync("getCurrencyRate", new object[] {
                        currencyRateFilter}, this.getCurrencyRateOperationCompleted, userState);
        }
        
        private void OngetCurrencyRateOperationCompleted(object arg) {
            if ((this.getCurrencyRateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCurrencyRateCompleted(this, new getCurrencyRateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getDataCenterUrls", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetDataCenterUrlsResult getDataCenterUrls(string account) {
            object[] results = this.Invoke("getDataCenterUrls", new object[] {
                        account});
            return ((GetDataCenterUrlsResult)(results[0]));
        }
        
        public void getDataCenterUrlsAsync(string account) {
            this.getDataCenterUrlsAsync(account, null);
        }
        
        public void getDataCenterUrlsAsync(string account, object userState) {
            if ((this.getDataCenterUrlsOperationCompleted == null)) {
                this.getDataCenterUrlsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetDataCenterUrlsOperationCompleted);
            }
            this.InvokeAsync("getDataCenterUrls", new object[] {
                        account}, this.getDataCenterUrlsOperationCompleted, userState);
        }
        
        private void OngetDataCenterUrlsOperationCompleted(object arg) {
            if ((this.getDataCenterUrlsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getDataCenterUrlsCompleted(this, new getDataCenterUrlsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getPostingTransactionSummary", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetPostingTransactionSummaryResult getPostingTransactionSummary(PostingTransactionSummaryField fields, PostingTransactionSummaryFilter filters, int pageIndex, string operationId) {
            object[] results = this.Invoke("getPostingTransactionSummary", new object[] {
                        fields,
                        filters,
                        pageIndex,
                        operationId});
            return ((GetPostingTransactionSummaryResult)(results[0]));
        }
        
        public void getPostingTransactionSummaryAsync(PostingTransactionSummaryField fields, PostingTransactionSummaryFilter filters, int pageIndex, string operationId) {
            this.getPostingTransactionSummaryAsync(fields, filters, pageIndex, operationId, null);
        }
        
        public void getPostingTransactionSummaryAsync(PostingTransactionSummaryField fields, PostingTransactionSummaryFilter filters, int pageIndex, string operationId, object userState) {
            if ((this.getPostingTransactionSummaryOperationCompleted == null)) {
                this.getPostingTransactionSummaryOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetPostingTransactionSummaryOperationCompleted);
            }
            this.InvokeAsync("getPostingTransactionSummary", new object[] {
                        fields,
                        filters,
                        pageIndex,
                        operationId}, this.getPostingTransactionSummaryOperationCompleted, userState);
        }
        
        private void OngetPostingTransactionSummaryOperationCompleted(object arg) {
            if ((this.getPostingTransactionSummaryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPostingTransactionSummaryCompleted(this, new getPostingTransactionSummaryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getServerTime", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetServerTimeResult getServerTime() {
            object[] results = this.Invoke("getServerTime", new object[0]);
            return ((GetServerTimeResult)(results[0]));
        }
        
        public void getServerTimeAsync() {
            this.getServerTimeAsync(null);
        }
        
        public void getServerTimeAsync(object userState) {
            if ((this.getServerTimeOperationCompleted == null)) {
                this.getServerTimeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetServerTimeOperationCompleted);
            }
            this.InvokeAsync("getServerTime", new object[0], this.getServerTimeOperationCompleted, userState);
        }
        
        private void OngetServerTimeOperationCompleted(object arg) {
            if ((this.getServerTimeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerTimeCompleted(this, new getServerTimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("attach", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse attach(AttachReference attachReference) {
            object[] results = this.Invoke("attach", new object[] {
                        attachReference});
            return ((WriteResponse)(results[0]));
        }
        
        public void attachAsync(AttachReference attachReference) {
            this.attachAsync(attachReference, null);
        }
        
        public void attachAsync(AttachReference attachReference, object userState) {
            if ((this.attachOperationCompleted == null)) {
                this.attachOperationCompleted = new System.Threading.SendOrPostCallback(this.OnattachOperationCompleted);
            }
            this.InvokeAsync("attach", new object[] {
                        attachReference}, this.attachOperationCompleted, userState);
        }
        
        private void OnattachOperationCompleted(object arg) {
            if ((this.attachCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.attachCompleted(this, new attachCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("detach", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse detach(DetachReference detachReference) {
            object[] results = this.Invoke("detach", new object[] {
                        detachReference});
            return ((WriteResponse)(results[0]));
        }
        
        public void detachAsync(DetachReference detachReference) {
            this.detachAsync(detachReference, null);
        }
        
        public void detachAsync(DetachReference detachReference, object userState) {
            if ((this.detachOperationCompleted == null)) {
                this.detachOperationCompleted = new System.Threading.SendOrPostCallback(this.OndetachOperationCompleted);
            }
            this.InvokeAsync("detach", new object[] {
                        detachReference}, this.detachOperationCompleted, userState);
        }
        
        private void OndetachOperationCompleted(object arg) {
            if ((this.detachCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.detachCompleted(this, new detachCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("updateInviteeStatus", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponse")]
        public WriteResponse updateInviteeStatus(UpdateInviteeStatusReference updateInviteeStatusReference) {
            object[] results = this.Invoke("updateInviteeStatus", new object[] {
                        updateInviteeStatusReference});
            return ((WriteResponse)(results[0]));
        }
        
        public void updateInviteeStatusAsync(UpdateInviteeStatusReference updateInviteeStatusReference) {
            this.updateInviteeStatusAsync(updateInviteeStatusReference, null);
        }
        
        public void updateInviteeStatusAsync(UpdateInviteeStatusReference updateInviteeStatusReference, object userState) {
            if ((this.updateInviteeStatusOperationCompleted == null)) {
                this.updateInviteeStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateInviteeStatusOperationCompleted);
            }
            this.InvokeAsync("updateInviteeStatus", new object[] {
                        updateInviteeStatusReference}, this.updateInviteeStatusOperationCompleted, userState);
        }
        
        private void OnupdateInviteeStatusOperationCompleted(object arg) {
            if ((this.updateInviteeStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateInviteeStatusCompleted(this, new updateInviteeStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("updateInviteeStatusList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("writeResponseList")]
        public WriteResponseList updateInviteeStatusList([System.Xml.Serialization.XmlElementAttribute("updateInviteeStatusReference")] UpdateInviteeStatusReference[] updateInviteeStatusReference) {
            object[] results = this.Invoke("updateInviteeStatusList", new object[] {
                        updateInviteeStatusReference});
            return ((WriteResponseList)(results[0]));
        }
        
        public void updateInviteeStatusListAsync(UpdateInviteeStatusReference[] updateInviteeStatusReference) {
            this.updateInviteeStatusListAsync(updateInviteeStatusReference, null);
        }
        
        public void updateInviteeStatusListAsync(UpdateInviteeStatusReference[] updateInviteeStatusReference, object userState) {
            if ((this.updateInviteeStatusListOperationCompleted == null)) {
                this.updateInviteeStatusListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateInviteeStatusListOperationCompleted);
            }
            this.InvokeAsync("updateInviteeStatusList", new object[] {
                        updateInviteeStatusReference}, this.updateInviteeStatusListOperationCompleted, userState);
        }
        
        private void OnupdateInviteeStatusListOperationCompleted(object arg) {
            if ((this.updateInviteeStatusListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateInviteeStatusListCompleted(this, new updateInviteeStatusListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncAddList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncAddList([System.Xml.Serialization.XmlElementAttribute("record")] Record[] record) {
            object[] results = this.Invoke("asyncAddList", new object[] {
                        record});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncAddListAsync(Record[] record) {
            this.asyncAddListAsync(record, null);
        }
        
        public void asyncAddListAsync(Record[] record, object userState) {
            if ((this.asyncAddListOperationCompleted == null)) {
                this.asyncAddListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncAddListOperationCompleted);
            }
            this.InvokeAsync("asyncAddList", new object[] {
                        record}, this.asyncAddListOperationCompleted, userState);
        }
        
        private void OnasyncAddListOperationCompleted(object arg) {
            if ((this.asyncAddListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncAddListCompleted(this, new asyncAddListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncUpdateList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncUpdateList([System.Xml.Serialization.XmlElementAttribute("record")] Record[] record) {
            object[] results = this.Invoke("asyncUpdateList", new object[] {
                        record});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncUpdateListAsync(Record[] record) {
            this.asyncUpdateListAsync(record, null);
        }
        
        public void asyncUpdateListAsync(Record[] record, object userState) {
            if ((this.asyncUpdateListOperationCompleted == null)) {
                this.asyncUpdateListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncUpdateListOperationCompleted);
            }
            this.InvokeAsync("asyncUpdateList", new object[] {
                        record}, this.asyncUpdateListOperationCompleted, userState);
        }
        
        private void OnasyncUpdateListOperationCompleted(object arg) {
            if ((this.asyncUpdateListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncUpdateListCompleted(this, new asyncUpdateListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncUpsertList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncUpsertList([System.Xml.Serialization.XmlElementAttribute("record")] Record[] record) {
            object[] results = this.Invoke("asyncUpsertList", new object[] {
                        record});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncUpsertListAsync(Record[] record) {
            this.asyncUpsertListAsync(record, null);
        }
        
        public void asyncUpsertListAsync(Record[] record, object userState) {
            if ((this.asyncUpsertListOperationCompleted == null)) {
                this.asyncUpsertListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncUpsertListOperationCompleted);
            }
            this.InvokeAsync("asyncUpsertList", new object[] {
                        record}, this.asyncUpsertListOperationCompleted, userState);
        }
        
        private void OnasyncUpsertListOperationCompleted(object arg) {
            if ((this.asyncUpsertListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncUpsertListCompleted(this, new asyncUpsertListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncDeleteList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncDeleteList([System.Xml.Serialization.XmlElementAttribute("baseRef")] BaseRef[] baseRef, DeletionReason deletionReason) {
            object[] results = this.Invoke("asyncDeleteList", new object[] {
                        baseRef,
                        deletionReason});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncDeleteListAsync(BaseRef[] baseRef, DeletionReason deletionReason) {
            this.asyncDeleteListAsync(baseRef, deletionReason, null);
        }
        
        public void asyncDeleteListAsync(BaseRef[] baseRef, DeletionReason deletionReason, object userState) {
            if ((this.asyncDeleteListOperationCompleted == null)) {
                this.asyncDeleteListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncDeleteListOperationCompleted);
            }
            this.InvokeAsync("asyncDeleteList", new object[] {
                        baseRef,
                        deletionReason}, this.asyncDeleteListOperationCompleted, userState);
        }
        
        private void OnasyncDeleteListOperationCompleted(object arg) {
            if ((this.asyncDeleteListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncDeleteListCompleted(this, new asyncDeleteListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncGetList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncGetList([System.Xml.Serialization.XmlElementAttribute("baseRef")] BaseRef[] baseRef) {
            object[] results = this.Invoke("asyncGetList", new object[] {
                        baseRef});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncGetListAsync(BaseRef[] baseRef) {
            this.asyncGetListAsync(baseRef, null);
        }
        
        public void asyncGetListAsync(BaseRef[] baseRef, object userState) {
            if ((this.asyncGetListOperationCompleted == null)) {
                this.asyncGetListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncGetListOperationCompleted);
            }
            this.InvokeAsync("asyncGetList", new object[] {
                        baseRef}, this.asyncGetListOperationCompleted, userState);
        }
        
        private void OnasyncGetListOperationCompleted(object arg) {
            if ((this.asyncGetListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncGetListCompleted(this, new asyncGetListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncInitializeList", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncInitializeList([System.Xml.Serialization.XmlElementAttribute("initializeRecord")] InitializeRecord[] initializeRecord) {
            object[] results = this.Invoke("asyncInitializeList", new object[] {
                        initializeRecord});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncInitializeListAsync(InitializeRecord[] initializeRecord) {
            this.asyncInitializeListAsync(initializeRecord, null);
        }
        
        public void asyncInitializeListAsync(InitializeRecord[] initializeRecord, object userState) {
            if ((this.asyncInitializeListOperationCompleted == null)) {
                this.asyncInitializeListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncInitializeListOperationCompleted);
            }
            this.InvokeAsync("asyncInitializeList", new object[] {
                        initializeRecord}, this.asyncInitializeListOperationCompleted, userState);
        }
        
        private void OnasyncInitializeListOperationCompleted(object arg) {
            if ((this.asyncInitializeListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncInitializeListCompleted(this, new asyncInitializeListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("searchPreferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("asyncSearch", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult asyncSearch(SearchRecord searchRecord) {
            object[] results = this.Invoke("asyncSearch", new object[] {
                        searchRecord});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void asyncSearchAsync(SearchRecord searchRecord) {
            this.asyncSearchAsync(searchRecord, null);
        }
        
        public void asyncSearchAsync(SearchRecord searchRecord, object userState) {
            if ((this.asyncSearchOperationCompleted == null)) {
                this.asyncSearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnasyncSearchOperationCompleted);
            }
            this.InvokeAsync("asyncSearch", new object[] {
                        searchRecord}, this.asyncSearchOperationCompleted, userState);
        }
        
        private void OnasyncSearchOperationCompleted(object arg) {
            if ((this.asyncSearchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.asyncSearchCompleted(this, new asyncSearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getAsyncResult", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncResult")]
        public AsyncResult getAsyncResult(string jobId, int pageIndex) {
            object[] results = this.Invoke("getAsyncResult", new object[] {
                        jobId,
                        pageIndex});
            return ((AsyncResult)(results[0]));
        }
        
        public void getAsyncResultAsync(string jobId, int pageIndex) {
            this.getAsyncResultAsync(jobId, pageIndex, null);
        }
        
        public void getAsyncResultAsync(string jobId, int pageIndex, object userState) {
            if ((this.getAsyncResultOperationCompleted == null)) {
                this.getAsyncResultOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAsyncResultOperationCompleted);
            }
            this.InvokeAsync("getAsyncResult", new object[] {
                        jobId,
                        pageIndex}, this.getAsyncResultOperationCompleted, userState);
        }
        
        private void OngetAsyncResultOperationCompleted(object arg) {
            if ((this.getAsyncResultCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAsyncResultCompleted(this, new getAsyncResultCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("checkAsyncStatus", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("asyncStatusResult", Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public AsyncStatusResult checkAsyncStatus(string jobId) {
            object[] results = this.Invoke("checkAsyncStatus", new object[] {
                        jobId});
            return ((AsyncStatusResult)(results[0]));
        }
        
        public void checkAsyncStatusAsync(string jobId) {
            this.checkAsyncStatusAsync(jobId, null);
        }
        
        public void checkAsyncStatusAsync(string jobId, object userState) {
            if ((this.checkAsyncStatusOperationCompleted == null)) {
                this.checkAsyncStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OncheckAsyncStatusOperationCompleted);
            }
            this.InvokeAsync("checkAsyncStatus", new object[] {
                        jobId}, this.checkAsyncStatusOperationCompleted, userState);
        }
        
        private void OncheckAsyncStatusOperationCompleted(object arg) {
            if ((this.checkAsyncStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.checkAsyncStatusCompleted(this, new checkAsyncStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("documentInfo", Direction=System.Web.Services.Protocols.SoapHeaderDirection.Out)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("applicationInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("partnerInfo")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenPassport")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("preferences")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("passport")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("getDeleted", RequestNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", ResponseNamespace="urn:messages_2019_2.platform.webservices.netsuite.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="urn:core_2019_2.platform.webservices.netsuite.com")]
        public GetDeletedResult getDeleted(GetDeletedFilter getDeletedFilter, int pageIndex) {
            object[] results = this.Invoke("getDeleted", new object[] {
                        getDeletedFilter,
                        pageIndex});
            return ((GetDeletedResult)(results[0]));
        }
        
        public void getDeletedAsync(GetDeletedFilter getDeletedFilter, int pageIndex) {
            this.getDeletedAsync(getDeletedFilter, pageIndex, null);
        }
        
        public void getDeletedAsync(GetDeletedFilter getDeletedFilter, int pageIndex, object userState) {
            if ((this.getDeletedOperationCompleted == null)) {
                this.getDeletedOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetDeletedOperationCompleted);
            }
            this.InvokeAsync("getDeleted", new object[] {
                        getDeletedFilter,
                        pageIndex}, this.getDeletedOperationCompleted, userState);
        }
        
        private void OngetDeletedOperationCompleted(object arg) {
            if ((this.getDeletedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getDeletedCompleted(this, new getDeletedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
