/*
 * Report is explicitly 0 and thus the default; CreateImportTemplate is 1.
 */
namespace Data
{
    public enum ExportToExcelType : byte
    {
        Report = 0,
        CreateImportTemplate
    }
}
