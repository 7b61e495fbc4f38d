/*
 * Lists the four fields of an Excel cell-address configuration.
 */
namespace Excel.Address
{
    public enum ExcelAddressValidationField
    {
        Connection,
        SheetName,
        CellAddress,
        LastReadValue
    }
}
