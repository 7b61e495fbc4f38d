/*
 * Default row and column counts, 256 each, for Excel lookups.
 */
namespace Excel.Lookup
{
    internal static class ExcelLookupDataAdaptorConstants
    {
        public const int DefaultNumberOfUsedRows = 256;
        public const int DefaultNumberOfUsedColumns = 256;
    }
}
