/*
 * Row and column positions for the Excel import template, plus its import named range and row cap.
 */
namespace Common.Constants
{
    public static class ExcelTemplateConstants
    {
        public const string VariableRowTableImportNamedRangeName = "_ImportRangeStart";

        //does not include header rows
        public const int TableNameRowIndex = 2;
        /// <summary>
        /// Derived values: SheetNameRowIndex is 3 and StartRowIndex is 5. Changing
        /// TableNameRowIndex shifts both.
        /// </summary>
        public const int SheetNameRowIndex = TableNameRowIndex + 1;
        public const int StartRowIndex = SheetNameRowIndex + 2;
        public const int StartColumnIndex = 2;

        public const int MaxVariableRowCount = 500;
    }
}
