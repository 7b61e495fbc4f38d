namespace GalveRia.Properties {
    
    
    public partial class Resources {
        
        public static string RefreshLinksStatusViewModelProcessDataAdaptorsValuesErrorsFoundString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessDataAdaptorsValuesErrorsFoundString", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelProcessDataAdaptorsValuesErrorsFoundVariableRowString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessDataAdaptorsValuesErrorsFoundVariableRowString", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelProcessDataAdaptorsValuesNoChangesFoundString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessDataAdaptorsValuesNoChangesFoundString", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelProcessDataAdaptorsValuesNoChangesFoundVariableRowString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessDataAdaptorsValuesNoChangesFoundVariableRowS" +
                        "tring", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelProcessIdentifiedSettingsItemsWaitingBusyMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessIdentifiedSettingsItemsWaitingBusyMessage", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelProcessIdentifiedValuesItemsWaitingBusyMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessIdentifiedValuesItemsWaitingBusyMessage", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelRefreshLinksCompletedMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelRefreshLinksCompletedMessage", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelSegmentsError {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelSegmentsError", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelSuccessfulRefreshMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelSuccessfulRefreshMessage", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewModelTextTagSectionBreakMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelTextTagSectionBreakMessage", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewReviewSettingsChangesButton {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewReviewSettingsChangesButton", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewReviewValueChangesButton {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewReviewValueChangesButton", resourceCulture);
            }
        }
        
        public static string RefreshLinksStatusViewTemplateTagsAndSettingsGroupBoxHeader {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewTemplateTagsAndSettingsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string RemoveTagsCommandAreYouSureYouWantToContinue {
            get {
                return ResourceManager.GetString("RemoveTagsCommandAreYouSureYouWantToContinue", resourceCulture);
            }
        }
        
        public static string RemoveTagsCommandNumberOfDataObjects {
            get {
                return ResourceManager.GetString("RemoveTagsCommandNumberOfDataObjects", resourceCulture);
            }
        }
        
        public static string RemoveTagsCommandNumberOfTags {
            get {
                return ResourceManager.GetString("RemoveTagsCommandNumberOfTags", resourceCulture);
            }
        }
        
        public static string RemoveTagsCommandNumberOfTagsAndDataObjects {
            get {
                return ResourceManager.GetString("RemoveTagsCommandNumberOfTagsAndDataObjects", resourceCulture);
            }
        }
        
        public static string RemoveTagsCommandSelectionInGroupingMessage1 {
            get {
                return ResourceManager.GetString("RemoveTagsCommandSelectionInGroupingMessage1", resourceCulture);
            }
        }
        
        public static string RemoveTagsCommandSelectionInGroupingMessage2 {
            get {
                return ResourceManager.GetString("RemoveTagsCommandSelectionInGroupingMessage2", resourceCulture);
            }
        }
        
        public static string GalveRiaDefaultCaption {
            get {
                return ResourceManager.GetString("GalveRiaDefaultCaption", resourceCulture);
            }
        }
        
        public static string ReportingEntityLabelContent {
            get {
                return ResourceManager.GetString("ReportingEntityLabelContent", resourceCulture);
            }
        }
        
        public static string ReportingPeriodDialogCaption {
            get {
                return ResourceManager.GetString("ReportingPeriodDialogCaption", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewCancelButtonContent {
            get {
                return ResourceManager.GetString("ReportingPeriodViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewModelPeriodNameAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("ReportingPeriodViewModelPeriodNameAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewModelPeriodNameCannotBeEmptyMessage {
            get {
                return ResourceManager.GetString("ReportingPeriodViewModelPeriodNameCannotBeEmptyMessage", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewNameLabelContent {
            get {
                return ResourceManager.GetString("ReportingPeriodViewNameLabelContent", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewOKButtonContent {
            get {
                return ResourceManager.GetString("ReportingPeriodViewOKButtonContent", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewPeriodLabelContent {
            get {
                return ResourceManager.GetString("ReportingPeriodViewPeriodLabelContent", resourceCulture);
            }
        }
        
        public static string ReportingPeriodViewYearLabelContent {
            get {
                return ResourceManager.GetString("ReportingPeriodViewYearLabelContent", resourceCulture);
            }
        }
        
        public static string ReportingTypesDialogCaption {
            get {
                return ResourceManager.GetString("ReportingTypesDialogCaption", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewAddButton {
            get {
                return ResourceManager.GetString("ReportingTypeViewAddButton", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewCancelButtonContent {
            get {
                return ResourceManager.GetString("ReportingTypeViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewCloseButtonContent {
            get {
                return ResourceManager.GetString("ReportingTypeViewCloseButtonContent", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewComparativePeriodsLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewComparativePeriodsLabel", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewDeadlineLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewDeadlineLabel", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewDeleteButton {
            get {
                return ResourceManager.GetString("ReportingTypeViewDeleteButton", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("ReportingTypeViewDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewEditButton {
            get {
                return ResourceManager.GetString("ReportingTypeViewEditButton", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewFrequencyLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewFrequencyLabel", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewGroupBoxHeader {
            get {
                return ResourceManager.GetString("ReportingTypeViewGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelAreYouSureDeleteMessage {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelAreYouSureDeleteMessage", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelCannotDeleteMessage {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelCannotDeleteMessage", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelErrorNameAlreadyExists {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelErrorNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelErrorNameEmpty {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelErrorNameEmpty", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelErrorOccurredWhenAddingRTypeMessage {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelErrorOccurredWhenAddingRTypeMessage", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelErrorWhenDeletingReportingType {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelErrorWhenDeletingReportingType", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelErrorWhenUpdatingReportingType {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelErrorWhenUpdatingReportingType", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelReportingPeriodsExistMessage {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelReportingPeriodsExistMessage", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelReportingTypeDeletedByAnotherUserMessage {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelReportingTypeDeletedByAnotherUserMessage", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelReportingTypeNameAlreadyExistsCaption {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelReportingTypeNameAlreadyExistsCaption", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewModelReportingTypeNameAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("ReportingTypeViewModelReportingTypeNameAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewNameLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewNameLabel", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewRefreshButton {
            get {
                return ResourceManager.GetString("ReportingTypeViewRefreshButton", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewSaveAddButtonContent {
            get {
                return ResourceManager.GetString("ReportingTypeViewSaveAddButtonContent", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewSaveEditButtonContent {
            get {
                return ResourceManager.GetString("ReportingTypeViewSaveEditButtonContent", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewUserGroupsButtonTooltip {
            get {
                return ResourceManager.GetString("ReportingTypeViewUserGroupsButtonTooltip", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewUserGroupsLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewUserGroupsLabel", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewWorkflowLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewWorkflowLabel", resourceCulture);
            }
        }
        
        public static string ReportingTypeViewXBRLOutputLabel {
            get {
                return ResourceManager.GetString("ReportingTypeViewXBRLOutputLabel", resourceCulture);
            }
        }
        
        public static string ReportIsLockedRefreshLinksMessage {
            get {
                return ResourceManager.GetString("ReportIsLockedRefreshLinksMessage", resourceCulture);
            }
        }
        
        public static string ReviewReportDialogTitlePart {
            get {
                return ResourceManager.GetString("ReviewReportDialogTitlePart", resourceCulture);
            }
        }
        
        public static string ReviewReportFileNamePattern {
            get {
                return ResourceManager.GetString("ReviewReportFileNamePattern", resourceCulture);
            }
        }
        
        public static string RibbonPageGroupAutomateName {
            get {
                return ResourceManager.GetString("RibbonPageGroupAutomateName", resourceCulture);
            }
        }
        
        public static string RibbonPageGroupPageReferencesName {
            get {
                return ResourceManager.GetString("RibbonPageGroupPageReferencesName", resourceCulture);
            }
        }
        
        public static string RibbonReviewProofingCheckAsYouTypeItem {
            get {
                return ResourceManager.GetString("RibbonReviewProofingCheckAsYouTypeItem", resourceCulture);
            }
        }
        
        public static string RollForwardAmongstColumnsContextMenuItem {
            get {
                return ResourceManager.GetString("RollForwardAmongstColumnsContextMenuItem", resourceCulture);
            }
        }
        
        public static string RollForwardAmongstRowsContextMenuItem {
            get {
                return ResourceManager.GetString("RollForwardAmongstRowsContextMenuItem", resourceCulture);
            }
        }
        
        public static string RollForwardClearMenuItem {
            get {
                return ResourceManager.GetString("RollForwardClearMenuItem", resourceCulture);
            }
        }
        
        public static string RollForwardContextMenuGroup {
            get {
                return ResourceManager.GetString("RollForwardContextMenuGroup", resourceCulture);
            }
        }
        
        public static string RollForwardDialogCaption {
            get {
                return ResourceManager.GetString("RollForwardDialogCaption", resourceCulture);
            }
        }
        
        public static string RollForwardNotExistError {
            get {
                return ResourceManager.GetString("RollForwardNotExistError", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipCurrentSegmentFolder {
            get {
                return ResourceManager.GetString("RollForwardRelationshipCurrentSegmentFolder", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipDeletedNode {
            get {
                return ResourceManager.GetString("RollForwardRelationshipDeletedNode", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipDialogTitle {
            get {
                return ResourceManager.GetString("RollForwardRelationshipDialogTitle", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipFilterLabel {
            get {
                return ResourceManager.GetString("RollForwardRelationshipFilterLabel", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipNoneNode {
            get {
                return ResourceManager.GetString("RollForwardRelationshipNoneNode", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipSelectedDataObjectLabel {
            get {
                return ResourceManager.GetString("RollForwardRelationshipSelectedDataObjectLabel", resourceCulture);
            }
        }
        
        public static string RollForwardRelationshipSelectSourceObjectGroupBox {
            get {
                return ResourceManager.GetString("RollForwardRelationshipSelectSourceObjectGroupBox", resourceCulture);
            }
        }
        
        public static string RollForwardSetRelationshipAmongstObjectsInfo {
            get {
                return ResourceManager.GetString("RollForwardSetRelationshipAmongstObjectsInfo", resourceCulture);
            }
        }
        
        public static string RollForwardSetRelationshipAmongstObjectsMessageTitle {
            get {
                return ResourceManager.GetString("RollForwardSetRelationshipAmongstObjectsMessageTitle", resourceCulture);
            }
        }
        
        public static string RollForwardSetRelationshipAmongstObjectsWarning {
            get {
                return ResourceManager.GetString("RollForwardSetRelationshipAmongstObjectsWarning", resourceCulture);
            }
        }
        
        public static string RollForwardSetRelationshipButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("RollForwardSetRelationshipButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string RollForwardSetRelationshipButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("RollForwardSetRelationshipButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string RollForwardViewCancelButton {
            get {
                return ResourceManager.GetString("RollForwardViewCancelButton", resourceCulture);
            }
        }
        
        public static string RollForwardViewDeleteRowsFromVariableRowCheckBoxContent {
            get {
                return ResourceManager.GetString("RollForwardViewDeleteRowsFromVariableRowCheckBoxContent", resourceCulture);
            }
        }
        
        public static string RollForwardViewGroupboxHeader {
            get {
                return ResourceManager.GetString("RollForwardViewGroupboxHeader", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelBeginRollForwardCopyCurrentToPriorInconsistencyMessage1 {
            get {
                return ResourceManager.GetString("RollForwardViewModelBeginRollForwardCopyCurrentToPriorInconsistencyMessage1", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelBeginRollForwardCopyCurrentToPriorInconsistencyMessage11 {
            get {
                return ResourceManager.GetString("RollForwardViewModelBeginRollForwardCopyCurrentToPriorInconsistencyMessage11", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelBeginRollForwardCopyCurrentToPriorInconsistencyMessage2 {
            get {
                return ResourceManager.GetString("RollForwardViewModelBeginRollForwardCopyCurrentToPriorInconsistencyMessage2", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelBeginSaveFileBusyMessage {
            get {
                return ResourceManager.GetString("RollForwardViewModelBeginSaveFileBusyMessage", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelEndDateInvalid {
            get {
                return ResourceManager.GetString("RollForwardViewModelEndDateInvalid", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelEndDateMustBeGreaterThanStartDateMessage {
            get {
                return ResourceManager.GetString("RollForwardViewModelEndDateMustBeGreaterThanStartDateMessage", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelExecuteRollForwardBusyMessage {
            get {
                return ResourceManager.GetString("RollForwardViewModelExecuteRollForwardBusyMessage", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelExecuteRollForwardBusyMessageDPM {
            get {
                return ResourceManager.GetString("RollForwardViewModelExecuteRollForwardBusyMessageDPM", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelInconsistentDuplicateFactsFoundMessage {
            get {
                return ResourceManager.GetString("RollForwardViewModelInconsistentDuplicateFactsFoundMessage", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelInconsistentDuplicateFactsFoundMessageBoxCaption {
            get {
                return ResourceManager.GetString("RollForwardViewModelInconsistentDuplicateFactsFoundMessageBoxCaption", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelIncorrectDateMessage {
            get {
                return ResourceManager.GetString("RollForwardViewModelIncorrectDateMessage", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelIncosistentDuplicateFactDialogCaption {
            get {
                return ResourceManager.GetString("RollForwardViewModelIncosistentDuplicateFactDialogCaption", resourceCulture);
            }
        }
        
        public static string RollForwardViewModelStartDateMustBeLessThanEndDateMessage {
            get {
                return ResourceManager.GetString("RollForwardViewModelStartDateMustBeLessThanEndDateMessage", resourceCulture);
            }
        }
        
        public static string RollForwardViewNewReportEndDateLabelContent {
            get {
                return ResourceManager.GetString("RollForwardViewNewReportEndDateLabelContent", resourceCulture);
            }
        }
        
        public static string RollForwardViewNewReportStartDateLabelContent {
            get {
                return ResourceManager.GetString("RollForwardViewNewReportStartDateLabelContent", resourceCulture);
            }
        }
        
        public static string RollForwardViewRollForwardButton {
            get {
                return ResourceManager.GetString("RollForwardViewRollForwardButton", resourceCulture);
            }
        }
        
        public static string RollForwardWarningContinueQuestion {
            get {
                return ResourceManager.GetString("RollForwardWarningContinueQuestion", resourceCulture);
            }
        }
        
        public static string RollForwardWrongUnitMessage {
            get {
                return ResourceManager.GetString("RollForwardWrongUnitMessage", resourceCulture);
            }
        }
        
        public static string SaveFileCommandBusyMessage {
            get {
                return ResourceManager.GetString("SaveFileCommandBusyMessage", resourceCulture);
            }
        }
        
        public static string SaveFileCommandClearAllNumericData {
            get {
                return ResourceManager.GetString("SaveFileCommandClearAllNumericData", resourceCulture);
            }
        }
        
        public static string SaveFileCommandCreatingTemplateBusyMessage {
            get {
                return ResourceManager.GetString("SaveFileCommandCreatingTemplateBusyMessage", resourceCulture);
            }
        }
        
        public static string SaveFileCommandDocumentSavedMessage {
            get {
                return ResourceManager.GetString("SaveFileCommandDocumentSavedMessage", resourceCulture);
            }
        }
        
        public static string SaveFileCommandSaveDialogFilter1 {
            get {
                return ResourceManager.GetString("SaveFileCommandSaveDialogFilter1", resourceCulture);
            }
        }
        
        public static string SaveFileCommandSaveDialogFilter2 {
            get {
                return ResourceManager.GetString("SaveFileCommandSaveDialogFilter2", resourceCulture);
            }
        }
        
        public static string SaveFileCommandUnexpectedErrorMessage {
            get {
                return ResourceManager.GetString("SaveFileCommandUnexpectedErrorMessage", resourceCulture);
            }
        }
        
        public static string ScreenTipPeriodCategoryStringFormattingMessage {
            get {
                return ResourceManager.GetString("ScreenTipPeriodCategoryStringFormattingMessage", resourceCulture);
            }
        }
        
        public static string SearchCommandFoundPrimaryTags {
            get {
                return ResourceManager.GetString("SearchCommandFoundPrimaryTags", resourceCulture);
            }
        }
        
        public static string SearchCommandNotFoundPrimaryTags {
            get {
                return ResourceManager.GetString("SearchCommandNotFoundPrimaryTags", resourceCulture);
            }
        }
        
        public static string SearchWatermarkContent {
            get {
                return ResourceManager.GetString("SearchWatermarkContent", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewCancelButtonText {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewCancelButtonText", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewModelAddMode {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewModelAddMode", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewModelColumnSuppressionType {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewModelColumnSuppressionType", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewModelDialogTitleString {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewModelDialogTitleString", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewModelEditMode {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewModelEditMode", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewModelRowSuppressionType {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewModelRowSuppressionType", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewModelSuppressIfAllValuesAreZeroRule {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewModelSuppressIfAllValuesAreZeroRule", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewOKButtonText {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewOKButtonText", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewSuppressionRuleGroupBoxText {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewSuppressionRuleGroupBoxText", resourceCulture);
            }
        }
        
        public static string SelectSuppressionRuleViewSuppressionRuleLabelText {
            get {
                return ResourceManager.GetString("SelectSuppressionRuleViewSuppressionRuleLabelText", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsDialogTitle {
            get {
                return ResourceManager.GetString("SelectZDimensionsDialogTitle", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewAddAllButtonText {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewAddAllButtonText", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewAddAnotherButtonText {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewAddAnotherButtonText", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewCancelButtonText {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewCancelButtonText", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewDimensionEmptyText {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewDimensionEmptyText", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewGroupBoxHeader {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewModelAllTablesExistMessage {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewModelAllTablesExistMessage", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewModelDuplicateTableCaption {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewModelDuplicateTableCaption", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewModelDuplicateTableMessage {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewModelDuplicateTableMessage", resourceCulture);
            }
        }
        
        public static string SelectZDimensionsViewSaveButtonText {
            get {
                return ResourceManager.GetString("SelectZDimensionsViewSaveButtonText", resourceCulture);
            }
        }
        
        public static string ShowChangeDestinationScaleDialogCommandDialogCaption {
            get {
                return ResourceManager.GetString("ShowChangeDestinationScaleDialogCommandDialogCaption", resourceCulture);
            }
        }
        
        public static string ShowChangeDestinationScaleDialogCommandUpdateStatedAccuracyBusyMessage {
            get {
                return ResourceManager.GetString("ShowChangeDestinationScaleDialogCommandUpdateStatedAccuracyBusyMessage", resourceCulture);
            }
        }
        
        public static string ShowDataConnectionManagerDialogCommandNoDataAdaptorsAvailableMessage {
            get {
                return ResourceManager.GetString("ShowDataConnectionManagerDialogCommandNoDataAdaptorsAvailableMessage", resourceCulture);
            }
        }
        
        public static string SqlContextDimensionCellName {
            get {
                return ResourceManager.GetString("SqlContextDimensionCellName", resourceCulture);
            }
        }
        
        public static string SqlContextDimensionIndexName {
            get {
                return ResourceManager.GetString("SqlContextDimensionIndexName", resourceCulture);
            }
        }
        
        public static string StartAtPageFieldViewCancelButton {
            get {
                return ResourceManager.GetString("StartAtPageFieldViewCancelButton", resourceCulture);
            }
        }
        
        public static string StartAtPageFieldViewContinuefromprevioussection {
            get {
                return ResourceManager.GetString("StartAtPageFieldViewContinuefromprevioussection", resourceCulture);
            }
        }
        
        public static string StartAtPageFieldViewDialogTitle {
            get {
                return ResourceManager.GetString("StartAtPageFieldViewDialogTitle", resourceCulture);
            }
        }
        
        public static string StartAtPageFieldViewOKButton {
            get {
                return ResourceManager.GetString("StartAtPageFieldViewOKButton", resourceCulture);
            }
        }
        
        public static string StartAtPageFieldViewStartAt {
            get {
                return ResourceManager.GetString("StartAtPageFieldViewStartAt", resourceCulture);
            }
        }
        
        public static string StylesheetExportIOError {
            get {
                return ResourceManager.GetString("StylesheetExportIOError", resourceCulture);
            }
        }
        
        public static string StylesheetLoadError {
            get {
                return ResourceManager.GetString("StylesheetLoadError", resourceCulture);
            }
        }
        
        public static string StylesheetLoadIOError {
            get {
                return ResourceManager.GetString("StylesheetLoadIOError", resourceCulture);
            }
        }
        
        public static string SubTypeLabelContent {
            get {
                return ResourceManager.GetString("SubTypeLabelContent", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewCopyDataAdaptorsScreenTipTitle {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewCopyDataAdaptorsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewCopyDataAdaptorsText {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewCopyDataAdaptorsText", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewCopyDataAdaptorsTooltip {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewCopyDataAdaptorsTooltip", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewExportToExcelScreenTipDescription {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewExportToExcelScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewExportToExcelScreenTipTitle {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewExportToExcelScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewModelClearTableAreYouSureMessage {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewModelClearTableAreYouSureMessage", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewModelCopyingDataAdaptorsBusyMessage {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewModelCopyingDataAdaptorsBusyMessage", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewModelDuplicateCSTMessage {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewModelDuplicateCSTMessage", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewModelNoTableToCopyDataAdaptorsTo {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewModelNoTableToCopyDataAdaptorsTo", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewModelSetDataAdaptorDetailsMessage1 {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewModelSetDataAdaptorDetailsMessage1", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewNextTableScreenTipDescription {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewNextTableScreenTipDescription", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewNextTableScreenTipTitle {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewNextTableScreenTipTitle", resourceCulture);
            }
        }
        
        public static string TableDocumentEditorViewNextTableToolTip {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewNextTableToolTip", resourceCulture);
            }
        }
    }
}
