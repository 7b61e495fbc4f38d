namespace GalveRia.Properties {
    public partial class Resources {
        
        public static string DataAdaptorConfigurationDialogAutoApplyParametersButton {
            get {
                return ResourceManager.GetString("DataAdaptorConfigurationDialogAutoApplyParametersButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorConfigurationDialogCancelButton {
            get {
                return ResourceManager.GetString("DataAdaptorConfigurationDialogCancelButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorConfigurationDialogCloseButton {
            get {
                return ResourceManager.GetString("DataAdaptorConfigurationDialogCloseButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorConfigurationDialogOKButton {
            get {
                return ResourceManager.GetString("DataAdaptorConfigurationDialogOKButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorViewBusyMessage {
            get {
                return ResourceManager.GetString("DataAdaptorViewBusyMessage", resourceCulture);
            }
        }
        
        public static string DataAdaptorViewManageConnectionsButton {
            get {
                return ResourceManager.GetString("DataAdaptorViewManageConnectionsButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorViewModelExecuteTestAdaptorsCommandBusyMessage {
            get {
                return ResourceManager.GetString("DataAdaptorViewModelExecuteTestAdaptorsCommandBusyMessage", resourceCulture);
            }
        }
        
        public static string DataAdaptorViewRefreshRowsDataAdaptorsButton {
            get {
                return ResourceManager.GetString("DataAdaptorViewRefreshRowsDataAdaptorsButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorViewSelectInReportButton {
            get {
                return ResourceManager.GetString("DataAdaptorViewSelectInReportButton", resourceCulture);
            }
        }
        
        public static string DataAdaptorViewTestDataAdaptorsButton {
            get {
                return ResourceManager.GetString("DataAdaptorViewTestDataAdaptorsButton", resourceCulture);
            }
        }
        
        public static string DataConnectionManagerDialogCaption {
            get {
                return ResourceManager.GetString("DataConnectionManagerDialogCaption", resourceCulture);
            }
        }
        
        public static string DataConnectionManagerViewCloseButton {
            get {
                return ResourceManager.GetString("DataConnectionManagerViewCloseButton", resourceCulture);
            }
        }
        
        public static string DataTagsPanelRefreshButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("DataTagsPanelRefreshButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string DataTagsPanelRefreshButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("DataTagsPanelRefreshButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string DataTagsPanelUpdatingTagsButtonScreenTipDescription {
            get {
                return ResourceManager.GetString("DataTagsPanelUpdatingTagsButtonScreenTipDescription", resourceCulture);
            }
        }
        
        public static string DataTagsPanelUpdatingTagsButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("DataTagsPanelUpdatingTagsButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string DataTagsPanelViewModelBusyMessage {
            get {
                return ResourceManager.GetString("DataTagsPanelViewModelBusyMessage", resourceCulture);
            }
        }
        
        public static string DataTagsPanelViewModelUpdatingPanelBusyMessage {
            get {
                return ResourceManager.GetString("DataTagsPanelViewModelUpdatingPanelBusyMessage", resourceCulture);
            }
        }
        
        public static string DeleteContentSuppressionMarkerCommandColumnConfirmationMessage {
            get {
                return ResourceManager.GetString("DeleteContentSuppressionMarkerCommandColumnConfirmationMessage", resourceCulture);
            }
        }
        
        public static string DeleteContentSuppressionMarkerCommandColumnConfirmationMessageTitle {
            get {
                return ResourceManager.GetString("DeleteContentSuppressionMarkerCommandColumnConfirmationMessageTitle", resourceCulture);
            }
        }
        
        public static string DeleteContentSuppressionMarkerCommandRowConfirmationMessage {
            get {
                return ResourceManager.GetString("DeleteContentSuppressionMarkerCommandRowConfirmationMessage", resourceCulture);
            }
        }
        
        public static string DeleteContentSuppressionMarkerCommandRowConfirmationMessageTitle {
            get {
                return ResourceManager.GetString("DeleteContentSuppressionMarkerCommandRowConfirmationMessageTitle", resourceCulture);
            }
        }
        
        public static string DeleteCustomTcFieldDialogTitle {
            get {
                return ResourceManager.GetString("DeleteCustomTcFieldDialogTitle", resourceCulture);
            }
        }
        
        public static string DeleteCustomTCFieldViewCloseButton {
            get {
                return ResourceManager.GetString("DeleteCustomTCFieldViewCloseButton", resourceCulture);
            }
        }
        
        public static string DeleteCustomTCFieldViewDeleteButton {
            get {
                return ResourceManager.GetString("DeleteCustomTCFieldViewDeleteButton", resourceCulture);
            }
        }
        
        public static string DeleteCustomTCFieldViewFieldsHeader {
            get {
                return ResourceManager.GetString("DeleteCustomTCFieldViewFieldsHeader", resourceCulture);
            }
        }
        
        public static string DeleteDomainItemQuestion {
            get {
                return ResourceManager.GetString("DeleteDomainItemQuestion", resourceCulture);
            }
        }
        
        public static string DeleteExtensionSecondaryItemButtonTooltipDescription {
            get {
                return ResourceManager.GetString("DeleteExtensionSecondaryItemButtonTooltipDescription", resourceCulture);
            }
        }
        
        public static string DeleteExtensionSecondaryItemButtonTooltipTitle {
            get {
                return ResourceManager.GetString("DeleteExtensionSecondaryItemButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string DeleteExtensionSecondaryItemMenuItemText {
            get {
                return ResourceManager.GetString("DeleteExtensionSecondaryItemMenuItemText", resourceCulture);
            }
        }
        
        public static string DeleteFileCommandPromptDeleteTemplateMessage1 {
            get {
                return ResourceManager.GetString("DeleteFileCommandPromptDeleteTemplateMessage1", resourceCulture);
            }
        }
        
        public static string DeleteFileCommandPromptDeleteTemplateMessage2 {
            get {
                return ResourceManager.GetString("DeleteFileCommandPromptDeleteTemplateMessage2", resourceCulture);
            }
        }
        
        public static string DeleteFileCommandTemplateNotFound {
            get {
                return ResourceManager.GetString("DeleteFileCommandTemplateNotFound", resourceCulture);
            }
        }
        
        public static string DeleteFileCommandUnauthorisedExceptionMessage {
            get {
                return ResourceManager.GetString("DeleteFileCommandUnauthorisedExceptionMessage", resourceCulture);
            }
        }
        
        public static string PasteAsTableCommandUndoGroupDisplayText {
            get {
                return ResourceManager.GetString("PasteAsTableCommandUndoGroupDisplayText", resourceCulture);
            }
        }
        
        public static string PasteTextOnlyCommandUndoGroupDisplayText {
            get {
                return ResourceManager.GetString("PasteTextOnlyCommandUndoGroupDisplayText", resourceCulture);
            }
        }
        
        public static string PasteUnformattedTabularDataCommandUndoGroupDisplayText {
            get {
                return ResourceManager.GetString("PasteUnformattedTabularDataCommandUndoGroupDisplayText", resourceCulture);
            }
        }
        
        public static string DeleteTableColumnsCommandUndoGroupDisplayText {
            get {
                return ResourceManager.GetString("DeleteTableColumnsCommandUndoGroupDisplayText", resourceCulture);
            }
        }
        
        public static string DeleteTableRowsCommandUndoGroupDisplayText {
            get {
                return ResourceManager.GetString("DeleteTableRowsCommandUndoGroupDisplayText", resourceCulture);
            }
        }
        
        public static string DeleteTagsPromptDialogCaption {
            get {
                return ResourceManager.GetString("DeleteTagsPromptDialogCaption", resourceCulture);
            }
        }
        
        public static string DeleteTagsPromptViewDeleteTagsAndDataObjectsRadioButtonContent {
            get {
                return ResourceManager.GetString("DeleteTagsPromptViewDeleteTagsAndDataObjectsRadioButtonContent", resourceCulture);
            }
        }
        
        public static string DeleteTagsPromptViewDeleteTagsRadioButtonContent {
            get {
                return ResourceManager.GetString("DeleteTagsPromptViewDeleteTagsRadioButtonContent", resourceCulture);
            }
        }
        
        public static string DeleteTagsPromptViewNoButtonContent {
            get {
                return ResourceManager.GetString("DeleteTagsPromptViewNoButtonContent", resourceCulture);
            }
        }
        
        public static string DeleteTagsPromptViewYesButtonContent {
            get {
                return ResourceManager.GetString("DeleteTagsPromptViewYesButtonContent", resourceCulture);
            }
        }
        
        public static string DeleteTaxonomyNodeQuestion {
            get {
                return ResourceManager.GetString("DeleteTaxonomyNodeQuestion", resourceCulture);
            }
        }
        
        public static string DeleteTaxonomyNodeWithTagsWarningMessage {
            get {
                return ResourceManager.GetString("DeleteTaxonomyNodeWithTagsWarningMessage", resourceCulture);
            }
        }
        
        public static string DeleteUsedDomainItemWarningMessage {
            get {
                return ResourceManager.GetString("DeleteUsedDomainItemWarningMessage", resourceCulture);
            }
        }
        
        public static string DialogCancelButton {
            get {
                return ResourceManager.GetString("DialogCancelButton", resourceCulture);
            }
        }
        
        public static string DialogOkButton {
            get {
                return ResourceManager.GetString("DialogOkButton", resourceCulture);
            }
        }
        
        public static string DisableTableRulesDialogTitle {
            get {
                return ResourceManager.GetString("DisableTableRulesDialogTitle", resourceCulture);
            }
        }
        
        public static string DisableTableRulesViewCloseButtonText {
            get {
                return ResourceManager.GetString("DisableTableRulesViewCloseButtonText", resourceCulture);
            }
        }
        
        public static string DisableTableRulesViewLabelText {
            get {
                return ResourceManager.GetString("DisableTableRulesViewLabelText", resourceCulture);
            }
        }
        
        public static string DisableTableRulesViewSaveButtonText {
            get {
                return ResourceManager.GetString("DisableTableRulesViewSaveButtonText", resourceCulture);
            }
        }
        
        public static string DocumentAssemblyServiceAllSegmentsAreSuppressedMessage {
            get {
                return ResourceManager.GetString("DocumentAssemblyServiceAllSegmentsAreSuppressedMessage", resourceCulture);
            }
        }
        
        public static string DocumentAssemblyServiceAllSegmentsAreSuppressedMessageCaption {
            get {
                return ResourceManager.GetString("DocumentAssemblyServiceAllSegmentsAreSuppressedMessageCaption", resourceCulture);
            }
        }
        
        public static string DocumentStructureMigrationErrorMessage {
            get {
                return ResourceManager.GetString("DocumentStructureMigrationErrorMessage", resourceCulture);
            }
        }
        
        public static string DuplicateRowBelowDialogHeader {
            get {
                return ResourceManager.GetString("DuplicateRowBelowDialogHeader", resourceCulture);
            }
        }
        
        public static string DuplicateRowBelowViewCancelButtonContent {
            get {
                return ResourceManager.GetString("DuplicateRowBelowViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string DuplicateRowBelowViewNumberOfTimesText {
            get {
                return ResourceManager.GetString("DuplicateRowBelowViewNumberOfTimesText", resourceCulture);
            }
        }
        
        public static string DuplicateRowBelowViewOkButtonContent {
            get {
                return ResourceManager.GetString("DuplicateRowBelowViewOkButtonContent", resourceCulture);
            }
        }
        
        public static string DuplicateTaxonomyNodeAddingProhibitionDragCueText {
            get {
                return ResourceManager.GetString("DuplicateTaxonomyNodeAddingProhibitionDragCueText", resourceCulture);
            }
        }
        
        public static string EditExtensionSecondaryItemButtonTooltipDescription {
            get {
                return ResourceManager.GetString("EditExtensionSecondaryItemButtonTooltipDescription", resourceCulture);
            }
        }
        
        public static string EditExtensionSecondaryItemButtonTooltipTitle {
            get {
                return ResourceManager.GetString("EditExtensionSecondaryItemButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string EditExtensionSecondaryItemMenuItemText {
            get {
                return ResourceManager.GetString("EditExtensionSecondaryItemMenuItemText", resourceCulture);
            }
        }
        
        public static string EditExtensionTagDialogViewCancelButtonContent {
            get {
                return ResourceManager.GetString("EditExtensionTagDialogViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string EditExtensionTagDialogViewOkButtonContent {
            get {
                return ResourceManager.GetString("EditExtensionTagDialogViewOkButtonContent", resourceCulture);
            }
        }
        
        public static string EditExtensionTagDialogViewTitle {
            get {
                return ResourceManager.GetString("EditExtensionTagDialogViewTitle", resourceCulture);
            }
        }
        
        public static string EditOrCreateExtensionSecondaryItemViewModelTextBlockText {
            get {
                return ResourceManager.GetString("EditOrCreateExtensionSecondaryItemViewModelTextBlockText", resourceCulture);
            }
        }
        
        public static string EditOrCreateExtensionSecondaryItemViewModelTitle {
            get {
                return ResourceManager.GetString("EditOrCreateExtensionSecondaryItemViewModelTitle", resourceCulture);
            }
        }
        
        public static string EditOrCreateExtensionSecondaryItemViewModelValidatorEmptyLabelErrorMessage {
            get {
                return ResourceManager.GetString("EditOrCreateExtensionSecondaryItemViewModelValidatorEmptyLabelErrorMessage", resourceCulture);
            }
        }
        
        public static string EditOrCreateExtensionSecondaryItemViewModelValidatorNonUniqueLabelErrorMessage {
            get {
                return ResourceManager.GetString("EditOrCreateExtensionSecondaryItemViewModelValidatorNonUniqueLabelErrorMessage", resourceCulture);
            }
        }
        
        public static string EditOrCreateExtensionSecondaryItemViewModelValidatorUninformativeLabelErrorMessage {
            get {
                return ResourceManager.GetString("EditOrCreateExtensionSecondaryItemViewModelValidatorUninformativeLabelErrorMessage", resourceCulture);
            }
        }
        
        public static string EditorViewModelDateTagCellDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelDateTagCellDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelDateTagCellPlusRightToTheActiveTaggingPeriodDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelDateTagCellPlusRightToTheActiveTaggingPeriodDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelDateTagCellPlusRightToTheAlternatingTaggingPeriodDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelDateTagCellPlusRightToTheAlternatingTaggingPeriodDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelDateTagWordNonTableDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelDateTagWordNonTableDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelEnumerationTagCellDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelEnumerationTagCellDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelEnumerationTagWordDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelEnumerationTagWordDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelNumericTagCellDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelNumericTagCellDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelNumericTagCellPlusRightToTheActiveTaggingPeriodDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelNumericTagCellPlusRightToTheActiveTaggingPeriodDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelNumericTagCellPlusRightToTheAlternatingTaggingPeriodDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelNumericTagCellPlusRightToTheAlternatingTaggingPeriodDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelNumericTagWordNonTableDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelNumericTagWordNonTableDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelTagSegmentItemDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelTagSegmentItemDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelTextTagParagraphDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelTextTagParagraphDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelTextTagParagraphNonTableDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelTextTagParagraphNonTableDragToolTip", resourceCulture);
            }
        }
        
        public static string EditorViewModelTextTagWordDragToolTip {
            get {
                return ResourceManager.GetString("EditorViewModelTextTagWordDragToolTip", resourceCulture);
            }
        }
        
        public static string EmailAllLogFilesCompressingLogFilesBusyMessage {
            get {
                return ResourceManager.GetString("EmailAllLogFilesCompressingLogFilesBusyMessage", resourceCulture);
            }
        }
        
        public static string EmailAllLogFilesLimitExceedsMessage {
            get {
                return ResourceManager.GetString("EmailAllLogFilesLimitExceedsMessage", resourceCulture);
            }
        }
        
        public static string EntityContextDialogCaption {
            get {
                return ResourceManager.GetString("EntityContextDialogCaption", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddAddButton {
            get {
                return ResourceManager.GetString("EntityContextViewAddAddButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddButton {
            get {
                return ResourceManager.GetString("EntityContextViewAddButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddCancelButton {
            get {
                return ResourceManager.GetString("EntityContextViewAddCancelButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddCountryOfIncorporationLabel {
            get {
                return ResourceManager.GetString("EntityContextViewAddCountryOfIncorporationLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("EntityContextViewAddDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddEntityIdentifierLabel {
            get {
                return ResourceManager.GetString("EntityContextViewAddEntityIdentifierLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddEntityNameLabel {
            get {
                return ResourceManager.GetString("EntityContextViewAddEntityNameLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddTypeOfOrganisationLabel {
            get {
                return ResourceManager.GetString("EntityContextViewAddTypeOfOrganisationLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewAddUriLabel {
            get {
                return ResourceManager.GetString("EntityContextViewAddUriLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewCloseButton {
            get {
                return ResourceManager.GetString("EntityContextViewCloseButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewDeleteButton {
            get {
                return ResourceManager.GetString("EntityContextViewDeleteButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("EntityContextViewDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditButton {
            get {
                return ResourceManager.GetString("EntityContextViewEditButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditCancelButton {
            get {
                return ResourceManager.GetString("EntityContextViewEditCancelButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditCountryOfIncorporationLabel {
            get {
                return ResourceManager.GetString("EntityContextViewEditCountryOfIncorporationLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditEntityIdentifierLabel {
            get {
                return ResourceManager.GetString("EntityContextViewEditEntityIdentifierLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditEntityNameLabel {
            get {
                return ResourceManager.GetString("EntityContextViewEditEntityNameLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditSaveButton {
            get {
                return ResourceManager.GetString("EntityContextViewEditSaveButton", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditTypeOfOrganisationLabel {
            get {
                return ResourceManager.GetString("EntityContextViewEditTypeOfOrganisationLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewEditUriLabel {
            get {
                return ResourceManager.GetString("EntityContextViewEditUriLabel", resourceCulture);
            }
        }
        
        public static string EntityContextViewEntitiesGroupBoxHeader {
            get {
                return ResourceManager.GetString("EntityContextViewEntitiesGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string EntityContextViewGridViewEntityColumn {
            get {
                return ResourceManager.GetString("EntityContextViewGridViewEntityColumn", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelAddEntityIDEmptyErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelAddEntityIDEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelEditEntityIDEmptyErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelEditEntityIDEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelExecuteDeleteDefaultEntityContextMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelExecuteDeleteDefaultEntityContextMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelExecuteDeleteUsedEntityContextMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelExecuteDeleteUsedEntityContextMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelInvalidUrlErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelInvalidUrlErrorMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelNameToAddAlreadyExistsErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelNameToAddAlreadyExistsErrorMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelNameToAddEmptyErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelNameToAddEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelNameToEditAlreadyExistsErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelNameToEditAlreadyExistsErrorMessage", resourceCulture);
            }
        }
        
        public static string EntityContextViewModelNameToEditErrorMessage {
            get {
                return ResourceManager.GetString("EntityContextViewModelNameToEditErrorMessage", resourceCulture);
            }
        }
        
        public static string ErrorsDetectedWhenRefreshLinksErrorMessage {
            get {
                return ResourceManager.GetString("ErrorsDetectedWhenRefreshLinksErrorMessage", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorDialogTitle {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorDialogTitle", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorPreserveCalculationsCheckboxContent {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorPreserveCalculationsCheckboxContent", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorPreserveCalculationsCheckboxTooltip {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorPreserveCalculationsCheckboxTooltip", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewCancelButtonContent {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewConnectionsEmptyText {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewConnectionsEmptyText", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewConnectionsText {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewConnectionsText", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewGenerateButtonContent {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewGenerateButtonContent", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewInitialisedTablesText {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewInitialisedTablesText", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewModelBusyMessage {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewModelBusyMessage", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewModelRefreshingCellsBusyMessage {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewModelRefreshingCellsBusyMessage", resourceCulture);
            }
        }
        
        public static string ExcelDPMNamedRangeAdaptorViewModelTimeLeftBusyMessage {
            get {
                return ResourceManager.GetString("ExcelDPMNamedRangeAdaptorViewModelTimeLeftBusyMessage", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTAreYouSureMessage {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTAreYouSureMessage", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTCaption {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTCaption", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTCommandBusyMessage {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTCommandBusyMessage", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTCommandDuplicatingRowsBusyMessage {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTCommandDuplicatingRowsBusyMessage", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTCommandRowCannotBeExpandedCaption {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTCommandRowCannotBeExpandedCaption", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTCommandRowCannotBeexpandedMessage {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTCommandRowCannotBeexpandedMessage", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTDuplicaterowsAreYouSureMessage {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTDuplicaterowsAreYouSureMessage", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTDuplicateRowsCaption {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTDuplicateRowsCaption", resourceCulture);
            }
        }
        
        public static string ExpandRowUsingCSTNoDataObjectsMessage {
            get {
                return ResourceManager.GetString("ExpandRowUsingCSTNoDataObjectsMessage", resourceCulture);
            }
        }
        
        public static string ExplorerPanelViewModelClosingPeriodErrorMessage {
            get {
                return ResourceManager.GetString("ExplorerPanelViewModelClosingPeriodErrorMessage", resourceCulture);
            }
        }
        
        public static string ExplorerPanelViewModelDeletingPeriodErrorMessage {
            get {
                return ResourceManager.GetString("ExplorerPanelViewModelDeletingPeriodErrorMessage", resourceCulture);
            }
        }
        
        public static string ExplorerPanelViewModelDeletingPeriodMessage {
            get {
                return ResourceManager.GetString("ExplorerPanelViewModelDeletingPeriodMessage", resourceCulture);
            }
        }
        
        public static string ExplorerPanelViewModelErrorOccurredOnOpenningPeriodMessage {
            get {
                return ResourceManager.GetString("ExplorerPanelViewModelErrorOccurredOnOpenningPeriodMessage", resourceCulture);
            }
        }
        
        public static string ExplorerPanelViewModelReOpenningPeriodErrorMessage {
            get {
                return ResourceManager.GetString("ExplorerPanelViewModelReOpenningPeriodErrorMessage", resourceCulture);
            }
        }
        
        public static string ExportBatchProcessXbrlInstanceDocumentCommandCloseFilePromptMessage {
            get {
                return ResourceManager.GetString("ExportBatchProcessXbrlInstanceDocumentCommandCloseFilePromptMessage", resourceCulture);
            }
        }
        
        public static string ExportCommandMessageBoxTitle {
            get {
                return ResourceManager.GetString("ExportCommandMessageBoxTitle", resourceCulture);
            }
        }
        
        public static string ExportDPMTablesToExcelCommandBusyMessage {
            get {
                return ResourceManager.GetString("ExportDPMTablesToExcelCommandBusyMessage", resourceCulture);
            }
        }
        
        public static string ExportDPMTablesToExcelCommandFirstSaveDocumentMessage {
            get {
                return ResourceManager.GetString("ExportDPMTablesToExcelCommandFirstSaveDocumentMessage", resourceCulture);
            }
        }
        
        public static string ExportDPMTablesToExcelCommandNoTablesMessage {
            get {
                return ResourceManager.GetString("ExportDPMTablesToExcelCommandNoTablesMessage", resourceCulture);
            }
        }
        
        public static string ExportDPMTablesToExcelCommandOpenExcelWin32ExceptionMessage {
            get {
                return ResourceManager.GetString("ExportDPMTablesToExcelCommandOpenExcelWin32ExceptionMessage", resourceCulture);
            }
        }
        
        public static string ExportDPMTablesToExcelCommandReportCanNotBeSavedMessage {
            get {
                return ResourceManager.GetString("ExportDPMTablesToExcelCommandReportCanNotBeSavedMessage", resourceCulture);
            }
        }
        
        public static string ExportDPMTablesToExcelExportingBusyMessage {
            get {
                return ResourceManager.GetString("ExportDPMTablesToExcelExportingBusyMessage", resourceCulture);
            }
        }
        
        public static string ExportGridDialogTitle {
            get {
                return ResourceManager.GetString("ExportGridDialogTitle", resourceCulture);
            }
        }
        
        public static string ExportGridViewCancelButtonText {
            get {
                return ResourceManager.GetString("ExportGridViewCancelButtonText", resourceCulture);
            }
        }
        
        public static string ExportStyleSheetButton {
            get {
                return ResourceManager.GetString("ExportStyleSheetButton", resourceCulture);
            }
        }
        
        public static string ExportTagsCommandNotExpandMessage {
            get {
                return ResourceManager.GetString("ExportTagsCommandNotExpandMessage", resourceCulture);
            }
        }
        
        public static string ExportToExcelDialogTitle {
            get {
                return ResourceManager.GetString("ExportToExcelDialogTitle", resourceCulture);
            }
        }
        
        public static string ExportToExcelDisplayNameInHeader {
            get {
                return ResourceManager.GetString("ExportToExcelDisplayNameInHeader", resourceCulture);
            }
        }
    }
}
