using System.Collections.Generic;
using Data.Interfaces;
using Sql.Models;

namespace Sql.Services
{
    /// <summary>
    /// Provides methods to convert DPM tables to SQL tables and vice versa.
    /// </summary>
    public interface ISqlTableMapper
    {
        /// <summary>
        /// Maps DPM tables to SQL tables.
        /// </summary>
        /// <param name="dpmTables">DPM tables to map.</param>
        /// <param name="sqlTables">SQL tables to map against.</param>
        /// <returns>List of table mappings.</returns>
        IReadOnlyCollection<SqlTableMapping> Map(
            IEnumerable<ITableEditor> dpmTables,
            IReadOnlyCollection<SqlTableMetadata> sqlTables);
    }
}
