using System.Collections.Generic;
using System.Linq;
using Sql.Models;
using SuccincT.Options;

namespace Sql.Services
{
    /// <summary>
    /// Provides interface to import data with SQL database.
    /// </summary>
    public interface ISqlImportService
    {
        /// <summary>
        /// Finds contexts in the database.
        /// </summary>
        /// <param name="connection">SQL connection.</param>
        /// <returns>Found context name.</returns>
        string FindContext(SqlDataConnection connection);

        /// <summary>
        /// Gets tables from the database.
        /// </summary>
        /// <param name="connection">SQL connection.</param>
        /// <param name="contextId">Context to look for tables in.</param>
        /// <returns>List of founded tables.</returns>
        IReadOnlyList<SqlTableMetadata> FindTables(SqlDataConnection connection, string contextId);

        /// <summary>
        /// Gets the row count in the table.
        /// </summary>
        /// <param name="connection">SQL connection.</param>
        /// <param name="contextId">Context in which database is looked be stored.</param>
        /// <param name="tableName">Table to get row count from.</param>
        /// <param name="sheetName">Optional sheet name. Required for dynamic tables.</param>
        /// <returns>Row count in the table.</returns>
        int GetRowCount(
            SqlDataConnection connection,
            string contextId,
            string tableName,
            Option<string> sheetName);
    }
}
