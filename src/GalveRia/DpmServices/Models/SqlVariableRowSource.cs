/*
 * Feeds SQL rows to the variable-row import. The constructor derives column names from the deepest
 * header level of the mapped table's definition and opens a row enumerator over
 * SqlVariableRowReader. Each CreateContext call advances that enumerator by one row and records
 * the row name. The recorded names, together with the column names, back the data cell name
 * provider.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using Sql.Models;
using Sql.Services;

namespace GalveRia.DpmServices.Models
{
    public sealed class SqlVariableRowSource : IVariableRowSource
    {
        private readonly List<string> _rowNames = new List<string>();
        private readonly IEnumerator<(string, IReadOnlyList<string>)> _sqlVariableRowReader;
        private readonly IReadOnlyList<string> _columnNames;

        public SqlDataConnection Connection { get; }

        public string ContextId { get; }

        public SqlTableMapping TableMapping { get; }

        public SqlVariableRowSource(SqlDataConnection connection, string contextId, SqlTableMapping tableMapping, ISqlRowReader sqlRowReader)
        {
            Connection = connection;
            ContextId = contextId;
            TableMapping = tableMapping;
            _columnNames = GetColumnNames(tableMapping);
            // The column names must be computed first because the reader receives them together
            // with this source.
            _sqlVariableRowReader = new SqlVariableRowReader(sqlRowReader, this, _columnNames).ReadRows().GetEnumerator();
        }

        /// <summary>
        /// Candidates are cells with more than one label. Only those at the largest SpannedY are
        /// kept, and each contributes its last label. For example, with SpannedY values 1, 2 and 2,
        /// the two cells at 2 give the names.
        /// </summary>
        private static IReadOnlyList<string> GetColumnNames(SqlTableMapping tableMapping)
        {
            var headerCandidates = tableMapping.DpmTable.Definition.CellData.Where(c => c.Labels?.Count > 1).ToList();
            var yMax = headerCandidates.Max(c => c.SpannedY);
            return headerCandidates.Where(c => c.SpannedY == yMax).Select(c => c.Labels.Last()).ToList();
        }

        public string SourceName => Connection.Database;

        public int RowStartIndex { get; }

        /// <summary>
        /// Not set in this class.
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// Calls consume rows in order, one per call, whatever row is passed; row appears only in
        /// the exception message. A null cell list raises IndexOutOfRangeException before the name
        /// is recorded.
        /// </summary>
        public IVariableRowContext CreateContext(int row, int column, bool shouldUseDimensionNames)
        {
            _sqlVariableRowReader.MoveNext();
            if (_sqlVariableRowReader.Current.Item2 == null)
            {
                throw new System.IndexOutOfRangeException($"Out of range (row = {row})");
            }

            _rowNames.Add(_sqlVariableRowReader.Current.Item1);

            return new SqlContext(_sqlVariableRowReader.Current.Item1, _sqlVariableRowReader.Current.Item2, column);
        }

        /// <summary>
        /// Passes the live _rowNames list, which holds only the rows read so far through
        /// CreateContext.
        /// </summary>
        public IDataCellNameProvider GetDataCellNameProvider(CellPosition startCell, int __) => new SqlDataCellNameProvider(_rowNames, _columnNames);
    }
}
