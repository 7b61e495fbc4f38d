/*
 * Describes a SQL table by its name and an optional ZAxis string. ZAxis is held as an Option and
 * may hold no value.
 */
using SuccincT.Options;

namespace Sql.Models {
  public sealed class SqlTableMetadata {
    public SqlTableMetadata(
      string              name,
      Option<string>      zAxis) {
      Name       = name;
      ZAxis      = zAxis;
    }

    public string Name {
      get;
    }

    public Option<string> ZAxis {
      get;
    }
  }
}
