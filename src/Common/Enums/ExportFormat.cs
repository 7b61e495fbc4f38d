namespace Common.Enums
{
    /// <summary>
    /// Xls and Xlsx are separate Excel formats.
    /// </summary>
    public enum ExportFormat
    {
        Html,
        Csv,
        Xls,
        Pdf,
        Xlsx,
        // Telerik's ExcelML (.xml), which the grid export dialog lists.
        ExcelML
    }
}
