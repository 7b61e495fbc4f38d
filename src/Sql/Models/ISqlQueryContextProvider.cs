/*
 * Holds dimension data as a named table of rows, each pairing a code with a label. The rows are
 * stored as given and are fixed once constructed.
 */
using System.Collections.Generic;

namespace Sql.Models {
  internal sealed class DimensionRow {
    public DimensionRow(string code, string label) {
      Code  = code;
      Label = label;
    }

    public string Code {
      get;
    }

    public string Label {
      get;
    }
  }

  internal sealed class DimensionTable {
    public DimensionTable(string name, IReadOnlyList<DimensionRow> rows) {
      Name = name;
      Rows = rows;
    }

    /// <summary>
    /// Unlike the rows, the table name can be reassigned after construction.
    /// </summary>
    public string Name {
      get;
      set;
    }

    public IReadOnlyList<DimensionRow> Rows {
      get;
    }
  }
}
