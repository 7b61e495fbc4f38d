// Stands in for FlexCel's sheet extras (FlexCel.Core): hyperlinks, comments, data validation,
// protection, sheet visibility and file formats. ExcelFile hands them on to NPOI.
namespace FlexCel.Core
{
    public enum TFileFormats
    {
        Xls,
        Xlsx
    }

    public enum TXlsSheetVisible
    {
        Hidden = NPOI.SS.UserModel.SheetState.Hidden
    }

    /// <summary>NoneRight removes whole columns, and the columns after them move left.</summary>
    public enum TFlxInsertMode
    {
        NoneRight
    }

    public enum THyperLinkType
    {
        /// <summary>A link to a place in the same workbook, such as "Sheet2!A1".</summary>
        CurrentWorkbook
    }

    public class THyperLink
    {
        public THyperLinkType LinkType { get; set; }

        /// <summary>The place linked to, e.g. "'TOC'!C2".</summary>
        public string TextMark { get; set; }

        /// <summary>The tip shown over the link.</summary>
        public string Hint { get; set; }

        public string Description { get; set; }
    }

    /// <summary>Where a comment box lies: from the top-left cell to the bottom-right cell, 1-based.</summary>
    public class TClientAnchor
    {
        public TClientAnchor(int row1, int col1, int row2, int col2)
        {
            Row1 = row1;
            Col1 = col1;
            Row2 = row2;
            Col2 = col2;
        }

        public int Row1 { get; }

        public int Col1 { get; }

        public int Row2 { get; }

        public int Col2 { get; }
    }

    public class TCommentProperties
    {
        public TClientAnchor Anchor { get; set; }

        public string AltText { get; set; }

        /// <summary>A box of two columns by four rows, next to the cell, as a spreadsheet draws a new note.</summary>
        public static TCommentProperties CreateStandard(int row, int col, ExcelFile workbook) =>
            new TCommentProperties { Anchor = new TClientAnchor(row, col + 1, row + 4, col + 3) };
    }

    public enum TDataValidationDataType
    {
        List
    }

    public enum TDataValidationImeMode
    {
        Disabled
    }

    public class TDataValidationInfo
    {
        public TDataValidationDataType ValidationType { get; set; }

        public bool IgnoreEmptyCells { get; set; }

        public bool InCellDropDown { get; set; }

        /// <summary>FirstFormula is a list, either as text ("=\"a,b\"") or as a reference or name.</summary>
        public bool ExplicitList { get; set; }

        public string FirstFormula { get; set; }

        public bool ShowInputBox { get; set; }

        public bool ShowErrorBox { get; set; }

        /// <summary>Kept for the caller; NPOI writes no input-method mode.</summary>
        public TDataValidationImeMode ImeMode { get; set; }
    }

    /// <summary>
    /// What users may still do on a protected sheet. Contents, Objects and Scenarios say what is
    /// protected; each of the others says what stays allowed.
    /// </summary>
    public class TSheetProtectionOptions
    {
        public bool Contents { get; set; }

        public bool Objects { get; set; }

        public bool Scenarios { get; set; }

        public bool CellFormatting { get; set; }

        public bool ColumnFormatting { get; set; }

        public bool RowFormatting { get; set; }

        public bool InsertColumns { get; set; }

        public bool InsertRows { get; set; }

        public bool InsertHyperlinks { get; set; }

        public bool DeleteColumns { get; set; }

        public bool DeleteRows { get; set; }

        public bool SelectLockedCells { get; set; }

        public bool SelectUnlockedCells { get; set; }

        public bool SortCellRange { get; set; }

        public bool EditAutoFilters { get; set; }

        public bool EditPivotTables { get; set; }
    }

    public class TProtection
    {
        private readonly ExcelFile _file;

        internal TProtection(ExcelFile file)
        {
            _file = file;
        }

        /// <summary>The password an encrypted file is opened with; a file cannot be saved while it is set.</summary>
        public string OpenPassword { get; set; }

        /// <summary>Protects the active sheet; an empty password protects it without one.</summary>
        public void SetSheetProtection(string password, TSheetProtectionOptions options) => _file.ProtectActiveSheet(password, options);
    }
}
