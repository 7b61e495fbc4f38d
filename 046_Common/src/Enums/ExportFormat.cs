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
        Xlsx
    }
}
