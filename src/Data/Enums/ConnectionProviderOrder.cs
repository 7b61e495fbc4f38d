/*
 * Gives each connection provider an explicit number from 0 to 5.
 */
namespace Data.Enums
{
    public enum ConnectionProviderOrder
    {
        Excel = 0,
        HFM = 1,
        Essbase = 2,
        Sql = 3,
        NetSuite = 4,
        OneStream = 5
    }
}
