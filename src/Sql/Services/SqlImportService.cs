/*
 * Runs the SQL lookups an import needs: the context id for the current document, the tables and
 * sheets stored under that context, and the row count of one table. Each query uses the
 * connection's optional schema and the configured table names, and runs through the row reader on
 * the connection's inner connection. FindContext returns the context id that the other two methods
 * filter on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Sql.Models;
using SuccincT.Options;

namespace Sql.Services
{
    internal sealed class SqlImportService : ISqlImportService
    {
        private readonly ISqlRowReader _sqlRowReader;
        private readonly ICurrentDocumentService _currentDocumentService;

        public SqlImportService(ISqlRowReader sqlRowReader, ICurrentDocumentService currentDocumentService)
        {
            _sqlRowReader = sqlRowReader;
            _currentDocumentService = currentDocumentService;
        }

        //NOTE: Currently only a single context is supported per document (based on Entity and Reporting Date).
        public string FindContext(SqlDataConnection connection)
        {
            var document = _currentDocumentService.CurrentDocument;
            var entity = GetEntity(document);
            var date = GetReportingDate(document);

            // The context row must match the document's single entity identifier and the year and
            // month of its closing period, so a reporting date in month 6 gives [Period]=6.
            var query = "SELECT [ID]" + Environment.NewLine +
                        "FROM " + GetContextTableName(connection) + Environment.NewLine +
                        String.Format("WHERE {0}='{1}' AND {2}={3:D} AND {4}={5:D}",
                                       "[Identifier]", EscapeSqlLiteral(entity),
                                       "[Year]", date.Year,
                                       "[Period]", date.Month);

            var rows = _sqlRowReader.ReadRows(query, connection.GetInnerConnection()).ToList();
            // Takes the ID of the first returned row and throws SqlContextNotFoundException when
            // no row matches.
            return rows.Select(r => r[0].ToString()).FirstOrDefault() ??
                throw new SqlContextNotFoundException(connection.Database, entity, date);
        }

        public int GetRowCount(SqlDataConnection connection, string contextId, string tableName, Option<string> sheetName)
        {
            // Counts distinct Row values. The sheet filter is added only when a sheet name is
            // given, so without one the rows of every sheet are counted.
            var query = "SELECT COUNT (DISTINCT [Row])" + Environment.NewLine +
                        "FROM " + GetDataTableName(connection) + Environment.NewLine +
                        "WHERE [ContextID] = '" + EscapeSqlLiteral(contextId) + "'" + Environment.NewLine +
                        "AND [Table] = '" + EscapeSqlLiteral(tableName) + "'";
            if (sheetName.Match(out var sheet))
            {
                query += Environment.NewLine + " AND [Sheet] = '" + EscapeSqlLiteral(sheet) + "'";
            }
            // The query must return exactly one row with one column, since each Single throws
            // otherwise; that value is converted to int.
            return Convert.ToInt32(_sqlRowReader.ReadRows(query, connection.GetInnerConnection()).Single().Single());
        }

        /// <summary>
        /// Doubles each single quote, so a'b becomes a''b; null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        private static string GetContextTableName(SqlDataConnection connection)
        {
            return $"{GetSchema(connection)}[{SqlAppSettings.Current.ContextTableName}]";
        }

        private static string GetSchema(SqlDataConnection connection)
        {
            if (!string.IsNullOrWhiteSpace(connection.Schema))
            {
                return $"{connection.Schema}.";
            }

            return string.Empty;
        }

        private static string GetDataTableName(SqlDataConnection connection)
        {
            return $"{GetSchema(connection)}[{SqlAppSettings.Current.DataTableName}]";
        }

        private static string GetEntity(IRatDocument document)
        {
            // The document must have exactly one entity, or Single throws.
            return document.Entities.Single().EntityIdentifier;
        }

        private static DateTime GetReportingDate(IRatDocument document)
        {
            // Exactly one period must have the closing name, and its StartDate is used as the
            // reporting date.
            return document.Periods.Single(p => p.Name == XbrlPeriod.PeriodClosingName).StartDate;
        }

        public IReadOnlyList<SqlTableMetadata> FindTables(SqlDataConnection connection, string contextId)
        {
            var query = "SELECT DISTINCT [Table], [Sheet]" + Environment.NewLine +
                        "FROM " + GetDataTableName(connection) + Environment.NewLine +
                        "WHERE [ContextID]='" + EscapeSqlLiteral(contextId) + "'";

            var rows = _sqlRowReader.ReadRows(query, connection.GetInnerConnection());

            // Each distinct table and sheet pair becomes one metadata entry, and a DBNull sheet
            // becomes None.
            return rows.Select(r =>
                                   new SqlTableMetadata(
                                       r[0].ToString(),
                                       r[1] is DBNull ? Option<string>.None() : r[1].ToString())).ToList();
        }
    }
}
