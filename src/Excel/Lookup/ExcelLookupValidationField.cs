/*
 * Lists the seven fields of an Excel lookup configuration, covering both row and column lookups.
 */
namespace Excel.Lookup
{
    public enum ExcelLookupValidationField
    {
        Connection,
        SheetName,
        NumericColumnLookupRow,
        NumericRowLookupColumn,
        NumericColumnLookUpText,
        NumericRowLookUpText,
        LastReadValue
    }
}
