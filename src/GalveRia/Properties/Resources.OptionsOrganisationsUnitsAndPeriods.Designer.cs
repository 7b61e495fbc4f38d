namespace GalveRia.Properties {
    public partial class Resources {
        
        public static string OptionsViewGrandtotalUnderlineThickRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewGrandtotalUnderlineThickRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewHeadersLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewHeadersLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewHeaderTextLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewHeaderTextLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewHundrethsAndPercentagesText {
            get {
                return ResourceManager.GetString("OptionsViewHundrethsAndPercentagesText", resourceCulture);
            }
        }
        
        public static string OptionsViewIndentationLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewIndentationLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewLinesColourLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewLinesColourLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewLinesLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewLinesLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewMillionsText {
            get {
                return ResourceManager.GetString("OptionsViewMillionsText", resourceCulture);
            }
        }
        
        public static string OptionsViewModelCantBeEmptyValidationError {
            get {
                return ResourceManager.GetString("OptionsViewModelCantBeEmptyValidationError", resourceCulture);
            }
        }
        
        public static string OptionsViewModelCustomDateStringFormattedText {
            get {
                return ResourceManager.GetString("OptionsViewModelCustomDateStringFormattedText", resourceCulture);
            }
        }
        
        public static string OptionsViewModelCustomDateStringLongFormatLabel {
            get {
                return ResourceManager.GetString("OptionsViewModelCustomDateStringLongFormatLabel", resourceCulture);
            }
        }
        
        public static string OptionsViewModelCustomDateStringNotEmptyMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelCustomDateStringNotEmptyMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelCustomDateStringShortFormatLabel {
            get {
                return ResourceManager.GetString("OptionsViewModelCustomDateStringShortFormatLabel", resourceCulture);
            }
        }
        
        public static string OptionsViewModelCustomDateStringValidationErrorMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelCustomDateStringValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelDisplayNumericText {
            get {
                return ResourceManager.GetString("OptionsViewModelDisplayNumericText", resourceCulture);
            }
        }
        
        public static string OptionsViewModelDisplayZeroAsNotValidMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelDisplayZeroAsNotValidMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelDisplayZerosAsHyphensText {
            get {
                return ResourceManager.GetString("OptionsViewModelDisplayZerosAsHyphensText", resourceCulture);
            }
        }
        
        public static string OptionsViewModelDisplayZerosOutsideOfTablesText {
            get {
                return ResourceManager.GetString("OptionsViewModelDisplayZerosOutsideOfTablesText", resourceCulture);
            }
        }
        
        public static string OptionsViewModelExecuteApplyLanguageMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelExecuteApplyLanguageMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelExecuteApplyLanguageRestartApplicationMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelExecuteApplyLanguageRestartApplicationMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelFileLocationNotValidMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelFileLocationNotValidMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelNumberPreviewLabel {
            get {
                return ResourceManager.GetString("OptionsViewModelNumberPreviewLabel", resourceCulture);
            }
        }
        
        public static string OptionsViewModelPersistChangesCaption {
            get {
                return ResourceManager.GetString("OptionsViewModelPersistChangesCaption", resourceCulture);
            }
        }
        
        public static string OptionsViewModelPersistChangesMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelPersistChangesMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelRelinkToTemplateWarningMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelRelinkToTemplateWarningMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelReportNameToAddEmptyErrorMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelReportNameToAddEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelSaveThemeMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelSaveThemeMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelSavingReportTemplateSettingsMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelSavingReportTemplateSettingsMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelSelectedTemplateItemErrorMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelSelectedTemplateItemErrorMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModelTemplateFolderLocationNotValidMessage {
            get {
                return ResourceManager.GetString("OptionsViewModelTemplateFolderLocationNotValidMessage", resourceCulture);
            }
        }
        
        public static string OptionsViewModeSaveThemeCaption {
            get {
                return ResourceManager.GetString("OptionsViewModeSaveThemeCaption", resourceCulture);
            }
        }
        
        public static string OptionsViewMonetaryCoulmnWidthLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewMonetaryCoulmnWidthLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewMonetaryUnitsLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewMonetaryUnitsLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewNoteColumnPositionLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewNoteColumnPositionLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewNoteText {
            get {
                return ResourceManager.GetString("OptionsViewNoteText", resourceCulture);
            }
        }
        
        public static string OptionsViewOtherDefaultsLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewOtherDefaultsLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPeriodCheckboxContent {
            get {
                return ResourceManager.GetString("OptionsViewPeriodCheckboxContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPeriodLabelLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewPeriodLabelLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPeriodLabelYearAndMonthRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewPeriodLabelYearAndMonthRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPeriodLabelYearRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewPeriodLabelYearRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPreviousPeriodClosingLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewPreviousPeriodClosingLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPreviousPeriodLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewPreviousPeriodLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPreviousPeriodMovementLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewPreviousPeriodMovementLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewPreviousPeriodOpeningLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewPreviousPeriodOpeningLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewReportButton {
            get {
                return ResourceManager.GetString("OptionsViewReportButton", resourceCulture);
            }
        }
        
        public static string OptionsViewReportDetailsLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewReportDetailsLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewReportMonetaryPresentationScaleLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewReportMonetaryPresentationScaleLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewReportNameLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewReportNameLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewReportOptionsLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewReportOptionsLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewReportStatedAccuracyText {
            get {
                return ResourceManager.GetString("OptionsViewReportStatedAccuracyText", resourceCulture);
            }
        }
        
        public static string OptionsViewReportStylesButton {
            get {
                return ResourceManager.GetString("OptionsViewReportStylesButton", resourceCulture);
            }
        }
        
        public static string OptionsViewReportStylesLabel {
            get {
                return ResourceManager.GetString("OptionsViewReportStylesLabel", resourceCulture);
            }
        }
        
        public static string OptionsViewReportTemplateLinksButton {
            get {
                return ResourceManager.GetString("OptionsViewReportTemplateLinksButton", resourceCulture);
            }
        }
        
        public static string OptionsViewReportTemplateLinksLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewReportTemplateLinksLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSaveButton {
            get {
                return ResourceManager.GetString("OptionsViewSaveButton", resourceCulture);
            }
        }
        
        public static string OptionsViewScaleCheckboxContent {
            get {
                return ResourceManager.GetString("OptionsViewScaleCheckboxContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSeparateRowsText {
            get {
                return ResourceManager.GetString("OptionsViewSeparateRowsText", resourceCulture);
            }
        }
        
        public static string OptionsViewShortScaleBillionsText {
            get {
                return ResourceManager.GetString("OptionsViewShortScaleBillionsText", resourceCulture);
            }
        }
        
        public static string OptionsViewShortScaleTrillionsText {
            get {
                return ResourceManager.GetString("OptionsViewShortScaleTrillionsText", resourceCulture);
            }
        }
        
        public static string OptionsViewSpanLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewSpanLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSpanMarginToMarginRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewSpanMarginToMarginRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSpanNumericCoulmnsOnlynRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewSpanNumericCoulmnsOnlynRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalBoldCheckboxContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalBoldCheckboxContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalItalicCheckboxContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalItalicCheckboxContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalSingleLineAboveCheckboxContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalSingleLineAboveCheckboxContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalUnderLineLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalUnderLineLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalUnderlineNoneRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalUnderlineNoneRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalUnderlineSingleRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalUnderlineSingleRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSubtotalUnderlineThickRadioButtonContent {
            get {
                return ResourceManager.GetString("OptionsViewSubtotalUnderlineThickRadioButtonContent", resourceCulture);
            }
        }
        
        public static string OptionsViewSymbolOrISOText {
            get {
                return ResourceManager.GetString("OptionsViewSymbolOrISOText", resourceCulture);
            }
        }
        
        public static string OptionsViewTaxonomyExtensionUrlLabelText {
            get {
                return ResourceManager.GetString("OptionsViewTaxonomyExtensionUrlLabelText", resourceCulture);
            }
        }
        
        public static string OptionsViewTemplateLabelContent {
            get {
                return ResourceManager.GetString("OptionsViewTemplateLabelContent", resourceCulture);
            }
        }
        
        public static string OptionsViewTemplateNotFound {
            get {
                return ResourceManager.GetString("OptionsViewTemplateNotFound", resourceCulture);
            }
        }
        
        public static string OptionsViewThousandsText {
            get {
                return ResourceManager.GetString("OptionsViewThousandsText", resourceCulture);
            }
        }
        
        public static string OptionsViewUseBoldForFirstOtherColumn {
            get {
                return ResourceManager.GetString("OptionsViewUseBoldForFirstOtherColumn", resourceCulture);
            }
        }
        
        public static string OptionsViewUseCustomLongFormatString {
            get {
                return ResourceManager.GetString("OptionsViewUseCustomLongFormatString", resourceCulture);
            }
        }
        
        public static string OrganisationsDialogCaption {
            get {
                return ResourceManager.GetString("OrganisationsDialogCaption", resourceCulture);
            }
        }
        
        public static string OrganisationsViewCloseButtonContent {
            get {
                return ResourceManager.GetString("OrganisationsViewCloseButtonContent", resourceCulture);
            }
        }
        
        public static string OrganisationsViewOrgansisationsGroupboxHeader {
            get {
                return ResourceManager.GetString("OrganisationsViewOrgansisationsGroupboxHeader", resourceCulture);
            }
        }
        
        public static string OrganisationsViewRepotingTypesGroupBoxHeader {
            get {
                return ResourceManager.GetString("OrganisationsViewRepotingTypesGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string OrganisationViewCancelAddButtonContent {
            get {
                return ResourceManager.GetString("OrganisationViewCancelAddButtonContent", resourceCulture);
            }
        }
        
        public static string OrganisationViewCancelEditButtonContent {
            get {
                return ResourceManager.GetString("OrganisationViewCancelEditButtonContent", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelAreYouSureDeleteMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelAreYouSureDeleteMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelErrorOccurredWhenDeletingOrganisationFromDatabaseMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelErrorOccurredWhenDeletingOrganisationFromDatabaseMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelErrorOccurredWhenUpdatingOrganisationMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelErrorOccurredWhenUpdatingOrganisationMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelErrorOccurredWhenUpdatingOrganisationToReportingTypesIntoDatabaseMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelErrorOccurredWhenUpdatingOrganisationToReportingTypesIntoDatabaseMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelErrorOccurredWhenUpdatingUserGroupsMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelErrorOccurredWhenUpdatingUserGroupsMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelErrorWhenInsertingOrgansisationIntoDatabaseMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelErrorWhenInsertingOrgansisationIntoDatabaseMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelNameAlreadyExistsCaption {
            get {
                return ResourceManager.GetString("OrganisationViewModelNameAlreadyExistsCaption", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelNameAlreadyExistsErrorMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelNameAlreadyExistsErrorMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelNameEmptyErrorMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelNameEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelNameHasBeenAddedErrorMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelNameHasBeenAddedErrorMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelOrganisationMustHaveOneReportingTypeMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelOrganisationMustHaveOneReportingTypeMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelOrganistaionIsDeletedErrorMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelOrganistaionIsDeletedErrorMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelReportingTypeNameAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelReportingTypeNameAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewModelSavingBusyMessage {
            get {
                return ResourceManager.GetString("OrganisationViewModelSavingBusyMessage", resourceCulture);
            }
        }
        
        public static string OrganisationViewRefreshButton {
            get {
                return ResourceManager.GetString("OrganisationViewRefreshButton", resourceCulture);
            }
        }
        
        public static string OrganisationViewSaveAddButtonContent {
            get {
                return ResourceManager.GetString("OrganisationViewSaveAddButtonContent", resourceCulture);
            }
        }
        
        public static string OrganisationViewSaveEditButtonContent {
            get {
                return ResourceManager.GetString("OrganisationViewSaveEditButtonContent", resourceCulture);
            }
        }
        
        public static string OrgansationsViewAddButtonContent {
            get {
                return ResourceManager.GetString("OrgansationsViewAddButtonContent", resourceCulture);
            }
        }
        
        public static string OrgansationsViewDeleteButtonContent {
            get {
                return ResourceManager.GetString("OrgansationsViewDeleteButtonContent", resourceCulture);
            }
        }
        
        public static string OrgansationsViewEditButtonContent {
            get {
                return ResourceManager.GetString("OrgansationsViewEditButtonContent", resourceCulture);
            }
        }
        
        public static string OrgansationsViewNameLabel {
            get {
                return ResourceManager.GetString("OrgansationsViewNameLabel", resourceCulture);
            }
        }
        
        public static string OrgansationsViewOrganisationHeader {
            get {
                return ResourceManager.GetString("OrgansationsViewOrganisationHeader", resourceCulture);
            }
        }
        
        public static string OrgansationsViewRestrictAccessLabel {
            get {
                return ResourceManager.GetString("OrgansationsViewRestrictAccessLabel", resourceCulture);
            }
        }
        
        public static string OtherUnitsDialogCaption {
            get {
                return ResourceManager.GetString("OtherUnitsDialogCaption", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddAddButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddAddButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddCancelButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddCancelButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddDenominatorExponentLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddDenominatorExponentLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddDenominatorMeasureLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddDenominatorMeasureLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddExponentLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddExponentLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddMeasureLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddMeasureLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewAddNameLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewAddNameLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditCancelButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditCancelButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditDenominatorExponentLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditDenominatorExponentLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditDenominatorMeasureLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditDenominatorMeasureLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditDetailsLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditDetailsLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditExponentLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditExponentLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditMeasureLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditMeasureLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditNameLabelContent {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditNameLabelContent", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewEditSaveButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewEditSaveButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewModelDenominatorDescriptionNone {
            get {
                return ResourceManager.GetString("OtherUnitsViewModelDenominatorDescriptionNone", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewModelNameToAddEmptyErrorMessage {
            get {
                return ResourceManager.GetString("OtherUnitsViewModelNameToAddEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsAddButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsAddButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsDeleteButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsDeleteButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsEditButton {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsEditButton", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsGridViewDenominatorExponentColumn {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsGridViewDenominatorExponentColumn", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsGridViewDenominatorMeasureColumn {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsGridViewDenominatorMeasureColumn", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsGridViewExponentColumn {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsGridViewExponentColumn", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsGridViewMeasureColumn {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsGridViewMeasureColumn", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsGridViewNameColumn {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsGridViewNameColumn", resourceCulture);
            }
        }
        
        public static string OtherUnitsViewUnitsGroupBoxHeader {
            get {
                return ResourceManager.GetString("OtherUnitsViewUnitsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string PeriodCategoryCurrentPeriod {
            get {
                return ResourceManager.GetString("PeriodCategoryCurrentPeriod", resourceCulture);
            }
        }
        
        public static string PeriodCategoryPreviousPeriod {
            get {
                return ResourceManager.GetString("PeriodCategoryPreviousPeriod", resourceCulture);
            }
        }
        
        public static string PeriodCategoryToSmallCategoryTextConverterCurrentYearText {
            get {
                return ResourceManager.GetString("PeriodCategoryToSmallCategoryTextConverterCurrentYearText", resourceCulture);
            }
        }
        
        public static string PeriodCategoryToSmallCategoryTextConverterPreviousPeriodText {
            get {
                return ResourceManager.GetString("PeriodCategoryToSmallCategoryTextConverterPreviousPeriodText", resourceCulture);
            }
        }
        
        public static string PeriodContextDialogCaption {
            get {
                return ResourceManager.GetString("PeriodContextDialogCaption", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddAddButton {
            get {
                return ResourceManager.GetString("PeriodContextViewAddAddButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddButton {
            get {
                return ResourceManager.GetString("PeriodContextViewAddButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddCancelButton {
            get {
                return ResourceManager.GetString("PeriodContextViewAddCancelButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddCategoryLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewAddCategoryLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("PeriodContextViewAddDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddFromLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewAddFromLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddNameLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewAddNameLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddPeriodRoleLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewAddPeriodRoleLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddToLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewAddToLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewAddTypeLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewAddTypeLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewCloseButton {
            get {
                return ResourceManager.GetString("PeriodContextViewCloseButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewDeleteButton {
            get {
                return ResourceManager.GetString("PeriodContextViewDeleteButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewDetailsGroupBoxHeader {
            get {
                return ResourceManager.GetString("PeriodContextViewDetailsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditButton {
            get {
                return ResourceManager.GetString("PeriodContextViewEditButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditCancelButton {
            get {
                return ResourceManager.GetString("PeriodContextViewEditCancelButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditCategoryLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewEditCategoryLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditFromLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewEditFromLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditNameLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewEditNameLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditPeriodRoleLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewEditPeriodRoleLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditSaveButton {
            get {
                return ResourceManager.GetString("PeriodContextViewEditSaveButton", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditToLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewEditToLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewEditTypeLabelContent {
            get {
                return ResourceManager.GetString("PeriodContextViewEditTypeLabelContent", resourceCulture);
            }
        }
        
        public static string PeriodContextViewModelDefaultPeriodDeleteMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelDefaultPeriodDeleteMessage", resourceCulture);
            }
        }
        
        public static string PeriodContextViewModelExistingPeriodDeleteMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelExistingPeriodDeleteMessage", resourceCulture);
            }
        }
        
        public static string PeriodContextViewModelNameToAddEmptyErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelNameToAddEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string PeriodContextViewModelNameToEditEmptyErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelNameToEditEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string PeriodContextViewModelPeriodCategoryToAddEmptyErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelPeriodCategoryToAddEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string PeriodContextViewModelPeriodCategoryToEditEmptyErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelPeriodCategoryToEditEmptyErrorMessage", resourceCulture);
            }
        }
    }
}
