/*
 * Bracket-quoted column names for the context and data tables, ready to paste into T-SQL text,
 * where brackets let names like Table count as identifiers despite matching keywords.
 */
namespace Sql.Models
{
    static class ContextTableColumns
    {
        public const string Id = "[ID]";
        public const string Entity = "[Identifier]";
        public const string Year = "[Year]";
        public const string Period = "[Period]";
    }

    static class DataTableColumns
    {
        public const string ContextId = "[ContextID]";
        public const string Table = "[Table]";
        public const string Sheet = "[Sheet]";
        public const string Row = "[Row]";
        public const string Column = "[Column]";
        public const string Value = "[Value]";
    }
}
