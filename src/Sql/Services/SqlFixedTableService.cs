/*
 * Reads a fixed table's cell values from the SQL data table and lines them up with the requested
 * anchors. GetValues queries the rows for one context, table and sheet. It turns each row's row
 * and column codes into the document's cell code and finds that code's anchor in the current
 * document's cell cache. The value is then written into that anchor's slot in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Sql.Models;

namespace Sql.Services
{
    internal sealed class SqlFixedTableService : ISqlFixedTableService
    {
        private readonly ISqlRowReader _sqlRowReader;
        private readonly ICurrentDocumentService _currentDocumentService;

        public SqlFixedTableService(ISqlRowReader sqlRowReader, ICurrentDocumentService currentDocumentService)
        {
            _sqlRowReader = sqlRowReader;
            _currentDocumentService = currentDocumentService;
        }

        public IReadOnlyList<string> GetValues(SqlFixedTableImportContext importContext,
                                               IReadOnlyCollection<ITagAnchor> anchors)
        {
            // The result has one entry per anchor, in enumeration order. Each entry starts empty,
            // so an anchor with no row in the database gets an empty string. Anchors must be
            // distinct, since Dictionary.Add throws on a repeated key.
            var values = new List<string>(anchors.Count);
            var valueIndices = new Dictionary<ITagAnchor, int>();
            foreach (var anchor in anchors)
            {
                valueIndices.Add(anchor, values.Count);
                values.Add(string.Empty);
            }

            var tableReference = importContext.SqlTableMapping.DpmTable.Reference;
            var cellCache = GetCellCache(tableReference);

            var cellValues = ReadCellValues(importContext);
            foreach (var (sqlRCode, sqlCCode, value) in cellValues)
            {
                var cellCode = GetCellCode(tableReference, sqlRCode, sqlCCode);
                // A row is skipped when the cache does not know its cell code or its anchor was
                // not requested. When two rows map to the same anchor, the later row wins.
                if (cellCache.TryGetValue(cellCode, out var anchor) && valueIndices.TryGetValue(anchor, out var index))
                {
                    values[index] = value;
                }
            }

            return values;
        }

        private IDictionary<string, ITagAnchor> GetCellCache(ITableReference tableReference)
        {
            return _currentDocumentService.CurrentDocument.TableCellReferenceCache[tableReference.TableCode];
        }

        private IEnumerable<(string, string, string)> ReadCellValues(SqlFixedTableImportContext importContext)
        {
            var mapping = importContext.SqlTableMapping;
            var tableMetadata = mapping.SqlTable;
            var zAxisOption = tableMetadata.ZAxis;

            // Filters on the context, the table name and the z-axis sheet, or on a null sheet when
            // the table has no z axis. Single quotes in the values are doubled by
            // EscapeSqlLiteral.
            var query = "SELECT DISTINCT [Row], [Column], [Value]" + Environment.NewLine +
                        "FROM " + GetDataTableName(importContext.SqlDataConnection) + Environment.NewLine +
                        "WHERE [ContextID]='" + EscapeSqlLiteral(importContext.ContextId) + "' AND [Table]='" + EscapeSqlLiteral(tableMetadata.Name) + "' AND [Sheet]" +
                        (zAxisOption.HasValue ? "='" + EscapeSqlLiteral(zAxisOption.Value) + "'" : "IS NULL") + Environment.NewLine;

            var rows = _sqlRowReader.ReadRows(query, importContext.SqlDataConnection.GetInnerConnection());

            // Columns 0 to 2 are Row, Column and Value, each turned into trimmed text.
            return rows.Select(r =>
                                   (ToTrimmedString(r[0]), ToTrimmedString(r[1]), ToTrimmedString(r[2])));
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        private static string GetDataTableName(SqlDataConnection connection)
        {
            return $"{GetSchema(connection)}[{SqlAppSettings.Current.DataTableName}]";
        }

        private static string GetSchema(SqlDataConnection connection)
        {
            if (!string.IsNullOrWhiteSpace(connection.Schema))
            {
                return $"{connection.Schema}.";
            }

            return string.Empty;
        }

        private static string ToTrimmedString(object value)
        {
            return value.ToString().Trim();
        }

        /// <summary>
        /// For sheet S1, row 10 and column 20 the code is S1 R10 C20. A code that does not start
        /// with a digit, such as X5, is kept as it is.
        /// </summary>
        private static string GetCellCode(ITableReference tableReference, string sqlRCode, string sqlCCode)
        {
            if (!string.IsNullOrWhiteSpace(tableReference.SheetCode))
            {
                return $"{tableReference.SheetCode} {GetRCode(sqlRCode)} {GetCCode(sqlCCode)}";
            }

            return $"{GetRCode(sqlRCode)} {GetCCode(sqlCCode)}";
        }

        private static string GetRCode(string sqlRCode)
        {
            return !char.IsDigit(sqlRCode.First()) ? sqlRCode : $"R{sqlRCode}";
        }

        private static string GetCCode(string sqlCCode)
        {
            return !char.IsDigit(sqlCCode.First()) ? sqlCCode : $"C{sqlCCode}";
        }
    }
}
