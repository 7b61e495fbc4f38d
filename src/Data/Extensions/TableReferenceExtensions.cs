using Data.Interfaces;

namespace Data.Extensions
{
    public static class TableReferenceExtensions
    {
        /// <summary>
        /// The name shown to the user, which for a table with Z axis members includes them.
        /// </summary>
        public static string GetTableName(this ITableReference tableReference)
        {
            return tableReference.Name;
        }
    }
}
