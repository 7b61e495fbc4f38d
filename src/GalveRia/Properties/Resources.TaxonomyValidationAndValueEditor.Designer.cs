namespace GalveRia.Properties {
    public partial class Resources {
        
        public static string TaxonomySecondaryTagsViewAutoExpandScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewAutoExpandScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomySecondaryTagsViewAutoSelectScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewAutoSelectScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomySecondaryTagsViewAutoSelectScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewAutoSelectScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomySecondaryTagsViewClearSelectionScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewClearSelectionScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomySecondaryTagsViewClearSelectionScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewClearSelectionScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomySecondaryTagsViewCopyLabelContextMenuHeader {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewCopyLabelContextMenuHeader", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorDialogCaption {
            get {
                return ResourceManager.GetString("TaxonomySelectorDialogCaption", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorDialogViewCancelButton {
            get {
                return ResourceManager.GetString("TaxonomySelectorDialogViewCancelButton", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorDialogViewSelectTaxonomyButton {
            get {
                return ResourceManager.GetString("TaxonomySelectorDialogViewSelectTaxonomyButton", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorViewModelMigrateFromEsmaEsefTaxonomyErrorMessage {
            get {
                return ResourceManager.GetString("TaxonomySelectorViewModelMigrateFromEsmaEsefTaxonomyErrorMessage", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorViewModelMigrateToEsmaEsefTaxonomyErrorMessage {
            get {
                return ResourceManager.GetString("TaxonomySelectorViewModelMigrateToEsmaEsefTaxonomyErrorMessage", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorViewModelMigrateToSelectedTaxonomyQuestion {
            get {
                return ResourceManager.GetString("TaxonomySelectorViewModelMigrateToSelectedTaxonomyQuestion", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorViewReleaseNotesHeader {
            get {
                return ResourceManager.GetString("TaxonomySelectorViewReleaseNotesHeader", resourceCulture);
            }
        }
        
        public static string TaxonomySelectorViewTaxonomiesHeader {
            get {
                return ResourceManager.GetString("TaxonomySelectorViewTaxonomiesHeader", resourceCulture);
            }
        }
        
        public static string TaxonomyViewAddCustomSecondaryTags {
            get {
                return ResourceManager.GetString("TaxonomyViewAddCustomSecondaryTags", resourceCulture);
            }
        }
        
        public static string TaxonomyViewAddExtensionElementButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomyViewAddExtensionElementButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomyViewAddExtensionElementButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomyViewAddExtensionElementButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomyViewDeleteCustomSecondaryTags {
            get {
                return ResourceManager.GetString("TaxonomyViewDeleteCustomSecondaryTags", resourceCulture);
            }
        }
        
        public static string TaxonomyViewDeleteExtensionElementButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomyViewDeleteExtensionElementButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomyViewDeleteExtensionElementButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomyViewDeleteExtensionElementButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomyViewEditCustomSecondaryTags {
            get {
                return ResourceManager.GetString("TaxonomyViewEditCustomSecondaryTags", resourceCulture);
            }
        }
        
        public static string TaxonomyViewEditExtensionElementButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomyViewEditExtensionElementButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomyViewEditExtensionElementButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomyViewEditExtensionElementButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomyViewModelClipboardInUseException {
            get {
                return ResourceManager.GetString("TaxonomyViewModelClipboardInUseException", resourceCulture);
            }
        }
        
        public static string TaxonomyViewModelDefaultSearchText {
            get {
                return ResourceManager.GetString("TaxonomyViewModelDefaultSearchText", resourceCulture);
            }
        }
        
        public static string TaxonomyViewModelExecuteCopyPrimaryAndSecondaryTagsCommandClipboardException {
            get {
                return ResourceManager.GetString("TaxonomyViewModelExecuteCopyPrimaryAndSecondaryTagsCommandClipboardException", resourceCulture);
            }
        }
        
        public static string TaxonomyViewModelNavigateUpCommandPrimaryTagsFound {
            get {
                return ResourceManager.GetString("TaxonomyViewModelNavigateUpCommandPrimaryTagsFound", resourceCulture);
            }
        }
        
        public static string TaxonomyViewModelOnPropertyChangedPrimaryTagsHeaderText {
            get {
                return ResourceManager.GetString("TaxonomyViewModelOnPropertyChangedPrimaryTagsHeaderText", resourceCulture);
            }
        }
        
        public static string TaxonomyViewNavigateDownButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomyViewNavigateDownButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomyViewNavigateDownButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomyViewNavigateDownButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomyViewNavigateDownButtonToolTip {
            get {
                return ResourceManager.GetString("TaxonomyViewNavigateDownButtonToolTip", resourceCulture);
            }
        }
        
        public static string TaxonomyViewNavigateUpButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomyViewNavigateUpButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TaxonomyViewNavigateUpButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("TaxonomyViewNavigateUpButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TaxonomyViewNavigateUpButtonToolTip {
            get {
                return ResourceManager.GetString("TaxonomyViewNavigateUpButtonToolTip", resourceCulture);
            }
        }
        
        public static string TaxonomyViewOnDragInfoDefaultSecondaryTagsString {
            get {
                return ResourceManager.GetString("TaxonomyViewOnDragInfoDefaultSecondaryTagsString", resourceCulture);
            }
        }
        
        public static string TaxonomyViewPrimaryTagsTreeViewCopyPrimaryAndSecondaryTagsLabelContextMenuHeader {
            get {
                return ResourceManager.GetString("TaxonomyViewPrimaryTagsTreeViewCopyPrimaryAndSecondaryTagsLabelContextMenuHeader", resourceCulture);
            }
        }
        
        public static string TaxonomyViewPrimaryTagsTreeViewCopyPrimaryTagIdContextMenuHeader {
            get {
                return ResourceManager.GetString("TaxonomyViewPrimaryTagsTreeViewCopyPrimaryTagIdContextMenuHeader", resourceCulture);
            }
        }
        
        public static string TaxonomyViewPrimaryTagsTreeViewCopyTagLabelContextMenuHeader {
            get {
                return ResourceManager.GetString("TaxonomyViewPrimaryTagsTreeViewCopyTagLabelContextMenuHeader", resourceCulture);
            }
        }
        
        public static string TaxonomyViewSecondaryTagsHeader {
            get {
                return ResourceManager.GetString("TaxonomyViewSecondaryTagsHeader", resourceCulture);
            }
        }
        
        public static string TaxonomyViewTypedDimensionTooltip {
            get {
                return ResourceManager.GetString("TaxonomyViewTypedDimensionTooltip", resourceCulture);
            }
        }
        
        public static string ToggleBetweenTaxonomyTreesButtonToolTipDescription {
            get {
                return ResourceManager.GetString("ToggleBetweenTaxonomyTreesButtonToolTipDescription", resourceCulture);
            }
        }
        
        public static string ToggleBetweenTaxonomyTreesButtonToolTipTitle {
            get {
                return ResourceManager.GetString("ToggleBetweenTaxonomyTreesButtonToolTipTitle", resourceCulture);
            }
        }
        
        public static string UndoButtonContent {
            get {
                return ResourceManager.GetString("UndoButtonContent", resourceCulture);
            }
        }
        
        public static string UnsuccessfulLastRefreshLinksProcessErrorMessage {
            get {
                return ResourceManager.GetString("UnsuccessfulLastRefreshLinksProcessErrorMessage", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateDialogCancel {
            get {
                return ResourceManager.GetString("UpdateImportTemplateDialogCancel", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateDialogConnection {
            get {
                return ResourceManager.GetString("UpdateImportTemplateDialogConnection", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateDialogOk {
            get {
                return ResourceManager.GetString("UpdateImportTemplateDialogOk", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateDialogTablesToInsert {
            get {
                return ResourceManager.GetString("UpdateImportTemplateDialogTablesToInsert", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateDialogTitle {
            get {
                return ResourceManager.GetString("UpdateImportTemplateDialogTitle", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateDialogWorkbookToUpdate {
            get {
                return ResourceManager.GetString("UpdateImportTemplateDialogWorkbookToUpdate", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateHasChangesMessage {
            get {
                return ResourceManager.GetString("UpdateImportTemplateHasChangesMessage", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateNoChangesMessage {
            get {
                return ResourceManager.GetString("UpdateImportTemplateNoChangesMessage", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateNoExcelConnections {
            get {
                return ResourceManager.GetString("UpdateImportTemplateNoExcelConnections", resourceCulture);
            }
        }
        
        public static string UpdateImportTemplateUnexpectedError {
            get {
                return ResourceManager.GetString("UpdateImportTemplateUnexpectedError", resourceCulture);
            }
        }
        
        public static string UpdateInvalidImportTemplateMessage {
            get {
                return ResourceManager.GetString("UpdateInvalidImportTemplateMessage", resourceCulture);
            }
        }
        
        public static string UpdateMissingImportTemplateMessage {
            get {
                return ResourceManager.GetString("UpdateMissingImportTemplateMessage", resourceCulture);
            }
        }
        
        public static string UpdateValidImportTemplateMessage {
            get {
                return ResourceManager.GetString("UpdateValidImportTemplateMessage", resourceCulture);
            }
        }
        
        public static string UserAssignmentViewModelUserNotFoundType {
            get {
                return ResourceManager.GetString("UserAssignmentViewModelUserNotFoundType", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentDialogCaption {
            get {
                return ResourceManager.GetString("UserGroupAssignmentDialogCaption", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewAddButtonText {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewAddButtonText", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewCloseButtonContent {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewCloseButtonContent", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewGridViewColumnNameHeader {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewGridViewColumnNameHeader", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewModelInvalidUserGroupType {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewModelInvalidUserGroupType", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewModelUserAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewModelUserAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewModelUserGroupDoesnotExistMessage {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewModelUserGroupDoesnotExistMessage", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewModelUserGroupDoesnotExistMessageCaption {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewModelUserGroupDoesnotExistMessageCaption", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewModelUserGroupText {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewModelUserGroupText", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewModelUserText {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewModelUserText", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewRemoveButtonContent {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewRemoveButtonContent", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewUserGroupLabelText {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewUserGroupLabelText", resourceCulture);
            }
        }
        
        public static string UserGroupAssignmentViewUserGroupsGroupBoxHeader {
            get {
                return ResourceManager.GetString("UserGroupAssignmentViewUserGroupsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogCalculateHashesCheckBox {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogCalculateHashesCheckBox", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogCancelButton {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogCancelButton", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogForSubmissionToGroupBoxHeader {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogForSubmissionToGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogGenerateInlineXBRLTitle {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogGenerateInlineXBRLTitle", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogGenerateReviewReportWindowTitle {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogGenerateReviewReportWindowTitle", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogGenerateXBRLTitle {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogGenerateXBRLTitle", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogOKButton {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogOKButton", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogReportingPeriodLabelContent {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogReportingPeriodLabelContent", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogRunValidationsText {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogRunValidationsText", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogShouldCompressToZip {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogShouldCompressToZip", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogShowTagLabels {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogShowTagLabels", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogShowTechnicalNames {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogShowTechnicalNames", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogTagLabelsGroupboxHeader {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogTagLabelsGroupboxHeader", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogUseCurrentScreenResolution {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogUseCurrentScreenResolution", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogUsePagedExportContent {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogUsePagedExportContent", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogUseXmlEnvelopeText {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogUseXmlEnvelopeText", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogValidateGroupboxHeader {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogValidateGroupboxHeader", resourceCulture);
            }
        }
        
        public static string ValidateDocumentDialogXmlEnvelopeGroupboxHeader {
            get {
                return ResourceManager.GetString("ValidateDocumentDialogXmlEnvelopeGroupboxHeader", resourceCulture);
            }
        }
        
        public static string ValidationViewAuthorityScreenTipDescription {
            get {
                return ResourceManager.GetString("ValidationViewAuthorityScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValidationViewAuthorityScreenTipTitle {
            get {
                return ResourceManager.GetString("ValidationViewAuthorityScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValidationViewCount {
            get {
                return ResourceManager.GetString("ValidationViewCount", resourceCulture);
            }
        }
        
        public static string ValidationViewDisableTableRulesButtonText {
            get {
                return ResourceManager.GetString("ValidationViewDisableTableRulesButtonText", resourceCulture);
            }
        }
        
        public static string ValidationViewDisableTableRulesScreenTipDescription {
            get {
                return ResourceManager.GetString("ValidationViewDisableTableRulesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValidationViewDisableTableRulesScreenTipTitle {
            get {
                return ResourceManager.GetString("ValidationViewDisableTableRulesScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValidationViewExportResultsScreenTipDescription {
            get {
                return ResourceManager.GetString("ValidationViewExportResultsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValidationViewExportResultsScreenTipTitle {
            get {
                return ResourceManager.GetString("ValidationViewExportResultsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValidationViewFindInTaxonomy {
            get {
                return ResourceManager.GetString("ValidationViewFindInTaxonomy", resourceCulture);
            }
        }
        
        public static string ValidationViewModelBeginValidateDocumentBusyMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelBeginValidateDocumentBusyMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelCompletedValidationBusyMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelCompletedValidationBusyMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelCurrentDocumentChangedHandlerBusyMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelCurrentDocumentChangedHandlerBusyMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelCustomValidationMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelCustomValidationMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelFailBlockingAndNonBlockingErrorsMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelFailBlockingAndNonBlockingErrorsMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelFailBlockingErrorsMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelFailBlockingErrorsMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelFailNonBlockingErrorsMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelFailNonBlockingErrorsMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewModelPassMessage {
            get {
                return ResourceManager.GetString("ValidationViewModelPassMessage", resourceCulture);
            }
        }
        
        public static string ValidationViewRefreshValidationsButtonText {
            get {
                return ResourceManager.GetString("ValidationViewRefreshValidationsButtonText", resourceCulture);
            }
        }
        
        public static string ValidationViewRefreshValidationsButtonTooltip {
            get {
                return ResourceManager.GetString("ValidationViewRefreshValidationsButtonTooltip", resourceCulture);
            }
        }
        
        public static string ValidationViewSelectCustomValidation {
            get {
                return ResourceManager.GetString("ValidationViewSelectCustomValidation", resourceCulture);
            }
        }
        
        public static string ValidationViewSelectedTableRulesOnlyText {
            get {
                return ResourceManager.GetString("ValidationViewSelectedTableRulesOnlyText", resourceCulture);
            }
        }
        
        public static string ValidationViewValidateActiveTemplateScreenTipDescription {
            get {
                return ResourceManager.GetString("ValidationViewValidateActiveTemplateScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValidationViewValidateActiveTemplateScreenTipTitle {
            get {
                return ResourceManager.GetString("ValidationViewValidateActiveTemplateScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValidationViewValidateReportText {
            get {
                return ResourceManager.GetString("ValidationViewValidateReportText", resourceCulture);
            }
        }
        
        public static string ValidationViewValidateScreenTipDescription {
            get {
                return ResourceManager.GetString("ValidationViewValidateScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValidationViewValidateScreenTipTitle {
            get {
                return ResourceManager.GetString("ValidationViewValidateScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValidationViewValidateTableText {
            get {
                return ResourceManager.GetString("ValidationViewValidateTableText", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationFailBlockingResult {
            get {
                return ResourceManager.GetString("ValidationViewValidationFailBlockingResult", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationFailNonBlockingResult {
            get {
                return ResourceManager.GetString("ValidationViewValidationFailNonBlockingResult", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationPassResult {
            get {
                return ResourceManager.GetString("ValidationViewValidationPassResult", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewCategoryColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewCategoryColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewEnrichedTaxonomyMessagesColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewEnrichedTaxonomyMessagesColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewErrorEvaluationResult {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewErrorEvaluationResult", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewEvaluationResultColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewEvaluationResultColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewExpressionColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewExpressionColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewResultColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewResultColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewRuleDisplayNameColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewRuleDisplayNameColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewTaxonomyColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewTaxonomyColumn", resourceCulture);
            }
        }
        
        public static string ValidationViewValidationResultGridViewValidationMessageColumn {
            get {
                return ResourceManager.GetString("ValidationViewValidationResultGridViewValidationMessageColumn", resourceCulture);
            }
        }
        
        public static string ValueEditorControlValueText {
            get {
                return ResourceManager.GetString("ValueEditorControlValueText", resourceCulture);
            }
        }
        
        public static string ValueEditorViewAdaptorButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("ValueEditorViewAdaptorButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValueEditorViewAdaptorButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("ValueEditorViewAdaptorButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValueEditorViewAdaptorLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewAdaptorLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewChangeCaseText {
            get {
                return ResourceManager.GetString("ValueEditorViewChangeCaseText", resourceCulture);
            }
        }
        
        public static string ValueEditorViewDestinationGroupBoxHeader {
            get {
                return ResourceManager.GetString("ValueEditorViewDestinationGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ValueEditorViewDestinationScaleButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("ValueEditorViewDestinationScaleButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ValueEditorViewDestinationScaleButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("ValueEditorViewDestinationScaleButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ValueEditorViewDestinationScaleLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewDestinationScaleLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewDoNotPrintText {
            get {
                return ResourceManager.GetString("ValueEditorViewDoNotPrintText", resourceCulture);
            }
        }
        
        public static string ValueEditorViewFormatLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewFormatLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewNameGroupBoxHeader {
            get {
                return ResourceManager.GetString("ValueEditorViewNameGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ValueEditorViewNameGroupBoxLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewNameGroupBoxLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewPeriodGroupBoxHeader {
            get {
                return ResourceManager.GetString("ValueEditorViewPeriodGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ValueEditorViewPeriodGroupBoxLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewPeriodGroupBoxLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewReverseSignageCheckboxContent {
            get {
                return ResourceManager.GetString("ValueEditorViewReverseSignageCheckboxContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewRoundingAdjustmentLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewRoundingAdjustmentLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewSignificantDecimalsLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewSignificantDecimalsLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewSourceGroupBoxHeader {
            get {
                return ResourceManager.GetString("ValueEditorViewSourceGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ValueEditorViewSourceLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewSourceLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewSourceScaleLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewSourceScaleLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewStatedAccuracyLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewStatedAccuracyLabelContent", resourceCulture);
            }
        }
        
        public static string ValueEditorViewTagAnchorPositionPattern {
            get {
                return ResourceManager.GetString("ValueEditorViewTagAnchorPositionPattern", resourceCulture);
            }
        }
        
        public static string ValueEditorViewUnitLabelContent {
            get {
                return ResourceManager.GetString("ValueEditorViewUnitLabelContent", resourceCulture);
            }
        }
        
        public static string ValueInputDialogtitle {
            get {
                return ResourceManager.GetString("ValueInputDialogtitle", resourceCulture);
            }
        }
        
        public static string ValueInputViewCancelButton {
            get {
                return ResourceManager.GetString("ValueInputViewCancelButton", resourceCulture);
            }
        }
        
        public static string ValueInputViewMessage {
            get {
                return ResourceManager.GetString("ValueInputViewMessage", resourceCulture);
            }
        }
        
        public static string ValueInputViewTagButton {
            get {
                return ResourceManager.GetString("ValueInputViewTagButton", resourceCulture);
            }
        }
        
        public static string XbrlDocumentValidationServiceInlineXbrlDocument {
            get {
                return ResourceManager.GetString("XbrlDocumentValidationServiceInlineXbrlDocument", resourceCulture);
            }
        }
        
        public static string XbrlDocumentValidationServiceXbrlDocument {
            get {
                return ResourceManager.GetString("XbrlDocumentValidationServiceXbrlDocument", resourceCulture);
            }
        }
    }
}
