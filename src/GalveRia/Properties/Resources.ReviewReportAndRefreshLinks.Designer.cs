namespace GalveRia.Properties {
    using System;
    
    
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to End date must be on or after Start Date..
        /// </summary>
        public static string PeriodContextViewModelPeriodToAddEndDateInValidErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelPeriodToAddEndDateInValidErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End date must be on or after Start Date..
        /// </summary>
        public static string PeriodContextViewModelPeriodToEditEndDateInValidErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelPeriodToEditEndDateInValidErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The date entered is not valid..
        /// </summary>
        public static string PeriodContextViewModelValidDateErrorMessage {
            get {
                return ResourceManager.GetString("PeriodContextViewModelValidDateErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to As At.
        /// </summary>
        public static string PeriodContextViewPeriodsGridViewAsAtColumn {
            get {
                return ResourceManager.GetString("PeriodContextViewPeriodsGridViewAsAtColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From.
        /// </summary>
        public static string PeriodContextViewPeriodsGridViewFromColumn {
            get {
                return ResourceManager.GetString("PeriodContextViewPeriodsGridViewFromColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string PeriodContextViewPeriodsGridViewNameColumn {
            get {
                return ResourceManager.GetString("PeriodContextViewPeriodsGridViewNameColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string PeriodContextViewPeriodsGridViewToColumn {
            get {
                return ResourceManager.GetString("PeriodContextViewPeriodsGridViewToColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Definition of Period(s).
        /// </summary>
        public static string PeriodContextViewPeriodsGroupBoxHeader {
            get {
                return ResourceManager.GetString("PeriodContextViewPeriodsGroupBoxHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Closing.
        /// </summary>
        public static string PeriodNameClosing {
            get {
                return ResourceManager.GetString("PeriodNameClosing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Movement.
        /// </summary>
        public static string PeriodNameMovement {
            get {
                return ResourceManager.GetString("PeriodNameMovement", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Opening.
        /// </summary>
        public static string PeriodNameOpening {
            get {
                return ResourceManager.GetString("PeriodNameOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End Date.
        /// </summary>
        public static string PeriodRoleEndDate {
            get {
                return ResourceManager.GetString("PeriodRoleEndDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not set.
        /// </summary>
        public static string PeriodRoleNotSet {
            get {
                return ResourceManager.GetString("PeriodRoleNotSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start Date.
        /// </summary>
        public static string PeriodRoleStartDate {
            get {
                return ResourceManager.GetString("PeriodRoleStartDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Duration.
        /// </summary>
        public static string PeriodTypeDuration {
            get {
                return ResourceManager.GetString("PeriodTypeDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instant.
        /// </summary>
        public static string PeriodTypeInstant {
            get {
                return ResourceManager.GetString("PeriodTypeInstant", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not applicable.
        /// </summary>
        public static string PeriodTypeNotApplicable {
            get {
                return ResourceManager.GetString("PeriodTypeNotApplicable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Review.
        /// </summary>
        public static string PreviewReviewGalveRiaText {
            get {
                return ResourceManager.GetString("PreviewReviewGalveRiaText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} Review – based on results of automated Validation check.
        /// </summary>
        public static string PreviewReviewGalveRiaValidationResultsText {
            get {
                return ResourceManager.GetString("PreviewReviewGalveRiaValidationResultsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [DataReview option is not enabled]
        ///The Valid Values automated check has revealed that the Monetary Unit aspect of one or more tagged items may need to be reviewed via DataReview (for example, to identify any consistent errors or inconsistences across the Instance). You should review the CheckMonetaryUnits check-item selected in DataReview to check for consistency and accuracy..
        /// </summary>
        public static string PreviewReviewReportCheckMonetaryUnits {
            get {
                return ResourceManager.GetString("PreviewReviewReportCheckMonetaryUnits", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [DataReview option is not enabled]
        ///The Valid Values automated check has revealed that the selected taxonomy may require some fundamental changes before it can be used. If you continue to work on this plan that that could — in effect — be wasted effort. We suggest you ask the taxonomy authority to review or approve your selection before you proceed..
        /// </summary>
        public static string PreviewReviewReportCheckUnexpectedSourcesScaling {
            get {
                return ResourceManager.GetString("PreviewReviewReportCheckUnexpectedSourcesScaling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [DataReview option is not enabled]
        ///The Valid Values automated check has revealed that the instance has structural errors that mean it won’t fit the XBRL format or is missing data required to identify the entity or the reporting period. You should review the CheckValidationErrors check-item selected in DataReview to check the locations where these structural errors occur and correct those errors before you proceed..
        /// </summary>
        public static string PreviewReviewReportCheckValidationErrors {
            get {
                return ResourceManager.GetString("PreviewReviewReportCheckValidationErrors", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [DataReview option is not enabled]
        ///The Valid Values automated check has revealed one or more Period-Context checks offered in the Defintion of Period(s) step that you should review about whether they are correctly portraying related closing and opening balances. You should review the CheckPeriods check-item selected in DataReview of the Data-Area for this Instance to explore these. Mismatches can be removed by correcting them prior to commencing the Mapping Process or by accepting mismatches and creating the appropriate adjustment tags..
        /// </summary>
        public static string PreviewReviewReportChoiceOfPrimarySecondaryTags {
            get {
                return ResourceManager.GetString("PreviewReviewReportChoiceOfPrimarySecondaryTags", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [file has been moved or deleted].
        /// </summary>
        public static string PreviewReviewReportCreatedFileHasBeedMovedOrDeletedText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCreatedFileHasBeedMovedOrDeletedText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [not saved yet].
        /// </summary>
        public static string PreviewReviewReportCreatedReportNotSavedYetText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCreatedReportNotSavedYetText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Created (not located).
        /// </summary>
        public static string PreviewReviewReportCreatedText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCreatedText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to credit.
        /// </summary>
        public static string PreviewReviewReportCreditShortName {
            get {
                return ResourceManager.GetString("PreviewReviewReportCreditShortName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom Secondary Tags Dimensions:.
        /// </summary>
        public static string PreviewReviewReportCustomSecondaryTagsDimensionsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCustomSecondaryTagsDimensionsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom Secondary Tags Name:.
        /// </summary>
        public static string PreviewReviewReportCustomSecondaryTagsNameText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCustomSecondaryTagsNameText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Item.
        /// </summary>
        public static string PreviewReviewReportCustomSecondaryTagsTableItemText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCustomSecondaryTagsTableItemText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No dimension domain items were found in the selected taxonomy.
        /// </summary>
        public static string PreviewReviewReportCustomSecondaryTagsTableNoDomainItemsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCustomSecondaryTagsTableNoDomainItemsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string PreviewReviewReportCustomSecondaryTagsTableValueText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCustomSecondaryTagsTableValueText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom Secondary Tags.
        /// </summary>
        public static string PreviewReviewReportCustomSecondaryTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportCustomSecondaryTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Adaptors.
        /// </summary>
        public static string PreviewReviewReportDataAdaptorsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportDataAdaptorsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Connections and Adaptors.
        /// </summary>
        public static string PreviewReviewReportDataConnectionsAndAdaptorsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportDataConnectionsAndAdaptorsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Connections.
        /// </summary>
        public static string PreviewReviewReportDataConnectionsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportDataConnectionsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Date and Time.
        /// </summary>
        public static string PreviewReviewReportDateAndTimeText {
            get {
                return ResourceManager.GetString("PreviewReviewReportDateAndTimeText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to debit.
        /// </summary>
        public static string PreviewReviewReportDebitShortName {
            get {
                return ResourceManager.GetString("PreviewReviewReportDebitShortName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entities.
        /// </summary>
        public static string PreviewReviewReportEntitiesText {
            get {
                return ResourceManager.GetString("PreviewReviewReportEntitiesText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entity and Period Context.
        /// </summary>
        public static string PreviewReviewReportEntityAndPeriodContext {
            get {
                return ResourceManager.GetString("PreviewReviewReportEntityAndPeriodContext", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extended Tags.
        /// </summary>
        public static string PreviewReviewReportExtendedTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportExtendedTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to extended tag.
        /// </summary>
        public static string PreviewReviewReportExtendedTagText {
            get {
                return ResourceManager.GetString("PreviewReviewReportExtendedTagText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The created file has beed moved or deleted..
        /// </summary>
        public static string PreviewReviewReportFileMovedOrDeleted {
            get {
                return ResourceManager.GetString("PreviewReviewReportFileMovedOrDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The report has not been saved yet..
        /// </summary>
        public static string PreviewReviewReportFileNameReportNotSavedYetText {
            get {
                return ResourceManager.GetString("PreviewReviewReportFileNameReportNotSavedYetText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File Name:.
        /// </summary>
        public static string PreviewReviewReportFileNameText {
            get {
                return ResourceManager.GetString("PreviewReviewReportFileNameText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Generating the review report, please wait.....
        /// </summary>
        public static string PreviewReviewReportGeneratingReviewReportBusyMessage {
            get {
                return ResourceManager.GetString("PreviewReviewReportGeneratingReviewReportBusyMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fail.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableConnectionStatusFail {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableConnectionStatusFail", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pass / Connected.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableConnectionStatusPass {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableConnectionStatusPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableNameText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableNameText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No connection found.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableNoConnectionFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableNoConnectionFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableStatusText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableStatusText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableTypeText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableTypeText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Used.
        /// </summary>
        public static string PreviewReviewReportGetConnectionsTableUsedText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetConnectionsTableUsedText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data Object in report differs from updated Source.
        /// </summary>
        public static string PreviewReviewReportGetDataAdaptorsTableDataObjectDiffersToSourceText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetDataAdaptorsTableDataObjectDiffersToSourceText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fail.
        /// </summary>
        public static string PreviewReviewReportGetDataAdaptorsTableFailText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetDataAdaptorsTableFailText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No data adaptors found.
        /// </summary>
        public static string PreviewReviewReportGetDataAdaptorsTableNoDataAdaptorsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetDataAdaptorsTableNoDataAdaptorsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pass / Up-to-Date.
        /// </summary>
        public static string PreviewReviewReportGetDataAdaptorsTablePassText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetDataAdaptorsTablePassText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string PreviewReviewReportGetDataAdaptorsTableTypeText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetDataAdaptorsTableTypeText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Used.
        /// </summary>
        public static string PreviewReviewReportGetDataAdaptorsTableUsedText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetDataAdaptorsTableUsedText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entity Identifier.
        /// </summary>
        public static string PreviewReviewReportGetEntityTableEntityIdentifierText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetEntityTableEntityIdentifierText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entity Name.
        /// </summary>
        public static string PreviewReviewReportGetEntityTableEntityNameText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetEntityTableEntityNameText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No entity found.
        /// </summary>
        public static string PreviewReviewReportGetEntityTableNoEntityFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetEntityTableNoEntityFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string PreviewReviewReportGetEntityTableTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetEntityTableTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to URL.
        /// </summary>
        public static string PreviewReviewReportGetEntityTableUrlText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetEntityTableUrlText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No negative values found.
        /// </summary>
        public static string PreviewReviewReportGetNegativeValueTableNoNegativeValuesFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetNegativeValueTableNoNegativeValuesFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tag.
        /// </summary>
        public static string PreviewReviewReportGetNegativeValueTableTagText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetNegativeValueTableTagText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string PreviewReviewReportGetNegativeValueTableValueText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetNegativeValueTableValueText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End Date.
        /// </summary>
        public static string PreviewReviewReportGetPeriodTableEndDateText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetPeriodTableEndDateText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string PreviewReviewReportGetPeriodTableNameText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetPeriodTableNameText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No period found.
        /// </summary>
        public static string PreviewReviewReportGetPeriodTableNoPeriodFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetPeriodTableNoPeriodFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start Date.
        /// </summary>
        public static string PreviewReviewReportGetPeriodTableStartDateText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetPeriodTableStartDateText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string PreviewReviewReportGetPeriodTableTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetPeriodTableTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entity.
        /// </summary>
        public static string PreviewReviewReportGetReviewTableEntityText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTableEntityText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exporting to PDF, please wait.....
        /// </summary>
        public static string PreviewReviewReportGetReviewTableExportingToPDFBusyMessage {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTableExportingToPDFBusyMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred while accessing the file, file will not be update.
        ///Please ensure the file is not open in another program before saving..
        /// </summary>
        public static string PreviewReviewReportGetReviewTableIOException {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTableIOException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No data objects found.
        /// </summary>
        public static string PreviewReviewReportGetReviewTableNoDataObjectsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTableNoDataObjectsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Period.
        /// </summary>
        public static string PreviewReviewReportGetReviewTablePeriodText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTablePeriodText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string PreviewReviewReportGetReviewTablePositionText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTablePositionText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Primary/Secondary.
        /// </summary>
        public static string PreviewReviewReportGetReviewTablePrimarySecondaryText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTablePrimarySecondaryText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string PreviewReviewReportGetReviewTableValueText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetReviewTableValueText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No such data objects found.
        /// </summary>
        public static string PreviewReviewReportGetScalesTableNoSuchDataObjectsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetScalesTableNoSuchDataObjectsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scale.
        /// </summary>
        public static string PreviewReviewReportGetScalesTableScaleText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetScalesTableScaleText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Used.
        /// </summary>
        public static string PreviewReviewReportGetScalesTableUsedText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetScalesTableUsedText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No taxonomy references found.
        /// </summary>
        public static string PreviewReviewReportGetTaxonomyReferencesTableNoTaxonomyReferencesFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetTaxonomyReferencesTableNoTaxonomyReferencesFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number of Tags.
        /// </summary>
        public static string PreviewReviewReportGetTaxonomyReferencesTableNumberOfTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetTaxonomyReferencesTableNumberOfTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Taxonomy.
        /// </summary>
        public static string PreviewReviewReportGetTaxonomyReferencesTableTaxonomyText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetTaxonomyReferencesTableTaxonomyText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No such data objects found.
        /// </summary>
        public static string PreviewReviewReportGetUnitTableNoSuchDataObjectsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetUnitTableNoSuchDataObjectsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string PreviewReviewReportGetUnitTableTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetUnitTableTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        public static string PreviewReviewReportGetUnitTableUnitText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetUnitTableUnitText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string PreviewReviewReportGetValidationTableCategoryText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetValidationTableCategoryText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No validation errors found.
        /// </summary>
        public static string PreviewReviewReportGetValidationTableNoValidationErrorsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetValidationTableNoValidationErrorsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Validation message.
        /// </summary>
        public static string PreviewReviewReportGetValidationTableValidationMessageText {
            get {
                return ResourceManager.GetString("PreviewReviewReportGetValidationTableValidationMessageText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Modified (not located.
        /// </summary>
        public static string PreviewReviewReportModifiedText {
            get {
                return ResourceManager.GetString("PreviewReviewReportModifiedText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Narrower tags.
        /// </summary>
        public static string PreviewReviewReportNarroverTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportNarroverTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The table shows the negative values found in the Instance you have chosen and does not indicate any ‘error’. 
        ///
        ///When an XBRL data-item is reported within an ADM this item will typically have a negative sign if it contains a ‘Debit’ and a positive sign if it contains a Credit. There are a few exceptions to this as explained below:
        ///
        ///Expenses – these may be tagged as positive or negative depending on information in your taxonomy;
        ///Contra Asset - expected to be reported as a Debit;
        ///Contra Equity - expected to be reported as a Credit;
        ///Contra Liabilities - expected to be reported as a Debit;
        ///Contra Revenue - expected to be reported as a Debit.
        ///Items on your chart of accounts that are a ‘balance sheet item’ but reported on your ADM as a negative you may need to consider explanatory disclosures to tie them back to accounts within your trial balance - if, for example, they arise because of a positive balance on a bank account. For example, Bank overdrafts will often show as ‘contra liabilities’ in an ADM but will tie to an asset account within a ledger if you disclose that the overdraft is presented as a negative asset because of the presence of a legal right of set-off.
        /// </summary>
        public static string PreviewReviewReportNegativeTagsTableExplanationText {
            get {
                return ResourceManager.GetString("PreviewReviewReportNegativeTagsTableExplanationText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [closing help-note].
        /// </summary>
        public static string PreviewReviewReportNegativeTagsTableHelpText {
            get {
                return ResourceManager.GetString("PreviewReviewReportNegativeTagsTableHelpText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Negative value tags.
        /// </summary>
        public static string PreviewReviewReportNegativeValueTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportNegativeValueTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No extended tags found whithin the instance.
        /// </summary>
        public static string PreviewReviewReportNoExtendedTagsFoundText {
            get {
                return ResourceManager.GetString("PreviewReviewReportNoExtendedTagsFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Appplicable Periods, Entities, Units &amp; Scales.
        /// </summary>
        public static string PreviewReviewReportPeriodsEntitiesUnitsScalesText {
            get {
                return ResourceManager.GetString("PreviewReviewReportPeriodsEntitiesUnitsScalesText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Periods.
        /// </summary>
        public static string PreviewReviewReportPeriodsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportPeriodsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [click-action text anchored to the Preview label above]
        ///Click here to preview the mapped financial data within your pan. This is an opportunity for you to observe any residual issues arising from the mapping process (or perhaps identified in this report) that you may wish to resolve before you commence building your document or passing this pan to a third-party for review.
        ///
        ///Once mapping is complete, I do recommend a careful review of at least the large value amounts tagged. After starting the Preview Document report you can preview individual instances by selecting the data-mapping checkbox within the next step. However, the Report’s default parameters required all combinations of Entity, Period and Unit of Measure items to be processed. Depending on the composition and complexity of the Instances, this can take some time. The default settings are appropriate when removing a taxonomy from a pan prior to its submission to a tax authority. However, when BPFRs were created as part of an internal exercise or where new data was being added to a pan it would be wise to pare back the default setting and only run the data mapping preview for the Instance(s) that are of interest.
        ///
        ///Once mapping is complete, I do recommend a careful review of at least the large value amounts tagged..
        /// </summary>
        public static string PreviewReviewReportRecommendedUseMessage1 {
            get {
                return ResourceManager.GetString("PreviewReviewReportRecommendedUseMessage1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [instructions on above content: red text needs to be emoved from the header, the first italic sentence should be de-italicised, and any examples (like “The selected data review checks are …”) should be removed].
        /// </summary>
        public static string PreviewReviewReportRecommendedUseMessage2 {
            get {
                return ResourceManager.GetString("PreviewReviewReportRecommendedUseMessage2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Details.
        /// </summary>
        public static string PreviewReviewReportReportDetailsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportReportDetailsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Name:.
        /// </summary>
        public static string PreviewReviewReportReportNameText {
            get {
                return ResourceManager.GetString("PreviewReviewReportReportNameText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report not saved yet.
        /// </summary>
        public static string PreviewReviewReportReportNotSavedYet {
            get {
                return ResourceManager.GetString("PreviewReviewReportReportNotSavedYet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Result of review.
        /// </summary>
        public static string PreviewReviewReportResultText {
            get {
                return ResourceManager.GetString("PreviewReviewReportResultText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Review accuracy of Period and Context Definitions.
        /// </summary>
        public static string PreviewReviewReportReviewAccuracyOfPeriodAndContextDefinitions {
            get {
                return ResourceManager.GetString("PreviewReviewReportReviewAccuracyOfPeriodAndContextDefinitions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to If errors are suspected refer to DataReview results when reviewing this report.
        ///It is not uncommon to find an Instance that has a Closing or Opening balance expressed in conflict with related balances and / or transactions.
        ///Rectifying such imbalances is essential if the Instance is to be of quality.
        ///Consistency (of flows) throughout the financial year is equally important but is much harder to validate. This data review report is limited to reviewing core closing and opening balances. You can always visually compare (for example) movements in balance-sheet items needing to be included as part of an entity’s cashflow and the equivalent numbers in the income statement (as much as that is possible) in order to satisfy yourself that there are no logical errors in the Instance..
        /// </summary>
        public static string PreviewReviewReportReviewMainBody {
            get {
                return ResourceManager.GetString("PreviewReviewReportReviewMainBody", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Review Negative Value Tags.
        /// </summary>
        public static string PreviewReviewReportReviewNegativeValueTags {
            get {
                return ResourceManager.GetString("PreviewReviewReportReviewNegativeValueTags", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Review report.
        /// </summary>
        public static string PreviewReviewReportReviewReportText {
            get {
                return ResourceManager.GetString("PreviewReviewReportReviewReportText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scale.
        /// </summary>
        public static string PreviewReviewReportScalesText {
            get {
                return ResourceManager.GetString("PreviewReviewReportScalesText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string PreviewReviewReportTagsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportTagsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Important Review Checks.
        /// </summary>
        public static string PreviewReviewReportTaxonomyReferences {
            get {
                return ResourceManager.GetString("PreviewReviewReportTaxonomyReferences", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Taxonomy reference.
        /// </summary>
        public static string PreviewReviewReportTaxonomyReferenceText {
            get {
                return ResourceManager.GetString("PreviewReviewReportTaxonomyReferenceText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        public static string PreviewReviewReportUnitsText {
            get {
                return ResourceManager.GetString("PreviewReviewReportUnitsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [closing help-note].
        /// </summary>
        public static string PreviewReviewReportValueAndSignageDescription {
            get {
                return ResourceManager.GetString("PreviewReviewReportValueAndSignageDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export to PDF.
        /// </summary>
        public static string PreviewReviewReportViewExportToPDFLabelContent {
            get {
                return ResourceManager.GetString("PreviewReviewReportViewExportToPDFLabelContent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exports document to .PDF.
        /// </summary>
        public static string PreviewReviewReportViewExportToPDFTooltip {
            get {
                return ResourceManager.GetString("PreviewReviewReportViewExportToPDFTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Print.
        /// </summary>
        public static string PreviewReviewReportViewPrintLabelContent {
            get {
                return ResourceManager.GetString("PreviewReviewReportViewPrintLabelContent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to print to selected printer. Please verify printer settings and try again..
        /// </summary>
        public static string PreviewReviewReportViewPrintQueueExceptionMessage1 {
            get {
                return ResourceManager.GetString("PreviewReviewReportViewPrintQueueExceptionMessage1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to print to selected printer. There are too many print jobs currently in the print queue. Please try again later or select Microsoft Print to PDF..
        /// </summary>
        public static string PreviewReviewReportViewPrintQueueExceptionMessage2 {
            get {
                return ResourceManager.GetString("PreviewReviewReportViewPrintQueueExceptionMessage2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Prints document.
        /// </summary>
        public static string PreviewReviewReportViewPrintToolTip {
            get {
                return ResourceManager.GetString("PreviewReviewReportViewPrintToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wider tags.
        /// </summary>
        public static string PreviewReviewReportWiderTagText {
            get {
                return ResourceManager.GetString("PreviewReviewReportWiderTagText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Primary tags cannot be modified..
        /// </summary>
        public static string PrimaryTagsPanelModificationProhibitionDragCueText {
            get {
                return ResourceManager.GetString("PrimaryTagsPanelModificationProhibitionDragCueText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Printing Document, please wait.....
        /// </summary>
        public static string PrintDocumentCommandBusyMessage {
            get {
                return ResourceManager.GetString("PrintDocumentCommandBusyMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred. {0}.
        /// </summary>
        public static string PrintPreviewViewModelErrorOccurredMessage {
            get {
                return ResourceManager.GetString("PrintPreviewViewModelErrorOccurredMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot save file {0} as the file is being used by another process..
        /// </summary>
        public static string PrintPreviewViewModelExportDocumentIOFileLockedException {
            get {
                return ResourceManager.GetString("PrintPreviewViewModelExportDocumentIOFileLockedException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Total.
        /// </summary>
        public static string QuickTableCreatorViewModelFormattedTableCellContentTotal {
            get {
                return ResourceManager.GetString("QuickTableCreatorViewModelFormattedTableCellContentTotal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ({0}).
        /// </summary>
        public static string QuickTableCreatorViewModelGetHeaderRowFormattedScaleNumberString {
            get {
                return ResourceManager.GetString("QuickTableCreatorViewModelGetHeaderRowFormattedScaleNumberString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to _Redo.
        /// </summary>
        public static string RedoButtonContent {
            get {
                return ResourceManager.GetString("RedoButtonContent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refine AutoTag.
        /// </summary>
        public static string RefineAutoTagButtonText {
            get {
                return ResourceManager.GetString("RefineAutoTagButtonText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refresh Links Actions.
        /// </summary>
        public static string RefreshLinksActionsDialogCaption {
            get {
                return ResourceManager.GetString("RefreshLinksActionsDialogCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Abort.
        /// </summary>
        public static string RefreshLinksActionsViewAbortAllChangesButton {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewAbortAllChangesButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewActionColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewActionColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewFromColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewFromColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Full Segment Name.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewFullSegmentNameColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewFullSegmentNameColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewNameColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewNameColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewPositionColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewPositionColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Process.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewProcessColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewProcessColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tag.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewTagColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewTagColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string RefreshLinksActionsViewActionsGridViewToColumnHeader {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewActionsGridViewToColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Process Selected Items.
        /// </summary>
        public static string RefreshLinksActionsViewProcessSelectedItemsButton {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewProcessSelectedItemsButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select/Deselect All.
        /// </summary>
        public static string RefreshLinksActionsViewSelectAllCheckBoxContent {
            get {
                return ResourceManager.GetString("RefreshLinksActionsViewSelectAllCheckBoxContent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refresh Links Status.
        /// </summary>
        public static string RefreshLinksStatusDialogCaption {
            get {
                return ResourceManager.GetString("RefreshLinksStatusDialogCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Accept all.
        /// </summary>
        public static string RefreshLinksStatusViewAcceptAllSettingsChangesButton {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewAcceptAllSettingsChangesButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Accept all.
        /// </summary>
        public static string RefreshLinksStatusViewAcceptAllValueChangesButton {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewAcceptAllValueChangesButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refreshing Links Status, please wait.....
        /// </summary>
        public static string RefreshLinksStatusViewBusyIndicatorMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewBusyIndicatorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to External data adaptors.
        /// </summary>
        public static string RefreshLinksStatusViewExternalDataAdaptorsGroupBoxHeader {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewExternalDataAdaptorsGroupBoxHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ignore all.
        /// </summary>
        public static string RefreshLinksStatusViewIgnoreChangesSettingsButton {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewIgnoreChangesSettingsButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ignore all.
        /// </summary>
        public static string RefreshLinksStatusViewIgnoreChangesValueButton {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewIgnoreChangesValueButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred while applying the selected change..
        /// </summary>
        public static string RefreshLinksStatusViewModelApplySettingsError {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelApplySettingsError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot find originating template (or sub-template) for data object..
        /// </summary>
        public static string RefreshLinksStatusViewModelCannotFindOriginatingTemplate {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelCannotFindOriginatingTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The following changes have been detected see and accept or reject them below:.
        /// </summary>
        public static string RefreshLinksStatusViewModelChangesFoundString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelChangesFoundString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discard all changes?.
        /// </summary>
        public static string RefreshLinksStatusViewModelDiscardAllChangesMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelDiscardAllChangesMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Accepting all changes please wait.....
        /// </summary>
        public static string RefreshLinksStatusViewModelExecuteAcceptAllValuesChangesCommandBusyMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelExecuteAcceptAllValuesChangesCommandBusyMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to has been changed from &apos;{0}&apos; to &apos;{1}&apos; on the originating template / finance-statement;.
        /// </summary>
        public static string RefreshLinksStatusViewModelGetTagDisplayNameDefaultSecondaryTagsString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelGetTagDisplayNameDefaultSecondaryTagsString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Identifiying refresh links status items mappings.
        /// </summary>
        public static string RefreshLinksStatusViewModelIdentifyRefreshLinksStatusItemsMappings {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelIdentifyRefreshLinksStatusItemsMappings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Downloading metadata please wait.....
        /// </summary>
        public static string RefreshLinksStatusViewModelMetadataDownloadingBusyMessage {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelMetadataDownloadingBusyMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Values Changed From {0} to {1}.
        /// </summary>
        public static string RefreshLinksStatusViewModelProcessDataAdaptorsValuesChangesFoundVariableRowString {
            get {
                return ResourceManager.GetString("RefreshLinksStatusViewModelProcessDataAdaptorsValuesChangesFoundVariableRowString", resourceCulture);
            }
        }
    }
}
