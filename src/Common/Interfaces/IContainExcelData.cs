/*
 * Exposes a FlexCel XlsFile workbook holding Excel data.
 */
#region Usings

using FlexCel.XlsAdapter;

#endregion

namespace Common.Interfaces
{
    public interface IContainExcelData
    {
        XlsFile ExcelWorkbook { get; }
    }
}
