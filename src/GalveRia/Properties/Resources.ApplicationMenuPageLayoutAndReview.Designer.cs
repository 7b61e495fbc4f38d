namespace GalveRia.Properties {
    public partial class Resources {
        
        public static string ApplicationMenuViewNoteNumberingReferToScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNoteNumberingReferToScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewNoteNumberingReferToScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewNoteNumberingReferToScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewObjectPlacementOptionsSubItemContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewObjectPlacementOptionsSubItemContent", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewOptionsHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewOptionsHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewOrganisationsRibbonButtonLabel {
            get {
                return ResourceManager.GetString("ApplicationMenuViewOrganisationsRibbonButtonLabel", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewOrganisationsRibbonButtonTooltipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewOrganisationsRibbonButtonTooltipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewOrganisationsRibbonButtonTooltipHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewOrganisationsRibbonButtonTooltipHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayout {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayout", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutBreaksColumn {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutBreaksColumn", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumns {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumns", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsLeft {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsLeft", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsOne {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsOne", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsRight {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsRight", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsThree {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsThree", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutColumnsTwo {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutColumnsTwo", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMargins {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMargins", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsModerate {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsModerate", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsNarrow {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsNarrow", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsNormal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsNormal", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsOffice2003 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsOffice2003", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutMarginsWide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutMarginsWide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientation {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientation", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientationLandscape {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientationLandscape", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientationPortrait {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientationPortrait", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientationRotate180 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientationRotate180", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientationRotate270 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientationRotate270", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientationScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientationScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutOrientationScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutOrientationScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSetUp {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSetUp", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSize {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSize", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeA0 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeA0", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeA1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeA1", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeA2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeA2", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeA3 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeA3", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeA4 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeA4", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeA5 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeA5", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeB0 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeB0", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeB1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeB1", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeB2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeB2", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeB3 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeB3", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeB4 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeB4", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeB5 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeB5", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeCrown {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeCrown", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeDemy {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeDemy", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeDoubleDemy {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeDoubleDemy", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeElephant {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeElephant", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeExecutive {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeExecutive", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeFolio {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeFolio", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeFoolscap {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeFoolscap", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeGovernmentLetter {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeGovernmentLetter", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeLargePost {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeLargePost", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeLedger {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeLedger", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeLegal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeLegal", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeLetter {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeLetter", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeMedium {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeMedium", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizePost {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizePost", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeQuadDemy {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeQuadDemy", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeQuarto {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeQuarto", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRA0 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRA0", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRA1 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRA1", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRA2 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRA2", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRA3 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRA3", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRA4 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRA4", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRA5 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRA5", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeRoyal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeRoyal", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeSize10x14 {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeSize10x14", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeStatement {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeStatement", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeSTMT {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeSTMT", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageLayoutPageSizeTabloid {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageLayoutPageSizeTabloid", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPageNumbersHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPageNumbersHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewParagraphLeftToRightScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewParagraphLeftToRightScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewParagraphLeftToRightScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewParagraphLeftToRightScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewParagraphLeftToRightText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewParagraphLeftToRightText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewParagraphRightToLeftScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewParagraphRightToLeftScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewParagraphRightToLeftScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewParagraphRightToLeftScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewParagraphRightToLeftText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewParagraphRightToLeftText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPreviousEndnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPreviousEndnote", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewPreviousFootnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewPreviousFootnote", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewProcessImportTemplate {
            get {
                return ResourceManager.GetString("ApplicationMenuViewProcessImportTemplate", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessPrintPreviewButtonText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessPrintPreviewButtonText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessRedoButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessRedoButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessRedoButtonText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessRedoButtonText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessSaveButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessSaveButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessSaveButtonText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessSaveButtonText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessUndoButtonScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessUndoButtonScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewQuickAccessUndoButtonText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewQuickAccessUndoButtonText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReferences {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReferences", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRefreshLinksCurrentTableOnly {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRefreshLinksCurrentTableOnly", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRefreshLinksCurrentTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRefreshLinksCurrentTableScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRefreshLinksCurrentTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRefreshLinksCurrentTableScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRefreshLinksRefreshSelectedTableOnly {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRefreshLinksRefreshSelectedTableOnly", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRefreshLinksSelectedTablesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRefreshLinksSelectedTablesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRefreshLinksSelectedTablesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRefreshLinksSelectedTablesScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRemoveFootnotes {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRemoveFootnotes", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReportingTypesRibbonButtonLabel {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReportingTypesRibbonButtonLabel", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReportingTypesRibbonButtonTooltipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReportingTypesRibbonButtonTooltipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReportingTypesRibbonButtonTooltipHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReportingTypesRibbonButtonTooltipHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReview {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReview", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewComments {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewComments", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewCustomValidations {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewCustomValidations", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewCustomValidationsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewCustomValidationsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewCustomValidationsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewCustomValidationsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewDeleteAllComments {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewDeleteAllComments", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewDeleteAllCommentsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewDeleteAllCommentsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewDeleteAllCommentsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewDeleteAllCommentsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewDeleteComment {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewDeleteComment", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewDeleteCommentScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewDeleteCommentScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewDeleteCommentScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewDeleteCommentScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewEnableSpellCheck {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewEnableSpellCheck", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewEnableSpellCheckScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewEnableSpellCheckScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewEnableSpellCheckScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewEnableSpellCheckScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewFindNextError {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewFindNextError", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewFindNextErrorScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewFindNextErrorScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewFindNextErrorScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewFindNextErrorScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewNewComment {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewNewComment", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewNewCommentScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewNewCommentScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewNewCommentScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewNewCommentScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewNextComment {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewNextComment", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewNextCommentScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewNextCommentScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewNextCommentScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewNextCommentScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewPreviousComment {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewPreviousComment", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewPreviousCommentScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewPreviousCommentScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewPreviousCommentScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewPreviousCommentScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewProofing {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewProofing", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewReviewReport {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewReviewReport", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewReviewReportScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewReviewReportScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewReviewReportScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewReviewReportScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewShowHideComments {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewShowHideComments", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewShowHideCommentsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewShowHideCommentsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewShowHideCommentsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewShowHideCommentsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewSpellCheck {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewSpellCheck", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewSpellCheckScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewSpellCheckScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewSpellCheckScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewSpellCheckScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewReviewXBRLHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewReviewXBRLHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRowAndColumnSuppression {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRowAndColumnSuppression", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRowAndColumnSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRowAndColumnSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewRowAndColumnSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewRowAndColumnSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewSetup {
            get {
                return ResourceManager.GetString("ApplicationMenuViewSetup", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewSetupDocumentSetup {
            get {
                return ResourceManager.GetString("ApplicationMenuViewSetupDocumentSetup", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewSetupMaintenance {
            get {
                return ResourceManager.GetString("ApplicationMenuViewSetupMaintenance", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewStyleText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewStyleText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTable", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTableAlignment {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignment", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTableAlignmentBottomCenterScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentBottomCenterScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewTableAlignmentBottomCenterScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentBottomCenterScreenTipTitle", resourceCulture);
            }
        }
    }
}
