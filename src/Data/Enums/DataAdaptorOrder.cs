/*
 * Gives each data adaptor kind a fixed integer, from ReportVariable at 0 to Manual at 11.
 */
namespace Data.Enums
{
    /// <summary>
    /// The values are explicit, so reordering the members does not change their numbers.
    /// </summary>
    public enum DataAdaptorOrder
    {
        ReportVariable = 0,
        Calculation = 1,
        ExcelAddress = 2,
        ExcelLookup = 3,
        ExcelNamedRange = 4,
        HFM = 5,
        HFM_11_1_2_3 = 6,
        Essbase = 7,
        Sql = 8,
        NetSuite = 9,
        OneStream = 10,
        Manual = 11
    }
}
