/*
 * Reads variable-row data for one context, table and optional sheet from an SQL data table as
 * (row, column, value) triples and folds them into whole rows keyed by row number. Triples are
 * grouped while the row number stays the same, ignoring case. Each value lands at the position of
 * its column in the configured column list, columns never seen stay empty strings, and column
 * names that match no configured column are dropped. The grouping depends on the query's ORDER BY
 * [Row] delivering each row number's triples together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Sql;
using Sql.Services;

namespace GalveRia.DpmServices
{
    public sealed class SqlVariableRowReader
    {
        private readonly ISqlRowReader _sqlRowReader;
        private readonly Models.SqlVariableRowSource _source;
        private readonly IReadOnlyList<string> _columnNames;

        public SqlVariableRowReader(
            ISqlRowReader sqlRowReader, 
            Models.SqlVariableRowSource source, 
            IReadOnlyList<string> columnNames)
        {
            _sqlRowReader = sqlRowReader;
            _source = source;
            _columnNames = columnNames;
        }

        public IEnumerable<(string rowNumber, IReadOnlyList<string> rowValues)> ReadRows()
        {
            // Holds the row being built; its value list has one slot per configured column.
            var result = (currentRowNumber: string.Empty, rowValues: Enumerable.Repeat(string.Empty, _columnNames.Count).ToList());

            var previousRowNumber = string.Empty;
            var indexByColumnName = ToIndexByColumnName();

            foreach (var row in _sqlRowReader.ReadRows(BuildGetRowQuery(), _source.Connection.GetInnerConnection()))
            {
                var rowNumber = row[0].ToString();
                var columnName = row[1].ToString();
                var value = row[2].ToString();

                if (!string.Equals(rowNumber, previousRowNumber, StringComparison.OrdinalIgnoreCase))
                {
                    // The very first triple only records its row number, since nothing has been
                    // gathered yet to yield.
                    if (!string.IsNullOrWhiteSpace(previousRowNumber))
                    {
                        yield return (result.currentRowNumber, result.rowValues);
                        // A fresh list after each yield keeps values already handed to the caller
                        // from being overwritten by the next row.
                        result = (string.Empty, Enumerable.Repeat(string.Empty, _columnNames.Count).ToList());
                    }

                    previousRowNumber = rowNumber;
                    result.currentRowNumber = rowNumber;
                }

                // A name that misses is retried with a C prefix when it starts with a digit, so
                // "010" also matches a configured "C010".
                if (indexByColumnName.TryGetValue(columnName, out var columnIndex)
                ||  indexByColumnName.TryGetValue(GetCCode(columnName), out columnIndex))
                {
                    result.rowValues[columnIndex] = value;
                }
            }

            // The last row is yielded after the loop; when the query returns no triples this is a
            // row with an empty number and all-empty values.
            yield return (result.currentRowNumber, result.rowValues);
        }

        private Dictionary<string, int> ToIndexByColumnName()
        {
            var indexByColumnName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (var name in _columnNames)
            {
                // Using the current count as the value maps each name to its list position; a
                // repeated name, ignoring case, makes Add throw.
                indexByColumnName.Add(name, indexByColumnName.Count);
            }

            return indexByColumnName;
        }

        private string BuildGetRowQuery()
        {
            // Identifiers escape "]" and literals double "'" so names can be embedded in the SQL
            // text. The context id is inserted as a quoted literal.
            var query = $"USE [{EscapeIdentifier(_source.Connection.Database)}];" + Environment.NewLine
                      + "SELECT [Row], [Column], [Value]" + Environment.NewLine
                      + $"FROM {GetDataTableName()}" + Environment.NewLine
                      + $"WHERE [ContextID] = '{EscapeLiteral(_source.ContextId)}'" + Environment.NewLine
                      + $"AND [Table] = '{EscapeLiteral(_source.TableMapping.SqlTable.Name)}'";

            if (_source.TableMapping.SqlTable.ZAxis.Match(out var sheet))
            {
                query += Environment.NewLine + $"AND [Sheet] = '{EscapeLiteral(sheet)}'";
            }

            query += Environment.NewLine + "ORDER BY [Row]";

            return query;
        }

        private string GetDataTableName() => $"{GetSchema()}[{EscapeIdentifier(SqlAppSettings.Current.DataTableName)}]";

        private string GetSchema()
        {
            // With schema "dbo" the table reference becomes "dbo.[name]"; a blank schema leaves
            // just the bracketed name.
            if (!string.IsNullOrWhiteSpace(_source.Connection.Schema))
            {
                return $"{_source.Connection.Schema}.";
            }

            return string.Empty;
        }

        private static string EscapeLiteral(string value) => value?.Replace("'", "''");

        private static string EscapeIdentifier(string value) => value?.Replace("]", "]]");

        private static string GetCCode(string sqlCCode)
        {
            // An empty name makes First throw InvalidOperationException.
            return char.IsDigit(sqlCCode.First()) ? "C" + sqlCCode : sqlCCode;
        }
    }
}
