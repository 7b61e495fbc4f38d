namespace GalveRia.Properties;

/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
public partial class Resources
{
    /// <summary>
    ///   Looks up a localized string similar to The import template has been processed.
    /// </summary>
    public static string MappingPaneViewModelImportTEmplateProcessedDialogCaption
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelImportTEmplateProcessedDialogCaption", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Invalid import template.
    /// </summary>
    public static string MappingPaneViewModelInvalidImportTemplateCaption
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelInvalidImportTemplateCaption", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The spreadsheet selected does not contain the necessary ranges to use as an import template.
    /// </summary>
    public static string MappingPaneViewModelInvalidImportTemplateMessage
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelInvalidImportTemplateMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to No records found to process in Excel.
    /// </summary>
    public static string MappingPaneViewModelNoRecordsFoundToProcessInExcel
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelNoRecordsFoundToProcessInExcel", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Month.
    /// </summary>
    public static string MappingPaneViewModelPeriodMonthText
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelPeriodMonthText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Year.
    /// </summary>
    public static string MappingPaneViewModelPeriodYearText
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelPeriodYearText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Select an Import Template.
    /// </summary>
    public static string MappingPaneViewModelSelectImportTemplateText
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelSelectImportTemplateText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to No records processed in target document segment.
    /// </summary>
    public static string MappingPaneViewModelTemplateNoRecordsProcessedMessage
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelTemplateNoRecordsProcessedMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The import template has been processed.
    /// </summary>
    public static string MappingPaneViewModelTemplateProcessedMessage
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelTemplateProcessedMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Unable to open the Excel File.
    /// </summary>
    public static string MappingPaneViewModelUnableToOpenFileMessage
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelUnableToOpenFileMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Unit.
    /// </summary>
    public static string MappingPaneViewModelUnitValueText
    {
        get
        {
            return ResourceManager.GetString("MappingPaneViewModelUnitValueText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Segment.
    /// </summary>
    public static string MessagePanelViewAddressColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewAddressColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Category.
    /// </summary>
    public static string MessagePanelViewCategoryColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewCategoryColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to _Export.
    /// </summary>
    public static string MessagePanelViewExportButtonText
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewExportButtonText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Table.
    /// </summary>
    public static string MessagePanelViewFullSegmentNameColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewFullSegmentNameColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Message.
    /// </summary>
    public static string MessagePanelViewMessageColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewMessageColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Number of rows.
    /// </summary>
    public static string MessagePanelViewNumberOfRowsText
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewNumberOfRowsText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Position.
    /// </summary>
    public static string MessagePanelViewPositionColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewPositionColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Select in Document.
    /// </summary>
    public static string MessagePanelViewSelectInDocumentText
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewSelectInDocumentText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Status.
    /// </summary>
    public static string MessagePanelViewStatusColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewStatusColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Table.
    /// </summary>
    public static string MessagePanelViewTableColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewTableColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Time.
    /// </summary>
    public static string MessagePanelViewTimeColumnHeader
    {
        get
        {
            return ResourceManager.GetString("MessagePanelViewTimeColumnHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Clear List.
    /// </summary>
    public static string MessagesPanelClearListButtonText
    {
        get
        {
            return ResourceManager.GetString("MessagesPanelClearListButtonText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Don&apos;t show this message again.
    /// </summary>
    public static string MessagesPaneSkipOtherText
    {
        get
        {
            return ResourceManager.GetString("MessagesPaneSkipOtherText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Migrate connections and mappings.
    /// </summary>
    public static string MigrateConnectionsAndMappingsCommandMessageBoxDialogCaption
    {
        get
        {
            return ResourceManager.GetString("MigrateConnectionsAndMappingsCommandMessageBoxDialogCaption", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Do you want to migrate connections and mappings for tables on the currently active document segment?.
    /// </summary>
    public static string MigrateTablesAfterDocumentCreationPropositionMessage
    {
        get
        {
            return ResourceManager.GetString("MigrateTablesAfterDocumentCreationPropositionMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The GalveRia configuration file does not exist.
    /// </summary>
    public static string MissingConfigurationFileError
    {
        get
        {
            return ResourceManager.GetString("MissingConfigurationFileError", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Delete Template.
    /// </summary>
    public static string NewDocumentParameterToContextMenuConverterDeleteTemplate
    {
        get
        {
            return ResourceManager.GetString("NewDocumentParameterToContextMenuConverterDeleteTemplate", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Edit Template.
    /// </summary>
    public static string NewDocumentParameterToContextMenuConverterEditTemplate
    {
        get
        {
            return ResourceManager.GetString("NewDocumentParameterToContextMenuConverterEditTemplate", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Show the containing folder.
    /// </summary>
    public static string NewDocumentParameterToContextMenuConverterShowInFolder
    {
        get
        {
            return ResourceManager.GetString("NewDocumentParameterToContextMenuConverterShowInFolder", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to New Report Wizard.
    /// </summary>
    public static string NewDocumentWizardDialogCaption
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardDialogCaption", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to An unexpected error has occured. Please complete your input and try again. If the problem persists, please contact customer support.
    /// </summary>
    public static string NewDocumentWizardUnexpectedErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardUnexpectedErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to 12 months.
    /// </summary>
    public static string NewDocumentWizardView12MonthsText
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardView12MonthsText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Based on template.
    /// </summary>
    public static string NewDocumentWizardViewBasedOnTemplateLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewBasedOnTemplateLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Cancel.
    /// </summary>
    public static string NewDocumentWizardViewCancelButton
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewCancelButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Country of incorporation.
    /// </summary>
    public static string NewDocumentWizardViewCountryOfIncorporationLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewCountryOfIncorporationLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Create Report.
    /// </summary>
    public static string NewDocumentWizardViewCreateReportButton
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewCreateReportButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Current period.
    /// </summary>
    public static string NewDocumentWizardViewCurrentPeriodLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewCurrentPeriodLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default authority jurisdiction.
    /// </summary>
    public static string NewDocumentWizardViewDefaultAuthorityJurisdictionLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewDefaultAuthorityJurisdictionLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default authority.
    /// </summary>
    public static string NewDocumentWizardViewDefaultAuthorityLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewDefaultAuthorityLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default currency unit.
    /// </summary>
    public static string NewDocumentWizardViewDefaultCurrencyUnitLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewDefaultCurrencyUnitLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default monetary unit.
    /// </summary>
    public static string NewDocumentWizardViewDefaultMonetaryUnitLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewDefaultMonetaryUnitLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to DPM (Data Point Model) taxonomy entry.
    /// </summary>
    public static string NewDocumentWizardViewDPMTaxonomyEntryLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewDPMTaxonomyEntryLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to DPM (Data Point Model) taxonomy.
    /// </summary>
    public static string NewDocumentWizardViewDPMTaxonomyLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewDPMTaxonomyLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity.
    /// </summary>
    public static string NewDocumentWizardViewEntityGroupBoxHeader
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewEntityGroupBoxHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity identifier.
    /// </summary>
    public static string NewDocumentWizardViewEntityIdentifierLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewEntityIdentifierLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity name.
    /// </summary>
    public static string NewDocumentWizardViewEntityNameLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewEntityNameLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Current Period End Date is empty.
    /// </summary>
    public static string NewDocumentWizardViewModeCurrentPeriodEndDateEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModeCurrentPeriodEndDateEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Current Period Start Date is empty.
    /// </summary>
    public static string NewDocumentWizardViewModeCurrentPeriodStartDateEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModeCurrentPeriodStartDateEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Creating report.
    /// </summary>
    public static string NewDocumentWizardViewModelCreatingReportBusyMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelCreatingReportBusyMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Invalid Report Template.
    /// </summary>
    public static string NewDocumentWizardViewModelDPMDocInvalidReportTemplateMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelDPMDocInvalidReportTemplateMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to New document created. {0}
    ///Open now?.
    /// </summary>
    public static string NewDocumentWizardViewModelEndTemplateFileOpenMessage1
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelEndTemplateFileOpenMessage1", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Open New Document.
    /// </summary>
    public static string NewDocumentWizardViewModelEndTemplateFileOpenMessage2
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelEndTemplateFileOpenMessage2", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity Identifier is empty.
    /// </summary>
    public static string NewDocumentWizardViewModelEntityIDEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelEntityIDEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity Name is empty.
    /// </summary>
    public static string NewDocumentWizardViewModelEntityNameEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelEntityNameEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Invalid DPM taxonomy entry file URI. Please select another file..
    /// </summary>
    public static string NewDocumentWizardViewModelInvalidUrlErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelInvalidUrlErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Loading template data.
    /// </summary>
    public static string NewDocumentWizardViewModelLoadingTemplateDataBusyMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelLoadingTemplateDataBusyMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The report has been created. Please save your work as a new document using File, Save As.
    /// </summary>
    public static string NewDocumentWizardViewModelNewDocumentCreatedMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelNewDocumentCreatedMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Report Name is empty.
    /// </summary>
    public static string NewDocumentWizardViewModelReportNameEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelReportNameEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default Paragraph Font.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleDefaultParagraphFont
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleDefaultParagraphFont", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Emphasis.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleEmphasis
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleEmphasis", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 1.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader1
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader1", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 1 Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader1CharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader1CharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 2.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader2
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader2", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 2 Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader2CharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader2CharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 3.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader3
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader3", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 3 Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader3CharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader3CharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 4.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader4
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader4", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Heading 4 Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleHeader4CharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleHeader4CharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Intense Emphasis.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleIntenseEmphasis
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleIntenseEmphasis", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Normal.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleNormal
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleNormal", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Page Heading 1.
    /// </summary>
    public static string NewDocumentWizardViewModelStylePageHeader1
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStylePageHeader1", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Page Heading 1 Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStylePageHeader1CharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStylePageHeader1CharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Page Heading 2.
    /// </summary>
    public static string NewDocumentWizardViewModelStylePageHeader2
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStylePageHeader2", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Page Heading 2 Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStylePageHeader2CharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStylePageHeader2CharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Quote.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleQuote
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleQuote", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Quote Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleQuoteCharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleQuoteCharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Strong.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleStrong
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleStrong", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Subtitle.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleSubtitle
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleSubtitle", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Subtitle Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleSubtitleCharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleSubtitleCharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Subtle Emphasis.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleSubtleEmphasis
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleSubtleEmphasis", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Table Normal1.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleTableNormal1
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleTableNormal1", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Title.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleTitle
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleTitle", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Title Char.
    /// </summary>
    public static string NewDocumentWizardViewModelStyleTitleCharacterBased
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelStyleTitleCharacterBased", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The selected template has been deleted. Please select a different template..
    /// </summary>
    public static string NewDocumentWizardViewModelTemplateDoesnotExistMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelTemplateDoesnotExistMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The report has been created.  When you save the report, it will be saved in the same location as the template..
    /// </summary>
    public static string NewDocumentWizardViewModelWordDocumentDoesnotExistMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModelWordDocumentDoesnotExistMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Previous Period End Date is empty.
    /// </summary>
    public static string NewDocumentWizardViewModePreviousPeriodEndDateEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModePreviousPeriodEndDateEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Previous Period Start Date is empty.
    /// </summary>
    public static string NewDocumentWizardViewModePreviousPeriodStartDateEmptyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewModePreviousPeriodStartDateEmptyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Other.
    /// </summary>
    public static string NewDocumentWizardViewOtherGroupBoxHeader
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewOtherGroupBoxHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Periods.
    /// </summary>
    public static string NewDocumentWizardViewPeriodsGroupBoxHeader
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewPeriodsGroupBoxHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Previous period.
    /// </summary>
    public static string NewDocumentWizardViewPreviousPeriodLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewPreviousPeriodLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Report end date.
    /// </summary>
    public static string NewDocumentWizardViewReportEndDateText
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewReportEndDateText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Report.
    /// </summary>
    public static string NewDocumentWizardViewReportGroupBoxHeader
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewReportGroupBoxHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Report name.
    /// </summary>
    public static string NewDocumentWizardViewReportNameLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewReportNameLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Report start date.
    /// </summary>
    public static string NewDocumentWizardViewReportStartDateText
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewReportStartDateText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Scheme URI column.
    /// </summary>
    public static string NewDocumentWizardViewSchemeUriLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewSchemeUriLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Stated accuracy.
    /// </summary>
    public static string NewDocumentWizardViewStatedAccuracyLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewStatedAccuracyLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Type of organisation.
    /// </summary>
    public static string NewDocumentWizardViewTypeOfOrganisationLabelContent
    {
        get
        {
            return ResourceManager.GetString("NewDocumentWizardViewTypeOfOrganisationLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to No Excel Connections.
    /// </summary>
    public static string NoExcelConnectionsMessage
    {
        get
        {
            return ResourceManager.GetString("NoExcelConnectionsMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Nominate Connection.
    /// </summary>
    public static string NominateConnectionDialogCaption
    {
        get
        {
            return ResourceManager.GetString("NominateConnectionDialogCaption", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Cancel.
    /// </summary>
    public static string NominateConnectionViewCancelButtonContent
    {
        get
        {
            return ResourceManager.GetString("NominateConnectionViewCancelButtonContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Connection contains import template.
    /// </summary>
    public static string NominateConnectionViewConnextionContainsImportTemplateLabelContent
    {
        get
        {
            return ResourceManager.GetString("NominateConnectionViewConnextionContainsImportTemplateLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Nomiante an Excel Connection.
    /// </summary>
    public static string NominateConnectionViewNominateExcelConnection
    {
        get
        {
            return ResourceManager.GetString("NominateConnectionViewNominateExcelConnection", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Nominate Excel Connection.
    /// </summary>
    public static string NominateConnectionViewNominateExcelConnectionsGroupBoxHeader
    {
        get
        {
            return ResourceManager.GetString("NominateConnectionViewNominateExcelConnectionsGroupBoxHeader", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to OK.
    /// </summary>
    public static string NominateConnectionViewOKButtonContent
    {
        get
        {
            return ResourceManager.GetString("NominateConnectionViewOKButtonContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Your active GalveRia license does not support these data adaptors.
    ///Do you wish to continue?.
    /// </summary>
    public static string OpenFileCommandEndFileOpenUnlicensedAdaptors
    {
        get
        {
            return ResourceManager.GetString("OpenFileCommandEndFileOpenUnlicensedAdaptors", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to GalveRia Documents (*.rfdx)|*.rfdx|All Files (*.*)|*.*.
    /// </summary>
    public static string OpenFileCommandGetPathToOpenFromOpenDialogFilter
    {
        get
        {
            return ResourceManager.GetString("OpenFileCommandGetPathToOpenFromOpenDialogFilter", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Network path was not found. Please try again..
    /// </summary>
    public static string OpenFileCommandNetworkPathNotFoundException
    {
        get
        {
            return ResourceManager.GetString("OpenFileCommandNetworkPathNotFoundException", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to HTML |*.html.
    /// </summary>
    public static string OpenNewDocumentWizardCommandDialogHTMLFilter
    {
        get
        {
            return ResourceManager.GetString("OpenNewDocumentWizardCommandDialogHTMLFilter", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Could not migrate the document to the selected taxonomy..
    /// </summary>
    public static string OpenTaxonomySelectorCommandMigrateToSelectedTaxonomyErrorMessage
    {
        get
        {
            return ResourceManager.GetString("OpenTaxonomySelectorCommandMigrateToSelectedTaxonomyErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Updating Tags.
    /// </summary>
    public static string OptionsCommandUpdatingTagsBusyMessage
    {
        get
        {
            return ResourceManager.GetString("OptionsCommandUpdatingTagsBusyMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Options.
    /// </summary>
    public static string OptionsDialogCaption
    {
        get
        {
            return ResourceManager.GetString("OptionsDialogCaption", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Replace 0 with emdash , outside of tables.
    /// </summary>
    public static string OptionsDisplayZeroOutsideOfTablesAsDefaultValue
    {
        get
        {
            return ResourceManager.GetString("OptionsDisplayZeroOutsideOfTablesAsDefaultValue", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Absolute.
    /// </summary>
    public static string OptionsViewAbsoluteText
    {
        get
        {
            return ResourceManager.GetString("OptionsViewAbsoluteText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Appearance.
    /// </summary>
    public static string OptionsViewAppearanceLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewAppearanceLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Automate totals and subtotals.
    /// </summary>
    public static string OptionsViewAutomateTotalsAndSubtotalsCheckBoxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewAutomateTotalsAndSubtotalsCheckBoxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Cannot find template file.
    /// </summary>
    public static string OptionsViewBasedOnTemplateFileDoesnotExistLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewBasedOnTemplateFileDoesnotExistLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Based on template.
    /// </summary>
    public static string OptionsViewBasedOnTemplateLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewBasedOnTemplateLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Saving Options.
    /// </summary>
    public static string OptionsViewBusyMessage
    {
        get
        {
            return ResourceManager.GetString("OptionsViewBusyMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Cancel.
    /// </summary>
    public static string OptionsViewCancelButton
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCancelButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to cm.
    /// </summary>
    public static string OptionsViewCmLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCmLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Colour.
    /// </summary>
    public static string OptionsViewColourLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewColourLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Columns.
    /// </summary>
    public static string OptionsViewColumnsLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewColumnsLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Currency and Scale.
    /// </summary>
    public static string OptionsViewCurrencyAndScaleCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrencyAndScaleCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Currency and scale.
    /// </summary>
    public static string OptionsViewCurrencyAndScaleText
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrencyAndScaleText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Currency.
    /// </summary>
    public static string OptionsViewCurrencyCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrencyCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Currency (ISO).
    /// </summary>
    public static string OptionsViewCurrencyISOText
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrencyISOText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Currency (Symbol).
    /// </summary>
    public static string OptionsViewCurrencySymbolText
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrencySymbolText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Closing:.
    /// </summary>
    public static string OptionsViewCurrentPeriodClosingLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrentPeriodClosingLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Current period.
    /// </summary>
    public static string OptionsViewCurrentPeriodLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrentPeriodLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Movement:.
    /// </summary>
    public static string OptionsViewCurrentPeriodMovementLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrentPeriodMovementLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Opening:.
    /// </summary>
    public static string OptionsViewCurrentPeriodOpeningLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewCurrentPeriodOpeningLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Data Adapter Settings.
    /// </summary>
    public static string OptionsViewDataAdaptorSettingsCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewDataAdaptorSettingsCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Data Object Settings.
    /// </summary>
    public static string OptionsViewDataObjectSettingsCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewDataObjectSettingsCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Decimal Tab Stop Indentation.
    /// </summary>
    public static string OptionsViewDecimalTabStopIndentationLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewDecimalTabStopIndentationLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity Identifier (Scheme):.
    /// </summary>
    public static string OptionsViewDefaultTaggingEntityLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewDefaultTaggingEntityLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default Tagging Periods.
    /// </summary>
    public static string OptionsViewDefaultTaggingPeriodsLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewDefaultTaggingPeriodsLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Document stylesheet.
    /// </summary>
    public static string OptionsViewDocumentStyleSheetLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewDocumentStyleSheetLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Entity Name (Name):.
    /// </summary>
    public static string OptionsViewEntityNameLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewEntityNameLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Font family.
    /// </summary>
    public static string OptionsViewFontFamilyLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewFontFamilyLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Font size.
    /// </summary>
    public static string OptionsViewFontSizeLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewFontSizeLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Application Options.
    /// </summary>
    public static string OptionsViewGeneralApplicationOptions
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralApplicationOptions", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to General.
    /// </summary>
    public static string OptionsViewGeneralButton
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Date Number Format.
    /// </summary>
    public static string OptionsViewGeneralDateNumberFormatLabel
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralDateNumberFormatLabel", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default Source Data Scale.
    /// </summary>
    public static string OptionsViewGeneralDefaultSourceDataScale
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralDefaultSourceDataScale", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Folders.
    /// </summary>
    public static string OptionsViewGeneralFolders
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralFolders", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Languages.
    /// </summary>
    public static string OptionsViewGeneralLanguages
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralLanguages", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to _Apply.
    /// </summary>
    public static string OptionsViewGeneralLanguagesApplyButton
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralLanguagesApplyButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to To default to the selected setting in the future you must save the setting..
    /// </summary>
    public static string OptionsViewGeneralLanguagesApplyMessageDescription
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralLanguagesApplyMessageDescription", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Default save culture.
    /// </summary>
    public static string OptionsViewGeneralLanguagesComboboxLabel
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralLanguagesComboboxLabel", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Other.
    /// </summary>
    public static string OptionsViewGeneralOther
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralOther", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Taxonomies.
    /// </summary>
    public static string OptionsViewGeneralTaxonomies
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralTaxonomies", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Template Folder.
    /// </summary>
    public static string OptionsViewGeneralTemplateFolder
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralTemplateFolder", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to _Browse.
    /// </summary>
    public static string OptionsViewGeneralTemplateFolderBrowseButton
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGeneralTemplateFolderBrowseButton", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Bold.
    /// </summary>
    public static string OptionsViewGrandtotalBoldCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandtotalBoldCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Italic.
    /// </summary>
    public static string OptionsViewGrandtotalItalicCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandtotalItalicCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Grand Total.
    /// </summary>
    public static string OptionsViewGrandTotalLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandTotalLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Single line above grand total.
    /// </summary>
    public static string OptionsViewGrandtotalSingleLineAboveCheckboxContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandtotalSingleLineAboveCheckboxContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Underline:.
    /// </summary>
    public static string OptionsViewGrandtotalUnderLineLabelContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandtotalUnderLineLabelContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to None.
    /// </summary>
    public static string OptionsViewGrandtotalUnderlineNoneRadioButtonContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandtotalUnderlineNoneRadioButtonContent", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Single line.
    /// </summary>
    public static string OptionsViewGrandtotalUnderlineSingleRadioButtonContent
    {
        get
        {
            return ResourceManager.GetString("OptionsViewGrandtotalUnderlineSingleRadioButtonContent", resourceCulture);
        }
    }
}
