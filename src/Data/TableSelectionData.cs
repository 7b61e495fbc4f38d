/*
 * Describes a table selection: it holds a table reference and a count of selected table artifacts,
 * which starts at 1, and derives row and cell totals from the table. Two instances are equal when
 * they refer to the same table object.
 */
using System;

namespace Data
{
    using Telerik.Windows.Documents.Model;

    public class TableSelectionData : IEquatable<TableSelectionData>
    {
        public Table Table { get; set; }

        public int TableArtifactsInSelection { get; set; }

        /// <summary>
        /// Returns -1 when there is no table or it has no rows. Otherwise it returns the row count
        /// times the first row's cell count, so 4 rows with 3 cells in the first row give 12.
        /// </summary>
        public int TotalsCells
        {
            get
            {
                var acc = -1;
                if (Table != null && Table.Rows.Count > 0)
                {
                    var rowCount = Table.Rows.Count;
                    var columnCount = Table.Rows.First.Cells.Count;
                    acc = rowCount * columnCount;
                }
                return acc;
            }
        }

        public int TotalRows
        {
            get
            {
                var rowCount = -1;

                if (Table != null && Table.Rows.Count > 0)
                {
                    rowCount = Table.Rows.Count;
                }

                return rowCount;
            }
        }

        #region Equality members

        public TableSelectionData()
        {
            TableArtifactsInSelection = 1;
        }

        public bool Equals(TableSelectionData other)
        {
            // Equality rests only on the identity of the table object, so the artifact count does
            // not take part.
            return ReferenceEquals(Table, other.Table);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is TableSelectionData data && Equals(data);
        }

        public override int GetHashCode()
        {
            return (Table != null ? Table.GetHashCode() : 0);
        }

        #endregion
    }
}
