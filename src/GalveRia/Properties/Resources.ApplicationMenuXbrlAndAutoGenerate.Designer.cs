namespace GalveRia.Properties {
    public partial class Resources {
        
        public static string ApplicationMenuViewToolsAndProcessesCreateContentScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesCreateContentScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesCreateContentScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesCreateContentScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesImportValues {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesImportValues", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesImportValuesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesImportValuesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesImportValuesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesImportValuesScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesMigrateDataAdaptors {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesMigrateDataAdaptors", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesMigrateDataAdaptorsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesMigrateDataAdaptorsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesMigrateDataAdaptorsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesMigrateDataAdaptorsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesMigrationHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesMigrationHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesProcessesHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesProcessesHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesRollForward {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesRollForward", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesRollForwardScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesRollForwardScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesRollForwardScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesRollForwardScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesTableHasANoteColumnScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesTableHasANoteColumnScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesTableHasANoteColumnScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesTableHasANoteColumnScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesTagExisting {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesTagExisting", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesTagExistingScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesTagExistingScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesTagExistingScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesTagExistingScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesTaxonomyTaggingMode {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesTaxonomyTaggingMode", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsAndProcessesToolsHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesToolsHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsDataMappings {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsDataMappings", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewToolsRefreshCurrentTableOnly {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsRefreshCurrentTableOnly", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesAcceptAllText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesAcceptAllText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesAcceptAndMoveToNextText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesAcceptAndMoveToNextText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesAcceptText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesAcceptText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesAcceptTextScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesAcceptTextScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesAcceptTextScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesAcceptTextScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesNext {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesNext", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesNextScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesNextScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesNextScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesNextScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesPrevious {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesPrevious", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesPreviousScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesPreviousScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesPreviousScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesPreviousScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesRejectAllText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesRejectAllText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesRejectAndMoveToNextText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesRejectAndMoveToNextText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesRejectText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesRejectText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesRejectTextScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesRejectTextScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesRejectTextScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesRejectTextScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTrackChangesText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTrackChangesText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewUpdateImportTemplateScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewUpdateImportTemplateScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewUpdateImportTemplateScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewUpdateImportTemplateScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewUpdateImportTemplateText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewUpdateImportTemplateText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewValidate {
            get {
                return ResourceManager.GetString("ApplicationMenuViewValidate", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewValidateReport {
            get {
                return ResourceManager.GetString("ApplicationMenuViewValidateReport", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewValidateTools {
            get {
                return ResourceManager.GetString("ApplicationMenuViewValidateTools", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewValidateValidate {
            get {
                return ResourceManager.GetString("ApplicationMenuViewValidateValidate", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewView {
            get {
                return ResourceManager.GetString("ApplicationMenuViewView", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewBookmarks {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewBookmarks", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewBookmarksScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewBookmarksScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewBookmarksScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewBookmarksScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewDocumentViewsHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewDocumentViewsHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewFieldsHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewFieldsHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewFieldsToggleFieldCodesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewFieldsToggleFieldCodesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewFieldsToggleFieldCodesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewFieldsToggleFieldCodesScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewFieldsToggleFieldCodesText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewFieldsToggleFieldCodesText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewGridLines {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewGridLines", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewGridLinesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewGridLinesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewGridLinesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewGridLinesScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewPrintLayout {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewPrintLayout", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewPrintLayoutScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewPrintLayoutScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewPrintLayoutScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewPrintLayoutScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewReport {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewReport", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewTable", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewWebLayout {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewWebLayout", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewWebLayoutScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewWebLayoutScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewViewWebLayoutScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewViewWebLayoutScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlGridCopyId {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlGridCopyId", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXBRLGridCopyLabel {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXBRLGridCopyLabel", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXBRLGridFindInTaxonomy {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXBRLGridFindInTaxonomy", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagFootnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagFootnote", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTags {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTags", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsAcceptChangesButton {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsAcceptChangesButton", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsClearSelectionButton {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsClearSelectionButton", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsCreateGroup {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsCreateGroup", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsCreateGroupScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsCreateGroupScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsCreateGroupScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsCreateGroupScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsDeleteGroup {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsDeleteGroup", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsDeleteGroupScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsDeleteGroupScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsDeleteGroupScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsDeleteGroupScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsDeleteTags {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsDeleteTags", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsDeleteTagsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsDeleteTagsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsDeleteTagsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsDeleteTagsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsEntity {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsEntity", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsEntityScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsEntityScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsEntityScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsEntityScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsPeriod {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsPeriod", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsPeriodScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsPeriodScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsPeriodScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsPeriodScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsPrimaryTags {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsPrimaryTags", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsReverseSignage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsReverseSignage", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsReverseSignageScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsReverseSignageScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsReverseSignageScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsReverseSignageScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsSecondaryTags {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsSecondaryTags", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsSecondaryTagsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsSecondaryTagsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsSecondaryTagsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsSecondaryTagsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsTagAttributes {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsTagAttributes", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsTagContextHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsTagContextHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsTemplateGroup {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsTemplateGroup", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsUnit {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsUnit", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsUnitScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsUnitScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXbrlTagsUnitScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXbrlTagsUnitScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXBRLTagsValueScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXBRLTagsValueScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewXBRLTagsValueScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewXBRLTagsValueScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageBackGround {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageBackGround", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageBackGroundWatermark {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageBackGroundWatermark", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageBackGroundWatermarkScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageBackGroundWatermarkScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageBackGroundWatermarkScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageBackGroundWatermarkScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageSetupBreaks {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageSetupBreaks", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageSetupPage {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageSetupPage", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageSetupSectionBreaks {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageSetupSectionBreaks", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageSetupSectionBreaksEven {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageSetupSectionBreaksEven", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageSetupSectionBreaksNext {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageSetupSectionBreaksNext", resourceCulture);
            }
        }
        
        public static string ApplicationMnenuViewPageSetupSectionBreaksOdd {
            get {
                return ResourceManager.GetString("ApplicationMnenuViewPageSetupSectionBreaksOdd", resourceCulture);
            }
        }
        
        public static string ApplyAdaptorToTableQuestion {
            get {
                return ResourceManager.GetString("ApplyAdaptorToTableQuestion", resourceCulture);
            }
        }
        
        public static string AppXamlAssemblyNameAndTypeNameForDataAdaptorNotProvidedMessage {
            get {
                return ResourceManager.GetString("AppXamlAssemblyNameAndTypeNameForDataAdaptorNotProvidedMessage", resourceCulture);
            }
        }
        
        public static string AppXamlDataAdaptorFileNotFoundMessage {
            get {
                return ResourceManager.GetString("AppXamlDataAdaptorFileNotFoundMessage", resourceCulture);
            }
        }
        
        public static string AppXamlDataAdaptorFileNotLoadedMessage {
            get {
                return ResourceManager.GetString("AppXamlDataAdaptorFileNotLoadedMessage", resourceCulture);
            }
        }
        
        public static string AppXamlDataAdaptorFileNotValidDotNetAssemblyMessage {
            get {
                return ResourceManager.GetString("AppXamlDataAdaptorFileNotValidDotNetAssemblyMessage", resourceCulture);
            }
        }
        
        public static string AppXamlErrorOccurredMessage {
            get {
                return ResourceManager.GetString("AppXamlErrorOccurredMessage", resourceCulture);
            }
        }
        
        public static string AutofitDialogCaption {
            get {
                return ResourceManager.GetString("AutofitDialogCaption", resourceCulture);
            }
        }
        
        public static string AutoFitpromptViewAutoText {
            get {
                return ResourceManager.GetString("AutoFitpromptViewAutoText", resourceCulture);
            }
        }
        
        public static string AutoFitPromptViewButtonContent {
            get {
                return ResourceManager.GetString("AutoFitPromptViewButtonContent", resourceCulture);
            }
        }
        
        public static string AutoFitPromptViewCancelButtonContent {
            get {
                return ResourceManager.GetString("AutoFitPromptViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string AutoFitPromptViewCMContent {
            get {
                return ResourceManager.GetString("AutoFitPromptViewCMContent", resourceCulture);
            }
        }
        
        public static string AutoFitPromptViewColumnWidthCheckBoxContent {
            get {
                return ResourceManager.GetString("AutoFitPromptViewColumnWidthCheckBoxContent", resourceCulture);
            }
        }
        
        public static string AutoFitpromptViewDescriptionText {
            get {
                return ResourceManager.GetString("AutoFitpromptViewDescriptionText", resourceCulture);
            }
        }
        
        public static string AutoFitpromptViewFixedText {
            get {
                return ResourceManager.GetString("AutoFitpromptViewFixedText", resourceCulture);
            }
        }
        
        public static string AutoFitpromptViewOtherColumnsText {
            get {
                return ResourceManager.GetString("AutoFitpromptViewOtherColumnsText", resourceCulture);
            }
        }
        
        public static string AutoGenerateCustomValidationRuleViewModelNameEmptyErrorMessage {
            get {
                return ResourceManager.GetString("AutoGenerateCustomValidationRuleViewModelNameEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateCustomValidationRuleViewModelNumberOfRuleGeneratedMessage {
            get {
                return ResourceManager.GetString("AutoGenerateCustomValidationRuleViewModelNumberOfRuleGeneratedMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateCustomValidationRuleViewModelNumberOfRulesGeneratedMessage {
            get {
                return ResourceManager.GetString("AutoGenerateCustomValidationRuleViewModelNumberOfRulesGeneratedMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateSuppressionRuleCommandSelectionHasNoMonetaryDataObjectsMessage {
            get {
                return ResourceManager.GetString("AutoGenerateSuppressionRuleCommandSelectionHasNoMonetaryDataObjectsMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateSuppressionRuleContextMenuItemContent {
            get {
                return ResourceManager.GetString("AutoGenerateSuppressionRuleContextMenuItemContent", resourceCulture);
            }
        }
        
        public static string AutoGenerateSuppressionRuleDialogCaption {
            get {
                return ResourceManager.GetString("AutoGenerateSuppressionRuleDialogCaption", resourceCulture);
            }
        }
        
        public static string AutoGenerateSuppressionRuleDialogTextBlockContent {
            get {
                return ResourceManager.GetString("AutoGenerateSuppressionRuleDialogTextBlockContent", resourceCulture);
            }
        }
        
        public static string AutoGenerateSuppressionRuleNameMustBeNotEmptyErrorMessage {
            get {
                return ResourceManager.GetString("AutoGenerateSuppressionRuleNameMustBeNotEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateSuppressionRuleNameMustBeUniqueErrorMessage {
            get {
                return ResourceManager.GetString("AutoGenerateSuppressionRuleNameMustBeUniqueErrorMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsCommandSelectionHasNoMonetaryDataObjectsMessage {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsCommandSelectionHasNoMonetaryDataObjectsMessage", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsDialogCaption {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsDialogCaption", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewCancelButtonContent {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewExpressionsGroupBoxHeader {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewExpressionsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewIsPerColumnCheckboxContent {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewIsPerColumnCheckboxContent", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewIsPerRowCheckboxContent {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewIsPerRowCheckboxContent", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewNameText {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewNameText", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewOkButtonContent {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewOkButtonContent", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationsViewTableValidationsGroupBoxHeader {
            get {
                return ResourceManager.GetString("AutoGenerateValidationsViewTableValidationsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string AutoGenerateValidationViewFirstObjectTotalText {
            get {
                return ResourceManager.GetString("AutoGenerateValidationViewFirstObjectTotalText", resourceCulture);
            }
        }
    }
}
