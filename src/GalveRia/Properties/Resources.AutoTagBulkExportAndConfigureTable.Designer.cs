namespace GalveRia.Properties {
	public partial class Resources {

		public static string AutoGenerateValidationViewLastObjectTotalText {
			get {
				return ResourceManager.GetString("AutoGenerateValidationViewLastObjectTotalText", resourceCulture);
			}
		}

		public static string AutoGenerateValidationViewSumAllText {
			get {
				return ResourceManager.GetString("AutoGenerateValidationViewSumAllText", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsAxisGroupHeader {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsAxisGroupHeader", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsColumnsRadioButton {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsColumnsRadioButton", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsDialogTitle {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsDialogTitle", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsExampleStringLabel {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsExampleStringLabel", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsMemberNameGroupHeader {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsMemberNameGroupHeader", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsRcCodeCheckBox {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsRcCodeCheckBox", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsRowsRadioButton {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsRowsRadioButton", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsTableCodeRadioButton {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsTableCodeRadioButton", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsTableGroupRadioButton {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsTableGroupRadioButton", resourceCulture);
			}
		}
		
		public static string AutoMapAdaptorsTablePrefixCheckBox {
			get {
				return ResourceManager.GetString("AutoMapAdaptorsTablePrefixCheckBox", resourceCulture);
			}
		}
		
		public static string AutoMapTableColumnsQuestion {
			get {
				return ResourceManager.GetString("AutoMapTableColumnsQuestion", resourceCulture);
			}
		}
		
		public static string AutoMapTableRowsQuestion {
			get {
				return ResourceManager.GetString("AutoMapTableRowsQuestion", resourceCulture);
			}
		}
		
		public static string AutomateTableRollUpsCheckBoxContent {
			get {
				return ResourceManager.GetString("AutomateTableRollUpsCheckBoxContent", resourceCulture);
			}
		}
		
		public static string AutomationPanelApplyToTableDescription {
			get {
				return ResourceManager.GetString("AutomationPanelApplyToTableDescription", resourceCulture);
			}
		}
		
		public static string AutomationPanelApplyToTableTitle {
			get {
				return ResourceManager.GetString("AutomationPanelApplyToTableTitle", resourceCulture);
			}
		}
		
		public static string AutomationPanelAutoMapDescription {
			get {
				return ResourceManager.GetString("AutomationPanelAutoMapDescription", resourceCulture);
			}
		}
		
		public static string AutomationPanelAutoMapTitle {
			get {
				return ResourceManager.GetString("AutomationPanelAutoMapTitle", resourceCulture);
			}
		}
		
		public static string AutoTagContextMenuItemContent {
			get {
				return ResourceManager.GetString("AutoTagContextMenuItemContent", resourceCulture);
			}
		}
		
		public static string AutoTagPaneAddReportLabelErrorMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneAddReportLabelErrorMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneAddReportLabelNoUniqueLabelsFoundResultMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneAddReportLabelNoUniqueLabelsFoundResultMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneAddReportLabelRowsAddedResultMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneAddReportLabelRowsAddedResultMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneAddTagAsNewRowDragCueText {
			get {
				return ResourceManager.GetString("AutoTagPaneAddTagAsNewRowDragCueText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneApplyTagToRowDragCueText {
			get {
				return ResourceManager.GetString("AutoTagPaneApplyTagToRowDragCueText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneAutoTagTableUpdatedRowsResultMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneAutoTagTableUpdatedRowsResultMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneDeleteRowsWarningMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneDeleteRowsWarningMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneExportToExcelContentsSheetCodeColumnName {
			get {
				return ResourceManager.GetString("AutoTagPaneExportToExcelContentsSheetCodeColumnName", resourceCulture);
			}
		}
		
		public static string AutoTagPaneExportToExcelContentsSheetDescriptionColumnName {
			get {
				return ResourceManager.GetString("AutoTagPaneExportToExcelContentsSheetDescriptionColumnName", resourceCulture);
			}
		}
		
		public static string AutoTagPaneExportToExcelContentsSheetName {
			get {
				return ResourceManager.GetString("AutoTagPaneExportToExcelContentsSheetName", resourceCulture);
			}
		}
		
		public static string AutoTagPaneLabelExistDragCueText {
			get {
				return ResourceManager.GetString("AutoTagPaneLabelExistDragCueText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneReportLabelColumnEmptyLabelErrorMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneReportLabelColumnEmptyLabelErrorMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneReportLabelColumnNotUniqueLabelErrorMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneReportLabelColumnNotUniqueLabelErrorMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneTagIdColumnValidationErrorMessage {
			get {
				return ResourceManager.GetString("AutoTagPaneTagIdColumnValidationErrorMessage", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewAddReportLabelsScreenTipDescription {
			get {
				return ResourceManager.GetString("AutoTagPaneViewAddReportLabelsScreenTipDescription", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewAddReportLabelsScreenTipTitle {
			get {
				return ResourceManager.GetString("AutoTagPaneViewAddReportLabelsScreenTipTitle", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewAddReportLabelsText {
			get {
				return ResourceManager.GetString("AutoTagPaneViewAddReportLabelsText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewAutoTagSelectedRowsScreenTipDescription {
			get {
				return ResourceManager.GetString("AutoTagPaneViewAutoTagSelectedRowsScreenTipDescription", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewAutoTagSelectedRowsScreenTipTitle {
			get {
				return ResourceManager.GetString("AutoTagPaneViewAutoTagSelectedRowsScreenTipTitle", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewAutoTagSelectedRowsText {
			get {
				return ResourceManager.GetString("AutoTagPaneViewAutoTagSelectedRowsText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewDeleteScreenTipDescription {
			get {
				return ResourceManager.GetString("AutoTagPaneViewDeleteScreenTipDescription", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewDeleteScreenTipTitle {
			get {
				return ResourceManager.GetString("AutoTagPaneViewDeleteScreenTipTitle", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewDeleteText {
			get {
				return ResourceManager.GetString("AutoTagPaneViewDeleteText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewExportToExcelText {
			get {
				return ResourceManager.GetString("AutoTagPaneViewExportToExcelText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewGridViewReportLabelColumnHeader {
			get {
				return ResourceManager.GetString("AutoTagPaneViewGridViewReportLabelColumnHeader", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewGridViewReverseSignageHeaderText {
			get {
				return ResourceManager.GetString("AutoTagPaneViewGridViewReverseSignageHeaderText", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewGridViewStandardLabelColumnHeader {
			get {
				return ResourceManager.GetString("AutoTagPaneViewGridViewStandardLabelColumnHeader", resourceCulture);
			}
		}
		
		public static string AutoTagPaneViewGridViewTagIdColumnHeader {
			get {
				return ResourceManager.GetString("AutoTagPaneViewGridViewTagIdColumnHeader", resourceCulture);
			}
		}
		
		public static string AutoTagTableContentButtonText {
			get {
				return ResourceManager.GetString("AutoTagTableContentButtonText", resourceCulture);
			}
		}
		
		public static string AutoTagTableContentCommandBusyProgressMessage {
			get {
				return ResourceManager.GetString("AutoTagTableContentCommandBusyProgressMessage", resourceCulture);
			}
		}
		
		public static string AutoTagTableContentCommandUndoGroupDisplayText {
			get {
				return ResourceManager.GetString("AutoTagTableContentCommandUndoGroupDisplayText", resourceCulture);
			}
		}
		
		public static string AutoTagTableContentUnableToFindUniqueTagsErrorMessage {
			get {
				return ResourceManager.GetString("AutoTagTableContentUnableToFindUniqueTagsErrorMessage", resourceCulture);
			}
		}
		
		public static string BackstageHelpCentreLabel {
			get {
				return ResourceManager.GetString("BackstageHelpCentreLabel", resourceCulture);
			}
		}
		
		public static string BackstageHelpCentreWebAddress {
			get {
				return ResourceManager.GetString("BackstageHelpCentreWebAddress", resourceCulture);
			}
		}
		
		public static string BackstageViewButtonContent {
			get {
				return ResourceManager.GetString("BackstageViewButtonContent", resourceCulture);
			}
		}
		
		public static string BackstageXbrlTaggingLabel {
			get {
				return ResourceManager.GetString("BackstageXbrlTaggingLabel", resourceCulture);
			}
		}
		
		public static string BackstageXbrlTaggingWebAddress {
			get {
				return ResourceManager.GetString("BackstageXbrlTaggingWebAddress", resourceCulture);
			}
		}
		
		public static string BreakLinePromptViewButtonNo {
			get {
				return ResourceManager.GetString("BreakLinePromptViewButtonNo", resourceCulture);
			}
		}
		
		public static string BreakLinePromptViewButtonYes {
			get {
				return ResourceManager.GetString("BreakLinePromptViewButtonYes", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptAllSettingsOption {
			get {
				return ResourceManager.GetString("BreakLinkPromptAllSettingsOption", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptDialogTitle {
			get {
				return ResourceManager.GetString("BreakLinkPromptDialogTitle", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptManagerAddOrRemoveTagsMessage {
			get {
				return ResourceManager.GetString("BreakLinkPromptManagerAddOrRemoveTagsMessage", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptManagerConnectionSettingsMessage {
			get {
				return ResourceManager.GetString("BreakLinkPromptManagerConnectionSettingsMessage", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptManagerDataObjectSettingsMessage {
			get {
				return ResourceManager.GetString("BreakLinkPromptManagerDataObjectSettingsMessage", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptManagerTagAttributeChangeDialopgTitle {
			get {
				return ResourceManager.GetString("BreakLinkPromptManagerTagAttributeChangeDialopgTitle", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptManagerTagAttributesMessage {
			get {
				return ResourceManager.GetString("BreakLinkPromptManagerTagAttributesMessage", resourceCulture);
			}
		}
		
		public static string BreakLinkPromptSpecificSettingOption {
			get {
				return ResourceManager.GetString("BreakLinkPromptSpecificSettingOption", resourceCulture);
			}
		}
		
		public static string BulkExporterButtonAdd {
			get {
				return ResourceManager.GetString("BulkExporterButtonAdd", resourceCulture);
			}
		}
		
		public static string BulkExporterButtonCancel {
			get {
				return ResourceManager.GetString("BulkExporterButtonCancel", resourceCulture);
			}
		}
		
		public static string BulkExporterButtonClear {
			get {
				return ResourceManager.GetString("BulkExporterButtonClear", resourceCulture);
			}
		}
		
		public static string BulkExporterButtonGenerate {
			get {
				return ResourceManager.GetString("BulkExporterButtonGenerate", resourceCulture);
			}
		}
		
		public static string BulkExporterButtonRemove {
			get {
				return ResourceManager.GetString("BulkExporterButtonRemove", resourceCulture);
			}
		}
		
		public static string BulkExporterDialogCaption {
			get {
				return ResourceManager.GetString("BulkExporterDialogCaption", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandCompatabilityErrorCaption {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandCompatabilityErrorCaption", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandCompatabilityErrorMessage {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandCompatabilityErrorMessage", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandErrorwithExportCaption {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandErrorwithExportCaption", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandErrorwithExportMessage {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandErrorwithExportMessage", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandProcessedText {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandProcessedText", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandSuccessfulExportCaption {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandSuccessfulExportCaption", resourceCulture);
			}
		}
		
		public static string BulkExporterGenerateCommandSuccessfulExportMessage {
			get {
				return ResourceManager.GetString("BulkExporterGenerateCommandSuccessfulExportMessage", resourceCulture);
			}
		}
		
		public static string BulkExporterViewDateModifiedColumn {
			get {
				return ResourceManager.GetString("BulkExporterViewDateModifiedColumn", resourceCulture);
			}
		}
		
		public static string BulkExporterViewFileColumn {
			get {
				return ResourceManager.GetString("BulkExporterViewFileColumn", resourceCulture);
			}
		}
		
		public static string BulkExporterViewNoColumn {
			get {
				return ResourceManager.GetString("BulkExporterViewNoColumn", resourceCulture);
			}
		}
		
		public static string BulkExporterViewPathColumn {
			get {
				return ResourceManager.GetString("BulkExporterViewPathColumn", resourceCulture);
			}
		}
		
		public static string BulkExporterViewResultColumn {
			get {
				return ResourceManager.GetString("BulkExporterViewResultColumn", resourceCulture);
			}
		}
		
		public static string BulkExporterViewStatusColumn {
			get {
				return ResourceManager.GetString("BulkExporterViewStatusColumn", resourceCulture);
			}
		}
		
		public static string BulkExporterViewToSubmitToGroupboxHeader {
			get {
				return ResourceManager.GetString("BulkExporterViewToSubmitToGroupboxHeader", resourceCulture);
			}
		}
		
		public static string BulkImportTemplatesViewModelCompleteMessageCaption {
			get {
				return ResourceManager.GetString("BulkImportTemplatesViewModelCompleteMessageCaption", resourceCulture);
			}
		}
		
		public static string BulkXBRLExporterViewDateNewestText {
			get {
				return ResourceManager.GetString("BulkXBRLExporterViewDateNewestText", resourceCulture);
			}
		}
		
		public static string BulkXBRLExporterViewDateOldestText {
			get {
				return ResourceManager.GetString("BulkXBRLExporterViewDateOldestText", resourceCulture);
			}
		}
		
		public static string BulkXbrlExporterViewModelGenerateCommandBusyMessage {
			get {
				return ResourceManager.GetString("BulkXbrlExporterViewModelGenerateCommandBusyMessage", resourceCulture);
			}
		}
		
		public static string BulkXbrlExporterViewModelOpenFileDialogFilterText {
			get {
				return ResourceManager.GetString("BulkXbrlExporterViewModelOpenFileDialogFilterText", resourceCulture);
			}
		}
		
		public static string BulkXbrlExporterViewModelOpenFileDialogTitle {
			get {
				return ResourceManager.GetString("BulkXbrlExporterViewModelOpenFileDialogTitle", resourceCulture);
			}
		}
		
		public static string BulkXBRLExporterViewNoOfGalveRiaDocumentsText {
			get {
				return ResourceManager.GetString("BulkXBRLExporterViewNoOfGalveRiaDocumentsText", resourceCulture);
			}
		}
		
		public static string BulkXBRLExporterViewResultFailText {
			get {
				return ResourceManager.GetString("BulkXBRLExporterViewResultFailText", resourceCulture);
			}
		}
		
		public static string BulkXBRLExporterViewResultPassText {
			get {
				return ResourceManager.GetString("BulkXBRLExporterViewResultPassText", resourceCulture);
			}
		}
		
		public static string CalculationHierarchyContextMenuCollapseAllFromHereHeader {
			get {
				return ResourceManager.GetString("CalculationHierarchyContextMenuCollapseAllFromHereHeader", resourceCulture);
			}
		}
		
		public static string CalculationHierarchyContextMenuCollapseAllHeader {
			get {
				return ResourceManager.GetString("CalculationHierarchyContextMenuCollapseAllHeader", resourceCulture);
			}
		}
		
		public static string CalculationHierarchyContextMenuCopyTagIdHeader {
			get {
				return ResourceManager.GetString("CalculationHierarchyContextMenuCopyTagIdHeader", resourceCulture);
			}
		}
		
		public static string CalculationHierarchyContextMenuExpandAllFromHereHeader {
			get {
				return ResourceManager.GetString("CalculationHierarchyContextMenuExpandAllFromHereHeader", resourceCulture);
			}
		}
		
		public static string CalculationNodeAddingWithDuplicateNameProhibitionDragCueText {
			get {
				return ResourceManager.GetString("CalculationNodeAddingWithDuplicateNameProhibitionDragCueText", resourceCulture);
			}
		}
		
		public static string CalculationNodeMovingToAnotherSectionProhibitionDragCueText {
			get {
				return ResourceManager.GetString("CalculationNodeMovingToAnotherSectionProhibitionDragCueText", resourceCulture);
			}
		}
		
		public static string CalculatonHierarchyPanelDifferentModificationsProhibitionDragCueText {
			get {
				return ResourceManager.GetString("CalculatonHierarchyPanelDifferentModificationsProhibitionDragCueText", resourceCulture);
			}
		}
		
		public static string CalculatonHierarchyPanelModificationProhibitionDragCueText {
			get {
				return ResourceManager.GetString("CalculatonHierarchyPanelModificationProhibitionDragCueText", resourceCulture);
			}
		}
		
		public static string CannotDeleteOrRenameDimensionErrorMessage {
			get {
				return ResourceManager.GetString("CannotDeleteOrRenameDimensionErrorMessage", resourceCulture);
			}
		}
		
		public static string CannotDeleteOrRenameDomainErrorMessage {
			get {
				return ResourceManager.GetString("CannotDeleteOrRenameDomainErrorMessage", resourceCulture);
			}
		}
		
		public static string CantUpdateImportTemplate {
			get {
				return ResourceManager.GetString("CantUpdateImportTemplate", resourceCulture);
			}
		}
		
		public static string ChangeLicenseWhenDocumentOpenMessage {
			get {
				return ResourceManager.GetString("ChangeLicenseWhenDocumentOpenMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewBalanceTextBlockText {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewBalanceTextBlockText", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewLabelTextBlockText {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewLabelTextBlockText", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewModelValidatorEmptyBalanceErrorMessage {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewModelValidatorEmptyBalanceErrorMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewModelValidatorEmptyLabelErrorMessage {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewModelValidatorEmptyLabelErrorMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewModelValidatorEmptyPeriodErrorMessage {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewModelValidatorEmptyPeriodErrorMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewModelValidatorNonUniqueLabelErrorMessage {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewModelValidatorNonUniqueLabelErrorMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewModelValidatorNonUniqueNameErrorMessage {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewModelValidatorNonUniqueNameErrorMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewModelValidatorUninformativeLabelErrorMessage {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewModelValidatorUninformativeLabelErrorMessage", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewNameTextBlockText {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewNameTextBlockText", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewNarrowerTextBlockName {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewNarrowerTextBlockName", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewPeriodTextBlockText {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewPeriodTextBlockText", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewRollupToParentTextBlockText {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewRollupToParentTextBlockText", resourceCulture);
			}
		}
		
		public static string ChangeTagPropertiesViewWiderTextBlockName {
			get {
				return ResourceManager.GetString("ChangeTagPropertiesViewWiderTextBlockName", resourceCulture);
			}
		}
		
		public static string ClearRollForwardSetRelationshipAmongstObjects {
			get {
				return ResourceManager.GetString("ClearRollForwardSetRelationshipAmongstObjects", resourceCulture);
			}
		}
		
		public static string ClearValuesCommandMessageBoxCaption {
			get {
				return ResourceManager.GetString("ClearValuesCommandMessageBoxCaption", resourceCulture);
			}
		}
		
		public static string ClearValuesCommandWarningMessage {
			get {
				return ResourceManager.GetString("ClearValuesCommandWarningMessage", resourceCulture);
			}
		}
		
		public static string ClearValuesCommandWarningMessageForDPM {
			get {
				return ResourceManager.GetString("ClearValuesCommandWarningMessageForDPM", resourceCulture);
			}
		}
		
		public static string ConfigureTableAddAxisDialogTitle {
			get {
				return ResourceManager.GetString("ConfigureTableAddAxisDialogTitle", resourceCulture);
			}
		}
		
		public static string ConfigureTableAddDefinitionNodeButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableAddDefinitionNodeButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableAddExistingRadioButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableAddExistingRadioButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableAxesGroupBoxHeader {
			get {
				return ResourceManager.GetString("ConfigureTableAxesGroupBoxHeader", resourceCulture);
			}
		}
		
		public static string ConfigureTableCancelButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableCancelButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableCloseButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableCloseButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableCreateNewRadioButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableCreateNewRadioButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableDefaultToggleButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableDefaultToggleButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableDeleteDefinitionNodeButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableDeleteDefinitionNodeButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableDialogTitle {
			get {
				return ResourceManager.GetString("ConfigureTableDialogTitle", resourceCulture);
			}
		}
		
		public static string ConfigureTableLabelTextBlockText {
			get {
				return ResourceManager.GetString("ConfigureTableLabelTextBlockText", resourceCulture);
			}
		}
		
		public static string ConfigureTableMembersGroupBoxHeader {
			get {
				return ResourceManager.GetString("ConfigureTableMembersGroupBoxHeader", resourceCulture);
			}
		}
		
		public static string ConfigureTableOkButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableOkButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableRenameDefinitionNodeButtonContent {
			get {
				return ResourceManager.GetString("ConfigureTableRenameDefinitionNodeButtonContent", resourceCulture);
			}
		}
		
		public static string ConfigureTableSearchWatermarkTextBoxContent {
			get {
				return ResourceManager.GetString("ConfigureTableSearchWatermarkTextBoxContent", resourceCulture);
			}
		}
		
		public static string ConnectionInterruptedMessage {
			get {
				return ResourceManager.GetString("ConnectionInterruptedMessage", resourceCulture);
			}
		}
		
		public static string CopyDataAdaptorsDialogTitle {
			get {
				return ResourceManager.GetString("CopyDataAdaptorsDialogTitle", resourceCulture);
			}
		}
		
		public static string CopyDataAdaptorsViewCancelButtonContent {
			get {
				return ResourceManager.GetString("CopyDataAdaptorsViewCancelButtonContent", resourceCulture);
			}
		}
		
		public static string CopyDataAdaptorsViewGroupBoxHeader {
			get {
				return ResourceManager.GetString("CopyDataAdaptorsViewGroupBoxHeader", resourceCulture);
			}
		}
		
		public static string CopyDataAdaptorsViewModelAreYouSureMessage {
			get {
				return ResourceManager.GetString("CopyDataAdaptorsViewModelAreYouSureMessage", resourceCulture);
			}
		}
		
		public static string CopyDataAdaptorsViewOkButtonContent {
			get {
				return ResourceManager.GetString("CopyDataAdaptorsViewOkButtonContent", resourceCulture);
			}
		}
		
		public static string CopyHeaderandFooterFromSegmentDialogTitle {
			get {
				return ResourceManager.GetString("CopyHeaderandFooterFromSegmentDialogTitle", resourceCulture);
			}
		}
		
		public static string CopyHeadersAndFootersFromSegmentDialogLabelText {
			get {
				return ResourceManager.GetString("CopyHeadersAndFootersFromSegmentDialogLabelText", resourceCulture);
			}
		}
		
		public static string CopyHeadersAndFootersFromSegmentDialogViewCancelButtonContent {
			get {
				return ResourceManager.GetString("CopyHeadersAndFootersFromSegmentDialogViewCancelButtonContent", resourceCulture);
			}
		}
		
		public static string CopyHeadersAndFootersFromSegmentDialogViewName {
			get {
				return ResourceManager.GetString("CopyHeadersAndFootersFromSegmentDialogViewName", resourceCulture);
			}
		}
		
		public static string CopyTagToggleButtonInstantTooltipText {
			get {
				return ResourceManager.GetString("CopyTagToggleButtonInstantTooltipText", resourceCulture);
			}
		}
		
		public static string CopyTagToggleButtonInstantTooltipTitle {
			get {
				return ResourceManager.GetString("CopyTagToggleButtonInstantTooltipTitle", resourceCulture);
			}
		}
		
		public static string CopyTagToggleButtonMovementTooltipText {
			get {
				return ResourceManager.GetString("CopyTagToggleButtonMovementTooltipText", resourceCulture);
			}
		}
		
		public static string CopyTagToggleButtonMovementTooltipTitle {
			get {
				return ResourceManager.GetString("CopyTagToggleButtonMovementTooltipTitle", resourceCulture);
			}
		}
		
		public static string CopyTemplateFileFailedMessage {
			get {
				return ResourceManager.GetString("CopyTemplateFileFailedMessage", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewAccountingConceptLabel {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewAccountingConceptLabel", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewAnchoringGroupBoxHeader {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewAnchoringGroupBoxHeader", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewCancelButtonContent {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewCancelButtonContent", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewCopyOrCreateGroupBoxHeader {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewCopyOrCreateGroupBoxHeader", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewCopyTagInstantRadioButtonContent {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewCopyTagInstantRadioButtonContent", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewCopyTagMovementRadioButtonContent {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewCopyTagMovementRadioButtonContent", resourceCulture);
			}
		}
		
		public static string CreateExtensionTagDialogViewCreateTagRadioButtonContent {
			get {
				return ResourceManager.GetString("CreateExtensionTagDialogViewCreateTagRadioButtonContent", resourceCulture);
			}
		}
	}
}
