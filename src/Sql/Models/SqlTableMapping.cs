/*
 * Pairs the DpmTable editor with the metadata of its SQL Server table. Both are fixed at
 * construction.
 */
using Data.Interfaces;

namespace Sql.Models {
  public sealed class SqlTableMapping {
    public SqlTableMapping(ITableEditor dpmTable, SqlTableMetadata sqlTable) {
      DpmTable = dpmTable;
      SqlTable = sqlTable;
    }

    public ITableEditor DpmTable {
      get;
    }

    public SqlTableMetadata SqlTable {
      get;
    }
  }
}
