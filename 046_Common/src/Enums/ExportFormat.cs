namespace Common.Enums
{
    /// <summary>
    /// ExcelMl and Xlsx are separate Excel formats.
    /// </summary>
    public enum ExportFormat
    {
        Html,
        Csv,
        ExcelMl,
        Pdf,
        Xlsx
    }
}
