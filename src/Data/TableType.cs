/*
 * A table is either a quick or a formatted table.
 */
namespace Data
{
    public enum TableType : byte
    {
        QuickTable,

        FormattedTable
    }
}
