namespace GalveRia.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to previous table.
        /// </summary>
        public static string TableDocumentEditorViewPreviousTableScreenTipDescription {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewPreviousTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate to Previous Table.
        /// </summary>
        public static string TableDocumentEditorViewPreviousTableScreenTipTitle {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewPreviousTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous Table.
        /// </summary>
        public static string TableDocumentEditorViewPreviousTableToolTip {
            get {
                return ResourceManager.GetString("TableDocumentEditorViewPreviousTableToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Row/Column Header.
        /// </summary>
        public static string TableEditorControlCopyHeader {
            get {
                return ResourceManager.GetString("TableEditorControlCopyHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag and drop cell tag over empty cell to create new instance.
        /// </summary>
        public static string TableEditorControlNumericTagCellDragToolTip {
            get {
                return ResourceManager.GetString("TableEditorControlNumericTagCellDragToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag and drop cell tag over empty cells to create new instances.
        /// </summary>
        public static string TableEditorControlNumericTagMultipleCellDragToolTip {
            get {
                return ResourceManager.GetString("TableEditorControlNumericTagMultipleCellDragToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Column.
        /// </summary>
        public static string TableEditorControlSelectColumnHeader {
            get {
                return ResourceManager.GetString("TableEditorControlSelectColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Row.
        /// </summary>
        public static string TableEditorControlSelectRowHeader {
            get {
                return ResourceManager.GetString("TableEditorControlSelectRowHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        public static string TableEditorControlSelectTableHeader {
            get {
                return ResourceManager.GetString("TableEditorControlSelectTableHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The row/column header has been copied to the clipboard..
        /// </summary>
        public static string TableEditorViewModelCopyMessage {
            get {
                return ResourceManager.GetString("TableEditorViewModelCopyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Row/Column Header.
        /// </summary>
        public static string TableEditorViewModelCopyTitle {
            get {
                return ResourceManager.GetString("TableEditorViewModelCopyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drag and Drop Table Tags.
        /// </summary>
        public static string TableEditorViewModelMessageBoxDialogCaption {
            get {
                return ResourceManager.GetString("TableEditorViewModelMessageBoxDialogCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data to Message.
        /// </summary>
        public static string TableEditorViewModelNoDropMessage {
            get {
                return ResourceManager.GetString("TableEditorViewModelNoDropMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data: {0} - Message[Level: {1}, Code: {2}]: {3}
        ///.
        /// </summary>
        public static string TableImportRowValidationDataToMessageItemString {
            get {
                return ResourceManager.GetString("TableImportRowValidationDataToMessageItemString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify dimensions for table {0}([{1}]{2}) in Configure Table Definitions editor..
        /// </summary>
        public static string TablesDocumentEditoreViewModelDimensionInfoMissingMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditoreViewModelDimensionInfoMissingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        public static string TablesDocumentEditorViewAddButtonText {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewAddButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables Editor.
        /// </summary>
        public static string TablesDocumentEditorViewAddButtonTooltip {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewAddButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create table or list definitions to import cell tags in bulk. A table or list definition comprises of its dimensional information and, graphical size &amp; position data..
        /// </summary>
        public static string TablesDocumentEditorViewAddButtonTooltipDescription {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewAddButtonTooltipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables:.
        /// </summary>
        public static string TablesDocumentEditorViewAddTablesLabelText {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewAddTablesLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Table Definition screen.
        /// </summary>
        public static string TablesDocumentEditorViewClearTableScreenTipDescription {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewClearTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Table Definition.
        /// </summary>
        public static string TablesDocumentEditorViewClearTableScreenTipTitle {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewClearTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create import template to help import cell tags in bulk..
        /// </summary>
        public static string TablesDocumentEditorViewCreateImportTemplateScreenTipDescription {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewCreateImportTemplateScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Import Template.
        /// </summary>
        public static string TablesDocumentEditorViewCreateImportTemplateScreenTipTitle {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewCreateImportTemplateScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filing Indicators.
        /// </summary>
        public static string TablesDocumentEditorViewFilingIndicatorsButtonText {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewFilingIndicatorsButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filing Indicators.
        /// </summary>
        public static string TablesDocumentEditorViewFilingIndicatorsTooltip {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewFilingIndicatorsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filing Indicators can be used to indicate tables where data is found or not-found..
        /// </summary>
        public static string TablesDocumentEditorViewFilingIndicatorsTooltipDescription {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewFilingIndicatorsTooltipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuring data adaptors...
        /// </summary>
        public static string TablesDocumentEditorViewModelConfiguringDataAdaptorsMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelConfiguringDataAdaptorsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing tags from template...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateBusyMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateBusyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parsing template to generate table cell tags...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateGenerateCellsProgressMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateGenerateCellsProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parsing template to generate table constraints...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateGenerateTableConstraintsProgressMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateGenerateTableConstraintsProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parsing template to generate table definitions...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateGenerateTableDefinitionProgressMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateGenerateTableDefinitionProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table definition inconsistent with cell tags. Data import skipped..
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateInconsistentDefinitionMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateInconsistentDefinitionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import from template...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateProgressMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading template...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateReadProgressMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateReadProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh {0} of {1}. Duration: {2:c}.
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateRefreshTableMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateRefreshTableMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rolling Back...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateRollbackChangesMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateRollbackChangesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing data from template...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportFromTemplateStartProgressMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportFromTemplateStartProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate row in validation SQL query. Data import skipped..
        /// </summary>
        public static string TablesDocumentEditorViewModelImportingFromTemplateDuplicateRowDimensionsMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportingFromTemplateDuplicateRowDimensionsMessag" +
                        "e", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid number of explicit dimensions in validation SQL query. Data import skipped..
        /// </summary>
        public static string TablesDocumentEditorViewModelImportingFromTemplateInvalidExplicitDimensionsMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportingFromTemplateInvalidExplicitDimensionsMess" +
                        "age", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refreshing links for tables ...
        /// </summary>
        public static string TablesDocumentEditorViewModelImportTablesForRefreshLinksProcessStatusMessage {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewModelImportTablesForRefreshLinksProcessStatusMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose template to import cell tags in bulk.
        /// </summary>
        public static string TablesDocumentEditorViewProcessImportTemplateScreenTipDescription {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewProcessImportTemplateScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process Import Template.
        /// </summary>
        public static string TablesDocumentEditorViewProcessImportTemplateScreenTipTitle {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewProcessImportTemplateScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No connection(s) found.
        /// </summary>
        public static string TablesDocumentEditorViewRefreshLinksConnectionNoConnectionText {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewRefreshLinksConnectionNoConnectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The tables in the report are derived from the relational data source. These tags will be refreshed by querying the database. You will have to specify a default connection before you can refresh the links in these tables. You may also specify named connections for bulk refresh of links in data sources..
        /// </summary>
        public static string TablesDocumentEditorViewRefreshLinksConnectionScreenTipDescription {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewRefreshLinksConnectionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh Links Connection.
        /// </summary>
        public static string TablesDocumentEditorViewRefreshLinksConnectionScreenTipTitle {
            get {
                return ResourceManager.GetString("TablesDocumentEditorViewRefreshLinksConnectionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select an Excel file for Import.
        /// </summary>
        public static string TablesImportDialogTitle {
            get {
                return ResourceManager.GetString("TablesImportDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dimensions: {0}; {1}; Axial: {2} - Message[Level: {3}, Code: {4}]: {5}.
        /// </summary>
        public static string TablesImportRowSqlDimensionValidationDataToMessageItemString {
            get {
                return ResourceManager.GetString("TablesImportRowSqlDimensionValidationDataToMessageItemString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data import template file created under folder: {0}.
        /// </summary>
        public static string TablesImportTemplateCreatedMessage {
            get {
                return ResourceManager.GetString("TablesImportTemplateCreatedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell Reference.
        /// </summary>
        public static string TablesImportViewCellReferenceColumnHeader {
            get {
                return ResourceManager.GetString("TablesImportViewCellReferenceColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string TablesImportViewCloseButtonContent {
            get {
                return ResourceManager.GetString("TablesImportViewCloseButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        public static string TablesImportViewSummaryLabel {
            get {
                return ResourceManager.GetString("TablesImportViewSummaryLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages.
        /// </summary>
        public static string TablesImportViewValidationMessageColumnHeader {
            get {
                return ResourceManager.GetString("TablesImportViewValidationMessageColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tagging Cells in Tables...
        /// </summary>
        public static string TablesTagManagerProgressMessage {
            get {
                return ResourceManager.GetString("TablesTagManagerProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} rows processed..
        /// </summary>
        public static string TablesTemplateNumberOfRowsProcessedMessage {
            get {
                return ResourceManager.GetString("TablesTemplateNumberOfRowsProcessedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One row processed..
        /// </summary>
        public static string TablesTemplateOneRowProcessedMessage {
            get {
                return ResourceManager.GetString("TablesTemplateOneRowProcessedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully imported data..
        /// </summary>
        public static string TablesTemplateSuccessfulImportMessage {
            get {
                return ResourceManager.GetString("TablesTemplateSuccessfulImportMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsuccessful data import..
        /// </summary>
        public static string TablesTemplateUnSuccessfulImportMessage {
            get {
                return ResourceManager.GetString("TablesTemplateUnSuccessfulImportMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero rows processed..
        /// </summary>
        public static string TablesTemplateZeroRowsProcessedMessage {
            get {
                return ResourceManager.GetString("TablesTemplateZeroRowsProcessedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anchor name is too long..
        /// </summary>
        public static string TagAnchorNameErrorMessage {
            get {
                return ResourceManager.GetString("TagAnchorNameErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected data tags can&apos;t be grouped into a tag folder because the selection contains tag folders..
        /// </summary>
        public static string TagFolderItemCommandFolderAlreadyContainsTagWarningMessage {
            get {
                return ResourceManager.GetString("TagFolderItemCommandFolderAlreadyContainsTagWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Tagged.
        /// </summary>
        public static string TaggingHelperNotTaggedText {
            get {
                return ResourceManager.GetString("TaggingHelperNotTaggedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inline XBRL is supported only in versions 2016 or higher.
        ///Please change the version from the File menu and repeat the Tag operation..
        /// </summary>
        public static string TagSegmentItemCommandInlineXbrlRequiredVersionErrorMessage {
            get {
                return ResourceManager.GetString("TagSegmentItemCommandInlineXbrlRequiredVersionErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected section can&apos;t be tagged because it already contains data tags. Please select content not tagged as a data tag..
        /// </summary>
        public static string TagSegmentItemCommandSegmentAlreadyContainsTagWarningMessage {
            get {
                return ResourceManager.GetString("TagSegmentItemCommandSegmentAlreadyContainsTagWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tagging of selected content not allowed..
        /// </summary>
        public static string TagSegmentItemCommandTagRequirementsErrorMessage {
            get {
                return ResourceManager.GetString("TagSegmentItemCommandTagRequirementsErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatibility conflict between selected items..
        /// </summary>
        public static string TagSelectionCommandDataObjectTypesIncompatibilityMessage {
            get {
                return ResourceManager.GetString("TagSelectionCommandDataObjectTypesIncompatibilityMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tagging of selected TOC Folder is forbidden. Please make sure that TOC fields aren&apos;t locked.
        ///See the Tagging of Table of Contents Entries subsection of the user guide.
        ///.
        /// </summary>
        public static string TagSelectionCommandForbiddenToTagTocErrorMessage {
            get {
                return ResourceManager.GetString("TagSelectionCommandForbiddenToTagTocErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag Text Values.
        /// </summary>
        public static string TagSelectionCommandUndoGroupDisplayText {
            get {
                return ResourceManager.GetString("TagSelectionCommandUndoGroupDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will replace the Data Adaptor(s) used for values from the {0} {1}. Continue?.
        /// </summary>
        public static string TagsPaneContainerRowViewModelPromptOnDataAdaptorChangeMessage1 {
            get {
                return ResourceManager.GetString("TagsPaneContainerRowViewModelPromptOnDataAdaptorChangeMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will replace the Data Adaptor(s) used for values from the {0} {1}. Continue?.
        /// </summary>
        public static string TagsPaneContainerRowViewModelPromptOnDataAdaptorChangeMessage2 {
            get {
                return ResourceManager.GetString("TagsPaneContainerRowViewModelPromptOnDataAdaptorChangeMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading data tags values is skipped because the &apos;Load Data Values Automatically&apos; option isn&apos;t selected. Use the Refresh Data Tag(s) button or the &apos;Refresh Data Tag(s) from Data Source&apos; command under the Data Tag service menu.
        ///Continue?.
        /// </summary>
        public static string TagsPaneDataObjectsLoadingSkipped {
            get {
                return ResourceManager.GetString("TagsPaneDataObjectsLoadingSkipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need to manually navigate the report to load data tags. To do that, click the Tags pane option, then click on the taxonomy concept you need, then click on the Load Structure button, then select the pivot cell for the data tag, then expand the dimensions tree and check the dimensions, then click on the drop-down button next to the Load Values button and select Excel as the Data Adaptor..
        /// </summary>
        public static string TagsPaneLoadDataObjectsManuallyMessage {
            get {
                return ResourceManager.GetString("TagsPaneLoadDataObjectsManuallyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image is available in the report..
        /// </summary>
        public static string TagsPaneRowViewModelFromTemplateImageReportTooltip {
            get {
                return ResourceManager.GetString("TagsPaneRowViewModelFromTemplateImageReportTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image is not available in the report but could be found in the template and could be loaded..
        /// </summary>
        public static string TagsPaneRowViewModelFromTemplateImageTemplateTooltip {
            get {
                return ResourceManager.GetString("TagsPaneRowViewModelFromTemplateImageTemplateTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DataAdaptors.ComputationDefinitionDataAdaptor.Type.
        /// </summary>
        public static string TagsPaneViewContainersGridViewCaseTypeColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewCaseTypeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data adaptor.
        /// </summary>
        public static string TagsPaneViewContainersGridViewDataAdaptorColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewDataAdaptorColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete container(s).
        /// </summary>
        public static string TagsPaneViewContainersGridViewDeleteContainersContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewDeleteContainersContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DestinationScale.
        /// </summary>
        public static string TagsPaneViewContainersGridViewDestinationScaleColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewDestinationScaleColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not print.
        /// </summary>
        public static string TagsPaneViewContainersGridViewDoNotPrintColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewDoNotPrintColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not update data source settings from template.
        /// </summary>
        public static string TagsPaneViewContainersGridViewDonotUpdateDataObjectSettingsFromTemplateContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewDonotUpdateDataObjectSettingsFromTemplateContextMe" +
                        "nuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entity.
        /// </summary>
        public static string TagsPaneViewContainersGridViewEntityColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewEntityColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format.
        /// </summary>
        public static string TagsPaneViewContainersGridViewFormatColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewFormatColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last valid value.
        /// </summary>
        public static string TagsPaneViewContainersGridViewLastValidValueColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewLastValidValueColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string TagsPaneViewContainersGridViewNameColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period.
        /// </summary>
        public static string TagsPaneViewContainersGridViewPeriodColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewPeriodColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.Row, Position.Column, Position.X1, Position.Y1, Position.Y2, Position.X2.
        /// </summary>
        public static string TagsPaneViewContainersGridViewPositionColumnDataTemplateTextblockContent {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewPositionColumnDataTemplateTextblockContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string TagsPaneViewContainersGridViewPositionColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewPositionColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse Signage.
        /// </summary>
        public static string TagsPaneViewContainersGridViewReverseSignageColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewReverseSignageColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rounding Adjustment.
        /// </summary>
        public static string TagsPaneViewContainersGridViewRoundingAdjustmentColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewRoundingAdjustmentColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Significant Decimals.
        /// </summary>
        public static string TagsPaneViewContainersGridViewSignificantDecimalsColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewSignificantDecimalsColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SourceScale.
        /// </summary>
        public static string TagsPaneViewContainersGridViewSourceScaleColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewSourceScaleColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stated Accuracy.
        /// </summary>
        public static string TagsPaneViewContainersGridViewStatedAccuracyColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewStatedAccuracyColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string TagsPaneViewContainersGridViewTypeColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewTypeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        public static string TagsPaneViewContainersGridViewUnitColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewUnitColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string TagsPaneViewContainersGridViewValueColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewContainersGridViewValueColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Data Tags.
        /// </summary>
        public static string TagsPaneViewExportButtonText {
            get {
                return ResourceManager.GetString("TagsPaneViewExportButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adobe PDF Document.
        /// </summary>
        public static string TagsPaneViewModelEnumTagsPaneExportFormatAdobePDFDocument {
            get {
                return ResourceManager.GetString("TagsPaneViewModelEnumTagsPaneExportFormatAdobePDFDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comma Separated Values.
        /// </summary>
        public static string TagsPaneViewModelEnumTagsPaneExportFormatCommaSeparatedValue {
            get {
                return ResourceManager.GetString("TagsPaneViewModelEnumTagsPaneExportFormatCommaSeparatedValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Excel XP (2002).
        /// </summary>
        public static string TagsPaneViewModelEnumTagsPaneExportFormatExcelML {
            get {
                return ResourceManager.GetString("TagsPaneViewModelEnumTagsPaneExportFormatExcelML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft Excel 2003.
        /// </summary>
        public static string TagsPaneViewModelEnumTagsPaneExportFormatMicrosoftExcel2003 {
            get {
                return ResourceManager.GetString("TagsPaneViewModelEnumTagsPaneExportFormatMicrosoftExcel2003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft Word.
        /// </summary>
        public static string TagsPaneViewModelEnumTagsPaneExportFormatMicrosoftWord {
            get {
                return ResourceManager.GetString("TagsPaneViewModelEnumTagsPaneExportFormatMicrosoftWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t export cell as image since the clipboard is locked by another process. If error persists try restarting Windows Explorer process and retry..
        /// </summary>
        public static string TagsPaneViewModelExecuteCopyCellCommandLockedClipboardException {
            get {
                return ResourceManager.GetString("TagsPaneViewModelExecuteCopyCellCommandLockedClipboardException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t export the primary tag cell as image since the clipboard is locked by another process. If error persists try restarting Windows Explorer and retry..
        /// </summary>
        public static string TagsPaneViewModelExecuteCopyPrimaryAndSecondaryTagsCommandLockedClipboardException {
            get {
                return ResourceManager.GetString("TagsPaneViewModelExecuteCopyPrimaryAndSecondaryTagsCommandLockedClipboardExcept" +
                        "ion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t export tag folders to file since the file is locked by another process to which you have read-write access..
        /// </summary>
        public static string TagsPaneViewModelExecuteExportTagsLockedFileIOException {
            get {
                return ResourceManager.GetString("TagsPaneViewModelExecuteExportTagsLockedFileIOException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Sources.
        /// </summary>
        public static string TagsPaneViewModelTagsPaneViewModeDataObjects {
            get {
                return ResourceManager.GetString("TagsPaneViewModelTagsPaneViewModeDataObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Typed Data Tags.
        /// </summary>
        public static string TagsPaneViewModelTagsPaneViewModeTags {
            get {
                return ResourceManager.GetString("TagsPaneViewModelTagsPaneViewModeTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Data Sources: {0}.
        /// </summary>
        public static string TagsPaneViewNumberOfDataObjects {
            get {
                return ResourceManager.GetString("TagsPaneViewNumberOfDataObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Data Tags: {0}.
        /// </summary>
        public static string TagsPaneViewNumberOfTags {
            get {
                return ResourceManager.GetString("TagsPaneViewNumberOfTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag anchors for the selected taxonomy element where the elements to which the anchors pertain have been deleted. &apos;Current Value&apos; is the value of the taxonomic element used to group the data by..
        /// </summary>
        public static string TagsPaneViewOrphanedTagAnchorToolTip {
            get {
                return ResourceManager.GetString("TagsPaneViewOrphanedTagAnchorToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags for the selected taxonomy element where the elements to which the tags pertain have been deleted. &apos;Current Value&apos; is the value of the taxonomic element used to group the data by..
        /// </summary>
        public static string TagsPaneViewOrphanedTagToolTip {
            get {
                return ResourceManager.GetString("TagsPaneViewOrphanedTagToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse Signage.
        /// </summary>
        public static string TagsPaneViewReverseSignageHeaderText {
            get {
                return ResourceManager.GetString("TagsPaneViewReverseSignageHeaderText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Item(s) in Report.
        /// </summary>
        public static string TagsPaneViewSelectInReportRadToggleButtonText {
            get {
                return ResourceManager.GetString("TagsPaneViewSelectInReportRadToggleButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Balance.
        /// </summary>
        public static string TagsPaneViewTagsGridViewBalanceHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewBalanceHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy text of selected data tag(s).
        /// </summary>
        public static string TagsPaneViewTagsGridViewCopyContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewCopyContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy text of primary and secondary tag(s) area of the selected data tag(s).
        /// </summary>
        public static string TagsPaneViewTagsGridViewCopyPrimaryAndSecondaryTagsContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewCopyPrimaryAndSecondaryTagsContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Tag Id(s) of selected data tag(s).
        /// </summary>
        public static string TagsPaneViewTagsGridViewCopyTagIdContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewCopyTagIdContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete tag grouping(s).
        /// </summary>
        public static string TagsPaneViewTagsGridViewDeleteGroupingContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewDeleteGroupingContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete selected data tag(s) from the report.
        /// </summary>
        public static string TagsPaneViewTagsGridViewDeleteTagContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewDeleteTagContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entity.
        /// </summary>
        public static string TagsPaneViewTagsGridViewEntityColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewEntityColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locate concept in ASR taxonomy panel.
        /// </summary>
        public static string TagsPaneViewTagsGridViewFindInTaxonomyContextMenuHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewFindInTaxonomyContextMenuHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footnote.
        /// </summary>
        public static string TagsPaneViewTagsGridViewFootnoteColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewFootnoteColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grouping.
        /// </summary>
        public static string TagsPaneViewTagsGridViewGroupingColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewGroupingColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period.PeriodCategory.
        /// </summary>
        public static string TagsPaneViewTagsGridViewPeriodCategoryColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewPeriodCategoryColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period.
        /// </summary>
        public static string TagsPaneViewTagsGridViewPeriodNameColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewPeriodNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.Row, Position.Column, Position.X1, Position.Y1, Position.Y2, Position.X2.
        /// </summary>
        public static string TagsPaneViewTagsGridViewPositionColumnDataTemplateTextblockContent {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewPositionColumnDataTemplateTextblockContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string TagsPaneViewTagsGridViewPositionColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewPositionColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary Tag.
        /// </summary>
        public static string TagsPaneViewTagsGridViewPrimaryTagColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewPrimaryTagColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Text.
        /// </summary>
        public static string TagsPaneViewTagsGridViewReportTextColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewReportTextColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secondary Tags.
        /// </summary>
        public static string TagsPaneViewTagsGridViewSecondaryTagsColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewSecondaryTagsColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy.
        /// </summary>
        public static string TagsPaneViewTagsGridViewTaxonomyNameColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewTaxonomyNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string TagsPaneViewTagsGridViewTypeColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewTypeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        public static string TagsPaneViewTagsGridViewUnitColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewUnitColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XBRL Value.
        /// </summary>
        public static string TagsPaneViewTagsGridViewXBRLValueColumnHeader {
            get {
                return ResourceManager.GetString("TagsPaneViewTagsGridViewXBRLValueColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View:.
        /// </summary>
        public static string TagsPaneViewViewLabel {
            get {
                return ResourceManager.GetString("TagsPaneViewViewLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomies folder not found. Please insert a reference to the taxonomy and restart ASR..
        /// </summary>
        public static string TaxonomiesFolderNotFoundErrorMessage {
            get {
                return ResourceManager.GetString("TaxonomiesFolderNotFoundErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy path has been copied to the clipboard..
        /// </summary>
        public static string TaxonomiesPathCopiedToClipboardMessage {
            get {
                return ResourceManager.GetString("TaxonomiesPathCopiedToClipboardMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-abstract primary-tag cannot have child elements.
        ///Please drag and drop the child primary tag on its parent in the editor..
        /// </summary>
        public static string TaxonomyNodeAddingToNonAbstractParentProhibitionDragCueText {
            get {
                return ResourceManager.GetString("TaxonomyNodeAddingToNonAbstractParentProhibitionDragCueText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse All.
        /// </summary>
        public static string TaxonomyPrimaryTagsContextMenuCollapseAll {
            get {
                return ResourceManager.GetString("TaxonomyPrimaryTagsContextMenuCollapseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse All Here.
        /// </summary>
        public static string TaxonomyPrimaryTagsContextMenuCollapseAllHere {
            get {
                return ResourceManager.GetString("TaxonomyPrimaryTagsContextMenuCollapseAllHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand All Here.
        /// </summary>
        public static string TaxonomyPrimaryTagsContextMenuExpandAllHere {
            get {
                return ResourceManager.GetString("TaxonomyPrimaryTagsContextMenuExpandAllHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find in Typed Data Tags pane.
        /// </summary>
        public static string TaxonomyPrimaryTagsContextMenuFilterForInTagsPanel {
            get {
                return ResourceManager.GetString("TaxonomyPrimaryTagsContextMenuFilterForInTagsPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ASR Taxonomy.
        /// </summary>
        public static string TaxonomyPrimaryTagsViewCoreTaxonomyToggleButtonContent {
            get {
                return ResourceManager.GetString("TaxonomyPrimaryTagsViewCoreTaxonomyToggleButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extended Taxonomy.
        /// </summary>
        public static string TaxonomyPrimaryTagsViewExtendedTaxonomyToggleButtonContent {
            get {
                return ResourceManager.GetString("TaxonomyPrimaryTagsViewExtendedTaxonomyToggleButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy registered..
        /// </summary>
        public static string TaxonomyRegisterAdded {
            get {
                return ResourceManager.GetString("TaxonomyRegisterAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy already exists in register, no update required and operation ignored..
        /// </summary>
        public static string TaxonomyRegisterExist {
            get {
                return ResourceManager.GetString("TaxonomyRegisterExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy register update failed: {0}.
        /// </summary>
        public static string TaxonomyRegisterFailed {
            get {
                return ResourceManager.GetString("TaxonomyRegisterFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy register update rejected: {0}.
        /// </summary>
        public static string TaxonomyRegisterRejected {
            get {
                return ResourceManager.GetString("TaxonomyRegisterRejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taxonomy register entry updated..
        /// </summary>
        public static string TaxonomyRegisterUpdated {
            get {
                return ResourceManager.GetString("TaxonomyRegisterUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When enabled, the Ctrl+Click on a cell in Taxonomy Secondary tags views allows to expand the entire subtree under the cell..
        /// </summary>
        public static string TaxonomySecondaryTagsViewAutoExpandScreenTipDescription {
            get {
                return ResourceManager.GetString("TaxonomySecondaryTagsViewAutoExpandScreenTipDescription", resourceCulture);
            }
        }
    }
}
