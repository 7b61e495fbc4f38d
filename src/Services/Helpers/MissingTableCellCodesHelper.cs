namespace Services.Helpers
{
    /// <summary>
    /// Gives the row and column codes of tables whose layout has none and whose codes differ from
    /// the default numbering. This build holds no such table, so the answer is always null and
    /// every cell takes the default code.
    /// </summary>
    internal static class MissingTableCellCodesHelper
    {
        public static string GetColumnRCCode(string tableName, int index) => null;

        public static string GetRowRCCode(string tableName, int index) => null;
    }
}
