namespace Sql.Models {
  /// <summary>
  /// Exposes any entities that are required during the import of SQL Server fixed tables.
  /// </summary>
  public sealed class SqlFixedTableImportContext {
    /// <summary>
    /// Creates an instance of <see cref="SqlFixedTableImportContext"/>.
    /// </summary>
    /// <param name="sqlDataConnection">The connection from which the SQL Server fixed tables are being imported.</param>
    /// <param name="contextId">The context id for the SQL Server fixed tables being imported.</param>
    /// <param name="sqlTableMapping">The table mapping between the SQL Server fixed tables and the data points.</param>
    public SqlFixedTableImportContext(
      SqlDataConnection                      sqlDataConnection,
      string                                 contextId,
      SqlTableMapping                        sqlTableMapping) {
      // No argument is checked, so null values are stored as given and surface only when a
      // consumer reads them.
      SqlDataConnection    = sqlDataConnection;
      ContextId            = contextId;
      SqlTableMapping = sqlTableMapping;
    }

    /// <summary>
    /// The connection from which the SQL Server fixed tables are being imported.
    /// </summary>
    public SqlDataConnection SqlDataConnection {
      get;
    }

    /// <summary>
    /// The context id for the SQL Server fixed tables being imported.
    /// </summary>
    public string ContextId {
      get;
    }

    /// <summary>
    /// The table mapping between the SQL Server fixed tables and the data points.
    /// </summary>
    public SqlTableMapping SqlTableMapping {
      get;
    }
  }
}
