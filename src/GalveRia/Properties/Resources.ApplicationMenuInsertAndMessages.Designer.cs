namespace GalveRia.Properties {
    public partial class Resources {

        public static string ApplicationMenuViewHomeSelectTaxonomy {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSelectTaxonomy", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeSelectTaxonomyScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSelectTaxonomyScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeSelectTaxonomyScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSelectTaxonomyScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShadingNoColorText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShadingNoColorText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShadingScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShadingScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShadingScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShadingScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShowHideFormattingSymbolsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShowHideFormattingSymbolsScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShowHideFormattingSymbolsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShowHideFormattingSymbolsScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShrinkFontScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShrinkFontScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeShrinkFontScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeShrinkFontScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeStrikeThroughScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeStrikeThroughScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeStrikeThroughScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeStrikeThroughScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeStylesHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeStylesHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeSubscriptScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSubscriptScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeSubsscriptScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSubsscriptScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeSuperscriptScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSuperscriptScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeSuperscriptScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeSuperscriptScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTaggingPeriodHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTaggingPeriodHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTaggingPeriodScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTaggingPeriodScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTagSegmentSelection {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTagSegmentSelection", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTagSegmentSelectionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTagSegmentSelectionScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTagSegmentSelectionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTagSegmentSelectionScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTagSelectionWithAlternatingPeriods {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTagSelectionWithAlternatingPeriods", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTagSelectionWithAlternatingPeriodsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTagSelectionWithAlternatingPeriodsScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTagSelectionWithAlternatingPeriodsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTagSelectionWithAlternatingPeriodsScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTaxonomyTaggingHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTaxonomyTaggingHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTextHighlightColorNoColor {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTextHighlightColorNoColor", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTextHighlightColorScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTextHighlightColorScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTextHighlightColorScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTextHighlightColorScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeThickBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeThickBottomBorder", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTopAndBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTopAndBottomBorder", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTopAndThickBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTopAndThickBottomBorder", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeTopBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeTopBorder", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeUnderlineScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeUnderlineScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewHomeUnderlineScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewHomeUnderlineScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsert {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsert", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertCitation {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertCitation", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertComparisonTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertComparisonTable", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertComparisonTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertComparisonTableScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertComparisonTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertComparisonTableScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertDateAndTime {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertDateAndTime", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertDateAndTimeScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertDateAndTimeScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertDateAndTimeScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertDateAndTimeScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertEndnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertEndnote", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFinancialTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFinancialTable", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFinancialTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFinancialTableScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFinancialTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFinancialTableScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFooter {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFooter", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFooterScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFooterScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFooterScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFooterScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFootnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFootnote", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertFootnoteScreenTip {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertFootnoteScreenTip", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertHeaderAndFooter {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertHeaderAndFooter", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertHeaderScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertHeaderScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertHeaderScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertHeaderScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertIllustrations {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertIllustrations", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksBookmarkScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksBookmarkScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksBookmarkScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksBookmarkScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksBookmarkText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksBookmarkText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksCaptionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksCaptionScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksCaptionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksCaptionScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksCaptionText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksCaptionText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksCrossReferenceScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksCrossReferenceScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksCrossReferenceScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksCrossReferenceScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksCrossReferenceText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksCrossReferenceText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksHyperlinkScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksHyperlinkScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksHyperlinkScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksHyperlinkScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertLinksHyperlinkText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertLinksHyperlinkText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertNoteNumber {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertNoteNumber", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertNoteNumbering {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertNoteNumbering", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPageBreak {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPageBreak", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPageBreakScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPageBreakScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPageBreakScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPageBreakScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPageNumber {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPageNumber", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPageNumberScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPageNumberScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPageNumberScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPageNumberScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPages {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPages", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPicture {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPicture", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPictureScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPictureScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertPictureScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertPictureScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertReferenceToNoteNumber {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertReferenceToNoteNumber", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertSymbol {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertSymbol", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertSymbolScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertSymbolScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertSymbolScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertSymbolScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertSymbolsHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertSymbolsHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTableInsertTableText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTableInsertTableText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTableScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTableScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTablesHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTablesHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTextHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTextHeader", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTextSequenceScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTextSequenceScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTextSequenceScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTextSequenceScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewInsertTextSequenceText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewInsertTextSequenceText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewLocalTaxonomyFileButtonText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewLocalTaxonomyFileButtonText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewLockDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewLockDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewLockText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewLockText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewLockTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewLockTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewLogFileButtonText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewLogFileButtonText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewManageSources {
            get {
                return ResourceManager.GetString("ApplicationMenuViewManageSources", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateConnectionsAndMappings {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateConnectionsAndMappings", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateConnectionsAndMappingsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateConnectionsAndMappingsScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateConnectionsAndMappingsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateConnectionsAndMappingsScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateDataAdaptorsTooltipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateDataAdaptorsTooltipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateInitialisedTables {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateInitialisedTables", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateInitialisedTablesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateInitialisedTablesScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewMigrateInitialisedTablesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewMigrateInitialisedTablesScreenTipTitle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModel_reportVariableService_ReportVariableChangedBusyMessage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModel_reportVariableService_ReportVariableChangedBusyMessage", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelBeginLoadTemplatesBlankDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelBeginLoadTemplatesBlankDocument", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelBeginLoadTemplatesBlankFixedFormatDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelBeginLoadTemplatesBlankFixedFormatDocument", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelCannotChangeAdaptorTooltip {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelCannotChangeAdaptorTooltip", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelCannotCutOrDeleteCaption {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelCannotCutOrDeleteCaption", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelCitationsAndBiblioGraphyText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelCitationsAndBiblioGraphyText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelDefaultBusyIndicatorMessage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelDefaultBusyIndicatorMessage", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelDocumentCommandHandlerMessage1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelDocumentCommandHandlerMessage1", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelDocumentCommandHandlerMessage2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelDocumentCommandHandlerMessage2", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelDocumentCommandHandlerUseTheNormalFormattingBarMessage1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelDocumentCommandHandlerUseTheNormalFormattingBarMessage1", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelDocumentCommandHandlerUseTheNormalFormattingBarMessage2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelDocumentCommandHandlerUseTheNormalFormattingBarMessage2", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelDocumentContainsExternalLinksCaption {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelDocumentContainsExternalLinksCaption", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessage", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessageForTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelExecuteRefreshLinksCommandNoExternalLinksMessageForTable", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelExecuteShowTemplateInFolderCommandMessage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelExecuteShowTemplateInFolderCommandMessage", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelFootnotesText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelFootnotesText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNestedTagsCannotChangeAdaptorChangedMessage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNestedTagsCannotChangeAdaptorChangedMessage", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNoExternalLinksCaption {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNoExternalLinksCaption", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNoSpacingStyle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNoSpacingStyle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNoSpacingStyleCharacterBased {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNoSpacingStyleCharacterBased", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNoteHeadingStyle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNoteHeadingStyle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNoteHeadingStyleCharacterBased {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNoteHeadingStyleCharacterBased", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelNoteSubHeadingStyle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelNoteSubHeadingStyle", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelOnCurrentDocumentChangedExternalLinksPresentMessage1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelOnCurrentDocumentChangedExternalLinksPresentMessage1", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelOnCurrentDocumentChangedExternalLinksPresentMessage2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelOnCurrentDocumentChangedExternalLinksPresentMessage2", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelOverwriteDataAdaptorSettingsDialogCaption {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelOverwriteDataAdaptorSettingsDialogCaption", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelPleaseWaitBusyMessage {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelPleaseWaitBusyMessage", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelSetDataAdaptorDetailsMessage1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelSetDataAdaptorDetailsMessage1", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelSetDataAdaptorDetailsMessage2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelSetDataAdaptorDetailsMessage2", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelSetDataAdaptorDetailsMessage3 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelSetDataAdaptorDetailsMessage3", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelSetDataAdaptorDetailsNameText1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelSetDataAdaptorDetailsNameText1", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelTableOfContentsText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelTableOfContentsText", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelWindowTitleMessage1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelWindowTitleMessage1", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelWindowTitleMessage2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelWindowTitleMessage2", resourceCulture);
            }
        }

        public static string ApplicationMenuViewModelWindowTitleMessage3 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewModelWindowTitleMessage3", resourceCulture);
            }
        }

        public static string ApplicationMenuViewNextEndNote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNextEndNote", resourceCulture);
            }
        }

        public static string ApplicationMenuViewNextFootnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNextFootnote", resourceCulture);
            }
        }

        public static string ApplicationMenuViewNominateConnection {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNominateConnection", resourceCulture);
            }
        }

        public static string ApplicationMenuViewNoteNumberingInsertNoteNumberScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNoteNumberingInsertNoteNumberScreenTipDescription", resourceCulture);
            }
        }

        public static string ApplicationMenuViewNoteNumberingInsertNoteNumberScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNoteNumberingInsertNoteNumberScreenTipTitle", resourceCulture);
            }
        }
    }
}
