/*
 * Runs a SQL query on a connection and yields each result row as an array of its column values.
 * The iterator is lazy: the command and reader are created on first enumeration and disposed when
 * enumeration ends, so the connection must stay open until then.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Sql.Services
{
    internal sealed class SqlRowReader : ISqlRowReader
    {
        public IEnumerable<IReadOnlyList<object?>> ReadRows(string query, SqlConnection connection)
        {
            using var command = new SqlCommand(query, connection);
            using var dataReader = command.ExecuteReader();
            
            while (dataReader.Read())
            {
                yield return GetValues(dataReader);
            }
        }

        private static IReadOnlyList<object?> GetValues(SqlDataReader dataReader)
        {
            var values = new object?[dataReader.FieldCount];

            dataReader.GetValues(values!);

            return values;
        }
    }
}
