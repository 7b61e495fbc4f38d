/*
 * Shared row and column size limits, the default column width, and the names of the cell styles
 * used across the table editor.
 */
namespace Controls.TableEditor
{
    internal static class Constants
    {
        public const int MinRowHeight       = 30;
        public const int MinColumnWidth     = 15;
        public const int DefaultColumnWidth = 120;

        public const string DataCellStyleName = "DataCellStyle";
        public const string TypedDimensionCellStyleName = "TypedDimensionCellStyle";
        public const string PlaceholderDataCellStyleName = "PlaceholderDataCellStyle";
    }
}
