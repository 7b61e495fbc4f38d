#pragma warning disable 1591

namespace GalveRia.Properties {
    public partial class Resources {
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table's bottom left corner is aligned with the page's bottom left corner..
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentBottomLeftScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentBottomLeftScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Bottom Left.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentBottomLeftScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentBottomLeftScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table's bottom right corner is aligned with the page's bottom right corner..
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentBottomRightScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentBottomRightScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Bottom Right.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentBottomRightScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentBottomRightScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table is aligned with the center of the left edge of the page.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentCenterLeftScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentCenterLeftScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Center Left.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentCenterLeftScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentCenterLeftScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table is aligned with the center of the right edge of the page.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentCenterRightScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentCenterRightScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Center Right.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentCenterRightScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentCenterRightScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table in the center of the worksheet..
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentCenterScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentCenterScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Center.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentCenterScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentCenterScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table is aligned with the center of the top edge of the page.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentTopCenterScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentTopCenterScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Top Center.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentTopCenterScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentTopCenterScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table's top left corner is aligned with the page's top left corner..
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentTopLeftScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentTopLeftScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Top Left.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentTopLeftScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentTopLeftScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Arranges the table on the sheet in such a manner that the table's top right corner is aligned with the page's top right corner..
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentTopRightScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentTopRightScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Align Top Right.
        /// </summary>
        public static string ApplicationMenuViewTableAlignmentTopRightScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAlignmentTopRightScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// All Borders.
        /// </summary>
        public static string ApplicationMenuViewTableAllBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAllBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Autofit.
        /// </summary>
        public static string ApplicationMenuViewTableAutofit {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAutofit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adjusts the table width and row width so that the fit to its contents..
        /// </summary>
        public static string ApplicationMenuViewTableAutofitScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAutofitScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Autofit.
        /// </summary>
        public static string ApplicationMenuViewTableAutofitScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAutofitScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Auto-Fit Table.
        /// </summary>
        public static string ApplicationMenuViewTableAutoFitTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAutoFitTable", resourceCulture);
            }
        }
        
        /// <summary>
        /// AutoFit to Window.
        /// </summary>
        public static string ApplicationMenuViewTableAutofitToWindow {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableAutofitToWindow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Display Borders and Shading.
        /// </summary>
        public static string ApplicationMenuViewTableBordersAndShading {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableBordersAndShading", resourceCulture);
            }
        }
        
