using System.Collections.Generic;
using System.Data.SqlClient;

namespace Sql.Services
{
    /// <summary>
    /// Provides method to reading the database.
    /// </summary>
    public interface ISqlRowReader
    {
        /// <summary>
        /// Read rows based on the given query in database.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>List of rows.</returns>
        IEnumerable<IReadOnlyList<object>> ReadRows(string query, SqlConnection connection);
    }
}
