/*
 * Lists the four named-range configuration fields, including the lookup range and the scope.
 */
namespace Excel.NamedRange
{
    public enum ExcelNamedRangeValidationField
    {
        Connection,
        LookUpRange,
        LastReadValue,
        Scope
    }
}
