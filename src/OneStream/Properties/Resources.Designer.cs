namespace OneStream.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Esta clase se generó automáticamente mediante una herramienta como StronglyTypedResourceBuilder
    // a través de una herramienta como ResGen o Visual Studio.
    // Para agregar o quitar un miembro, edite el archivo .ResX y, a continuación, vuelva a ejecutar ResGen
    // con la opción /str o recompile su proyecto de VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OneStream.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Couldn&apos;t find any binding with the specified name.
        /// </summary>
        public static string BindingNotFoundError {
            get {
                return ResourceManager.GetString("BindingNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application:.
        /// </summary>
        public static string ConnectionFormApplicationLabel {
            get {
                return ResourceManager.GetString("ConnectionFormApplicationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Binding:.
        /// </summary>
        public static string ConnectionFormBindingLabel {
            get {
                return ResourceManager.GetString("ConnectionFormBindingLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect.
        /// </summary>
        public static string ConnectionFormConnectButton {
            get {
                return ResourceManager.GetString("ConnectionFormConnectButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cube:.
        /// </summary>
        public static string ConnectionFormCubeLabel {
            get {
                return ResourceManager.GetString("ConnectionFormCubeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnect.
        /// </summary>
        public static string ConnectionFormDisconnectButton {
            get {
                return ResourceManager.GetString("ConnectionFormDisconnectButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to POV Defaults:.
        /// </summary>
        public static string ConnectionFormPovDefaultsLabel {
            get {
                return ResourceManager.GetString("ConnectionFormPovDefaultsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scenario:.
        /// </summary>
        public static string ConnectionFormScenarioTypeLabel {
            get {
                return ResourceManager.GetString("ConnectionFormScenarioTypeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set POV Defaults.
        /// </summary>
        public static string ConnectionFormSetPovDefaultsButton {
            get {
                return ResourceManager.GetString("ConnectionFormSetPovDefaultsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection is not available.
        /// </summary>
        public static string ConnectionNotAvailableMessage {
            get {
                return ResourceManager.GetString("ConnectionNotAvailableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to API Secret Key:.
        /// </summary>
        public static string CreateBindingApiSecretLabel {
            get {
                return ResourceManager.GetString("CreateBindingApiSecretLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to API URL:.
        /// </summary>
        public static string CreateBindingApiUrlLabel {
            get {
                return ResourceManager.GetString("CreateBindingApiUrlLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application ID:.
        /// </summary>
        public static string CreateBindingApplicationIdLabel {
            get {
                return ResourceManager.GetString("CreateBindingApplicationIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application URI:.
        /// </summary>
        public static string CreateBindingApplicationUriLabel {
            get {
                return ResourceManager.GetString("CreateBindingApplicationUriLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Azure AD.
        /// </summary>
        public static string CreateBindingAzureAdConfigurationGroup {
            get {
                return ResourceManager.GetString("CreateBindingAzureAdConfigurationGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not connect to Azure Active Directory. Check all the configuration parameters are correct. Details:
        ///{0}.
        /// </summary>
        public static string CreateBindingAzureAdErrorMessage {
            get {
                return ResourceManager.GetString("CreateBindingAzureAdErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Binding.
        /// </summary>
        public static string CreateBindingDialogTitle {
            get {
                return ResourceManager.GetString("CreateBindingDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide a name for the binding.
        /// </summary>
        public static string CreateBindingEmptyNameError {
            get {
                return ResourceManager.GetString("CreateBindingEmptyNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty value.
        /// </summary>
        public static string CreateBindingEmptyValueError {
            get {
                return ResourceManager.GetString("CreateBindingEmptyValueError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server URL is not valid.
        /// </summary>
        public static string CreateBindingInvalidServerUrl {
            get {
                return ResourceManager.GetString("CreateBindingInvalidServerUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name is already in use by another binding.
        /// </summary>
        public static string CreateBindingNotUniqueNameError {
            get {
                return ResourceManager.GetString("CreateBindingNotUniqueNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is not a valid URI.
        /// </summary>
        public static string CreateBindingNotValidUri {
            get {
                return ResourceManager.GetString("CreateBindingNotValidUri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OneStream.
        /// </summary>
        public static string CreateBindingOneStreamConfigurationGroup {
            get {
                return ResourceManager.GetString("CreateBindingOneStreamConfigurationGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not connect to OneStream. Check all the configuration parameters are correct. Details:
        ///{0}.
        /// </summary>
        public static string CreateBindingOneStreamErrorMessage {
            get {
                return ResourceManager.GetString("CreateBindingOneStreamErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///     Trying to connect to Azure AD...
        /// </summary>
        public static string CreateBindingsAzureAdBusy {
            get {
                return ResourceManager.GetString("CreateBindingsAzureAdBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server URL:.
        /// </summary>
        public static string CreateBindingServerUrlLabel {
            get {
                return ResourceManager.GetString("CreateBindingServerUrlLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///     Trying to connect to OneStream...
        /// </summary>
        public static string CreateBindingsOneStreamBusy {
            get {
                return ResourceManager.GetString("CreateBindingsOneStreamBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tenant ID:.
        /// </summary>
        public static string CreateBindingTenantIdLabel {
            get {
                return ResourceManager.GetString("CreateBindingTenantIdLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OneStream.
        /// </summary>
        public static string DataAdaptorDisplayName {
            get {
                return ResourceManager.GetString("DataAdaptorDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is not a valid OneStream member.
        /// </summary>
        public static string FormApplicationEmptyError {
            get {
                return ResourceManager.GetString("FormApplicationEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Binding.
        /// </summary>
        public static string FormCreateBindingButton {
            get {
                return ResourceManager.GetString("FormCreateBindingButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected binding will be deleted from GalveRia, this cannot be reverted. Are you sure you want to delete this binding?.
        /// </summary>
        public static string FormDeleteBindingWarning {
            get {
                return ResourceManager.GetString("FormDeleteBindingWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Binding must be specified.
        /// </summary>
        public static string FormNoBindingError {
            get {
                return ResourceManager.GetString("FormNoBindingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid cube types found in the selected application.
        /// </summary>
        public static string FormNoCubesTypesError {
            get {
                return ResourceManager.GetString("FormNoCubesTypesError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid scenario types found in the selected application.
        /// </summary>
        public static string FormNoScenarioTypesError {
            get {
                return ResourceManager.GetString("FormNoScenarioTypesError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Binding is not valid.
        /// </summary>
        public static string FormNotValidBindingError {
            get {
                return ResourceManager.GetString("FormNotValidBindingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cube must not be empty.
        /// </summary>
        public static string FromEmptyCubeTypeError {
            get {
                return ResourceManager.GetString("FromEmptyCubeTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cube must not be empty.
        /// </summary>
        public static string FromEmptyScenarioTypeError {
            get {
                return ResourceManager.GetString("FromEmptyScenarioTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log in as user:.
        /// </summary>
        public static string LogInAsUserCheckBox {
            get {
                return ResourceManager.GetString("LogInAsUserCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log In.
        /// </summary>
        public static string LogInDialogTitle {
            get {
                return ResourceManager.GetString("LogInDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection could not be established. Check that the parameters are correct.
        ///Details:
        ///{0}.
        /// </summary>
        public static string LoginPingErrorMessage {
            get {
                return ResourceManager.GetString("LoginPingErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to connect: binding &apos;{0}&apos; not found.
        /// </summary>
        public static string MissingBindingErrorMessage {
            get {
                return ResourceManager.GetString("MissingBindingErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GalveRia.OneStream cannot find an IBufferAdapter in the service container.
        ///Make sure that the service container contains an implementation of IBufferAdapter.
        /// </summary>
        public static string MissingBufferAdapterExceptionText {
            get {
                return ResourceManager.GetString("MissingBufferAdapterExceptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GalveRia.OneStream cannot find an ICellAdapter in the service container.
        ///Make sure the service container contains an implementation of ICellAdapter.
        /// </summary>
        public static string MissingCellAdapterExceptionText {
            get {
                return ResourceManager.GetString("MissingCellAdapterExceptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GalveRia.OneStream cannot find an IMetadataAdapter in the service container.
        ///Make sure the service container contains an implementation of IMetadataAdapter.
        /// </summary>
        public static string MissingMetadataAdapterExceptionText {
            get {
                return ResourceManager.GetString("MissingMetadataAdapterExceptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GalveRia.OneStream cannot find an IScenarioTypesOrCubesAdapter in the service container.
        ///Make sure the service container contains an implementation of IScenarioTypesOrCubesAdapter.
        /// </summary>
        public static string MissingScenarioTypesOrCubesAdapterExceptionText {
            get {
                return ResourceManager.GetString("MissingScenarioTypesOrCubesAdapterExceptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some links in the Source Configuration table could return an unexpected value due to issues found in the dimensions mapping table. Check for errors and correct where possible..
        /// </summary>
        public static string MultiAdaptorConfigurationExcludedRowsMessage {
            get {
                return ResourceManager.GetString("MultiAdaptorConfigurationExcludedRowsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection has not been established.
        /// </summary>
        public static string RefreshLinksConnectionNotEstablished {
            get {
                return ResourceManager.GetString("RefreshLinksConnectionNotEstablished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while refreshing the links.
        ///{0}.
        /// </summary>
        public static string RefreshLinksErrorMessage {
            get {
                return ResourceManager.GetString("RefreshLinksErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some links could not be refreshed because their dimension values can no longer be found in their hierarchy, check the dimension table for more information.
        /// </summary>
        public static string RefreshLinksInvalidMembersMessage {
            get {
                return ResourceManager.GetString("RefreshLinksInvalidMembersMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not refresh.
        /// </summary>
        public static string RefreshLinksInvalidValue {
            get {
                return ResourceManager.GetString("RefreshLinksInvalidValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The links could not be refreshed, please check all links.
        /// </summary>
        public static string RefreshLinksSummaryFailMessage {
            get {
                return ResourceManager.GetString("RefreshLinksSummaryFailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The links have been refreshed. Review the errors reported in grid information for details..
        /// </summary>
        public static string RefreshLinksSummarySuccessMessage {
            get {
                return ResourceManager.GetString("RefreshLinksSummarySuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requested server was not found.
        /// </summary>
        public static string ServerNotFoundErrorMessage {
            get {
                return ResourceManager.GetString("ServerNotFoundErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requested service is unavailable.
        /// </summary>
        public static string ServiceUnavailableErrorMessage {
            get {
                return ResourceManager.GetString("ServiceUnavailableErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to POV Defaults.
        /// </summary>
        public static string SetPovDefaultsHeader {
            get {
                return ResourceManager.GetString("SetPovDefaultsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unknown error has occured, if the issue persists contact support..
        /// </summary>
        public static string SetPovDefaultsUnknownErrorMessage {
            get {
                return ResourceManager.GetString("SetPovDefaultsUnknownErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OneStream Configuration.
        /// </summary>
        public static string SingleDataAdaptorConfigurationTitle {
            get {
                return ResourceManager.GetString("SingleDataAdaptorConfigurationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dimension Mapping.
        /// </summary>
        public static string SingleDataAdaptorConnectionDimensionsHeader {
            get {
                return ResourceManager.GetString("SingleDataAdaptorConnectionDimensionsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination.
        /// </summary>
        public static string SingleDataAdaptorDocumentDimensionsHeader {
            get {
                return ResourceManager.GetString("SingleDataAdaptorDocumentDimensionsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Parameters.
        /// </summary>
        public static string SingleDataAdaptorExplicitDimensionsHeader {
            get {
                return ResourceManager.GetString("SingleDataAdaptorExplicitDimensionsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected region is not a valid mapping.
        /// </summary>
        public static string SingleDataAdaptorInvalidMappingError {
            get {
                return ResourceManager.GetString("SingleDataAdaptorInvalidMappingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected member is no longer valid.
        /// </summary>
        public static string SingleDataAdaptorInvalidMemberError {
            get {
                return ResourceManager.GetString("SingleDataAdaptorInvalidMemberError", resourceCulture);
            }
        }
    }
}
