/*
 * Stands in as a row source for a SQL connection with nothing to read. It reports the database
 * name and zero rows, and both factory methods throw InvalidOperationException.
 */
using System;
using Sql.Models;

namespace GalveRia.DpmServices.Models
{
    public sealed class SqlEmptyVariableRowSource : IVariableRowSource
    {
        public SqlEmptyVariableRowSource(SqlDataConnection connection) => SourceName = connection.Database;

        public string SourceName { get; }

        public int RowStartIndex { get; }

        public int RowCount { get; }

        public IVariableRowContext CreateContext(int row, int column, bool shouldUseDimensionNames) =>
            throw new InvalidOperationException("SqlEmptyVariableRowSource can't create context.");

        public IDataCellNameProvider GetDataCellNameProvider(CellPosition startCell, int __) =>
            throw new InvalidOperationException("SqlEmptyVariableRowSource has no names.");
    }
}