        /// <summary>
        /// Borders.
        /// </summary>
        public static string ApplicationMenuViewTableBordersHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableBordersHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// Borders.
        /// </summary>
        public static string ApplicationMenuViewTableBordersLabelContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableBordersLabelContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bottom Border.
        /// </summary>
        public static string ApplicationMenuViewTableBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableBottomBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Cell Size.
        /// </summary>
        public static string ApplicationMenuViewTableCellSize {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableCellSize", resourceCulture);
            }
        }
        
        /// <summary>
        /// Columns.
        /// </summary>
        public static string ApplicationMenuViewTableColumns {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableColumns", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delete.
        /// </summary>
        public static string ApplicationMenuViewTableDelete {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDelete", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delete Columns.
        /// </summary>
        public static string ApplicationMenuViewTableDeleteColumns {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteColumns", resourceCulture);
            }
        }
        
        /// <summary>
        /// Deletes the columns that contain the selected cells of selected table..
        /// </summary>
        public static string ApplicationMenuViewTableDeleteColumnsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteColumnsScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delete Columns.
        /// </summary>
        public static string ApplicationMenuViewTableDeleteColumnsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteColumnsScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delete Rows.
        /// </summary>
        public static string ApplicationMenuViewTableDeleteRows {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteRows", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delete Rows.
        /// </summary>
        public static string ApplicationMenuViewTableDeleteRowsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteRowsScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Deletes the rows that contain the selected cells of selected table..
        /// </summary>
        public static string ApplicationMenuViewTableDeleteRowsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteRowsScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delete.
        /// </summary>
        public static string ApplicationMenuViewTableDeleteScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Deletes the selected table and its contents..
        /// </summary>
        public static string ApplicationMenuViewTableDeleteScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDeleteScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Design.
        /// </summary>
        public static string ApplicationMenuViewTableDesign {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesign", resourceCulture);
            }
        }
        
        /// <summary>
        /// Banded Columns.
        /// </summary>
        public static string ApplicationMenuViewTableDesignBandedColumnsContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignBandedColumnsContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Displays alternatively shaded columns for ease of reading..
        /// </summary>
        public static string ApplicationMenuViewTableDesignBandedColumnsScreenTipDesc {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignBandedColumnsScreenTipDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Banded Columns.
        /// </summary>
        public static string ApplicationMenuViewTableDesignBandedColumnsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignBandedColumnsScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Banded Rows.
        /// </summary>
        public static string ApplicationMenuViewTableDesignBandedRowsContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignBandedRowsContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Displays alternatively shaded rows for ease of reading..
        /// </summary>
        public static string ApplicationMenuViewTableDesignBandedRowsScreenTipDesc {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignBandedRowsScreenTipDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Banded Rows.
        /// </summary>
        public static string ApplicationMenuViewTableDesignBandedRowsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignBandedRowsScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// First Column.
        /// </summary>
        public static string ApplicationMenuViewTableDesignFirstColumnContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignFirstColumnContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Displays special formatting for the first column..
        /// </summary>
        public static string ApplicationMenuViewTableDesignFirstColumnScreenTipDesc {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignFirstColumnScreenTipDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// First Column.
        /// </summary>
        public static string ApplicationMenuViewTableDesignFirstColumnScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignFirstColumnScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Header Row.
        /// </summary>
        public static string ApplicationMenuViewTableDesignHeaderRowContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignHeaderRowContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Displays special formatting for the first row..
        /// </summary>
        public static string ApplicationMenuViewTableDesignHeaderRowScreenTipDesc {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignHeaderRowScreenTipDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Header Row.
        /// </summary>
        public static string ApplicationMenuViewTableDesignHeaderRowScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignHeaderRowScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last Column.
        /// </summary>
        public static string ApplicationMenuViewTableDesignLastColumnContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignLastColumnContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Displays special formatting for the last column..
        /// </summary>
        public static string ApplicationMenuViewTableDesignLastColumnScreenTipDesc {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignLastColumnScreenTipDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last Column.
        /// </summary>
        public static string ApplicationMenuViewTableDesignLastColumnScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignLastColumnScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Total Row.
        /// </summary>
        public static string ApplicationMenuViewTableDesignTotalRowContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignTotalRowContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Displays special formatting for the last row..
        /// </summary>
        public static string ApplicationMenuViewTableDesignTotalRowScreenTipDesc {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignTotalRowScreenTipDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Total Row.
        /// </summary>
        public static string ApplicationMenuViewTableDesignTotalRowScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDesignTotalRowScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Drag Resize.
        /// </summary>
        public static string ApplicationMenuViewTableDragResize {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDragResize", resourceCulture);
            }
        }
        
        /// <summary>
        /// Enables resizing of the selected table by dragging its borders..
        /// </summary>
        public static string ApplicationMenuViewTableDragResizeScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDragResizeScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Drag Resize.
        /// </summary>
        public static string ApplicationMenuViewTableDragResizeScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableDragResizeScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Edit Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableEditColumnSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableEditColumnSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Edit Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableEditColumnSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableEditColumnSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Edit Row Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableEditRowSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableEditRowSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Edit Row Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableEditRowSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableEditRowSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fixed Column Width.
        /// </summary>
        public static string ApplicationMenuViewTableFixedColumnWidth {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableFixedColumnWidth", resourceCulture);
            }
        }
        
        /// <summary>
        /// Format Grand Total.
        /// </summary>
        public static string ApplicationMenuViewTableFormatGrandTotal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableFormatGrandTotal", resourceCulture);
            }
        }
        
        /// <summary>
        /// Format Subtotal.
        /// </summary>
        public static string ApplicationMenuViewTableFormatSubtotal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableFormatSubtotal", resourceCulture);
            }
        }
        
        /// <summary>
        /// Header.
        /// </summary>
        public static string ApplicationMenuViewTableHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Above.
        /// </summary>
        public static string ApplicationMenuViewTableInsertAbove {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertAbove", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inserts a new row above the selected cell in the selected table..
        /// </summary>
        public static string ApplicationMenuViewTableInsertAboveScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertAboveScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Above.
        /// </summary>
        public static string ApplicationMenuViewTableInsertAboveScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertAboveScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Below.
        /// </summary>
        public static string ApplicationMenuViewTableInsertBelow {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertBelow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inserts a new row below the selected cell in the selected table..
        /// </summary>
        public static string ApplicationMenuViewTableInsertBelowScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertBelowScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Below.
        /// </summary>
        public static string ApplicationMenuViewTableInsertBelowScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertBelowScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Column.
        /// </summary>
        public static string ApplicationMenuViewTableInsertColumn {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertColumn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inserts a new column to the right of selected cell in selected table..
        /// </summary>
        public static string ApplicationMenuViewTableInsertColumnScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertColumnScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Column.
        /// </summary>
        public static string ApplicationMenuViewTableInsertColumnScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertColumnScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableInsertColumnSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertColumnSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableInsertColumnSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertColumnSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Left.
        /// </summary>
        public static string ApplicationMenuViewTableInsertLeft {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertLeft", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inserts a new column to the left of selected cell in selected table..
        /// </summary>
        public static string ApplicationMenuViewTableInsertLeftScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertLeftScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Left.
        /// </summary>
        public static string ApplicationMenuViewTableInsertLeftScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertLeftScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Right.
        /// </summary>
        public static string ApplicationMenuViewTableInsertRight {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRight", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inserts a new column to the right of selected cell in selected table..
        /// </summary>
        public static string ApplicationMenuViewTableInsertRightScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRightScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Right.
        /// </summary>
        public static string ApplicationMenuViewTableInsertRightScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRightScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Row.
        /// </summary>
        public static string ApplicationMenuViewTableInsertRow {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inserts a new row above the selected cell in the selected table..
        /// </summary>
        public static string ApplicationMenuViewTableInsertRowScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRowScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Insert Row.
        /// </summary>
        public static string ApplicationMenuViewTableInsertRowScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRowScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Row Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableInsertRowSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRowSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Row Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableInsertRowSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsertRowSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside Borders.
        /// </summary>
        public static string ApplicationMenuViewTableInsideBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsideBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside Horizontal Border.
        /// </summary>
        public static string ApplicationMenuViewTableInsideHorizontalBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsideHorizontalBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside Vertical Border.
        /// </summary>
        public static string ApplicationMenuViewTableInsideVerticalBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableInsideVerticalBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Layout.
        /// </summary>
        public static string ApplicationMenuViewTableLayout {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableLayout", resourceCulture);
            }
        }
        
        /// <summary>
        /// Left Border.
        /// </summary>
        public static string ApplicationMenuViewTableLeftBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableLeftBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Merge.
        /// </summary>
        public static string ApplicationMenuViewTableMerge {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableMerge", resourceCulture);
            }
        }
        
        /// <summary>
        /// Merge Header.
        /// </summary>
        public static string ApplicationMenuViewTableMergeHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableMergeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// Merges cells or change table alignment..
        /// </summary>
        public static string ApplicationMenuViewTableMergeScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableMergeScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Merge.
        /// </summary>
        public static string ApplicationMenuViewTableMergeScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableMergeScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// No Border.
        /// </summary>
        public static string ApplicationMenuViewTableNoBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableNoBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Creates a field that displays all headings and subheadings in the workbook using the properties listed on the Contents tab in the dialog box..
        /// </summary>
        public static string ApplicationMenuViewTableOfContentsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableOfContentsScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Table of Contents.
        /// </summary>
        public static string ApplicationMenuViewTableOfContentsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableOfContentsScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Table of Contents.
        /// </summary>
        public static string ApplicationMenuViewTableOfContentsText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableOfContentsText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Outside Borders.
        /// </summary>
        public static string ApplicationMenuViewTableOutsideBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableOutsideBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Properties.
        /// </summary>
        public static string ApplicationMenuViewTableProperties {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableProperties", resourceCulture);
            }
        }
        
        /// <summary>
        /// Open the Table Properties dialog box, where you can specify properties for the selected table..
        /// </summary>
        public static string ApplicationMenuViewTablePropertiesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablePropertiesScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Properties.
        /// </summary>
        public static string ApplicationMenuViewTablePropertiesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablePropertiesScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Remove Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableRemoveColumnSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRemoveColumnSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Remove Column Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableRemoveColumnSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRemoveColumnSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Remove Row Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableRemoveRowSuppressionScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRemoveRowSuppressionScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Remove Row Suppression.
        /// </summary>
        public static string ApplicationMenuViewTableRemoveRowSuppressionScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRemoveRowSuppressionScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Right Border.
        /// </summary>
        public static string ApplicationMenuViewTableRightBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRightBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Rows and Columns.
        /// </summary>
        public static string ApplicationMenuViewTableRowsAndColumnsGroup {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRowsAndColumnsGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// Rows.
        /// </summary>
        public static string ApplicationMenuViewTableRowsHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableRowsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// Add/Remove Tables.
        /// </summary>
        public static string ApplicationMenuViewTablesAddRemoveTables {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesAddRemoveTables", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adjusts the table width and row width so that the fit to its contents..
        /// </summary>
        public static string ApplicationMenuViewTablesAutoFitTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesAutoFitTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Auto-Fit Table.
        /// </summary>
        public static string ApplicationMenuViewTablesAutoFitTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesAutoFitTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select.
        /// </summary>
        public static string ApplicationMenuViewTableSelect {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelect", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Cell.
        /// </summary>
        public static string ApplicationMenuViewTableSelectCell {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectCell", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Cell.
        /// </summary>
        public static string ApplicationMenuViewTableSelectCellScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectCellScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Column.
        /// </summary>
        public static string ApplicationMenuViewTableSelectColumn {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectColumn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Column.
        /// </summary>
        public static string ApplicationMenuViewTableSelectColumnScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectColumnScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Row.
        /// </summary>
        public static string ApplicationMenuViewTableSelectRow {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectRow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Row.
        /// </summary>
        public static string ApplicationMenuViewTableSelectRowScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectRowScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Selects Cell, Column, Row, or Table to edit..
        /// </summary>
        public static string ApplicationMenuViewTableSelectScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select.
        /// </summary>
        public static string ApplicationMenuViewTableSelectScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Table.
        /// </summary>
        public static string ApplicationMenuViewTableSelectTable {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectTable", resourceCulture);
            }
        }
        
        /// <summary>
        /// Select Table.
        /// </summary>
        public static string ApplicationMenuViewTableSelectTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableSelectTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Changes the alignment of the table, so the grandtotal is aligned with the first column..
        /// </summary>
        public static string ApplicationMenuViewTablesFormatGrandtotalTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesFormatGrandtotalTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Format Grand Total.
        /// </summary>
        public static string ApplicationMenuViewTablesFormatGrandtotalTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesFormatGrandtotalTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Changes the alignment of the table, so the subtotal is aligned with the first column..
        /// </summary>
        public static string ApplicationMenuViewTablesFormatSubtotalTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesFormatSubtotalTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Format Subtotal.
        /// </summary>
        public static string ApplicationMenuViewTablesFormatSubtotalTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesFormatSubtotalTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shows or hides the Primary Tags Datagrid of the table..
        /// </summary>
        public static string ApplicationMenuViewTablesPrimaryTagsDataGridTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesPrimaryTagsDataGridTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Primary Tags Datagrid.
        /// </summary>
        public static string ApplicationMenuViewTablesPrimaryTagsDataGridTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesPrimaryTagsDataGridTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Refresh External Links.
        /// </summary>
        public static string ApplicationMenuViewTablesRefreshExternalLinks {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesRefreshExternalLinks", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tools.
        /// </summary>
        public static string ApplicationMenuViewTablesTools {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesTools", resourceCulture);
            }
        }
        
        /// <summary>
        /// Variable Row Tables.
        /// </summary>
        public static string ApplicationMenuViewTablesVariableRowTables {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesVariableRowTables", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shows or hides the gridlines of the table..
        /// </summary>
        public static string ApplicationMenuViewTablesViewGrdiLinesTableScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesViewGrdiLinesTableScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// View Grid Lines.
        /// </summary>
        public static string ApplicationMenuViewTablesViewGrdiLinesTableScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTablesViewGrdiLinesTableScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Thick Bottom Border.
        /// </summary>
        public static string ApplicationMenuViewTableThickBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableThickBottomBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Top and Bottom Borders.
        /// </summary>
        public static string ApplicationMenuViewTableTopAndBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableTopAndBottomBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Top and Thick Bottom Borders.
        /// </summary>
        public static string ApplicationMenuViewTableTopAndThickBottomBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableTopAndThickBottomBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Top Border.
        /// </summary>
        public static string ApplicationMenuViewTableTopBorder {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableTopBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// View Gridlines.
        /// </summary>
        public static string ApplicationMenuViewTableViewGridLines {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableViewGridLines", resourceCulture);
            }
        }
        
        /// <summary>
        /// With Note column included in the line identifier bookmark name..
        /// </summary>
        public static string ApplicationMenuViewTableWithNoteColumnCheckItemContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableWithNoteColumnCheckItemContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Without Note column in the line identifier bookmark name..
        /// </summary>
        public static string ApplicationMenuViewTableWithoutNoteColumnCheckItemContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTableWithoutNoteColumnCheckItemContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tools.
        /// </summary>
        public static string ApplicationMenuViewTools {
            get {
                return ResourceManager.GetString("ApplicationMenuViewTools", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tools and Processes.
        /// </summary>
        public static string ApplicationMenuViewToolsAndProcesses {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcesses", resourceCulture);
            }
        }
        
        /// <summary>
        /// Clear Values.
        /// </summary>
        public static string ApplicationMenuViewToolsAndProcessesClearValues {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesClearValues", resourceCulture);
            }
        }
        
        /// <summary>
        /// Clears the values of selected tags in the currently selected table column and row(s)..
        /// </summary>
        public static string ApplicationMenuViewToolsAndProcessesClearValuesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesClearValuesScreenTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Clear Values.
        /// </summary>
        public static string ApplicationMenuViewToolsAndProcessesClearValuesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesClearValuesScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Create.
        /// </summary>
        public static string ApplicationMenuViewToolsAndProcessesCreateContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewToolsAndProcessesCreateContent", resourceCulture);
            }
        }
    }
}
