/*
 * Signals that no SQL context exists for a database, entity and reporting month. The message uses
 * only the date's year and month.
 */
using System;
using Sql.Properties;

namespace Sql.Models {
  public sealed class SqlContextNotFoundException : Exception {
    public SqlContextNotFoundException(string database, string entityId, DateTime reportingDate) : base(
      string.Format(Resources.SqlContextNotFoundError, database, entityId, reportingDate.Year, reportingDate.Month)
    ) {
    }
  }
}
