namespace Essbase.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Essbase.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string BusyIndicatorDefaultText {
            get {
                return ResourceManager.GetString("BusyIndicatorDefaultText", resourceCulture);
            }
        }
        
        public static string BusyIndicatorDownloadingDimensionsText {
            get {
                return ResourceManager.GetString("BusyIndicatorDownloadingDimensionsText", resourceCulture);
            }
        }
        
        public static string BusyIndicatorRemappingDimensionsText {
            get {
                return ResourceManager.GetString("BusyIndicatorRemappingDimensionsText", resourceCulture);
            }
        }
        
        public static string ConfigureParametersAdminServiceTimeoutLabel {
            get {
                return ResourceManager.GetString("ConfigureParametersAdminServiceTimeoutLabel", resourceCulture);
            }
        }
        
        public static string ConfigureParametersButton {
            get {
                return ResourceManager.GetString("ConfigureParametersButton", resourceCulture);
            }
        }
        
        public static string ConfigureParametersDatasourceServiceTimeoutLabel {
            get {
                return ResourceManager.GetString("ConfigureParametersDatasourceServiceTimeoutLabel", resourceCulture);
            }
        }
        
        public static string ConfigureParametersDialogTitle {
            get {
                return ResourceManager.GetString("ConfigureParametersDialogTitle", resourceCulture);
            }
        }
        
        public static string ConfigureParametersDimensionMembersLimitLabel {
            get {
                return ResourceManager.GetString("ConfigureParametersDimensionMembersLimitLabel", resourceCulture);
            }
        }
        
        public static string ConfigureParametersDimensionMembersPerRequestLabel {
            get {
                return ResourceManager.GetString("ConfigureParametersDimensionMembersPerRequestLabel", resourceCulture);
            }
        }
        
        public static string ConfigureParametersMetadataGroupBox {
            get {
                return ResourceManager.GetString("ConfigureParametersMetadataGroupBox", resourceCulture);
            }
        }
        
        public static string ConfigureParametersQueryResultLimitLabel {
            get {
                return ResourceManager.GetString("ConfigureParametersQueryResultLimitLabel", resourceCulture);
            }
        }
        
        public static string ConfigureParametersQueryServiceTimeoutLabel {
            get {
                return ResourceManager.GetString("ConfigureParametersQueryServiceTimeoutLabel", resourceCulture);
            }
        }
        
        public static string ConfigureParametersRefreshLinksGroupBox {
            get {
                return ResourceManager.GetString("ConfigureParametersRefreshLinksGroupBox", resourceCulture);
            }
        }
        
        public static string ConfigureParametersTimeoutsGroupBox {
            get {
                return ResourceManager.GetString("ConfigureParametersTimeoutsGroupBox", resourceCulture);
            }
        }
        
        public static string ConnectionEditorViewModelConnFromTemplateAndCustomDimChangedMessage {
            get {
                return ResourceManager.GetString("ConnectionEditorViewModelConnFromTemplateAndCustomDimChangedMessage", resourceCulture);
            }
        }
        
        public static string CustomDimensionEntityText {
            get {
                return ResourceManager.GetString("CustomDimensionEntityText", resourceCulture);
            }
        }
        
        public static string CustomDimensionItemNoneDimensionText {
            get {
                return ResourceManager.GetString("CustomDimensionItemNoneDimensionText", resourceCulture);
            }
        }
        
        public static string CustomDimensionPeriodMonthText {
            get {
                return ResourceManager.GetString("CustomDimensionPeriodMonthText", resourceCulture);
            }
        }
        
        public static string CustomDimensionPeriodYearText {
            get {
                return ResourceManager.GetString("CustomDimensionPeriodYearText", resourceCulture);
            }
        }
        
        public static string CustomDimensionUnitText {
            get {
                return ResourceManager.GetString("CustomDimensionUnitText", resourceCulture);
            }
        }
        
        public static string DimensionMappingDialogTitle {
            get {
                return ResourceManager.GetString("DimensionMappingDialogTitle", resourceCulture);
            }
        }
        
        public static string DimensionMappingViewModelInfoText {
            get {
                return ResourceManager.GetString("DimensionMappingViewModelInfoText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorFormSaveButtonContent {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorFormSaveButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewAddButtonContent {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewAddButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewClearHistoryButtonContent {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewClearHistoryButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewConnectionDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewConnectionDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewConnectionGroupBoxHeaderText {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewConnectionGroupBoxHeaderText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewDeleteButtonContent {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewDeleteButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewDomainText {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewDomainText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewEditButtonContent {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewEditButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewGridViewNameColumn {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewGridViewNameColumn", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewGridViewStatusColumn {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewGridViewStatusColumn", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelApplicationCollectionEmptyValidationErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelApplicationCollectionEmptyValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelApplicationEmptyValidationErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelApplicationEmptyValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelApplyingConnectionChangesToDataObjectsMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelApplyingConnectionChangesToDataObjectsMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelBusyMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelBusyMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelConnectionCannotBeEdittedMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelConnectionCannotBeEdittedMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelConnectionDimensionCacheEmptyMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelConnectionDimensionCacheEmptyMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelConnectionInUseMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelConnectionInUseMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelConnectionsAlreadyEstablishedMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelConnectionsAlreadyEstablishedMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelConnectoionAlreadyEstablishedDialogCaption {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelConnectoionAlreadyEstablishedDialogCaption", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelDatabaseCollectionEmptyValidationErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelDatabaseCollectionEmptyValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelDatabaseEmptyValidationErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelDatabaseEmptyValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelDownloadingDimensionInformation {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelDownloadingDimensionInformation", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelDownloadingMembersMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelDownloadingMembersMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelDownloadingMetadataForConnectionMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelDownloadingMetadataForConnectionMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelEdittingConnectionFingerPrintMismatchMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelEdittingConnectionFingerPrintMismatchMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelEmptyURLValidationMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelEmptyURLValidationMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelErrorOnLoadingMetadataMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelErrorOnLoadingMetadataMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelFingerPrintMismatchMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelFingerPrintMismatchMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelHeaderText {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelHeaderText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelInValidURLValidationMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelInValidURLValidationMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelLoadingDimensionsErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelLoadingDimensionsErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelNameAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelNameAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewModelNameEmptyMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewModelNameEmptyMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionEditorViewTestConnectionsButtonContent {
            get {
                return ResourceManager.GetString("EssbaseConnectionEditorViewTestConnectionsButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormAddButtonText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormAddButtonText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormAllowDuplicateMemberNamesLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormAllowDuplicateMemberNamesLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormApplicationLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormApplicationLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormApplyServerButton {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormApplyServerButton", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormCancelButtonText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormCancelButtonText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormConnectButtonText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormConnectButtonText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormDisconnectButtonText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormDisconnectButtonText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormNameLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormNameLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormNoServersErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormNoServersErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormPovDefaultsLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormPovDefaultsLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormSelectApplicationComboBoxText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormSelectApplicationComboBoxText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormSelectDatabaseComboBoxText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormSelectDatabaseComboBoxText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormSelectServerComboBoxText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormSelectServerComboBoxText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormServerLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormServerLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormServerNotSelectedErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormServerNotSelectedErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormSetButtonText {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormSetButtonText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormTryConnectingErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormTryConnectingErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFormUrlLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFormUrlLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionFromDatabaseLabel {
            get {
                return ResourceManager.GetString("EssbaseConnectionFromDatabaseLabel", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionInterrupted {
            get {
                return ResourceManager.GetString("EssbaseConnectionInterrupted", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderConnectionText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderConnectionText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderConnectionTypeText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderConnectionTypeText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderFingerPrintMismatchSOlutionMessage {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderFingerPrintMismatchSOlutionMessage", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderMappingColumnHeaderPrefix {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderMappingColumnHeaderPrefix", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshCubeNameText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshCubeNameText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshDefaultEntityDimensionText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshDefaultEntityDimensionText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshDefaultMonthDimensionText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshDefaultMonthDimensionText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshDefaultUnitDimensionText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshDefaultUnitDimensionText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshDefaultYearDimensionText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshDefaultYearDimensionText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshEndpointNameText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshEndpointNameText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionProviderRefreshUserNameText {
            get {
                return ResourceManager.GetString("EssbaseConnectionProviderRefreshUserNameText", resourceCulture);
            }
        }
        
        public static string EssbaseConnectionTimeoutError {
            get {
                return ResourceManager.GetString("EssbaseConnectionTimeoutError", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewConnectionLabelContent {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewConnectionLabelContent", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewDataAdaptorLabel {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewDataAdaptorLabel", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewDimensionMappingsGroupboxHeader {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewDimensionMappingsGroupboxHeader", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewDimensionMappingsGroupboxHeader2 {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewDimensionMappingsGroupboxHeader2", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelCannotDisplayMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelCannotDisplayMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelDataAdaptorFetchedValueErrorText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelDataAdaptorFetchedValueErrorText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelDataObjectLabelDataObjectNameText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelDataObjectLabelDataObjectNameText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelDataObjectLabelDataObjectText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelDataObjectLabelDataObjectText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelSelectedConnectionEmptyErrorText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelSelectedConnectionEmptyErrorText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewModelTitle {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewModelTitle", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewNoConnectionsText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewNoConnectionsText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewResultsGroupBoxHeader {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewResultsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConfigurationViewSourceValueLabel {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConfigurationViewSourceValueLabel", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConnectionNotActiveMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConnectionNotActiveMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConnectionNotFoundMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConnectionNotFoundMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConnectionNotOpenMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConnectionNotOpenMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorConnectionText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorConnectionText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorDimensionText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorDimensionText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorEntityText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorEntityText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorErrorOnFetchingValueMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorErrorOnFetchingValueMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorFingerPrintMismatchMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorFingerPrintMismatchMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorGenericExceptionOnGetCellDataMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorGenericExceptionOnGetCellDataMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorGetInfoDisplayName {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorGetInfoDisplayName", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorInvalidSelectedMembersMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorInvalidSelectedMembersMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorMemberText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorMemberText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorMonthText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorMonthText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorNullValueMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorNullValueMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorOtherDimensionsText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorOtherDimensionsText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorRowViewModelMemberInvalidMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorRowViewModelMemberInvalidMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorRowViewModelMemberNullErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorRowViewModelMemberNullErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorUnitText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorUnitText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorViewDefaultDimesnionsText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorViewDefaultDimesnionsText", resourceCulture);
            }
        }
        
        public static string EssbaseDataAdaptorYearText {
            get {
                return ResourceManager.GetString("EssbaseDataAdaptorYearText", resourceCulture);
            }
        }
        
        public static string EssbaseDataConnectionCustomMemberNotDefined {
            get {
                return ResourceManager.GetString("EssbaseDataConnectionCustomMemberNotDefined", resourceCulture);
            }
        }
        
        public static string EssbaseDataConnectionFingerPrintMisMatchMEssage {
            get {
                return ResourceManager.GetString("EssbaseDataConnectionFingerPrintMisMatchMEssage", resourceCulture);
            }
        }
        
        public static string EssbaseDataConnectionLoadMetadataConnectionErrorMessage {
            get {
                return ResourceManager.GetString("EssbaseDataConnectionLoadMetadataConnectionErrorMessage", resourceCulture);
            }
        }
        
        public static string EssbaseEndpointPingFailedMessage {
            get {
                return ResourceManager.GetString("EssbaseEndpointPingFailedMessage", resourceCulture);
            }
        }
        
        public static string EssbaseLogInDialogTitle {
            get {
                return ResourceManager.GetString("EssbaseLogInDialogTitle", resourceCulture);
            }
        }
        
        public static string EssbaseLogInInvalidCredentialsError {
            get {
                return ResourceManager.GetString("EssbaseLogInInvalidCredentialsError", resourceCulture);
            }
        }
        
        public static string EssbaseLogInPasswordNotEmpty {
            get {
                return ResourceManager.GetString("EssbaseLogInPasswordNotEmpty", resourceCulture);
            }
        }
        
        public static string EssbaselogInPasswordTooLong {
            get {
                return ResourceManager.GetString("EssbaselogInPasswordTooLong", resourceCulture);
            }
        }
        
        public static string EssbaseLogInUserNameNotEmpty {
            get {
                return ResourceManager.GetString("EssbaseLogInUserNameNotEmpty", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewCancelButtonContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewConnectButtonContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewConnectButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewConnectionDetailsGroupboxHeader {
            get {
                return ResourceManager.GetString("EssbaseLogInViewConnectionDetailsGroupboxHeader", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewCredentialsLabelContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewCredentialsLabelContent", resourceCulture);
            }
        }
        
        public static string EssbaseLoginViewModelConnectingBusyMessage {
            get {
                return ResourceManager.GetString("EssbaseLoginViewModelConnectingBusyMessage", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewNameLabelContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewNameLabelContent", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewPasswordLabelContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewPasswordLabelContent", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewURLLabelContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewURLLabelContent", resourceCulture);
            }
        }
        
        public static string EssbaseLogInViewUserNameLabelContent {
            get {
                return ResourceManager.GetString("EssbaseLogInViewUserNameLabelContent", resourceCulture);
            }
        }
        
        public static string EssbaseMemberSelectorControlClearSelectionButtonContent {
            get {
                return ResourceManager.GetString("EssbaseMemberSelectorControlClearSelectionButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseMemberSelectorControlExecuteSearchCommandNotFoundText {
            get {
                return ResourceManager.GetString("EssbaseMemberSelectorControlExecuteSearchCommandNotFoundText", resourceCulture);
            }
        }
        
        public static string EssbaseMemberSelectorControlNameRadioButtonContent {
            get {
                return ResourceManager.GetString("EssbaseMemberSelectorControlNameRadioButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseMemberSelectorControlSearchTextBoxLabelTextValue {
            get {
                return ResourceManager.GetString("EssbaseMemberSelectorControlSearchTextBoxLabelTextValue", resourceCulture);
            }
        }
        
        public static string EssbaseMemberSelectorControlUniqueNameRadioButtonContent {
            get {
                return ResourceManager.GetString("EssbaseMemberSelectorControlUniqueNameRadioButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorConfigurationViewGridViewExcludedRowsMessage {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorConfigurationViewGridViewExcludedRowsMessage", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorRowViewModelPositonLabel {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorRowViewModelPositonLabel", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelContainerNameColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelContainerNameColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelEntityColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelEntityColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelLastReadValueColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelLastReadValueColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelMonthColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelMonthColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelPositionColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelPositionColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelSourceValueColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelSourceValueColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelStatusColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelStatusColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelUnitColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelUnitColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbaseMultiAdaptorTableViewModelYearColumnHeader {
            get {
                return ResourceManager.GetString("EssbaseMultiAdaptorTableViewModelYearColumnHeader", resourceCulture);
            }
        }
        
        public static string EssbasePOVDefaultsViewModelCannotConnectToServerMessage {
            get {
                return ResourceManager.GetString("EssbasePOVDefaultsViewModelCannotConnectToServerMessage", resourceCulture);
            }
        }
        
        public static string EssbasePOVDefaultsViewModelDimensionUsedValidationMessage {
            get {
                return ResourceManager.GetString("EssbasePOVDefaultsViewModelDimensionUsedValidationMessage", resourceCulture);
            }
        }
        
        public static string EssbaseRefreshLinksValuesNotSuccessMessage {
            get {
                return ResourceManager.GetString("EssbaseRefreshLinksValuesNotSuccessMessage", resourceCulture);
            }
        }
        
        public static string EssbaseRefreshLinksValuesSuccessMessage {
            get {
                return ResourceManager.GetString("EssbaseRefreshLinksValuesSuccessMessage", resourceCulture);
            }
        }
        
        public static string EssbaseServerPingFailedMessage {
            get {
                return ResourceManager.GetString("EssbaseServerPingFailedMessage", resourceCulture);
            }
        }
        
        public static string EssbaseServerPingUnknownFailMessage {
            get {
                return ResourceManager.GetString("EssbaseServerPingUnknownFailMessage", resourceCulture);
            }
        }
        
        public static string EssbaseServerResolvingExceptionMessage {
            get {
                return ResourceManager.GetString("EssbaseServerResolvingExceptionMessage", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsDialogTitle {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsDialogTitle", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewCancelButtonContent {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewDimensionMappingsGroupBoxHeader {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewDimensionMappingsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewEntityIdentifierLabel {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewEntityIdentifierLabel", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewOKButtonContent {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewOKButtonContent", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewPeriodMonthIdentifierLabel {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewPeriodMonthIdentifierLabel", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewPeriodYearIdentifierLabel {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewPeriodYearIdentifierLabel", resourceCulture);
            }
        }
        
        public static string EssbaseSetPOVDefaultsViewUnitValueIdentifierLabel {
            get {
                return ResourceManager.GetString("EssbaseSetPOVDefaultsViewUnitValueIdentifierLabel", resourceCulture);
            }
        }
        
        public static string EssbaseTestingAdaptorsBusyMessage {
            get {
                return ResourceManager.GetString("EssbaseTestingAdaptorsBusyMessage", resourceCulture);
            }
        }
        
        public static string EssbaseTestingDefaultBusyMessage {
            get {
                return ResourceManager.GetString("EssbaseTestingDefaultBusyMessage", resourceCulture);
            }
        }
        
        public static string MemberNotFoundByNameError {
            get {
                return ResourceManager.GetString("MemberNotFoundByNameError", resourceCulture);
            }
        }
        
        public static string MemberNotFoundByPathError {
            get {
                return ResourceManager.GetString("MemberNotFoundByPathError", resourceCulture);
            }
        }
        
        public static string MemberPathChangeWarning {
            get {
                return ResourceManager.GetString("MemberPathChangeWarning", resourceCulture);
            }
        }
        
        public static string NoConnectionsAvailableText {
            get {
                return ResourceManager.GetString("NoConnectionsAvailableText", resourceCulture);
            }
        }
        
        public static string PingServerBusyMessage {
            get {
                return ResourceManager.GetString("PingServerBusyMessage", resourceCulture);
            }
        }
        
        public static string PingServerUrlBusyMessage {
            get {
                return ResourceManager.GetString("PingServerUrlBusyMessage", resourceCulture);
            }
        }
        
        public static string RefreshLinksValuesProgressMessage {
            get {
                return ResourceManager.GetString("RefreshLinksValuesProgressMessage", resourceCulture);
            }
        }
        
        public static string WebProxyEndpointNotFound {
            get {
                return ResourceManager.GetString("WebProxyEndpointNotFound", resourceCulture);
            }
        }
    }
}
